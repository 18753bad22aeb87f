/*
 * Static drawing helpers for the view. Both the outline and fill methods build a rounded-rectangle
 * path from one shared builder and dispose it after each call. A fit calculation sizes an image
 * inside a rectangle, and a small three-value tuple is also defined.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Dortanex.PhotoPro
{
    /// <summary>
    /// Ui.View の描画の補助（角丸矩形、画像の収まる矩形）と、アダプタが返す3つ組
    /// </summary>
    public static class Utility
    {
        public class Tuple<T1, T2, T3>
        {
            public T1 Item1 { get; private set; }
            public T2 Item2 { get; private set; }
            public T3 Item3 { get; private set; }

            public Tuple(T1 item1, T2 item2, T3 item3)
            {
                Item1 = item1;
                Item2 = item2;
                Item3 = item3;
            }
        }

        private static GraphicsPath GetRoundedRectanglePath(int x, int y, int width, int height, int radius)
        {
            // Each corner arc lies in a d-by-d square, with start angles 180, 270, 0 and 90 going
            // clockwise from the top-left corner. CloseFigure joins the arcs with straight edges.
            int d = 2 * radius;
            GraphicsPath path = new GraphicsPath();
            path.AddArc(x, y, d, d, 180, 90);
            path.AddArc(x + width - d, y, d, d, 270, 90);
            path.AddArc(x + width - d, y + height - d, d, d, 0, 90);
            path.AddArc(x, y + height - d, d, d, 90, 90);
            path.CloseFigure();
            return path;
        }

        public static void DrawRoundedRectangle(Graphics graphics, Pen pen, int x, int y, int width, int height, int radius)
        {
            using (GraphicsPath path = GetRoundedRectanglePath(x, y, width, height, radius))
            {
                graphics.DrawPath(pen, path);
            }
        }

        public static void FillRoundedRectangle(Graphics graphics, Brush brush, Rectangle rect, int radius)
        {
            using (GraphicsPath path = GetRoundedRectanglePath(rect.X, rect.Y, rect.Width, rect.Height, radius))
            {
                graphics.FillPath(brush, path);
            }
        }

        /// <summary>
        /// 画像を縦横比のまま fit に収めた矩形（小さい画像は拡大しない）。hAlign/vAlign は余白の配分（0:左上 50:中央 100:右下）。
        /// </summary>
        public static Rectangle GetSizedImageBounds(Image image, Rectangle fit, float hAlign, float vAlign)
        {
            // The scale is the larger of the width and height ratios, clamped to at least 1 so
            // small images are never enlarged. Example: 1200x800 fitted to 300x300 gives ratios 4
            // and 2.67, so the scale is 4 and the result is 300x200.
            float scale = Math.Max(1.0f, Math.Max((float)image.Width / fit.Width, (float)image.Height / fit.Height));
            int width = (int)Math.Round(image.Width / scale);
            int height = (int)Math.Round(image.Height / scale);
            // Alignment is a percentage of the leftover space, truncated to int. In the example
            // above, vAlign 50 shifts the image down by 0.5 × 100 = 50, and hAlign 100 would put
            // it flush right.
            return new Rectangle(fit.Left + (int)(hAlign / 100.0f * (fit.Width - width)),
                                 fit.Top + (int)(vAlign / 100.0f * (fit.Height - height)), width, height);
        }
    }
}
