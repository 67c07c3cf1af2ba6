using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ReaLTaiizor.Controls;
using ReaLTaiizor.Defender;

namespace ImageClassifierForm
{
    internal static class Program
    {
        // Set once an error is logged, so the crash log outlives a run that closes normally.
        private static bool _errorLogged;

        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Set the unhandled exception mode so WinForms doesn't just silently fail
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

            // Attach global exception handlers
            Application.ThreadException += GlobalThreadExceptionHandler;
            // This catches exceptions from non-UI threads, which WinForms cannot route to
            // ThreadException; the process is already terminating when it fires.
            AppDomain.CurrentDomain.UnhandledException += GlobalUnhandledExceptionHandler;
            
            // Visual styles and text rendering must be set before the first form is created, so
            // this stays ahead of Application.Run.
            ApplicationConfiguration.Initialize();
            
            try
            {
                Application.Run(new Defender());
            }
            catch (Exception ex)
            {
                // Catch any exception that escapes the Application.Run loop
                LogError("Application Startup Exception", ex);
                ShowFriendlyErrorAndExit(ex);
            }

            // Remove the crash log after the UI has closed without any errors
            if(!_errorLogged && File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "crash_log.txt")))
            {
                // A log written during this run stays; crashes that reach ShowFriendlyErrorAndExit
                // never get here, because Environment.Exit ends the process first.
                File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "crash_log.txt"));
            }
        }

        private static void GlobalThreadExceptionHandler(object sender, ThreadExceptionEventArgs e)
        {
            LogError("UI Thread Exception", e.Exception);
            ShowFriendlyErrorAndExit(e.Exception);
        }

        private static void GlobalUnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject can be any object, so a non-Exception throw is wrapped to give
            // LogError a message and stack to write.
            var ex = e.ExceptionObject as Exception ?? new Exception("Unknown unhandled exception occurred.");
            LogError("Background Thread Exception", ex);
            ShowFriendlyErrorAndExit(ex);
        }

        /// <summary>
        /// Appends rather than overwrites, so several failures in one run all stay in crash_log.txt
        /// beside the executable.
        /// </summary>
        public static void LogError(string errorType, Exception ex)
        {
            _errorLogged = true;
            try
            {
                string appFolder = AppDomain.CurrentDomain.BaseDirectory;
                string logPath = Path.Combine(appFolder, "crash_log.txt");

                string logContent = 
                    $"=================================================================\n" +
                    $"Timestamp:   {DateTime.Now:yyyy-MM-dd HH:mm:ss}\n" +
                    $"Error Type:  {errorType}\n" +
                    $"Message:     {ex.Message}\n" +
                    $"Source:      {ex.Source}\n" +
                    $"-----------------------------------------------------------------\n" +
                    $"Stack Trace:\n{ex.StackTrace}\n" +
                    $"=================================================================\n\n";

                // This can fail when the install folder is read-only, which is why the whole body
                // is guarded.
                File.AppendAllText(logPath, logContent);
            }
            catch
            {
                // If logging fails completely, silently discard to prevent cascading crashes
            }
        }

        /// <summary>
        /// Environment.Exit ends the process even from a background thread, so no later handler or
        /// cleanup in Main runs.
        /// </summary>
        private static void ShowFriendlyErrorAndExit(Exception ex)
        {
            MessageBox.Show(
                $"An unexpected application error occurred. The application will now close.\n\nDetails: {ex.Message}\n\nA crash log has been saved to your installation folder.",
                "Application Error",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error
            );

            // Kill the app safely
            Environment.Exit(1);
        }
    }
}
