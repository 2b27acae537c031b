using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Signature
{
    /// <summary>
    /// Signature box. The user signs by pressing the stylus (or mouse) and dragging; the strokes
    /// are kept in a bitmap the size of the control.
    /// </summary>
    public class Signature : Control
    {
        private Bitmap bitmap;
        private Point lastPoint;

        /// <summary>
        /// While true, strokes are ignored.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Writes the signature as a PNG file.
        /// </summary>
        public void SaveBitmap(string fileName)
        {
            bitmap.Save(fileName, ImageFormat.Png);
        }

        /// <summary>
        /// Empties the signature to BackColor.
        /// </summary>
        public void Clear()
        {
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(BackColor);
            }
            Invalidate();
        }

        /// <summary>
        /// Makes a bitmap of the new size, keeping what was drawn.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (Width > 0 && Height > 0)
            {
                Bitmap old = bitmap;
                bitmap = new Bitmap(Width, Height);
                Clear();
                if (old != null)
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.DrawImage(old, 0, 0);
                    }
                    old.Dispose();
                }
            }
        }

        /// <summary>
        /// Starts a stroke where the stylus went down.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            lastPoint = e.Location;
        }

        /// <summary>
        /// Draws a line from the last point while the stylus is down.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left && !ReadOnly)
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.DrawLine(Pens.Black, lastPoint, e.Location);
                }
                lastPoint = e.Location;
                Invalidate();
            }
        }

        /// <summary>
        /// Shows the signature.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawImage(bitmap, 0, 0);
        }
    }
}
