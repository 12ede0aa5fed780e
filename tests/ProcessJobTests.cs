using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SPdriver.Tests
{
    /// <summary>
    /// Jobs that end or restart the program, run on the program started as its own process, as
    /// the README starts it, with a camera folder and a HOME of its own. Driven from outside (its
    /// pen file, window messages from this process) and checked by what it leaves.
    /// </summary>
    public class ProcessJobTests
    {
        private static readonly string Flash = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "flash.bin");

        // XWindows is internal to the program, so it is reached by reflection.
        private static readonly Type XWindows = typeof(SP3).Assembly.GetType("SPdriver.XWindows");

        /// <summary>
        /// Another program's window with that title, IntPtr.Zero when none is.
        /// </summary>
        private static IntPtr Find(string title)
        {
            // Mono's X driver, started here, sets its X error handler: a window closing during the
            // search is then reported, where Xlib's own handler would end this process.
            Point unused = Cursor.Position;
            return (IntPtr)XWindows.GetMethod("Find").Invoke(null, new object[] { title });
        }

        /// <summary>
        /// Starts the program over a camera with that flash; returns the camera's folder.
        /// </summary>
        private static string Start(byte[] flash)
        {
            string root = Path.Combine(Path.GetTempPath(), "spdriver-process-" + Guid.NewGuid().ToString("N"));
            string sim = Path.Combine(root, "sim"), home = Path.Combine(root, "home");
            Directory.CreateDirectory(sim);
            File.WriteAllBytes(Path.Combine(sim, "flash.bin"), flash);
            File.WriteAllText(Path.Combine(sim, "pen"), "");
            // What Windows and the installer provide; without HotKeys.ini it would restart.
            Directory.CreateDirectory(Path.Combine(home, ".mono/registry/CurrentUser/software/microsoft/windows/currentversion/run"));
            Directory.CreateDirectory(Path.Combine(home, "iProjector Driver"));
            File.WriteAllText(Path.Combine(home, "iProjector Driver", "HotKeys.ini"), "");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"iProjector Driver.exe\"");
            start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            start.UseShellExecute = false;
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["SPDRIVER_SIM"] = sim;
            start.EnvironmentVariables["LANG"] = "en_US.UTF-8";
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Its output is dropped: Gtk's locale notes, and the X errors of a hotkey grab that the
            // in-process program may already hold.
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            Process program = Process.Start(start);
            program.BeginOutputReadLine();
            program.BeginErrorReadLine();
            return sim;
        }

        /// <summary>
        /// Ids of the running programs over that camera folder (a restart keeps the environment).
        /// </summary>
        private static List<int> Programs(string sim)
        {
            List<int> ids = new List<int>();
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                int id;
                try
                {
                    // Only the program's own environment is read.
                    if (int.TryParse(Path.GetFileName(dir), out id) && File.ReadAllText(dir + "/cmdline").Contains("iProjector Driver.exe")
                        && File.ReadAllText(dir + "/environ").Contains("SPDRIVER_SIM=" + sim + "\0"))
                    {
                        ids.Add(id);
                    }
                }
                catch (Exception)
                {
                    // Ended meanwhile.
                }
            }
            return ids;
        }

        /// <summary>
        /// Waits until a single program other than old runs over the folder; returns its id.
        /// </summary>
        private static int Next(string sim, int old, int ms = 60000)
        {
            int id = 0;
            Driver.WaitFor(() =>
            {
                List<int> ids = Programs(sim);
                id = ids.Count == 1 && ids[0] != old ? ids[0] : 0;
                return id != 0;
            }, ms);
            return id;
        }

        /// <summary>
        /// Ends every program over the folder, waits for their windows to go, removes the folder.
        /// </summary>
        private static void End(string sim)
        {
            Assert.True(Driver.WaitFor(() =>
            {
                foreach (int id in Programs(sim))
                {
                    try
                    {
                        Process.GetProcessById(id).Kill();
                    }
                    catch (Exception)
                    {
                    }
                }
                return Programs(sim).Count == 0;
            }, 10000));
            Driver.WaitFor(() => Find("SPdriver settings") == IntPtr.Zero && Find("Info.") == IntPtr.Zero, 10000);
            Directory.Delete(Path.GetDirectoryName(sim), true);
        }

        private static void Pen(string sim, string line)
        {
            File.AppendAllText(Path.Combine(sim, "pen"), line + "\n");
        }

        /// <summary>
        /// Appends the line every second until done holds, at most a minute: the camera takes
        /// only lines appended after the program has started it.
        /// </summary>
        private static bool Repeat(string sim, string line, Func<bool> done)
        {
            for (int i = 0; i < 60; i++)
            {
                Pen(sim, line);
                if (Driver.WaitFor(done, 1000))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Touches the screen and lifts the pen; true when the pointer reached the point meanwhile.
        /// </summary>
        private static bool Touch(string sim, int x, int y)
        {
            Cursor.Position = Point.Empty;
            bool moved = Repeat(sim, "down " + x + " " + y, () =>
            {
                Point p = Cursor.Position;
                return Math.Abs(p.X - x) <= 4 && Math.Abs(p.Y - y) <= 4;
            });
            Pen(sim, "up");
            return moved;
        }

        [Fact]
        public void UnplugLeavesTheProgramWaitingAndPlugRestartsItThenATouchMovesThePointer()
        {
            string sim = Start(File.ReadAllBytes(Flash));
            try
            {
                int first = Next(sim, 0);
                Assert.True(first != 0 && Touch(sim, 300, 200), "the program did not start");
                Pen(sim, "unplug");
                Assert.False(Driver.WaitFor(() => Next(sim, first, 0) != 0 || Programs(sim).Count == 0, 5000), "unplug restarted the program");
                int plugged = 0;
                Assert.True(Repeat(sim, "plug", () => (plugged = Next(sim, first, 0)) != 0), "plug did not restart the program");
                Assert.True(Touch(sim, 700, 500), "a touch after plug did not move the pointer");
            }
            finally
            {
                End(sim);
            }
        }

        [Fact]
        public void Message8001FromAnotherProgramEndsTheProgram()
        {
            string sim = Start(File.ReadAllBytes(Flash));
            try
            {
                Assert.NotEqual(0, Next(sim, 0));
                IntPtr window = IntPtr.Zero;
                Assert.True(Driver.WaitFor(() => (window = Find("SPdriver settings")) != IntPtr.Zero, 60000));
                XWindows.GetMethod("Post").Invoke(null, new object[] { window, 0x8001, IntPtr.Zero, IntPtr.Zero });
                Assert.True(Driver.WaitFor(() => Programs(sim).Count == 0, 20000), "the program did not end");
            }
            finally
            {
                End(sim);
            }
        }

        [Fact]
        public void StartAtAResolutionWithoutCalibrationAsksForOne()
        {
            // The 16:10 block (tag 0x0F at 0xA0) with its flag at 0xA1 cleared: never calibrated.
            byte[] flash = File.ReadAllBytes(Flash);
            flash[0xA1] = 0;
            string sim = Start(flash);
            try
            {
                Assert.True(Driver.WaitFor(() => Find("Info.") != IntPtr.Zero, 60000), "no prompt for the screen's calibration");
            }
            finally
            {
                End(sim);
            }
        }
    }
}
