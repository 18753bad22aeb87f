/*
 * Paints an arrow button as its image framed by a one-pixel black border and sizes itself to that
 * framed picture. The framed bitmap is built once, on the first paint after ImageButton is set,
 * and reused for every later paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using System.ComponentModel;

namespace Dortanex.PhotoPro.Ui.View
{
    public class CtmScrollButton : UserControl
    {
        #region property

        #region Image of buttons
        private Image m_ImageButton;
        #endregion

        #region Base button image
        private Image m_ImageButtonBase;
        #endregion

        #region iImageButtonsize
        /// <summary>
        /// Setting this after the first paint does not rebuild the framed image, because the cached
        /// bitmap is kept once it has been made.
        /// </summary>
        [Category("Behavior"),
        Description("Gets or sets Scroll Button."),
        Browsable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Image ImageButton
        {
            set
            {
                m_ImageButton = value;
            }
            get
            {
                return m_ImageButton;
            }
        }
        #endregion

        #endregion

        #region The method of the UserControl

        #region Form the Managed Code the operation

        #region WndProc
        /// <summary>
        /// Filtered messages get a result of 0 and are not passed on, as in the other scroll bar
        /// parts.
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

        #region Image resource manager
        System.ComponentModel.IContainer components;
        #endregion

        #region Constructor
        public CtmScrollButton()
        {
            InitializeComponent();

            // Not selectable, so clicking the button does not take keyboard focus.
            this.SetStyle(ControlStyles.Selectable, false);
        }
        #endregion

        #region OnPaint Event
        /// <summary>
        /// With no image nothing is drawn and the size stays as it is. After drawing, Width and
        /// Height are set to the framed bitmap, which is two pixels larger than the image each way.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_ImageButton != null)
            {
                if (m_ImageButtonBase == null)
                {
                    //Create a cached of resources because there is a possibility of being called each time if it is placed in OnPaint
                    m_ImageButtonBase = createButtonImage();
                }
            }
            else
            {
                //If you do not select an image, do not display
                return;
            }

            e.Graphics.DrawImage(m_ImageButtonBase, 0, 0);
            this.Width = m_ImageButtonBase.Width;
            this.Height = m_ImageButtonBase.Height;
        }
        #endregion

        #region caches of Button images
        private Image createButtonImage()
        {
            // Two extra pixels each way leave room for the border: an 11×12 image becomes a 13×14
            // bitmap with the image drawn at (1, 1).
            Bitmap buttonImage = new Bitmap(m_ImageButton.Width + 2, m_ImageButton.Height + 2);

            Graphics g = Graphics.FromImage(buttonImage);
            //Fill with black
            g.FillRectangle(Brushes.Black, 0, 0, buttonImage.Width, buttonImage.Height);
            //Border pasted
            g.DrawImage(m_ImageButton, 1, 1, m_ImageButton.Width, m_ImageButton.Height);

            g.Dispose();

            return buttonImage;
        }
        #endregion
        #endregion

        #region reource display Dispose process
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
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CtmScrollButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.DoubleBuffered = true;
            this.Name = "CtmScrollButton";
            this.ResumeLayout(false);

        }
        #endregion

    }

}
