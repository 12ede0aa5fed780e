/*
 * Drives the one program that Driver.Form starts, over the simulated camera, and checks what a
 * user would see. Tests read and set SP3 members by name on the UI thread, append pen lines, and
 * compare the pointer, control values and flash against expected points. Every test shares the
 * same running program. Any test that changes the touch mode, the mask or the calibration puts it
 * back in a finally block, so later tests still see mouse mode, the factory mask and the manual
 * calibration.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SPdriver.Tests
{
    /// <summary>
    /// The program's jobs, run through its own code over the simulated camera (see Driver).
    /// The screen is 1280x800, so calibration targets sit at 10 % from each edge.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void StartFindsTheCameraReadsTheFlashAndEnablesTheDeviceMenus()
        {
            // Reading Driver.Form starts the program the first time and waits until it reports the
            // camera.
            SP3 form = Driver.Form;
            foreach (string menu in new[] { "Menu_Calibration", "Menu_ImageCalibration", "Menu_Preview", "Menu_Mask_Calibration", "Menu_Threshold_Adjust", "Menu_TouchFunction" })
            {
                Assert.True(Driver.Get<ToolStripMenuItem>(menu).Enabled, menu);
            }
            // Flash block 0: threshold (LE16) at 1, exposure at 3, analog gain at 22.
            byte[] flash = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "flash.bin"));
            // Threshold is little-endian. For example, bytes 44 and 1 give 44 + 1 * 256 = 300 in
            // the box.
            Assert.Equal(flash[1] + flash[2] * 256, (int)Driver.Get<NumericUpDown>("numeric_threshold").Value);
            Assert.Equal(flash[3] + flash[4] * 256, (int)Driver.Get<NumericUpDown>("numeric_exposure").Value);
            // Analog gain is a single byte, so it is compared as it is.
            Assert.Equal(flash[22], (int)Driver.Get<NumericUpDown>("numeric_AGain").Value);
        }

        [Fact]
        public void PenInMouseModeMovesThePointerToThePointAndClicksThere()
        {
            SP3 form = Driver.Form;
            // A window under the pen records the clicks it gets.
            System.Collections.Generic.List<string> clicks = new System.Collections.Generic.List<string>();
            Point downAt = Point.Empty;
            // The probe is built on the UI thread so that thread's message loop pumps it. It
            // covers the primary screen, so any click the program makes lands on it.
            Form probe = (Form)Driver.OnUi(() =>
            {
                Form f = new Form();
                f.FormBorderStyle = FormBorderStyle.None;
                f.StartPosition = FormStartPosition.Manual;
                f.Bounds = Screen.PrimaryScreen.Bounds;
                // downAt is written by this handler on the UI thread and read by the test after
                // the pen is lifted.
                f.MouseDown += (s, e) => { clicks.Add("down " + e.Button); downAt = f.PointToScreen(e.Location); };
                f.MouseUp += (s, e) => clicks.Add("up " + e.Button);
                f.Show();
                return f;
            });
            try
            {
                // Gives the probe time to appear before the pen touches.
                System.Threading.Thread.Sleep(500);
                Driver.Pen("down 640 400");
                // Four pixels of slack allow for rounding between camera and screen coordinates.
                Driver.AssertNear(new Point(640, 400), Driver.Pointer(), 4);
                Driver.Pen("move 900 600");
                Driver.AssertNear(new Point(900, 600), Driver.Pointer(), 4);
                Driver.Pen("up");
                // Exactly one down and one up: moving with the pen down drags without clicking
                // again. The list is read on the UI thread, where the handlers write it.
                Assert.Equal(new[] { "down Left", "up Left" }, (string[])Driver.OnUi(() => clicks.ToArray()));
                // The press happened at the touch point, not where the pen was later moved.
                Driver.AssertNear(new Point(640, 400), downAt, 4);
            }
            finally
            {
                Driver.OnUi(() => { probe.Close(); return null; });
            }
        }

        [Fact]
        public void TheCamerasMaskAndTheTouchAreaDropTouchesOutsideThem()
        {
            SP3 form = Driver.Form;
            CheckBox maskEnabled = Driver.Get<CheckBox>("checkBox2");
            // The mask corners are static, so the factory values are saved for the finally block.
            Point[] factory = { SP3.MaskP1, SP3.MaskP2, SP3.MaskP3, SP3.MaskP4 };
            try
            {
                // A mask (camera coordinates) that leaves out the screen's left third; ticking
                // "Mask enabled" again sends it to the camera.
                SP3.MaskP1 = new Point(1360, 370);
                SP3.MaskP2 = new Point(3000, 370);
                SP3.MaskP3 = new Point(3000, 1900);
                SP3.MaskP4 = new Point(1000, 1900);
                // Setting Checked to true alone raises no change when the box is already ticked,
                // so it is cleared first.
                Driver.OnUi(() => { maskEnabled.Checked = false; maskEnabled.Checked = true; return null; });
                Driver.AssertNear(new Point(900, 400), Driver.Tap(900, 400), 4);
                // x = 200 falls in the left third the mask leaves out, so the pointer stays at the
                // last accepted point.
                Driver.Tap(200, 400);
                Driver.AssertNear(new Point(900, 400), Driver.Pointer(), 4);

                // Unticked, the camera reports everywhere, and only the program's touch area
                // drops a point: above the screen's top-right corner, outside it.
                Driver.OnUi(() => { maskEnabled.Checked = false; return null; });
                Driver.AssertNear(new Point(200, 400), Driver.Tap(200, 400), 4);
                // y = -400 lies off the screen.
                Driver.Tap(1400, -400);
                Driver.AssertNear(new Point(200, 400), Driver.Pointer(), 4);
            }
            finally
            {
                SP3.MaskP1 = factory[0];
                SP3.MaskP2 = factory[1];
                SP3.MaskP3 = factory[2];
                SP3.MaskP4 = factory[3];
                // Ticking again sends the restored factory mask to the camera.
                Driver.OnUi(() => { maskEnabled.Checked = true; return null; });
            }
        }

        [Fact]
        public void TouchFunctionOffSendsNothing()
        {
            SP3 form = Driver.Form;
            Point before = Driver.Tap(200, 200);
            Driver.AssertNear(new Point(200, 200), before, 4);
            // Call posts the click and returns at once, so the switch is confirmed by waiting on
            // the flag.
            Driver.Call("TouchFunctionOFFMenuItem_Click", null, EventArgs.Empty);
            try
            {
                Assert.True(Driver.WaitFor(() => !Driver.Get<bool>("LaserONflag"), 3000));
                Driver.Tap(700, 500);
                // Exact equality: with the touch function off, not even a rounding move may
                // happen.
                Assert.Equal(before, Driver.Pointer());
            }
            finally
            {
                // Restores the touch function and waits for it, so later taps move the pointer
                // again.
                Driver.Call("TouchFunctionONMenuItem_Click", null, EventArgs.Empty);
                Assert.True(Driver.WaitFor(() => Driver.Get<bool>("LaserONflag"), 3000));
            }
        }

        [Fact]
        public void TouchDeviceModeSendsTheTouchReport()
        {
            SP3 form = Driver.Form;
            Driver.Call("touchDeviceToolStripMenuItem_Click", null, EventArgs.Empty);
            try
            {
                Assert.True(Driver.WaitFor(() => Driver.Get<bool>("TouchDeviceFlag"), 3000));
                // The camera hands the touch report to the system like a touch screen.
                Driver.AssertNear(new Point(1000, 250), Driver.Tap(1000, 250), 4);
            }
            finally
            {
                // Goes back to mouse mode, which the other tests expect.
                Driver.Call("mouseModeToolStripMenuItem_Click", null, EventArgs.Empty);
            }
        }

        [Fact]
        public void ManualCalibrationStoresTheFourTouchedCornersAndWritesThemToTheFlash()
        {
            SP3 form = Driver.Form;
            Driver.Call("Menu_CalibrationManual_Click", null, EventArgs.Empty);
            // The state becomes 1 once calibration has begun and shows its first target.
            Assert.True(Driver.WaitFor(() => Driver.Get<int>("calibrationState") == 1, 5000));
            // 10 % of 1280 x 800 gives 128 and 1152 across, 80 and 720 down. The order is
            // top-left, top-right, bottom-left, bottom-right.
            Point[] targets = { new Point(128, 80), new Point(1152, 80), new Point(128, 720), new Point(1152, 720) };
            Point[] camera = new Point[4];
            for (int i = 0; i < 4; i++)
            {
                // Wait for the target to reach the corner before touching it.
                System.Threading.Thread.Sleep(1500);
                Driver.Pen("down " + targets[i].X + " " + targets[i].Y);
                // x and y, read while the pen is down, hold the camera coordinates the program
                // received for this touch.
                camera[i] = new Point(Driver.Get<int>("x"), Driver.Get<int>("y"));
                Driver.Pen("up");
            }
            Assert.True(Driver.WaitFor(() => !Driver.Get<bool>("IntoCalibration"), 5000));
            // The arrays are cloned so the comparisons below use a fixed snapshot.
            float[] srcX = (float[])Driver.Get<float[]>("srcX").Clone(), srcY = (float[])Driver.Get<float[]>("srcY").Clone();
            for (int i = 0; i < 4; i++)
            {
                // Truncating the stored floats must give back the integer camera points exactly.
                Assert.Equal(camera[i], new Point((int)srcX[i], (int)srcY[i]));
            }

            // Read back from the flash, the 16:10 slot holds the same corners.
            Driver.Set("srcX_1610", new float[4]);
            Driver.Set("srcY_1610", new float[4]);
            // Invoked directly and awaited, unlike Call, so the arrays are filled before the
            // asserts run.
            Driver.OnUi(() => { typeof(SP3).GetMethod("readFlash", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Driver.Form, null); return null; });
            Assert.Equal(srcX, Driver.Get<float[]>("srcX_1610"));
            Assert.Equal(srcY, Driver.Get<float[]>("srcY_1610"));

            // And a touch now lands where it is made.
            Driver.AssertNear(new Point(500, 300), Driver.Tap(500, 300), 4);
        }

        [Fact]
        public void AutoCalibrationFindsTheFiveMarksFromTheCamerasViewOfTheScreen()
        {
            SP3 form = Driver.Form;
            // The manual corners are the reference for the checks and for the restore in finally.
            float[] manualX = (float[])Driver.Get<float[]>("srcX").Clone(), manualY = (float[])Driver.Get<float[]>("srcY").Clone();
            Driver.Call("Menu_ImageCalibration_Click", null, EventArgs.Empty);
            // The Info. box must be answered before the calibration can start.
            Assert.True(Driver.Answer("Info.", DialogResult.OK));
            Assert.True(Driver.WaitFor(() => Driver.Get<bool>("IntoCalibration"), 5000));
            Assert.True(Driver.WaitFor(() => !Driver.Get<bool>("IntoCalibration"), 60000), "auto calibration did not end");
            try
            {
                // Five marks: the fifth (ceiling mount: top middle, between the top corners) became
                // the lens centre, the four corners the calibration.
                Point centre = Driver.Get<Point>("bufferPoint");
                // The vector along the top edge, from the top-left corner to the top-right corner.
                double dx = manualX[1] - manualX[0], dy = manualY[1] - manualY[0];
                Assert.InRange(centre.X, manualX[0], manualX[1]);
                // Distance from the centre mark to the top edge's line: the cross product over the
                // edge length. For example, with dx = 1000, dy = 0 and the centre 30 pixels below,
                // 1000 * 30 / 1000 = 30, which is within 60.
                Assert.InRange(Math.Abs(dx * (centre.Y - manualY[0]) - dy * (centre.X - manualX[0])) / Math.Sqrt(dx * dx + dy * dy), 0, 60);
                float[] autoX = Driver.Get<float[]>("srcX"), autoY = Driver.Get<float[]>("srcY");
                for (int i = 0; i < 4; i++)
                {
                    // The same corners the pen measured, found from whole marks and moved only
                    // by the program's own lens correction and nudges (writePointToList).
                    Assert.InRange(autoX[i], manualX[i] - 30, manualX[i] + 30);
                    Assert.InRange(autoY[i], manualY[i] - 30, manualY[i] + 30);
                }
                // Wider slack than the pen-measured calibration, since the corners may each differ
                // by up to 30.
                Driver.AssertNear(new Point(640, 400), Driver.Tap(640, 400), 8);
            }
            finally
            {
                // Back to the manual calibration the other tests expect.
                Driver.OnUi(() =>
                {
                    // Only the warper is given the manual corners again and recomputed. This
                    // happens on the UI thread, where the program uses it.
                    Warper warper = (Warper)typeof(SP3).GetField("warper", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Driver.Form);
                    warper.setSource(manualX[0], manualY[0], manualX[1], manualY[1], manualX[2], manualY[2], manualX[3], manualY[3]);
                    warper.computeWarp();
                    return null;
                });
            }
        }
    }
}
