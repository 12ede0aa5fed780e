using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace SPdriver.Tests
{
    /// <summary>
    /// The tray's dialogs, opened through their menu items: preview, full preview, sensitivity,
    /// installation mode and About.
    /// </summary>
    public class DialogJobTests
    {
        private const BindingFlags Member = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Clicks a tray menu item on the UI thread without waiting (a modal box runs its own loop).
        /// </summary>
        private static void Click(string item)
        {
            Driver.Form.BeginInvoke((MethodInvoker)(() => Driver.Get<ToolStripMenuItem>(item).PerformClick()));
        }

        private static bool TrayMenuEnabled()
        {
            return Driver.Get<ContextMenuStrip>("contextMenuStrip1").Enabled;
        }

        /// <summary>
        /// The open form of that type, once shown.
        /// </summary>
        private static T Shown<T>() where T : Form
        {
            T found = null;
            Driver.WaitFor(() => (found = (T)Driver.OnUi(() =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f is T && f.Visible)
                    {
                        return f;
                    }
                }
                return null;
            })) != null, 10000);
            Assert.NotNull(found);
            return found;
        }

        /// <summary>
        /// Where the bright pen spot in a camera image (one image pixel per frame pixel) lands on
        /// the screen through the program's own calibration; null when there is no spot.
        /// </summary>
        private static Point? SpotOnScreen(PictureBox box)
        {
            Bitmap image = (Bitmap)Driver.OnUi(() => box.Image == null ? null : new Bitmap(box.Image));
            if (image == null)
            {
                return null;
            }
            Assert.Equal(new Size(752, 480), image.Size);
            float sx = 0, sy = 0;
            int n = 0;
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    if (image.GetPixel(x, y).G > 128)
                    {
                        sx += x;
                        sy += y;
                        n++;
                    }
                }
            }
            image.Dispose();
            if (n == 0)
            {
                return null;
            }
            // Frame pixels are a quarter of the camera's 3008x1920 coordinates.
            Point camera = new Point((int)(sx / n * 4), (int)(sy / n * 4));
            return (Point)Driver.OnUi(() => typeof(SP3).GetMethod("PenToScreen", Member).Invoke(Driver.Form, new object[] { camera }));
        }

        /// <summary>
        /// Whether a picture the program showed has been disposed (GDI+ then refuses its size).
        /// </summary>
        private static bool Released(Image image)
        {
            return (bool)Driver.OnUi(() =>
            {
                try
                {
                    return image.Width < 0;
                }
                catch (ArgumentException)
                {
                    return true;
                }
            });
        }

        /// <summary>
        /// A left click of the X pointer at that screen point.
        /// </summary>
        private static void LeftClick(Point at)
        {
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            INPUT[] input = new INPUT[2];
            input[0].mi.dx = (int)Math.Ceiling(at.X * 65536.0 / screen.Width);
            input[0].mi.dy = (int)Math.Ceiling(at.Y * 65536.0 / screen.Height);
            // Absolute move and left down, then left up.
            input[0].mi.dwFlags = 0x8003;
            input[1].mi.dwFlags = 0x0004;
            Win32Api.SendInput(2, input, 0);
        }

        [Fact]
        public void PreviewShowsThePensSpotWhereTheCameraSeesIt()
        {
            SP3 form = Driver.Form;
            Click("Menu_Preview");
            PreviewForm preview = Shown<PreviewForm>();
            try
            {
                Assert.False(TrayMenuEnabled());
                // The live view follows the pen: its spot while it touches, none once lifted.
                Driver.Pen("down 1000 250", 0);
                Point? spot = null;
                Driver.WaitFor(() => (spot = SpotOnScreen(preview.pictureBox1)) != null, 5000);
                Driver.AssertNear(new Point(1000, 250), spot, 16);
                Driver.Pen("up", 0);
                Assert.True(Driver.WaitFor(() => SpotOnScreen(preview.pictureBox1) == null, 5000));

                // Each new frame releases the one it replaces.
                Image frame = (Image)Driver.OnUi(() => preview.pictureBox1.Image);
                Assert.True(Driver.WaitFor(() => (bool)Driver.OnUi(() => preview.pictureBox1.Image != frame), 5000));
                Assert.True(Released(frame));

                // A camera that stops answering mid-frame: one "Info." box, then the frame ends.
                IntPtr device = Driver.Get<IntPtr>("OpenHIDHandle");
                form.BeginInvoke((MethodInvoker)(() =>
                {
                    Driver.Set("OpenHIDHandle", IntPtr.Zero);
                    typeof(SP3).GetMethod("LoadShrunkImage2", Member).Invoke(form, null);
                }));
                Assert.True(Driver.Answer("Info.", DialogResult.Cancel));
                Assert.False(Driver.Answer("Info.", DialogResult.Cancel, 2000), "the failed read was retried");
                Driver.Set("OpenHIDHandle", device);
            }
            finally
            {
                // Lifted before the camera reports points again. Its Exit button restarts the
                // program; closing it and stopping the images does the rest.
                Driver.Pen("up");
                Driver.OnUi(() => { preview.Close(); return null; });
                Driver.Run("StopLoadImage");
                Driver.OnUi(() => Driver.Get<ContextMenuStrip>("contextMenuStrip1").Enabled = true);
            }
        }

        [Fact]
        public void FullPreviewCapturesTheFrameAndUpdateWritesTheClickedRegionGainsToTheFlash()
        {
            SP3 form = Driver.Form;
            int[,] gains = (int[,])SP3.RegionGain.Clone();
            Click("Menu_PreviewTooling");
            FullPreviewForm dialog = Shown<FullPreviewForm>();
            try
            {
                // A capture: the whole frame with the pen's spot where it touches.
                Driver.Pen("down 300 600");
                Driver.OnUi(() => { dialog.btn_fullpreview.PerformClick(); return null; });
                Driver.AssertNear(new Point(300, 600), SpotOnScreen(dialog.pictureBox1), 8);
                Driver.Pen("up", 0);

                // Another capture, and the quick scan, release the pictures they replace.
                Image captured = (Image)Driver.OnUi(() => dialog.pictureBox1.Image);
                Driver.OnUi(() => { dialog.btn_fullpreview.PerformClick(); return null; });
                Assert.True(Released(captured));
                Image[] shown = (Image[])Driver.OnUi(() =>
                {
                    dialog.QuickScancheckBox.Checked = true;
                    dialog.btn_fullpreview.PerformClick();
                    return new[] { dialog.pictureBox1.Image, dialog.pictureBox2.Image };
                });
                Assert.True(Driver.WaitFor(() => (bool)Driver.OnUi(() => dialog.pictureBox2.Image != shown[1]), 5000));
                Driver.OnUi(() => dialog.QuickScancheckBox.Checked = false);
                Assert.True(Released(shown[0]) && Released(shown[1]));
                Driver.OnUi(() => { dialog.btn_fullpreview.PerformClick(); return null; });

                // Regions shown, gain 9 clicked into cells (1,2) and (3,0) with the pointer.
                Driver.OnUi(() => { dialog.AreacheckBox.Checked = true; dialog.numeric_DGain.Value = 9; return null; });
                int[] gx = SP3.RegionGridX, gy = SP3.RegionGridY;
                foreach (Point cell in new[] { new Point(1, 2), new Point(3, 0) })
                {
                    LeftClick((Point)Driver.OnUi(() => dialog.pictureBox1.PointToScreen(new Point((gx[cell.X] + gx[cell.X + 1]) / 2, (gy[cell.Y] + gy[cell.Y + 1]) / 2))));
                    Assert.True(Driver.WaitFor(() => SP3.RegionGain[cell.X, cell.Y] == 9, 3000));
                }
                Driver.OnUi(() => { dialog.btn_Update.PerformClick(); return null; });
                // Flash 0x41..0x59 holds the 5x5 table, RegionGain[i, j] at 0x41 + 5i + j.
                byte[] flash = Driver.Flash();
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        bool clicked = (i == 1 && j == 2) || (i == 3 && j == 0);
                        Assert.Equal(clicked ? 9 : gains[i, j], (int)flash[0x41 + 5 * i + j]);
                    }
                }

                // OK closes it and gives the tray menu back.
                Driver.OnUi(() => { dialog.btn_OK.PerformClick(); return null; });
                Assert.True(dialog.IsDisposed || !dialog.Visible);
                Assert.True(TrayMenuEnabled());
            }
            finally
            {
                Driver.Pen("up");
                Array.Copy(gains, SP3.RegionGain, gains.Length);
                Driver.OnUi(() =>
                {
                    if (!dialog.IsDisposed)
                    {
                        dialog.Close();
                    }
                    Driver.Form.UpdateDigitalGain(1);
                    return null;
                });
                Driver.Run("StopLoadImage");
                Driver.Run("btn_writeFlash_Click", null, EventArgs.Empty);
            }
        }

        [Fact]
        public void SensitivityLevelSetsTheThresholdInTheFlashAndTheSettings()
        {
            SP3 form = Driver.Form;
            NumericUpDown threshold = Driver.Get<NumericUpDown>("numeric_threshold");
            decimal before = (decimal)Driver.OnUi(() => threshold.Value);
            Click("Menu_Threshold_Adjust");
            ThresholdForm dialog = Shown<ThresholdForm>();
            try
            {
                Assert.False(TrayMenuEnabled());
                // Level 8 of 10 is threshold 30; Exit saves it.
                Driver.OnUi(() => { dialog.ThresholdtrackBar.Value = 8; return null; });
                Driver.OnUi(() => { dialog.btn_Threshold_Exit.PerformClick(); return null; });
                Assert.True(dialog.IsDisposed);
                Assert.True(TrayMenuEnabled());
                byte[] flash = Driver.Flash();
                Assert.Equal(30, flash[1] + flash[2] * 256);
                Assert.Equal(30m, (decimal)Driver.OnUi(() => threshold.Value));
            }
            finally
            {
                Driver.OnUi(() =>
                {
                    dialog.Dispose();
                    threshold.Value = before;
                    return Driver.Get<ContextMenuStrip>("contextMenuStrip1").Enabled = true;
                });
                Driver.Run("btn_writeFlash_Click", null, EventArgs.Empty);
            }
        }

        [Fact]
        public void InstallationOnShowsTheEngineeringItemsAndOffHidesThem()
        {
            SP3 form = Driver.Form;
            string[] items = { "Menu_LaserBeam_Adjust", "autoMaskToolStripMenuItem", "manualMaskToolStripMenuItem", "Menu_Default" };
            try
            {
                Click("InstallationONMenuItem");
                Assert.True(Driver.WaitFor(() => Driver.Get<bool>("engmode"), 3000));
                foreach (string item in items)
                {
                    Assert.True(Driver.Get<ToolStripMenuItem>(item).Available, item);
                }
                Click("InstallationOFFMenuItem");
                Assert.True(Driver.WaitFor(() => !Driver.Get<bool>("engmode"), 3000));
                foreach (string item in items)
                {
                    Assert.False(Driver.Get<ToolStripMenuItem>(item).Available, item);
                }
            }
            finally
            {
                Driver.Run("InstallationOFFMenuItem_Click", null, EventArgs.Empty);
            }
        }

        [Fact]
        public void AboutShowsTheCamerasFirmwareAndOkClosesIt()
        {
            SP3 form = Driver.Form;
            Click("Menu_About");
            About_Dlg about = Shown<About_Dlg>();
            try
            {
                Assert.False(TrayMenuEnabled());
                // The simulated camera answers version bytes 1,0,0,1,0,1,0x49.
                Assert.Equal("Firmware Version:" + Environment.NewLine + "A :1.0.0_V1     B :1.0_V2",
                    (string)Driver.OnUi(() => about.Controls["labelFirmware"].Text));
                Driver.OnUi(() => { about.btn_OK.PerformClick(); return null; });
                Assert.True(Driver.WaitFor(() => (bool)Driver.OnUi(() => !about.Visible), 3000));
                Assert.True(TrayMenuEnabled());

                // Closed with its close box instead, it gives the tray menu back too.
                Click("Menu_About");
                about = Shown<About_Dlg>();
                Driver.OnUi(() => about.DialogResult = DialogResult.Cancel);
                Assert.True(Driver.WaitFor(() => (bool)Driver.OnUi(() => !about.Visible), 3000));
                Assert.True(TrayMenuEnabled());
            }
            finally
            {
                Driver.OnUi(() =>
                {
                    about.DialogResult = DialogResult.Cancel;
                    return Driver.Get<ContextMenuStrip>("contextMenuStrip1").Enabled = true;
                });
            }
        }
    }
}
