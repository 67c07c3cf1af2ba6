/*
 * Sets the process-wide WinForms display defaults: visual styles, GDI+ text rendering off by
 * default, and system-aware high-DPI scaling, before any window exists.
 */
using System.Windows.Forms;

namespace ImageClassifierForm
{
    internal static class ApplicationConfiguration
    {
        /// <summary>
        ///  Initializes the application configuration.
        /// </summary>
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.SetHighDpiMode(HighDpiMode.SystemAware);
        }
    }
}
