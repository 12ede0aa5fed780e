using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace SPdriver.Tests
{
    /// <summary>
    /// Device calibration, the auto touch area and the preview tooling's mask, run through the
    /// program's own handlers over the simulated camera (see Driver).
    /// </summary>
    public class CalibrationJobTests
    {
        /// <summary>
        /// The mask as the camera's flash holds it: block 0x20 (tag 0x0B), P1..P4 as LE16 X, Y from 0x25.
        /// </summary>
        private static Point[] FlashMask()
        {
            byte[] flash = Driver.Flash();
            Point[] mask = new Point[4];
            for (int i = 0; i < 4; i++)
            {
                int o = 0x25 + 4 * i;
                mask[i] = new Point(flash[o] | flash[o + 1] << 8, flash[o + 2] | flash[o + 3] << 8);
            }
            return mask;
        }

        private static Point[] Mask()
        {
            return new[] { SP3.MaskP1, SP3.MaskP2, SP3.MaskP3, SP3.MaskP4 };
        }

        /// <summary>
        /// Puts a mask back: in the program, the camera and the flash.
        /// </summary>
        private static void RestoreMask(Point[] mask)
        {
            SP3.MaskP1 = mask[0];
            SP3.MaskP2 = mask[1];
            SP3.MaskP3 = mask[2];
            SP3.MaskP4 = mask[3];
            Driver.Run("UpdateMask");
            Driver.Run("saveCalibrationData");
        }

        [Fact]
        public void DeviceCalibrationMapsEachTouchedPlaceToItsTarget()
        {
            SP3 form = Driver.Form;
            float[] oldX = (float[])Driver.Get<float[]>("srcX").Clone(), oldY = (float[])Driver.Get<float[]>("srcY").Clone();
            // A pen held 40 px right of and 25 px below each target.
            Point[] targets = { new Point(128, 80), new Point(1152, 80), new Point(128, 720), new Point(1152, 720) };
            Point[] touched = Array.ConvertAll(targets, t => new Point(t.X + 40, t.Y + 25));
            Driver.Call("deviceCalibrationToolStripMenuItem_Click", null, EventArgs.Empty);
            try
            {
                Assert.True(Driver.WaitFor(() => Driver.Get<int>("calibrationState") == 1, 5000));
                Assert.StartsWith("<Device Calibration>", Driver.Get<Label>("DisplayText").Text);
                Point[] camera = new Point[4];
                for (int i = 0; i < 4; i++)
                {
                    Driver.Pen("down " + touched[i].X + " " + touched[i].Y, 0);
                    Assert.True(Driver.WaitFor(() => Driver.Get<int>("calibrationState") != i + 1, 3000), "corner " + i);
                    camera[i] = new Point(Driver.Get<int>("x"), Driver.Get<int>("y"));
                    Driver.Pen("up", 100);
                }
                Assert.True(Driver.WaitFor(() => !Driver.Get<bool>("IntoCalibration"), 3000));
                // The settings window shows the stored corners: the camera's points of the touches.
                for (int i = 0; i < 4; i++)
                {
                    Assert.Equal("(" + camera[i].X + "," + camera[i].Y + ")", Driver.Get<Label>("Pt" + (i + 1) + "_list").Text);
                }
                Driver.AssertNear(targets[0], Driver.Tap(touched[0].X, touched[0].Y), 4);
                Driver.AssertNear(targets[3], Driver.Tap(touched[3].X, touched[3].Y), 4);
            }
            finally
            {
                Driver.OnUi(() =>
                {
                    if (Driver.Get<bool>("IntoCalibration"))
                    {
                        Driver.Run("CalibrationForm_KeyDown", null, new KeyEventArgs(Keys.Escape));
                    }
                    Driver.Set("ModuleCalibration", false);
                    Array.Copy(oldX, Driver.Get<float[]>("srcX"), 4);
                    Array.Copy(oldY, Driver.Get<float[]>("srcY"), 4);
                    Warper warper = Driver.Get<Warper>("warper");
                    warper.setSource(oldX[0], oldY[0], oldX[1], oldY[1], oldX[2], oldY[2], oldX[3], oldY[3]);
                    warper.computeWarp();
                    Driver.Run("SetDigitalGain", oldX, oldY);
                    Driver.Run("saveCalibrationData");
                    return null;
                });
            }
        }

        [Fact]
        public void TouchAreaFindsTheMaskAroundTheCornerMarksAndWritesItToTheFlash()
        {
            SP3 form = Driver.Form;
            Point[] old = Mask();
            float[] srcX = Driver.Get<float[]>("srcX"), srcY = Driver.Get<float[]>("srcY");
            Assert.False(Driver.Get<bool>("engmode"));
            Driver.Call("Menu_Mask_Calibration_Click", null, EventArgs.Empty);
            try
            {
                Assert.True(Driver.Answer("Info.", DialogResult.OK));
                Assert.True(Driver.WaitFor(() => Driver.Get<bool>("IntoCalibration"), 5000));
                Assert.True(Driver.WaitFor(() => !Driver.Get<bool>("IntoCalibration"), 60000), "the touch area did not end");
                Point[] mask = FlashMask();
                Assert.Equal(Mask(), mask);
                // Each corner lies at most 160 camera units (the program widens the marks by up
                // to 133) from the screen's corner as the camera sees it, found by turning the
                // calibration round: P1 top left, P2 top right, P3 bottom right, P4 bottom left.
                Warper toCamera = new Warper();
                toCamera.setSource(128, 80, 1152, 80, 128, 720, 1152, 720);
                toCamera.setDestination(srcX[0], srcY[0], srcX[1], srcY[1], srcX[2], srcY[2], srcX[3], srcY[3]);
                toCamera.computeWarp();
                Point[] corners = { new Point(0, 0), new Point(1280, 0), new Point(1280, 800), new Point(0, 800) };
                for (int i = 0; i < 4; i++)
                {
                    float x = 0, y = 0;
                    toCamera.warp(corners[i].X, corners[i].Y, ref x, ref y);
                    Driver.AssertNear(new Point((int)x, (int)y), mask[i], 160);
                }
            }
            finally
            {
                RestoreMask(old);
            }
        }

        [Fact]
        public void PreviewToolingOkWritesTheTypedMaskToTheFlash()
        {
            SP3 form = Driver.Form;
            Point[] old = Mask();
            string[] oldText = (string[])Driver.OnUi(() => Array.ConvertAll(new[] { "P1X", "P1Y", "P2X", "P2Y", "P3X", "P3Y", "P4X", "P4Y" }, n => Driver.Get<TextBox>("textBox" + n).Text));
            // Its OK restarts the program after a Tooling or a manual mask.
            Assert.False(SP3.MaskSetingMode);
            Driver.Call("Menu_PreviewTooling_Click", null, EventArgs.Empty);
            FullPreviewForm dialog = null;
            try
            {
                Assert.True(Driver.WaitFor(() => (dialog = Driver.Get<FullPreviewForm>("fullpreviewDialog")) != null && (bool)Driver.OnUi(() => dialog.Visible), 5000));
                Point[] typed = { new Point(300, 250), new Point(2900, 260), new Point(2950, 1850), new Point(250, 1800) };
                Driver.OnUi(() =>
                {
                    TextBox[] boxes = { dialog.textBoxPX1, dialog.textBoxPY1, dialog.textBoxPX2, dialog.textBoxPY2, dialog.textBoxPX3, dialog.textBoxPY3, dialog.textBoxPX4, dialog.textBoxPY4 };
                    for (int i = 0; i < 8; i++)
                    {
                        boxes[i].Text = (i % 2 == 0 ? typed[i / 2].X : typed[i / 2].Y).ToString();
                    }
                    dialog.btn_OK.PerformClick();
                    return null;
                });
                Assert.False((bool)Driver.OnUi(() => dialog.Visible));
                Assert.Equal(typed, FlashMask());
                // The settings window shows it too.
                Assert.Equal("2950", Driver.Get<TextBox>("textBoxP3X").Text);
            }
            finally
            {
                Driver.OnUi(() =>
                {
                    if (dialog != null && dialog.Visible)
                    {
                        dialog.Close();
                        Driver.Run("StartHID");
                    }
                    string[] names = { "P1X", "P1Y", "P2X", "P2Y", "P3X", "P3Y", "P4X", "P4Y" };
                    for (int i = 0; i < 8; i++)
                    {
                        Driver.Get<TextBox>("textBox" + names[i]).Text = oldText[i];
                    }
                    return null;
                });
                RestoreMask(old);
            }
        }
    }
}
