/*
 * Logging helpers that write text to the debug console and report to Xamarin Insights on
 * background tasks, swallowing failures of the report itself.
 */
using System;

namespace Mobile.Services
{
    public static class LogService
    {
        /// <summary>
        /// An extension on Exception. The exception itself is reported, then its text goes through
        /// Log(string), which reports a second exception built from that text.
        /// </summary>
        public static void Log(this Exception ex, bool writeToDebugConsole = true)
        {
            try
            {
                WorkerService.RunNewTask(() =>
                {
                    Xamarin.Insights.Report(ex);
                });
                Log(ex.ToString(), writeToDebugConsole);
            }
            catch 
            {

            }
        }

        public static void Log(string details, bool writeToDebugConsole = true)
        {
            // Console output is written synchronously; only the report runs in the background.
            if (writeToDebugConsole) WriteToDebugConsole(details);

            WorkerService.RunNewTask(() =>
            {
                try
                {
                    var ex = new Exception(details);
                    Xamarin.Insights.Report(ex);
                }
                catch (Exception)
                {
                }
            });
        }

        public static void WriteToDebugConsole(string outputString)
        {
            System.Diagnostics.Debug.WriteLine(outputString);
        }
    }
}
