using System;
using System.IO;

namespace MWLib
{
    /// <summary>
    /// Appends exceptions to the error log file MW.ERRORLOG.
    /// </summary>
    public static class ErrorLog
    {
        private static readonly object logLock = new object();

        public static void ErrorRoutine(string mode, Exception e, bool handled)
        {
            // Entries come from several logging threads at once, so writes are serialized.
            lock (logLock)
            {
                string folder = Path.GetDirectoryName(MW.ERRORLOG.Replace('\\', Path.DirectorySeparatorChar));
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                string entry = DateTime.Now.ToString() + " [" + mode + "] " + (handled ? "Handled" : "Unhandled") +
                               " exception: " + e.ToString() + Environment.NewLine;
                File.AppendAllText(MW.ERRORLOG, entry);
            }
        }
    }
}
