/*
 * Draws a progress bar itself instead of leaving it to the system. The themed bar frame is
 * rendered first, then a vertical gradient running from BackColor to ForeColor fills the part
 * matching Value. Everything is composed in an off-screen bitmap and copied to the control in one
 * step.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Launcher
{
    public class ExtProgressBar: ProgressBar
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr w, IntPtr l);


        public ExtProgressBar():base()
        {
            // Without UserPaint the native control draws itself and OnPaint below is never
            // invoked.
            SetStyle(ControlStyles.UserPaint, true);
        }
        /// <summary>
        /// Left empty so nothing is erased before OnPaint copies its full-size bitmap over the
        /// control.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Image bmp = new Bitmap(Width, Height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    Rectangle rect = new Rectangle(0, 0, Width, Height);
                    double scaleFactor = (((double)Value) - Minimum) / (((double)Maximum) - Minimum);
                    if (ProgressBarRenderer.IsSupported)
                    {
                        ProgressBarRenderer.DrawHorizontalBar(g, rect);
                    }
                    rect.Inflate(new Size(-2, -2));
                    // Inner width is the bar width less 2 pixels per side, scaled by
                    // Value/Maximum: a 104-pixel bar at Value 50 of Maximum 100 gets 100 * 0.5 =
                    // 50 pixels.
                    rect.Width = (int)(rect.Width * (((double)Value) / Maximum));
                    // A gradient brush cannot be built on a zero-width rectangle, so an empty bar
                    // still gets one pixel.
                    if (rect.Width == 0)
                        rect.Width = 1;
                    using (LinearGradientBrush brush = new LinearGradientBrush(rect, BackColor, ForeColor, LinearGradientMode.Vertical))
                        g.FillRectangle(brush, 2, 2, rect.Width, rect.Height);
                    e.Graphics.DrawImage(bmp, 0, 0);
                    bmp.Dispose();
                }
            }

            
        }
        /// <summary>
        /// Alternative painting straight onto the control's Graphics, scaling by (Value -
        /// Minimum)/(Maximum - Minimum) and using the gradient colours in reverse order.
        /// </summary>
        protected void OnPaint1(PaintEventArgs e)
        {
            LinearGradientBrush br = null;
            Rectangle rec = new Rectangle(0, 0, Width, Height);
            double scaleFactor = (((double)Value) - Minimum) / (((double)Maximum) - Minimum);
            if (ProgressBarRenderer.IsSupported)
            {
                ProgressBarRenderer.DrawHorizontalBar(e.Graphics, rec);
            }


            rec.Width = (int)(rec.Width * scaleFactor - 4);
            rec.Height = rec.Height - 4;

            br = new LinearGradientBrush(rec, ForeColor, BackColor, LinearGradientMode.Vertical);

            e.Graphics.FillRectangle(br, 2, 2, rec.Width, rec.Height);
        }

    }
}
