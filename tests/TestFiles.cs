using System;
using System.IO;
using MWLib;

namespace Tests
{
    /// <summary>
    /// Points MW's per-user folder and error log at a fresh temporary folder, and gives each test
    /// its own scratch folder there.
    /// </summary>
    public static class TestFiles
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "mwtests-" + Guid.NewGuid().ToString("N"));

        static TestFiles()
        {
            Directory.CreateDirectory(Root);
            MW.LOCALAPPDATADIR = Root;
            MW.ERRORLOG = Path.Combine(Root, "logs") + @"\ErrorLog.txt";
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
