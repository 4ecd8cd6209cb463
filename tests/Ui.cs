using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The program's parts share static state (the server, Config.ini, UITool's event).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoRobot.Tests
{
    static class Ui
    {
        /// <summary>Pumps this thread's window messages until the condition holds or time is up.</summary>
        public static bool Pump(Func<bool> until, double seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!until())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "autorobot-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string TodaysLogFile()
        {
            return Path.Combine(Path.GetDirectoryName(typeof(Log).Assembly.Location), "Log", DateTime.Now.ToString("yyyyMMdd") + ".log");
        }

        /// <summary>Today's log file, read while the logger may still be writing it.</summary>
        public static string TodaysLog()
        {
            string file = TodaysLogFile();
            if (!File.Exists(file))
            {
                return "";
            }
            using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
