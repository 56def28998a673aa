using System.Reflection;
using System.Windows.Forms;

namespace CommonLib
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Sets the protected Control.DoubleBuffered of any control, to stop its flicker.
        /// </summary>
        public static void DoubleBuffered(this Control control, bool enabled)
        {
            typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(control, enabled, null);
        }
    }
}
