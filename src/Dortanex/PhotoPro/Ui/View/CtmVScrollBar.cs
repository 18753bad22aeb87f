/*
 * A custom vertical scroll bar built from an up button, a down button and a draggable thumb
 * (ScrollLaurette) inside a user control. The position is kept in m_iValue as a pixel offset of
 * the thumb in the track between the buttons, from 0 to iLauretteExtraSize. The public properties
 * convert between that pixel space and the caller's 0..iMaximum range through fViewRatio. Buttons,
 * a repeat timer, track clicks and thumb drags all change m_iValue, then call setPartsLocation and
 * raise ChangeValue. Set iMaximum before iValue or iSmallChange, because those setters scale by
 * the ratio current at that moment.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dortanex.PhotoPro.Ui.View.Properties;

namespace Dortanex.PhotoPro.Ui.View
{
    public class CtmVScrollBar : UserControl
    {
        /// <summary>
        /// Raised after each change made by a button, a track click or a thumb drag, and on every
        /// resize; setting iValue does not raise it.
        /// </summary>
        public delegate void ChangeValueHandler(CtmVScrollBar sender);
        public event ChangeValueHandler ChangeValue;
        /// <summary>
        /// Direction of the button step in progress. changeValue sets m_ScrollUpDownBtn to this
        /// only while it runs, so ChangeValue handlers can read which button caused the change.
        /// </summary>
        public enum ScrollBtnUpDown
        {
            ScrollBtnUpDown_Normal = 0,
            ScrollBtnUpDown_UpBtn,
            ScrollBtnUpDown_DownBtn
        }
        #region public property

        // 全体のサイズ
        public int iMaximum
        {
            get
            {
                return m_iMaximum;
            }
            set
            {
                m_iMaximum = value;
                // Recomputes the thumb size for the new maximum. Take Height 150, buttons 13 each,
                // and maximum 248: the track is 124, the travel is 49, and the thumb is 75.
                m_iLauretteSize = iNonePartsSize - iLauretteExtraSize;
            }
        }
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

        // 少し
        public int iSmallChange
    {
        get
        {
            return this.m_iSmallChange;
        }
        set
        {
            // Stored in track pixels. With ratio 0.5, setting 10 stores 5, and the getter then
            // returns 5, the pixel step, not 10.
            this.m_iSmallChange = (int)Math.Round(value * fViewRatio);
        }
    }

        // 大きく
        public int iLargeChange
    {
        get
        {

            // The getter scales the stored track pixels back to caller units, and the setter does
            // the reverse. With track 124 and maximum 248, setting 40 stores 20 and reading it
            // gives 40.
            return (int)Math.Round(this.m_iLargeChange * ((float)m_iMaximum / (float)iNonePartsSize));
        }
        set
        {
            this.m_iLargeChange = (int)Math.Round((float)value * (float)iNonePartsSize / m_iMaximum);
        }
    }

        // 値
        public int iValue
    {
        get
        {
            // Converts the thumb offset to caller units. With track 124 and maximum 248, an offset
            // of 50 reads as 100, and setting 100 stores 50.
            return (int)Math.Round((float)this.m_iValue * (float)m_iMaximum / iNonePartsSize);
        }
        set
        {
            // Repositions only when the scaled value actually differs, so setting the same value
            // again skips a relayout and repaint.
            if (this.m_iValue != (int)Math.Round(value * fViewRatio))
            {
                this.m_iValue = (int)Math.Round(value * fViewRatio);
                this.setPartsLocation();
            }
        }
    }

        // ラウレット
        public int iLauretteSize
    {
        get
        {
            // Recomputed from the track length and travel on every read, and the result is written
            // back to the field. A value given to the setter lasts only until the next read.
            return this.m_iLauretteSize = iNonePartsSize - iLauretteExtraSize;
        }
        set
        {
            this.m_iLauretteSize = value;
        }
    }
        public int iLaurettePos
        {
            get
            {
                // Top of the thumb in control coordinates: the offset plus the up button's height.
                return this.m_iValue + this.btnUp.Height;
            }
        }

        // ラウレット増えたサイズ
        public int iLauretteExtraSize
        {
            get
            {
                // Travel range of the thumb in track pixels: the part of iMaximum that exceeds the
                // control's height, scaled by fViewRatio. Thumb size plus this value equals the
                // track length.
                return (int)Math.Round(fViewRatio * (m_iMaximum - this.Height));
            }
        }

        // 表示比率
        public float fViewRatio
        {
            get
            {
                // Track pixels per caller unit; 124 / 248 = 0.5 in the running example.
                return (float)iNonePartsSize / (float)m_iMaximum;
            }
        }

        // パーツ以外のサイズ
        private int iNonePartsSize
        {
            get
            {
                // Track length between the buttons: 150 - 13 - 13 = 124 with the designer sizes.
                return this.Height - this.btnDown.Height - this.btnUp.Height;
            }
        }
        #region private

        private int m_iMaximum = 100;   // 全体のサイズ
        private int m_iMinimum;         // 最小値
        private int m_iSmallChange = 1; // 小さい変更
        private int m_iValue;           // 値
        private int m_iLargeChange;     // 大きい変更
        private int m_iLauretteSize = 50;// ラウレット
        /// <summary>
        /// The button whose step the repeat timer replays; null once the mouse is released or
        /// leaves.
        /// </summary>
        private object m_oBtnClicked;   // 押されたボタン

        /// <summary>
        /// Brush for the outer frame, which fills the whole client area first.
        /// </summary>
        private readonly SolidBrush m_BrudhBackgroundOut = new SolidBrush(Color.FromArgb(0, 0, 0));
        /// <summary>
        /// Brush for the inner track, painted over the frame with a 1-pixel edge left on the left
        /// and right.
        /// </summary>
        private readonly SolidBrush m_BrudhBackgroundIn = new SolidBrush(Color.FromArgb(107, 106, 109));


        #endregion
        #endregion

        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        public CtmVScrollBar()
        {
            InitializeComponent();
            // Auto-repeat delay while an arrow button is held; btnUpDown_MouseDown sets the same
            // 150 ms again on every press.
            this.timClickInterval.Interval = 150;
            this.timClickInterval.Tick += new System.EventHandler(this.timClickInterval_Tick);

            this.ScrollLaurette.ImageScLauretteMid = Dortanex.PhotoPro.Ui.View.Properties.Resources.LauretteVMid;
            this.ScrollLaurette.ImageScLauretteTop = Dortanex.PhotoPro.Ui.View.Properties.Resources.LauretteVTop;
            this.ScrollLaurette.ImageScLauretteBottom = Dortanex.PhotoPro.Ui.View.Properties.Resources.LauretteVBottom;
            this.ScrollLaurette.ImageScLauretteSpacer = Dortanex.PhotoPro.Ui.View.Properties.Resources.LauretteVSpacer;

            // ダブルバッファリングは有効にしておく
            this.DoubleBuffered = true;

            // コントロールスタイルを定義
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // Painting is done entirely in WM_PAINT into a back buffer, to avoid flicker when
            // setPartsLocation calls Refresh on every step.
            this.SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer,
                true);

            // Basecolorはtransparentにしておく
            this.BackColor = Color.Transparent;

            // ラウレットの最小値を指定
            this.MinimumSize = new Size(this.btnUp.Height, 50);
        }
        #endregion

        #region WndProc
        protected override void WndProc(ref Message m)
        {
            // Messages the shared utility flags are answered with a zero result and never reach
            // the base control.
            if (Common.DortanexPhotoProUtility.isUiPartsUnavailableWMMsg(m.Msg))
            {
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        }
        #endregion

        #region クラスでオーバーライドされた模様

        #region OnPaint
        /// <summary>
        /// Paints only the frame and track; the buttons and thumb are child controls that paint
        /// themselves.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // 外枠
            g.FillRectangle(m_BrudhBackgroundOut, this.ClientRectangle);

            // 内部の描画
            g.FillRectangle(
                m_BrudhBackgroundIn,
                1,
                0,
                this.Width - 2,
                this.ClientRectangle.Height);


            //スクロールバーの幅の強制
            this.Width = this.btnDown.Width;

            //下段グループへのアクセスを不能にする
            this.SetStyle(ControlStyles.Selectable, false);
        }
        #endregion

        #region OnSizeChanged
        /// <summary>
        /// A new height changes the track length and the ratio, so the parts are laid out again and
        /// listeners are told to re-read iValue.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            this.setPartsLocation();

            if (this.ChangeValue != null)
            {
                this.ChangeValue(this);
            }
        }
        #endregion

        #region OnEnter
        /// <summary>
        /// Passes focus straight to the parent, so the scroll bar and its buttons never keep
        /// keyboard focus.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {

            base.OnEnter(e);
            if (this.Parent != null)
            {
                bool isChildForcus = false;

                // Only direct children are checked, which covers the two buttons and the thumb.
                for (int i = 0; i < this.Controls.Count; i++)
                {
                    if (this.Controls[i].Focused)
                    {
                        isChildForcus = true;
                    }
                }

                if (this.Focused || isChildForcus)
                {
                    this.Parent.Focus();
                }
            }
        }
        #endregion

        #endregion

        #region パーツ位置変更
        /// <summary>
        /// Places both buttons, pulls m_iValue back when the thumb would run past the down button,
        /// then sizes and moves the thumb and repaints. It does nothing while the control is
        /// hidden, so callers that change m_iValue while it is hidden see no relayout until the
        /// next call.
        /// </summary>
        public void setPartsLocation()
        {
            //不可視なら終了
            if (!this.Visible)
            {
                return;
            }

            // 上の位置
            this.btnUp.Location = new Point(0, 0);
            // 下の位置
            this.btnDown.Location = new Point(0, this.Height - this.btnDown.Height);

            // True when the thumb's bottom would sit below the down button's top. This happens
            // after the height shrinks, or after a page-down that adds m_iLargeChange with no
            // clamp.
            if (this.btnDown.Top < this.iLaurettePos + this.iLauretteSize)
            {
                // Uses the thumb's Bottom from its previous placement, since it has not been moved
                // yet.
                if (m_iValue + (this.btnDown.Location.Y - this.ScrollLaurette.Bottom) >= 0)
                {
                    // 最上端だったら高さを足す
                    if (m_iValue == 0)
                    {
                        this.ScrollLaurette.Height -= this.btnDown.Top - this.ScrollLaurette.Bottom;
                    }
                    else if (this.iLaurettePos + this.iLauretteSize > this.btnDown.Top)
                    {
                        // Pins the thumb's bottom to the down button: Height - btnDown - thumb -
                        // btnUp equals the track length minus the thumb size, which is
                        // iLauretteExtraSize.
                        this.m_iValue = this.btnDown.Top - this.iLauretteSize - this.btnUp.Height;
                    }
                }
                else
                {
                    this.m_iValue = 0;
                }
            }
            // ラウレットの位置・スケールを設定
            this.ScrollLaurette.Location = new Point(0, this.iLaurettePos);
            this.ScrollLaurette.Width = this.Width;
            // The height always comes from iLauretteSize here, after the branch above has run.
            this.ScrollLaurette.Height = this.iLauretteSize;

            // Refresh repaints at once, so every step during a drag or auto-repeat is drawn
            // immediately.
            this.Refresh();
        }

        /// <summary>
        /// Moves one small step without starting the repeat timer.
        /// </summary>
        public void upScroll()
        {
            m_oBtnClicked = this.btnUp;
            changeValue(m_oBtnClicked);
        }
        public void downScroll()
        {
            m_oBtnClicked = this.btnDown;
            changeValue(m_oBtnClicked);
        }
        #region btnUpDown_MouseDown
        /// <summary>
        /// Takes one step at once, then the timer repeats the step every 150 ms until the mouse is
        /// released or leaves the button.
        /// </summary>
        private void btnUpDown_MouseDown(object sender, MouseEventArgs e)
        {
            this.m_oBtnClicked = sender;
            this.timClickInterval.Interval = 150;
            this.timClickInterval.Enabled = true;
            changeValue(m_oBtnClicked);
        }
        #endregion

        #region btnUpDown_MouseLeave
        private void btnUpDown_MouseLeave(object sender, EventArgs e)
        {
            finishClickInterval();
        }
        #endregion

        #region btnUpDown_MouseUp
        private void btnUpDown_MouseUp(object sender, MouseEventArgs e)
        {
            finishClickInterval();
        }
        #endregion

        #region timClickInterval_Tick
        /// <summary>
        /// Replays the last step while a button is held; finishClickInterval stops it.
        /// </summary>
        private void timClickInterval_Tick(object sender, EventArgs e)
        {
            changeValue(this.m_oBtnClicked);
        }
        #endregion

        #region finishClickInterval
        private void finishClickInterval()
        {
            this.timClickInterval.Enabled = false;
            this.m_oBtnClicked = null;
        }
        #endregion

        #region changeValue Up,Down
        /// <summary>
        /// Steps by m_iSmallChange and clamps to 0..iLauretteExtraSize. Any sender other than btnUp
        /// steps down.
        /// </summary>
        private void changeValue(object sender)
        {
            m_ScrollUpDownBtn = ScrollBtnUpDown.ScrollBtnUpDown_Normal;
            if (this.btnUp.Equals(sender))
            {
                m_ScrollUpDownBtn = ScrollBtnUpDown.ScrollBtnUpDown_UpBtn;

                // Clamps at the top: offset 3 with step 5 gives 0, not -2.
                if (0 <= this.m_iValue - this.m_iSmallChange)
                {
                    this.m_iValue = this.m_iValue - this.m_iSmallChange;
                }
                else
                {
                    this.m_iValue = 0;
                }
            }
            else
            {
                m_ScrollUpDownBtn = ScrollBtnUpDown.ScrollBtnUpDown_DownBtn;

                // Clamps at the bottom: offset 47 with step 5 and travel 49 gives 49.
                if (this.m_iValue + this.m_iSmallChange <= this.iLauretteExtraSize)
                {
                    this.m_iValue = this.m_iValue + this.m_iSmallChange;

                }
                else
                {
                    this.m_iValue = this.iLauretteExtraSize;
                }
            }

            ChangeVScrollWithControl((sender == this.btnUp) ? SB_LINEUP : SB_LINEDOWN, false);

            this.setPartsLocation();

            if (this.ChangeValue != null)
            {
                this.ChangeValue(this);
            }

            // Reset only after ChangeValue has run, so the direction is visible to handlers only
            // during that call.
            m_ScrollUpDownBtn = ScrollBtnUpDown.ScrollBtnUpDown_Normal;
        }
        #endregion

        private MouseButtons DraggingButton;    // マウスで押されているボタン
        private bool IsDragging;                // ドラックしているのならtrue
        /// <summary>
        /// Screen position of the cursor at the last handled move; each move is measured from here.
        /// </summary>
        private Point m_pointOld = Point.Empty;
        public ScrollBtnUpDown m_ScrollUpDownBtn;

        #region ScrollLaurette_MouseDown
        private void ScrollLaurette_MouseDown(object sender, MouseEventArgs e)
        {
            this.DraggingButton = e.Button;
            if (this.DraggingButton == MouseButtons.Left)
            {
                this.IsDragging = true;
                // 座標を覚えておく
                this.m_pointOld = Cursor.Position;
            }
        }
        #endregion

        #region ScrollLaurette_MouseMove
        private void ScrollLaurette_MouseMove(object sender, MouseEventArgs e)
        {
            // ドラッグ中なら
            if (this.IsDragging == true)
            {
                Point pointNew = Cursor.Position;

                // Positive when the mouse moved up. The offset changes by -iSubPosY, so going from
                // Y 200 to 205 gives -5 and moves the thumb down 5.
                int iSubPosY = m_pointOld.Y - pointNew.Y;

                // 移動距離が1ピクセル以上なら
                if (1 <= Math.Abs(iSubPosY))
                {
                    bool isMove = true;
                    if (this.ScrollControl != null)
                    {
                        //下がったか?
                        int iFlagUpDown = (iSubPosY < 0) ? SB_LINEDOWN : SB_LINEUP;

                        //かつ、上端にあるか
                        if (m_iValue + iSubPosY * -1 < 0 && m_iValue == 0)
                        {
                            //丸め込み
                            this.setPartsLocation();
                            // Returning here skips the m_pointOld update, so the next move is
                            // measured from the older point.
                            return;
                        }

                        // 上端を超えたか？
                        if (m_iValue + iSubPosY * -1 < 0)
                        {
                            // 上端にいる場合は処理を抜ける
                            if (this.m_iValue == 0)
                            {
                                return;
                            }
                            // 上端にいない場合は上端に移動させる
                            this.m_iValue = 0;
                        }
                        // 下端を超えたか？
                        else if (m_iValue + iSubPosY * -1 >= this.iLauretteExtraSize)
                        {
                            // 下端にいる場合は処理を抜ける
                            if (this.m_iValue == this.iLauretteExtraSize)
                            {
                                return;
                            }
                            // 下端にいない場合は下端に移動させる
                            this.m_iValue = this.iLauretteExtraSize;
                        }
                        else
                        {
                            this.m_iValue = this.m_iValue + iSubPosY * -1;
                        }
                        // スクロールタイプを渡してスクロールメッセージを送る
                        isMove = ChangeVScrollWithControl(iFlagUpDown, true);
                    }
                    // ビューにコントロールがないとき マウス移動
                    else
                    {
                        // Without a ScrollControl, the offset follows the mouse and is clamped to
                        // 0..iLauretteExtraSize.
                        if (0 <= m_iValue + -iSubPosY && m_iValue + -iSubPosY <= this.iLauretteExtraSize)
                        {
                            this.m_iValue = this.m_iValue + -iSubPosY;
                        }
                        else if (0 > m_iValue + -iSubPosY) // 上端を超えたら上端に置いておく
                        {
                            this.m_iValue = 0;
                        }
                        else if (m_iValue + -iSubPosY >= this.iLauretteExtraSize)	// 下端を超えたら下端に置いておく
                        {
                            this.m_iValue = this.iLauretteExtraSize;
                        }
                    }

                    if (isMove)
                    {
                        setPartsLocation();

                        if (this.ChangeValue != null)
                        {
                            this.ChangeValue(this);
                        }
                    }
                    // Updated only after a move of at least one pixel; the early returns above
                    // leave it as it was.
                    this.m_pointOld = pointNew;
                }
            }
        }
        #endregion

        #region ScrollLaurette_MouseUp
        /// <summary>
        /// Ends the drag, so further MouseMove events leave the offset alone.
        /// </summary>
        private void ScrollLaurette_MouseUp(object sender, MouseEventArgs e)
        {
            this.DraggingButton = MouseButtons.None;
            this.IsDragging = false;

        }
        #endregion

        #region CtmVScrollbar_MouseDown
        /// <summary>
        /// A click on the track pages by m_iLargeChange: above the thumb it moves up and is clamped
        /// at 0; otherwise it moves down.
        /// </summary>
        private void CtmVScrollbar_MouseDown(object sender, MouseEventArgs e)
        {
            // ラウレットより上にあるなら
            if (this.ScrollLaurette.Location.Y > e.Y)
            {
                if (m_iValue - this.m_iLargeChange < 0)
                {
                    this.m_iValue = 0;
                }
                else
                {
                    this.m_iValue = this.m_iValue - m_iLargeChange;
                }
                ChangeVScrollWithControl(SB_PAGEUP, false);
            }
            else
            {
                // No clamp is applied here, so setPartsLocation pins the result. Offset 40 with
                // large change 20 gives 60, the thumb then overlaps the down button, and it is
                // pulled back to 49.
                this.m_iValue = m_iValue + m_iLargeChange;
                ChangeVScrollWithControl(SB_PAGEDOWN, false);
            }

            // パーツの位置指定
            setPartsLocation();

            if (this.ChangeValue != null)
            {
                this.ChangeValue(this);
            }

        }
        #endregion

        #endregion


        #region スクロールバーのコントロール関連

        #region private
        /// <summary>
        /// The control this bar is tied to, set through ScrollControl.
        /// </summary>
        private Control scrollControl;
        /// <summary>
        /// The Win32 WM_VSCROLL message number.
        /// </summary>
        private const int WM_VSCROLL = 0x0115;	/*縦スクロールバーの時*/

        /// <summary>
        /// These match the Win32 scroll-bar request codes (line and page up and down, thumb
        /// position) and are passed to ChangeVScrollWithControl.
        /// </summary>
        public const int SB_LINEUP = 0;
        public const int SB_LINEDOWN = 1;
        public const int SB_PAGEUP = 2;
        public const int SB_PAGEDOWN = 3;
        public const int SB_THUMBPOSITION = 4;
        #endregion

        #region public method
        public Control ScrollControl
        {
            get { return this.scrollControl; }
            set
            {
                scrollControl = value;
            }
        }
        #endregion

        #region private method
        private bool ChangeVScrollWithControl(int flag, bool isMove)
        {
            bool isSystemScroll = false;

            if (this.scrollControl != null)
            {
            }
            return isSystemScroll;
        }
        #endregion

        #endregion

        #region コンポーネント デザイナで生成されたコード

        private System.ComponentModel.IContainer components;
        private CtmScrollButton btnUp;
        private CtmScrollButton btnDown;
        private CtmScrollLaurette ScrollLaurette;
        private System.Windows.Forms.Timer timClickInterval;

        /// <summary>
        /// The repeat timer is created with components as its container, so it is disposed together
        /// with the container here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the designer layout. The button and thumb positions set here are replaced by
        /// setPartsLocation on the first resize.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnDown = new CtmScrollButton();
            this.btnUp = new CtmScrollButton();
            this.ScrollLaurette = new CtmScrollLaurette();
            this.timClickInterval = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            //
            // btnDown
            //
            this.btnDown.ImageButton = Dortanex.PhotoPro.Ui.View.Properties.Resources.ScArw_down;
            this.btnDown.Location = new Point(0, 137);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new Size(14, 13);
            this.btnDown.TabIndex = 1;
            this.btnDown.MouseDown += new MouseEventHandler(this.btnUpDown_MouseDown);
            this.btnDown.MouseLeave += new EventHandler(this.btnUpDown_MouseLeave);
            this.btnDown.MouseUp += new MouseEventHandler(this.btnUpDown_MouseUp);
            //
            // btnUp
            //
            this.btnUp.ImageButton = Dortanex.PhotoPro.Ui.View.Properties.Resources.ScArw_up;
            this.btnUp.Location = new Point(0, 0);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new Size(14, 13);
            this.btnUp.TabIndex = 0;
            this.btnUp.MouseDown += new MouseEventHandler(this.btnUpDown_MouseDown);
            this.btnUp.MouseLeave += new EventHandler(this.btnUpDown_MouseLeave);
            this.btnUp.MouseUp += new MouseEventHandler(this.btnUpDown_MouseUp);
            //
            // ScrollLaurette
            //
            this.ScrollLaurette.Location = new Point(-2, 30);
            this.ScrollLaurette.Name = "ScrollLaurette";
            this.ScrollLaurette.Size = new Size(16, 81);
            this.ScrollLaurette.TabIndex = 2;
            this.ScrollLaurette.MouseDown += new MouseEventHandler(this.ScrollLaurette_MouseDown);
            this.ScrollLaurette.MouseMove += new MouseEventHandler(this.ScrollLaurette_MouseMove);
            this.ScrollLaurette.MouseUp += new MouseEventHandler(this.ScrollLaurette_MouseUp);
            //
            // CtmVScrollBar
            //
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.ScrollLaurette);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnUp);
            this.Name = "CtmVScrollBar";
            this.Size = new Size(16, 150);
            this.MouseDown += new MouseEventHandler(this.CtmVScrollbar_MouseDown);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
