using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SPdriver.Tests
{
    /// <summary>
    /// The driver and another program: the stand-in (LightPenIII.exe) as the whiteboard.
    /// </summary>
    public class WhiteBoardTests
    {
        [Fact]
        public void PenPointsReachTheWhiteboardOfAnotherProgramAsCopyDataText()
        {
            SP3 form = Driver.Form;
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LightPenIII.exe"), "\"Dual Pen White Board\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            List<string> lines = new List<string>();
            Process board = Process.Start(start);
            board.OutputDataReceived += (s, e) => { lock (lines) if (e.Data != null) lines.Add(e.Data); };
            board.BeginOutputReadLine();
            IntPtr window = IntPtr.Zero;
            try
            {
                Assert.True(Driver.WaitFor(() => (window = Win32Api.FindWindow(null, "Dual Pen White Board")) != IntPtr.Zero, 10000));
                // As at the start with the whiteboard there: points instead of the pointer.
                Driver.Set("MouseorPoint", true);
                System.Drawing.Point pointer = Driver.Pointer();
                Driver.Pen("down 640 400");
                Driver.Pen("up");
                Assert.Equal(pointer, Driver.Pointer());
                // The stand-in's line for WM_COPYDATA ends with the text "1,x,y".
                string line = null;
                Assert.True(Driver.WaitFor(() => (line = Find(lines, "0x004A ")) != null, 3000));
                string[] point = line.Substring(line.LastIndexOf(' ') + 1).Split(',');
                Assert.Equal("1", point[0]);
                Assert.InRange(int.Parse(point[1]), 636, 644);
                Assert.InRange(int.Parse(point[2]), 396, 404);

                // The whiteboard's 0x8011 gives the pen back to the pointer; its 0x8012 sends the
                // points to the whiteboard again, and the pointer stays.
                IntPtr driver = Win32Api.FindWindow(null, "SPdriver settings");
                Win32Api.SendMessage(driver, 0x8011, IntPtr.Zero, IntPtr.Zero);
                Driver.Pen("down 300 500");
                Driver.Pen("up");
                System.Drawing.Point moved = Driver.Pointer();
                Driver.AssertNear(new System.Drawing.Point(300, 500), moved, 4);
                Win32Api.SendMessage(driver, 0x8012, IntPtr.Zero, IntPtr.Zero);
                Driver.Pen("down 900 200");
                Driver.Pen("up");
                Assert.Equal(moved, Driver.Pointer());
                Assert.True(Driver.WaitFor(() => PointXs(lines).Exists(x => Math.Abs(x - 900) <= 4), 3000));
                Assert.False(PointXs(lines).Exists(x => Math.Abs(x - 300) <= 4));
            }
            finally
            {
                Driver.Set("MouseorPoint", false);
                Win32Api.PostMessage(window, Win32Api.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                if (!board.WaitForExit(5000))
                {
                    board.Kill();
                }
            }
        }

        private static string Find(List<string> lines, string start)
        {
            lock (lines)
            {
                return lines.Find(l => l.StartsWith(start));
            }
        }

        /// <summary>
        /// The X of each point the whiteboard got as WM_COPYDATA.
        /// </summary>
        private static List<int> PointXs(List<string> lines)
        {
            lock (lines)
            {
                return lines.FindAll(l => l.StartsWith("0x004A ")).ConvertAll(l => int.Parse(l.Substring(l.LastIndexOf(' ') + 1).Split(',')[1]));
            }
        }
    }
}
