/*
 * Draws a custom horizontal scroll bar from two arrow buttons and a draggable thumb, and keeps the
 * position as a pixel offset (m_iValue) of the thumb inside the track between the buttons. The
 * public properties convert between that pixel offset and the caller's logical range through
 * fViewRato, which is the track length divided by iMaximum. Arrow presses, a 100 ms repeat timer,
 * thumb drags and clicks on the bare track all change m_iValue, then call setPartsLocation to
 * clamp the offset and lay out the parts, then raise ChangeValue. Layout depends on the current
 * Width and button widths, so a resize also lays out the parts again and raises ChangeValue.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Dortanex.PhotoPro.Ui.View
{
    public class CtmHScrollBar : UserControl
    {
        #region button click direction value
        /// <summary>
        /// Names which arrow button was last used; changeValue resets m_ScrollLeftRightBtn to
        /// ScrollBtnLeftRight_Normal after every step.
        /// </summary>
        public enum ScrollBtnLeftRight
        {
            ScrollBtnLeftRight_Normal = 0,
            ScrollBtnLeftRight_LeftBtn = 1,
            ScrollBtnLeftRight_RightBtn = 2,
        };
        #endregion

        #region property
        #region OriginatevalueMaximum value
        /// <summary>
        /// Upper end of the logical range in caller units; every conversion between pixels and
        /// values multiplies or divides by it.
        /// </summary>
        private int m_iMaximum = 100;
        #endregion

        #region Scroll Maximum value
        public int iMaximum
        {
            get
            {
                return m_iMaximum;
            }
            set
            {
                // Thumb length depends on fViewRato, which reads this field, so it is recomputed
                // right after the new maximum is stored.
                m_iMaximum = value;
                // Re calculate of spool size if a maximum value was set.
                m_iLauretteSize = iNonePartsSize - iLauretteExtraSize;
            }
        }
        #endregion

        #region Minimum value for Original scroll
        private int m_iMinimum;
        #endregion

        #region Scroll minimum value
        public int iMinimum
        {
            get
            {
                return m_iMinimum;
            }
            set
            {
                m_iMinimum = value;
            }
        }
        #endregion

        #region val Original value for which to scroll a single left right
        private int m_iSmallChange = 1;
        #endregion

        #region Size setting and acquisition value for which to scroll a single left right
        /// <summary>
        /// Stored in pixels: the setter scales by fViewRato and the getter returns the pixel step,
        /// so setting 10 with a 124-pixel track and maximum 300 reads back as round(10 × 0.4133) =
        /// 4.
        /// </summary>
        public int iSmallChange
        {
            get
            {
                return m_iSmallChange;
            }
            set
            {
                m_iSmallChange = (int)Math.Round(value * fViewRato);
            }
        }
        #endregion

        #region Amount of movement to scroll one page
        private int m_iLargeChange;
        #endregion

        #region iLargeChangesize
        /// <summary>
        /// Stored in pixels like iSmallChange, but the getter converts back to logical units; with
        /// a 124-pixel track and maximum 300, setting 60 stores round(60 × 124 / 300) = 25, and
        /// reading gives round(25 × 300 / 124) = 60.
        /// </summary>
        public int iLargeChange
        {
            get
            {
                return (int)Math.Round(m_iLargeChange * ((float)m_iMaximum / (float)iNonePartsSize));
            }
            set
            {
                m_iLargeChange = (int)Math.Round(value * (float)iNonePartsSize / m_iMaximum);
            }
        }
        #endregion

        #region Value of the current scroll position
        private int m_iValue;
        #endregion

        #region iValuesize
        /// <summary>
        /// Logical scroll position. The getter maps the pixel offset onto the iMaximum scale, and
        /// the setter converts a logical value to pixels and lays out the parts again only when the
        /// pixel offset changes. Neither raises ChangeValue.
        /// </summary>
        public int iValue
        {
            get
            {
                return (int)Math.Round((float)m_iValue * (float)m_iMaximum / iNonePartsSize);
            }
            set
            {
                if (m_iValue != (int)Math.Round(value * fViewRato))
                {
                    m_iValue = (int)Math.Round(value * fViewRato);
                    setPartsLocation();
                }
            }
        }
        #endregion

        #region Value of the length of the scroll spool
        private int m_iLauretteSize = 50;
        #endregion

        #region iLauretteSizesize
        /// <summary>
        /// Thumb length in pixels, which is the track minus the travel range. The getter also
        /// overwrites the backing field, so a value given to the setter is replaced on the next
        /// read. Example: Width 150 with 13-pixel buttons gives a 124-pixel track; with maximum 300
        /// the travel is 62, so the thumb is 62 pixels.
        /// </summary>
        public int iLauretteSize
        {
            get
            {
                return m_iLauretteSize = iNonePartsSize - iLauretteExtraSize;
            }
            set
            {
                m_iLauretteSize = value;
            }
        }
        #endregion
        #region iLaurettePossize
        /// <summary>
        /// Left edge of the thumb in control coordinates: the pixel offset moved past the left
        /// button.
        /// </summary>
        public int iLaurettePos
        {
            get
            {
                return m_iValue + btnLeft.Width;
            }
        }
        #endregion

        #region Scroll spool margins
        /// <summary>
        /// Pixels the thumb can travel: the amount by which the maximum exceeds the control width,
        /// scaled to pixels. It is negative when iMaximum is smaller than Width, and changeValue
        /// and the drag handler then do nothing.
        /// </summary>
        public int iLauretteExtraSize
        {
            get
            {
                return (int)Math.Round(fViewRato * (m_iMaximum - Width));
            }
        }
        #endregion

        #region Scroll scale
        /// <summary>
        /// Pixels per logical unit, for example 124 / 300 ≈ 0.413.
        /// </summary>
        public float fViewRato
        {
            get
            {
                return (float)iNonePartsSize / (float)m_iMaximum;
            }
        }
        #endregion

        #region Scroll of parts, excluding the size
        /// <summary>
        /// Track length between the two arrow buttons, in pixels.
        /// </summary>
        public int iNonePartsSize
        {
            get
            {
                return Width - btnRight.Width - btnLeft.Width;
            }
        }
        #endregion
        #endregion

        #region Brush variable
        /// <summary>
        /// The outer brush paints the black edge rows and the inner brush paints the grey track
        /// body in OnPaint.
        /// </summary>
        private SolidBrush m_BrudhBackgroundOut = new SolidBrush(Color.FromArgb(0, 0, 0));
        private SolidBrush m_BrudhBackgroundIn = new SolidBrush(Color.FromArgb(107, 106, 109));
        #endregion

        #region MouseDown坐标
        /// <summary>
        /// Last screen cursor position seen during a thumb drag; each move is measured from it.
        /// </summary>
        private Point m_pointOld = Point.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CtmHScrollBar()
        {
            InitializeComponent();

            //Set the click interval
            timClickInterval.Interval = 100;
            // The timer repeats the step of a held arrow button every 100 ms until
            // finishClickInterval stops it.
            timClickInterval.Tick += new EventHandler(timClickInterval_Tick);

            //スクロールのつまみ設定
            ScrollLaurette.ImageScLauretteMid = Properties.Resources.LauretteHMid;
            ScrollLaurette.ImageScLauretteTop = Properties.Resources.LauretteHLeft;
            ScrollLaurette.ImageScLauretteBottom = Properties.Resources.LauretteHRight;
            ScrollLaurette.ImageScLauretteSpacer = Properties.Resources.LauretteHSpacer;
            // True selects the horizontal layout when the thumb builds its image.
            ScrollLaurette.bVhStatus = true;

            DoubleBuffered = true;
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            this.BackColor = Color.Transparent;
            //Check the size in case it is changed from outside
            this.MinimumSize = new Size(50, btnLeft.Height);

        }
        #endregion

        #region event to be generated when the Value of the scroll is changed
        public delegate void ChangeValueHandler(CtmHScrollBar sender);
        /// <summary>
        /// Raised after arrow steps, thumb drags, track clicks and resizes, but not by the iValue
        /// setter; handlers read iValue for the logical position.
        /// </summary>
        public event ChangeValueHandler ChangeValue;
        #endregion

        #region event

        #region Event for the change of the Enabled properties
        /// <summary>
        /// Disabling also hides the whole bar, and OnVisibleChanged passes that on to the child
        /// parts.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            btnRight.Enabled = this.Enabled;
            btnLeft.Enabled = this.Enabled;
            ScrollLaurette.Enabled = this.Enabled;
            this.Visible = this.Enabled;
            Refresh();
            base.OnEnabledChanged(e);

        }
        #endregion

        #region Event that is generated when the Visible property changes
        protected override void OnVisibleChanged(EventArgs e)
        {
            btnLeft.Visible = this.Visible;
            btnRight.Visible = this.Visible;
            ScrollLaurette.Visible = this.Visible;
            base.OnVisibleChanged(e);
        }
        #endregion

        #region Event that is generated when a repaint
        /// <summary>
        /// Fills the whole client area black, then draws the grey body one pixel in from the top
        /// and bottom so that a black line remains on each edge. Height is then pinned to the arrow
        /// button height.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics grap = e.Graphics;

            grap.FillRectangle(m_BrudhBackgroundOut, ClientRectangle);
            grap.FillRectangle(m_BrudhBackgroundIn, 0, 1, ClientRectangle.Width, Height - 2);
            this.Height = btnLeft.Height;
        }
        #endregion

        #region Event that occurs when the size of the Control is changed
        /// <summary>
        /// A width change alters the track length and with it the pixel scale, so the parts are
        /// laid out again and listeners are told, because iValue read through the new scale can
        /// differ.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            setPartsLocation();

            if (ChangeValue != null)
            {
                ChangeValue(this);
            }
        }
        #endregion

        #endregion

        #region Scroll processing
        #region Configure the scroll spools and multi-buttons
        /// <summary>
        /// スクロールのつまみとボタンを設定する
        /// </summary>
        public void setPartsLocation()
        {
            // Pins the buttons to both ends. If the thumb's right end would pass the right button,
            // m_iValue is pulled back so the thumb ends at the button, or set to 0 when it cannot
            // fit. A page-right click depends on this to stay in range. The thumb is then placed
            // at iLaurettePos and sized to iLauretteSize, so both reflect the clamped offset.
            btnLeft.Location = new Point(0, 0);
            btnRight.Location = new Point(Width - btnRight.Width, 0);
            // When dragging an overflow to Control
            int LauretteSize;
            LauretteSize = iLaurettePos + iLauretteSize;
            // Example: track 124, thumb 62 and m_iValue 80 put the right end at 13 + 80 + 62 =
            // 155, past btnRight.Left at 137, so m_iValue becomes 137 − 62 − 13 = 62, the travel
            // limit.
            if (btnRight.Left < LauretteSize)
            {
                // In the case of if the value but greater to OVER

                if ((m_iValue + (btnRight.Location.X - LauretteSize)) >= 0)
                {
                    if (m_iValue == 0)
                    {
                        ScrollLaurette.Width = ScrollLaurette.Width - (btnRight.Left - ScrollLaurette.Right);
                    }
                    else
                    {
                        if ((iLaurettePos + iLauretteSize) > btnRight.Left)
                        {
                            m_iValue = btnRight.Left - iLauretteSize - btnLeft.Width;
                        }
                    }
                }
                else
                {
                    // The thumb cannot fit even at offset 0 here, so the offset goes back to the
                    // start.
                    m_iValue = 0;
                }
            }
            ScrollLaurette.Location = new Point(iLaurettePos, 0);
            ScrollLaurette.Height = Height;
            ScrollLaurette.Width = iLauretteSize;
        }
        #endregion

        #region processing which is performed when the button is clicked for the left and right buttons
        /// <summary>
        /// Both arrow buttons share this handler. The sender is kept so that timer ticks repeat the
        /// same direction, and one step is taken at once without waiting for the first tick.
        /// </summary>
        private void btnLeftRight_MouseDown(object sender, MouseEventArgs e)
        {
            timClickInterval.Enabled = true;
            m_oBtnClicked = sender;
            changeValue(m_oBtnClicked);

        }
        #endregion

        #region processing which is performed when the mouse pointer on the left and right buttons that has been clicked left
        /// <summary>
        /// Leaving the button ends the repeat even while the mouse is still held down.
        /// </summary>
        private void btnLeftRight_MouseLeave(object sender, EventArgs e)
        {
            finishClickInterval();
        }
        #endregion

        #region processing which is performed when the mouse button is released on the left and right buttons
        private void btnLeftRight_MouseUp(object sender, MouseEventArgs e)
        {
            finishClickInterval();
        }
        #endregion

        #region click time since the click has been continued
        private void timClickInterval_Tick(object sender, EventArgs e)
        {
            changeValue(m_oBtnClicked);
        }
        #endregion


        #region click until processing ends
        private void finishClickInterval()
        {
            timClickInterval.Enabled = false;
            m_oBtnClicked = null;
        }
        #endregion

        #region Update the value relative to the clicked buttons
        /// <summary>
        /// Moves the pixel offset one small step toward the pressed button, clamped to
        /// 0..iLauretteExtraSize, then lays out the parts and raises ChangeValue. Any sender other
        /// than btnLeft counts as the right button. Example: with offset 60, step 4 and travel 62,
        /// a right step gives 62 rather than 64.
        /// </summary>
        private void changeValue(object sender)
        {
            if (iLauretteExtraSize < 0)
            {
                return;
            }
            if (btnLeft.Equals(sender))
            {
                //When it is left button
                if (0 <= (m_iValue - iSmallChange))
                {
                    m_iValue = m_iValue - iSmallChange;
                }
                else
                {
                    m_iValue = 0;
                }
            }
            else
            {
                //When it is right button
                if ((m_iValue + iSmallChange) <= iLauretteExtraSize)
                {
                    m_iValue = m_iValue + iSmallChange;
                }
                else
                {
                    m_iValue = iLauretteExtraSize;
                }
            }
            // The flag values match the SB_LINELEFT and SB_LINERIGHT codes declared below.
            ChangeHScrollTreeView((sender == btnLeft ? 0 : 1));
            setPartsLocation();

            if (ChangeValue != null)
            {
                ChangeValue(this);
            }

            m_ScrollLeftRightBtn = ScrollBtnLeftRight.ScrollBtnLeftRight_Normal;
        }
        #endregion
        #region Button to re-save the object that has been clicked last time, depending on whether left or right button
        /// <summary>
        /// Button currently held down for repeating; null when no repeat is running.
        /// </summary>
        private object m_oBtnClicked;
        #endregion
        #endregion

        #region scroll slide processing

        #region Which button is clicked last time, depending on whether left or right button
        private MouseButtons DraggingButton;
        #endregion

        #region Whether the Mouse is pressed or not
        private bool IsDragging;
        #endregion

        #region Event that occurs when the mouse pointer on the scroll spool that has been clicked left
        /// <summary>
        /// Only the left mouse button starts a drag. The screen cursor position is used instead of
        /// e.X, so the measured movement does not shift as the thumb moves under the pointer.
        /// </summary>
        private void ScrollLaurette_MouseDown(object sender, MouseEventArgs e)
        {
            DraggingButton = e.Button;
            if (DraggingButton == MouseButtons.Left)
            {
                IsDragging = true;
                m_pointOld = Cursor.Position;
            }
        }
        #endregion

        #region Event that occurs when the mouse movement on the scroll spool
        private void ScrollLaurette_MouseMove(object sender, MouseEventArgs e)
        {
            if (iLauretteExtraSize < 0)
            {
                return;
            }

            if (IsDragging)
            {

                //The current position of the MouseMove
                Point ptNow = Cursor.Position;

                //Mouse left-hand move
                int move;
                // Positive when the pointer moved left. The offset changes by the negation, so
                // moving right 5 pixels from offset 10 gives 15.
                move = m_pointOld.X - ptNow.X;

                if (1 <= Math.Abs(move))
                {
                    // With a ScrollControl set, a move past either end snaps the offset to that
                    // end and returns without updating m_pointOld or raising ChangeValue, so the
                    // next move is measured from the older point.
                    if (ScrollControl != null)
                    {
                        if ((m_iValue + (move * -1) < 0))
                        {
                            //When the number provided value be less than 0
                            if (m_iValue > 0)
                            {
                                m_iValue = 0;
                            }
                            setPartsLocation();
                            return;
                        }
                        else if ((m_iValue + (move * -1)) > iLauretteExtraSize)
                        {
                            //When the number provided value is greater than the maximum value
                            if (m_iValue < iLauretteExtraSize)
                            {
                                m_iValue = iLauretteExtraSize;
                            }
                            setPartsLocation();
                            return;
                        }
                        else
                        {
                            m_iValue = m_iValue + (move * -1);
                            ChangeHScrollTreeView(4);
                        }
                    }
                    else
                    {
                        // Without a ScrollControl the new offset is clamped to
                        // 0..iLauretteExtraSize.
                        if ((0 <= m_iValue + (-move)) && (m_iValue + (-move)) <= iLauretteExtraSize)
                        {
                            m_iValue = m_iValue + (-move);
                        }
                        else if (0 > m_iValue + (-move))
                        {
                            m_iValue = 0;
                        }
                        else if (m_iValue + (-move) >= iLauretteExtraSize)
                        {
                            m_iValue = iLauretteExtraSize;
                        }
                    }
                    setPartsLocation();
                    // Later moves are measured from this point, so the thumb follows the pointer
                    // step by step.
                    m_pointOld = ptNow;

                    // Generate an event that Value has been changed
                    if (ChangeValue != null)
                    {
                        ChangeValue(this);
                    }

                }
            }
        }
        #endregion

        #region Event that occurs when the mouse is raised on the spool of the scroll
        private void ScrollLaurette_MouseUp(object sender, MouseEventArgs e)
        {
            DraggingButton = MouseButtons.None;
            IsDragging = false;
        }
        #endregion


        #region Event which is generated by clicking other than the spool of the scroll
        /// <summary>
        /// A click on the bar itself, outside the buttons and thumb, pages by m_iLargeChange pixels
        /// toward the click. Left of the thumb the offset stops at 0; right of it, setPartsLocation
        /// pulls the thumb back to the end. Flags 2 and 3 match SB_PAGELEFT and SB_PAGERIGHT.
        /// </summary>
        private void CtmHScrollbar_MouseDown(object sender, MouseEventArgs e)
        {
            if (ScrollLaurette.Location.X > e.X)
            {
                // Left side (page up)
                if ((m_iValue - m_iLargeChange) < 0)
                {
                    m_iValue = 0;
                }
                else
                {
                    m_iValue = m_iValue - m_iLargeChange;
                }
                ChangeHScrollTreeView(2);
            }
            else
            {
                // Right side (page down)
                m_iValue = m_iValue + m_iLargeChange;
                ChangeHScrollTreeView(3);
            }
            setPartsLocation();

            if (ChangeValue != null)
            {
                ChangeValue(this);
            }
        }
        #endregion

        #region Scroll control association
        /// <summary>
        /// Control paired with this bar. Here only whether it is null is read, and that chooses the
        /// clamping path in the drag handler.
        /// </summary>
        public Control ScrollControl
        {
            get { return scrollControl; }
            set { scrollControl = value; }
        }
        private Control scrollControl;
        #endregion

        #region Method of associating with the scroll control
        private void ChangeHScrollTreeView(int flag)
        {
        }
        #endregion


        #endregion


        /// <summary>
        /// Reset to ScrollBtnLeftRight_Normal after every arrow step.
        /// </summary>
        public ScrollBtnLeftRight m_ScrollLeftRightBtn;
        #region The method of the UserControl

        #region Form the Managed Code the operation
        #region Scroll left-right component
        // When the concerned Scrollbar UI part receives Single Message, It can restrict a process. (WM_HSCROLL)
        #region WM Message
        private const int WM_HSCROLL = 0x0114;
        #endregion
        #region Type of Message(When Scrollbar is operated)
        // When user clicks an arrow at the left edge.
        public const int SB_LINELEFT = 0;
        // When user clicks an arrow at the right edge.
        public const int SB_LINERIGHT = 1;
        // When user clicks a scroll bar between left and the Scroll.
        public const int SB_PAGELEFT = 2;
        // When user clicks a scroll bar between right and the scroll.
        public const int SB_PAGERIGHT = 3;
        // When a scroll bar was dragged.
        public const int SB_THUMBPOSITION = 4;
        #endregion

        #region WndProc
        /// <summary>
        /// Messages for which the shared utility returns true get a result of 0 and never reach the
        /// base handler; all other messages are handled normally.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (Dortanex.PhotoPro.Common.DortanexPhotoProUtility.isUiPartsUnavailableWMMsg(m.Msg))
            {
                m.Result = (IntPtr)0;
                return;
            }

            base.WndProc(ref m);
        }
        #endregion

        #endregion

        #endregion

        #region Image resource manager
        System.ComponentModel.IContainer components;
        private CtmScrollButton btnLeft;
        private CtmScrollButton btnRight;
        private CtmScrollLaurette ScrollLaurette;
        private System.Windows.Forms.Timer timClickInterval;
        #endregion
        #region Image resource manager dispose process
        /// <summary>
        /// The components container owns the repeat timer, so disposing the container releases the
        /// timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Image resource manager initialize
        /// <summary>
        /// Builds the arrow buttons, thumb and timer, and wires both buttons to the same three
        /// handlers so that the sender tells them apart. The timer is created inside components so
        /// that Dispose releases it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnRight = new CtmScrollButton();
            this.btnLeft = new CtmScrollButton();
            this.ScrollLaurette = new CtmScrollLaurette();
            this.timClickInterval = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // btnRight
            // 
            this.btnRight.ImageButton = Properties.Resources.ScArw_Right;
            this.btnRight.Location = new System.Drawing.Point(124, 0);
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new System.Drawing.Size(13, 14);
            this.btnRight.TabIndex = 1;
            this.btnRight.MouseDown += new MouseEventHandler(btnLeftRight_MouseDown);
            this.btnRight.MouseLeave += new EventHandler(btnLeftRight_MouseLeave);
            this.btnRight.MouseUp += new MouseEventHandler(btnLeftRight_MouseUp);
            // 
            // btnLeft
            // 
            this.btnLeft.ImageButton = Properties.Resources.ScArw_Left;
            this.btnLeft.Location = new System.Drawing.Point(0, 0);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new System.Drawing.Size(13, 14);
            this.btnLeft.TabIndex = 0;
            this.btnLeft.MouseDown += new MouseEventHandler(btnLeftRight_MouseDown);
            this.btnLeft.MouseLeave += new EventHandler(btnLeftRight_MouseLeave);
            this.btnLeft.MouseUp += new MouseEventHandler(btnLeftRight_MouseUp);
            // 
            // ScrollLaurette
            // 
            this.ScrollLaurette.Location = new System.Drawing.Point(19, 0);
            this.ScrollLaurette.Name = "ScrollLaurette";
            this.ScrollLaurette.Size = new System.Drawing.Size(99, 14);
            this.ScrollLaurette.TabIndex = 2;
            this.ScrollLaurette.MouseDown += new MouseEventHandler(ScrollLaurette_MouseDown);
            this.ScrollLaurette.MouseMove += new MouseEventHandler(ScrollLaurette_MouseMove);
            this.ScrollLaurette.MouseUp += new MouseEventHandler(ScrollLaurette_MouseUp);
            // 
            // CtmHScrollBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.ScrollLaurette);
            this.Controls.Add(this.btnRight);
            this.Controls.Add(this.btnLeft);
            this.Name = "CtmHScrollBar";
            this.Size = new System.Drawing.Size(150, 14);
            this.MouseDown += new MouseEventHandler(CtmHScrollbar_MouseDown);
            this.ResumeLayout(false);
        }
        #endregion

        #endregion

    }
}
