/*
 * Tests that drive the one shared settings window, Driver.Form, through the program's own
 * handlers, reached by reflection or by Win32 messages, and then check what reached the simulated
 * camera, its flash, HotKeys.ini or the registry. Click queues a click without blocking, and a
 * later synchronous Driver.OnUi call waits until that click's handler has run. Register reads the
 * simulated camera's last report under the camera's own lock. Tests that change sensor values,
 * mask corners, hotkey files, hit areas or registry keys save the earlier values first and restore
 * them in finally blocks, so later tests see the same state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace SPdriver.Tests
{
    /// <summary>
    /// The settings window's jobs (Ctrl+Q, device selector, sensor controls, start options) and
    /// the RM hotkey switch, run through the program's own code (see Driver).
    /// </summary>
    public class SettingsJobTests
    {
        /// <summary>
        /// Covers instance and static members of any visibility, since OnClick, OnLostFocus and the
        /// simulated camera's members are not public.
        /// </summary>
        private const BindingFlags Member = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// Clicks the control as the mouse does (a check box changes its tick first), without
        /// waiting, as a handler may open a message box.
        /// </summary>
        private static void Click(Control control)
        {
            // BeginInvoke returns at once, so the test thread is not blocked if the handler shows
            // a modal box; OnClick is protected and can only be called through reflection.
            Driver.Form.BeginInvoke((MethodInvoker)(() => typeof(Control).GetMethod("OnClick", Member).Invoke(control, new object[] { EventArgs.Empty })));
        }

        /// <summary>
        /// The last report the simulated camera got for a register (0x03xx, 0x04xx).
        /// </summary>
        private static byte[] Register(int key)
        {
            // The simulated camera's type is looked up by name in the assembly that defines SP3.
            Type camera = typeof(SP3).Assembly.GetType("SPdriver.SimCamera");
            // The read holds the same lock the camera holds, so a report is not read while it is
            // half written.
            lock (camera.GetField("Sync", Member).GetValue(null))
            {
                return (byte[])camera.GetMethod("Register", Member).Invoke(null, new object[] { key });
            }
        }

        private static object RunValue()
        {
            RegistryKey run = Registry.CurrentUser.OpenSubKey(RunKey);
            // Null stands for two cases, a missing Run key or a key without the driver's value.
            return run == null ? null : run.GetValue("iProjector Driver");
        }

        [Fact]
        public void CtrlQShowsTheSettingsWindowThenHidesIt()
        {
            SP3 form = Driver.Form;
            IntPtr window = Win32Api.FindWindow(null, "SPdriver settings");
            try
            {
                // WM_HOTKEY with the id Ctrl+Q is registered under.
                Win32Api.SendMessage(window, 0x0312, (IntPtr)111, IntPtr.Zero);
                Assert.True((bool)Driver.OnUi(() => form.Visible));
                Win32Api.SendMessage(window, 0x0312, (IntPtr)111, IntPtr.Zero);
                Assert.False((bool)Driver.OnUi(() => form.Visible));
            }
            finally
            {
                // Runs even when an assert fails, so the next test starts with the window hidden.
                Driver.OnUi(() => { form.Hide(); return null; });
            }
        }

        [Fact]
        public void TheDeviceSelectorShowsTheCamerasIdsAndCapabilities()
        {
            SP3 form = Driver.Form;
            ComboBox vid = Driver.Get<ComboBox>("VID_List"), pid = Driver.Get<ComboBox>("PID_List");
            ComboBox version = Driver.Get<ComboBox>("SN_List"), type = Driver.Get<ComboBox>("DeviceType_List");
            ListBox caps = Driver.Get<ListBox>("listBox1");
            string[] shown = (string[])Driver.OnUi(() =>
            {
                // A device change lists the vendors again; choosing the first fills the rest.
                pid.Items.Clear();
                version.Items.Clear();
                type.Items.Clear();
                caps.Items.Clear();
                // Sent synchronously on the UI thread, so the vendor list is rebuilt before the
                // first vendor is chosen on the next line.
                Win32Api.SendMessage(form.Handle, 0x0219, (IntPtr)0x0007, IntPtr.Zero);
                vid.SelectedIndex = 0;
                return new[] { vid.Text, pid.Text, version.Text, type.Text };
            });
            // Text of the four selectors for the simulated camera, in the order vendor, product,
            // version, usage.
            Assert.Equal(new[] { "0x1c4d", "0x0302", "0x0100", "Usage Page: 0xff00 Usage: 0x01" }, shown);
            string dump = (string)Driver.OnUi(() =>
            {
                // Copying the list into an array and joining it lets Contains match one capability
                // line anywhere in the dump.
                object[] lines = new object[caps.Items.Count];
                caps.Items.CopyTo(lines, 0);
                return string.Join("\n", lines);
            });
            Assert.Contains("Input report byte length:65", dump);
            Assert.Contains("Output report byte length:65", dump);
        }

        [Fact]
        public void SensorControlsGoToTheCameraAndToTheFlashAndATypedThresholdAbove255IsClamped()
        {
            SP3 form = Driver.Form;
            NumericUpDown threshold = Driver.Get<NumericUpDown>("numeric_threshold"), exposure = Driver.Get<NumericUpDown>("numeric_exposure");
            NumericUpDown gain = Driver.Get<NumericUpDown>("numeric_AGain");
            // Saved so the finally block can restore them and write the old values back to flash.
            decimal[] before = (decimal[])Driver.OnUi(() => new[] { threshold.Value, exposure.Value, gain.Value });
            try
            {
                Driver.OnUi(() =>
                {
                    exposure.Value = 300;
                    gain.Value = 24;
                    // 300 typed into the threshold box, then the box left.
                    foreach (Control box in threshold.Controls)
                    {
                        if (box is TextBox)
                        {
                            // Sets only the inner edit box, as typing would, so Value stays
                            // unchanged until the box validates its text.
                            box.Text = "300";
                        }
                    }
                    // Losing focus makes the NumericUpDown parse its text and clamp the result to
                    // its range, so 300 arrives as the 255 checked below.
                    typeof(Control).GetMethod("OnLostFocus", Member).Invoke(threshold, new object[] { EventArgs.Empty });
                    return null;
                });
                // The camera's registers: threshold 04 01 10 00 01 t, exposure 03 11 lo hi, gain 03 21 g.
                Assert.Equal(255, Register(0x0410)[6]);
                // Exposure 300 is 0x012C, sent low byte first: 0x2C, then 0x01.
                Assert.Equal(new byte[] { 0x2C, 0x01 }, new[] { Register(0x0311)[3], Register(0x0311)[4] });
                Assert.Equal(24, Register(0x0321)[3]);

                // "Write flash": block 0 holds threshold (LE16) at 1, exposure at 3, gain at 22.
                Click(Driver.Get<Button>("btn_writeFlash"));
                // Returns once the click's handler has run.
                Driver.OnUi(() => null);
                byte[] flash = Driver.Flash();
                // Threshold 255 as a little-endian 16-bit value is FF 00 at [1..2], exposure
                // 0x012C is 2C 01 at [3..4], and gain 24 is at [22].
                Assert.Equal(new byte[] { 255, 0, 0x2C, 0x01, 24 }, new[] { flash[1], flash[2], flash[3], flash[4], flash[22] });
            }
            finally
            {
                Driver.OnUi(() =>
                {
                    threshold.Value = before[0];
                    exposure.Value = before[1];
                    gain.Value = before[2];
                    return null;
                });
                // Writes the restored values back so flash matches what it held before the test.
                Click(Driver.Get<Button>("btn_writeFlash"));
                // This call is queued behind the click, so it returns only after the flash write
                // has run.
                Driver.OnUi(() => null);
            }
        }

        [Fact]
        public void TypedMaskCornersGoToTheCameraAndABoxWithoutANumberLeavesThemAsTheyWere()
        {
            SP3 form = Driver.Form;
            Button apply = Driver.Get<Button>("button11");
            TextBox p1x = Driver.Get<TextBox>("textBoxP1X"), p2y = Driver.Get<TextBox>("textBoxP2Y");
            Point[] before = (Point[])Driver.OnUi(() => new[] { SP3.MaskP1, SP3.MaskP2, SP3.MaskP3, SP3.MaskP4 });
            string[] typed = (string[])Driver.OnUi(() => new[] { p1x.Text, p2y.Text });
            // Invoked synchronously through OnUi, unlike Click, so each apply has finished before
            // the next assert.
            Func<object> click = () => typeof(Control).GetMethod("OnClick", Member).Invoke(apply, new object[] { EventArgs.Empty });
            try
            {
                // P1's X moved by 8: the camera's mask register 04 01 04 gets it at [5..6].
                int x = before[0].X + 8;
                Driver.OnUi(() => p1x.Text = x.ToString());
                Driver.OnUi(click);
                Assert.Equal(x, SP3.MaskP1.X);
                // The X is read as a 16-bit little-endian value, so x = 520 would be [5] = 8 and
                // [6] = 2.
                Assert.Equal(x, Register(0x0404)[5] + Register(0x0404)[6] * 256);

                // A box without a number: no corner changes, and nothing is sent.
                Driver.OnUi(() => { p1x.Text = (x + 8).ToString(); return p2y.Text = "ab"; });
                Driver.OnUi(click);
                // P1 keeps x, not x + 8, so the non-numeric P2 Y box rejects the whole apply and
                // not just its own corner.
                Assert.Equal(new Point(x, before[0].Y), SP3.MaskP1);
                Assert.Equal(before[1], SP3.MaskP2);
                // The register still holds x, so nothing was sent to the camera.
                Assert.Equal(x, Register(0x0404)[5] + Register(0x0404)[6] * 256);
            }
            finally
            {
                Driver.OnUi(() => { p1x.Text = typed[0]; return p2y.Text = typed[1]; });
                Driver.OnUi(click);
            }
        }

        [Fact]
        public void RmHotkeyOnOffIsStoredAndDecidesWhetherATouchOnSlotOneMovesThePointer()
        {
            SP3 form = Driver.Form;
            string ini = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "iProjector Driver", "HotKeys.ini");
            // Kept as text and written back in finally, because the test overwrites the file.
            string saved = File.ReadAllText(ini);
            ToolStripMenuItem menu = Driver.Get<ToolStripMenuItem>("RMKotKeyONToolStripMenuItem");
            string caption = (string)Driver.OnUi(() => menu.Text);
            int record = Driver.Get<int>("ONOFFRecord");
            // Cloned so the copy stays as it was while the program's own list changes.
            Point[] slots = (Point[])Driver.Get<Point[]>("HotkeyList").Clone();
            // Mono keeps the registry in folders named in lower case, where Windows' registry ignores
            // case: the whiteboard's App Paths entry is made under both spellings, and the first
            // folder made is removed again.
            Type folders = typeof(RegistryKey).Assembly.GetType("Microsoft.Win32.KeyHandler");
            // The registry's root folder comes from a non-public property of the runtime's
            // registry handler.
            string dir = Path.Combine((string)folders.GetProperty("MachineStore", Member).GetValue(null), "LocalMachine"), made = null;
            foreach (string name in new[] { "software", "microsoft", "windows", "currentversion", "app paths", "lightboxeducation.easiteach.shell.exe" })
            {
                dir = Path.Combine(dir, name);
                // Keeps only the first folder level that did not exist yet; deleting that one
                // folder also removes every level made below it.
                made = made ?? (Directory.Exists(dir) ? null : dir);
            }
            // A sibling of the last lower-case folder, spelled in mixed case, so the entry exists
            // under both spellings.
            string entry = Path.Combine(Path.GetDirectoryName(dir), "LightboxEducation.Easiteach.Shell.exe");
            // The slots' hit areas, read again below into new paths.
            string[] names = new string[20];
            object[] areas = new object[20];
            for (int i = 0; i < 20; i++)
            {
                // The fields are named hotkeypath, hotkeypath2 … hotkeypath20.
                names[i] = "hotkeypath" + (i == 0 ? "" : (i + 1).ToString());
                areas[i] = Driver.Get<GraphicsPath>(names[i]);
                // Each slot gets an empty path, so the ini read below builds the hit areas again
                // and the originals stay untouched for the finally block.
                Driver.Set(names[i], new GraphicsPath());
            }
            try
            {
                // Twenty slots as "RM Hotkey Setting" stores them, read as at the start, with
                // slot 1 at (1100, 150) and RM Hotkey off.
                List<string> lines = new List<string> { "[location]" };
                for (int i = 0; i < 20; i++)
                {
                    lines.Add("X" + (i + 1) + "=" + (i < 10 ? 1100 : 1200));
                    // Slots 1–10 sit at X 1100 and slots 11–20 at X 1200, with Y 150, 183, 216 …
                    // in 33-pixel steps; slot 2 is therefore (1100, 183).
                    lines.Add("Y" + (i + 1) + "=" + (150 + 33 * (i % 10)));
                }
                lines.Add("DefaultON=0");
                File.WriteAllLines(ini, lines);
                // Runs on the UI thread because the read replaces the hit areas that the form
                // uses.
                Driver.OnUi(() => typeof(SP3).GetMethod("RMreadPositionsFromINI").Invoke(form, null));

                Driver.Call("RMKotKeyONToolStripMenuItem_Click", null, EventArgs.Empty);
                // Polls for up to three seconds until the switch has stored its new state in the
                // file.
                Assert.True(Driver.WaitFor(() => File.ReadAllText(ini).Contains("DefaultON=1"), 3000));
                Point elsewhere = Driver.Tap(1000, 650);
                Driver.AssertNear(new Point(1000, 650), elsewhere, 4);
                Driver.Tap(1100, 150);
                // The pointer stays where the previous tap left it, because with the switch on a
                // tap at slot 1 does not move the pointer.
                Assert.Equal(elsewhere, Driver.Pointer());

                Driver.Call("RMKotKeyONToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.True(Driver.WaitFor(() => File.ReadAllText(ini).Contains("DefaultON=0"), 3000));
                // With the switch off, the same tap moves the pointer to within 4 pixels of the
                // touch.
                Driver.AssertNear(new Point(1100, 150), Driver.Tap(1100, 150), 4);

                // The whiteboard's App Paths entry without a Path value: slot 2 is still found.
                Directory.CreateDirectory(dir);
                Directory.CreateDirectory(entry);
                // (1100, 183) is slot 2 in the ini written above, so the lookup returns 2 even
                // though the entry has no Path value.
                Assert.Equal(2, (int)Driver.Run("RMcheckHotKeyPointInArea", 1100.0, 183.0));
            }
            finally
            {
                // Removed first because it lies outside the folder kept in made.
                if (Directory.Exists(entry))
                {
                    Directory.Delete(entry, true);
                }
                if (made != null && Directory.Exists(made))
                {
                    Directory.Delete(made, true);
                }
                File.WriteAllText(ini, saved);
                // The private fields are set back directly, because toggling the menu again would
                // also rewrite the ini.
                Driver.Set("ONOFFRecord", record);
                Driver.Set("HotkeyList", slots);
                for (int i = 0; i < 20; i++)
                {
                    Driver.Set(names[i], areas[i]);
                }
                Driver.OnUi(() => menu.Text = caption);
            }
        }

        [Fact]
        public void StartAtLogOnWritesAndDeletesTheRunValueAndRunLightPenIIIStartsTheProgramCalibrationsTell()
        {
            SP3 form = Driver.Form;
            CheckBox startUp = Driver.Get<CheckBox>("StartUp");
            // Windows has the Run key; Mono's registry gets it here if missing, from the first
            // missing key down.
            string made = null, key = null;
            // Walks the prefixes Software, Software\Microsoft, … and keeps the first one that
            // cannot be opened.
            foreach (string name in RunKey.Split('\\'))
            {
                key = key == null ? name : key + "\\" + name;
                made = made ?? (Registry.CurrentUser.OpenSubKey(key) == null ? key : null);
            }
            // CreateSubKey makes every missing level at once; Close releases the handle it
            // returns.
            Registry.CurrentUser.CreateSubKey(RunKey).Close();
            // The stand-in that the program starts writes the messages it gets to this file.
            string log = Path.Combine(Path.GetTempPath(), "spdriver-standin-" + Guid.NewGuid().ToString("N"));
            // Set in this process, so child processes started after this line inherit it.
            Environment.SetEnvironmentVariable("SPDRIVER_STANDIN_LOG", log);
            IntPtr window = IntPtr.Zero;
            try
            {
                Click(startUp);
                // Ticking writes the executable path as the value, and the second click removes
                // it.
                Assert.True(Driver.WaitFor(() => Application.ExecutablePath.Equals(RunValue()), 3000));
                Click(startUp);
                Assert.True(Driver.WaitFor(() => RunValue() == null, 3000));

                Click(Driver.Get<Button>("ExecuteLightPenIII"));
                // Waits up to 15 seconds for the started program's window to appear.
                Assert.True(Driver.WaitFor(() => (window = Win32Api.FindWindow(null, "LightPenIII")) != IntPtr.Zero, 15000), "LightPenIII did not start");
                // A manual calibration, left with Escape.
                Driver.Call("Menu_CalibrationManual_Click", null, EventArgs.Empty);
                Assert.True(Driver.WaitFor(() => Driver.Get<bool>("IntoCalibration"), 5000));
                Win32Api.SendMessage(Driver.Get<Form>("CalibrationForm").Handle, 0x0100, (IntPtr)0x1B, IntPtr.Zero);
                // SendMessage returns after the key-down has been handled, so the flag can be
                // checked at once without polling.
                Assert.False(Driver.Get<bool>("IntoCalibration"));
                string[] got = null;
                // Waits until the log holds at least two lines, then checks the first two in
                // order.
                Assert.True(Driver.WaitFor(() => File.Exists(log) && (got = File.ReadAllLines(log)).Length >= 2, 5000));
                Assert.StartsWith("0x8016 ", got[0]);
                Assert.StartsWith("0x8017 ", got[1]);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SPDRIVER_STANDIN_LOG", null);
                // Asks the started program to close, then waits up to five seconds for its window
                // to be gone.
                Win32Api.PostMessage(window, Win32Api.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                Driver.WaitFor(() => Win32Api.FindWindow(null, "LightPenIII") == IntPtr.Zero, 5000);
                File.Delete(log);
                if (made != null)
                {
                    // Runs only where this test created part of the Run path, so an existing Run
                    // key is left in place.
                    Registry.CurrentUser.DeleteSubKeyTree(made);
                }
            }
        }
    }
}
