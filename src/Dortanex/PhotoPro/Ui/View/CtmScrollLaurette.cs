/*
 * Paints a scroll thumb by building a bitmap the size of the control from four images: a spacer
 * tiled along its length, end caps at both ends and a grip centred in the middle. bVhStatus
 * chooses a horizontal or vertical layout, and the vertical images are the defaults. The composite
 * is cached and rebuilt only when the size changes or when no image exists at paint time, so new
 * images or a new orientation take effect at the next rebuild.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dortanex.PhotoPro.Ui.View
{
    public class CtmScrollLaurette : UserControl
    {
        #region property

        #region Use image on scroll
        /// <summary>
        /// Cached composite drawn by OnPaint; disposed and replaced on every size change.
        /// </summary>
        private Image m_ImageLaurette;
        #endregion

        #region iImageScLaurette
        public Image ImageScLauretteMid
        {
            set
            {
                m_ImageScLauretteMid = value;
            }
        }
        public Image ImageScLauretteTop
        {
            set
            {
                m_ImageScLauretteTop = value;
            }
        }
        public Image ImageScLauretteBottom
        {
            set
            {
                m_ImageScLauretteBottom = value;
            }
        }
        public Image ImageScLauretteSpacer
        {
            set
            {
                m_ImageScLauretteSpacer = value;
            }
        }
        #endregion

        #region iVhStatus
        /// <summary>
        /// True lays the parts out along the width, false along the height.
        /// </summary>
        public bool bVhStatus
        {
            set
            {
                m_bVhStatus = value;
            }
        }
        #endregion

        private bool m_bVhStatus;
        #endregion

        #region The method of the UserControl

        #region Form the Managed Code the operation

        #region WndProc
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
        #endregion

        #region Images the Resources
        /// <summary>
        /// Vertical thumb images by default; the horizontal bar replaces them through the setters.
        /// </summary>
        private Image m_ImageScLauretteMid = Properties.Resources.LauretteVMid;
        private Image m_ImageScLauretteTop = Properties.Resources.LauretteVTop;
        private Image m_ImageScLauretteBottom = Properties.Resources.LauretteVBottom;
        private Image m_ImageScLauretteSpacer = Properties.Resources.LauretteVSpacer;
        #endregion

        #region Brush variable
        private SolidBrush m_BrudhBackgroundOut = new SolidBrush(Color.FromArgb(0, 0, 0));
        private SolidBrush m_BrudhBackgroundIn = new SolidBrush(Color.FromArgb(107, 106, 109));
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public CtmScrollLaurette()
        {
            InitializeComponent();
            DoubleBuffered = true;
            // Not selectable, so pressing it to drag does not take focus.
            this.SetStyle(ControlStyles.Selectable, false);
        }
        #endregion


        #region When Repaint 
        /// <summary>
        /// Builds the composite if none exists yet, then draws it at its own size from the top-left
        /// corner.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            this.SuspendLayout();
            if (m_ImageLaurette == null)
            {
                //Spools image, has been produced and a data-by combining the
                m_ImageLaurette = createImageLauretteSpacer();
            }

            // アルゴリズムを高品質に
            Graphics g = e.Graphics;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            g.DrawImage(m_ImageLaurette, 0, 0, m_ImageLaurette.Width, m_ImageLaurette.Height);
            this.ResumeLayout(false);
        }
        #endregion

        #region uses the image, and image data to combine, and the bar between when extending
        /// <summary>
        /// Spools image, have been made ​​data that combines image and image to use to gel to around
        /// </summary>
        /// <returns>Making data</returns>
        private Image createImageLauretteSpacer()
        {
            // A zero-sized control cannot back a bitmap, so no image is made and null is returned.
            if (Width == 0 || Height == 0)
            {
                return null;
            }

            //Reserve storage area of ​​the same size
            Bitmap imageLaurette = new Bitmap(Width, Height);

            //Sampling
            Graphics g = Graphics.FromImage(imageLaurette);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            //No change in the original image
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;

            // Horizontal case: the caps sit at the left and right edges and the grip is centred.
            // For a 62-pixel width and a 6-pixel grip, the grip starts at round(31) − round(3) =
            // 28. The caps and grip are drawn after the spacer, so they lie over it.
            if (m_bVhStatus)
            {
                #region drawing the image of the horizontal
                //Draw the spool spacer
                for (int i = 0; i < Width; i += m_ImageScLauretteSpacer.Width)
                {
                    // Tiles start at the left edge and step by the spacer's own width; the last
                    // tile may run past the right edge and is cut off by the bitmap.
                    g.DrawImage(m_ImageScLauretteSpacer, i, 0, m_ImageScLauretteSpacer.Width, m_ImageScLauretteSpacer.Height);
                }

                // To be spools at the top of the drawing
                g.DrawImage(m_ImageScLauretteTop, 0, 0, m_ImageScLauretteTop.Width, m_ImageScLauretteTop.Height);
                // To be spools at the bottom of the drawing
                g.DrawImage(m_ImageScLauretteBottom, Width - m_ImageScLauretteBottom.Width, 0, m_ImageScLauretteBottom.Width, m_ImageScLauretteBottom.Height);
                // To be spools in the middle of drawing
                g.DrawImage(m_ImageScLauretteMid, (int)Math.Round(Width / 2f) - (int)Math.Round(m_ImageScLauretteMid.Width / 2f), 0, m_ImageScLauretteMid.Width, m_ImageScLauretteMid.Height);
                #endregion
            }
            else
            {
                #region drawing the image of the vertical
                //Draw the spool spacer
                for (int i = 0; i < Height; i += m_ImageScLauretteSpacer.Height)
                {
                    // The vertical case mirrors the horizontal one along the height, tiling
                    // downward by the spacer's height.
                    g.DrawImage(m_ImageScLauretteSpacer, 0, i, m_ImageScLauretteSpacer.Width, m_ImageScLauretteSpacer.Height);
                }

                // To be spools at the top of the drawing
                g.DrawImage(m_ImageScLauretteTop, 0, 0, m_ImageScLauretteTop.Width, m_ImageScLauretteTop.Height);
                // To be spools at the bottom of the drawing
                g.DrawImage(m_ImageScLauretteBottom, 0, Height - m_ImageScLauretteBottom.Height, m_ImageScLauretteBottom.Width, m_ImageScLauretteBottom.Height);
                // To be spools in the middle of drawing
                g.DrawImage(m_ImageScLauretteMid, 0, (int)Math.Round(Height / 2f) - (int)Math.Round(m_ImageScLauretteMid.Height / 2f), m_ImageScLauretteMid.Width, m_ImageScLauretteMid.Height);
                #endregion
            }

            // Releases only the drawing surface; the bitmap is returned to become the cache.
            g.Dispose();

            return imageLaurette;
        }
        #endregion

        #region processing due to a change in size
        /// <summary>
        /// The old composite no longer fits the size, so it is released before a new one is built
        /// for the new Width and Height.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (m_ImageLaurette != null)
            {
                m_ImageLaurette.Dispose();
                m_ImageLaurette = null;
            }
            m_ImageLaurette = createImageLauretteSpacer();

            base.OnSizeChanged(e);
        }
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
            // CtmScrollLaurette
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.DoubleBuffered = true;
            this.Name = "CtmScrollLaurette";
            this.ResumeLayout(false);

        }
        #endregion


    }
}
