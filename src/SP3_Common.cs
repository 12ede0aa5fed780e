/*
 * Handles part of the SP3 form: it writes HID reports to the device through Win32 WriteFile and
 * ReadFile, keeps the mask corner points, and runs the full-screen calibration forms. Touch
 * points, mask points and a firmware version query are each packed into a 65-byte report whose
 * first byte is 0. Auto mask calibration shows a borderless target form, sends message 0x8016 to a
 * window found by title, and starts AutoCalibrationTimer. After that, mask_timer moves the current
 * corner outward, and maskdelay_timer advances MaskAutoStep from 1 through 5. The MaskP, DMaskP
 * and PreMask point sets are copied into one another so Escape can restore an earlier mask and
 * redraw it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace SPdriver
{
    public partial class SP3 : Form
    {
        /// <summary>
        /// Fill a ten point touch report and write it to the HID device.
        /// Every point takes 6 bytes: ID, 0, X low, X high, Y low, Y high (scaled to 32768).
        /// </summary>
        private void processSP10_TenPoints_TouchUP(byte touchID1, Point tP1, byte touchID2, Point tP2, byte touchID3, Point tP3, byte touchID4, Point tP4, byte touchID5, Point tP5, byte touchID6, Point tP6, byte touchID7, Point tP7, byte touchID8, Point tP8, byte touchID9, Point tP9, byte touchID10, Point tP10, ref byte[] bufferW, ref IntPtr OpenHIDHandle, ref Win32Api.HidCaps OpenCapabilities, ref uint NumberOfBytesWrite)
        {
            // The ten loose arguments are gathered into two parallel arrays, so entry i of
            // touchIDs belongs with entry i of touchPoints.
            byte[] touchIDs = { touchID1, touchID2, touchID3, touchID4, touchID5, touchID6, touchID7, touchID8, touchID9, touchID10 };
            Point[] touchPoints = { tP1, tP2, tP3, tP4, tP5, tP6, tP7, tP8, tP9, tP10 };

            bufferW[1] = 0x01;
            bufferW[2] = 0x02;
            bufferW[3] = 0x00;
            // The value 10 written here equals the number of point entries the loop fills.
            bufferW[4] = 10;

            for (int i = 0; i < touchIDs.Length; i++)
            {
                // Entries start at byte 5 and take 6 bytes each, so the last point (i = 9) fills
                // bytes 59 to 64, and bufferW needs at least 65 bytes.
                int offset = 5 + i * 6;
                // Pixels are scaled to the range 0..32768. For example, on a 1920-wide screen X =
                // 960 gives 960 * 32768 / 1920 = 16384, which is written as the bytes 0x00 and
                // 0x40.
                int x = (int)(touchPoints[i].X * (32768f / screenWidth));
                int y = (int)(touchPoints[i].Y * (32768f / screenHeight));

                bufferW[offset] = touchIDs[i];
                bufferW[offset + 1] = 0;
                bufferW[offset + 2] = (byte)(x & 0xFF);
                // Only bits 8 to 15 are kept, so any part of the scaled value above 0xFFFF is not
                // sent.
                bufferW[offset + 3] = (byte)((x & 0xFF00) >> 8);
                bufferW[offset + 4] = (byte)(y & 0xFF);
                bufferW[offset + 5] = (byte)((y & 0xFF00) >> 8);
            }

            // The write length comes from the device's OutputReportByteLength, not from the 65
            // bytes the report layout uses.
            Win32Api.WriteFile(OpenHIDHandle, bufferW, OpenCapabilities.OutputReportByteLength, out NumberOfBytesWrite, IntPtr.Zero);
        }

        private void SP3_VisibleChanged(object sender, EventArgs e)
        {
            // The same six controls are enabled while b_IsDeviceOn is set and disabled otherwise,
            // each time the form is shown or hidden.
            if (b_IsDeviceOn)
            {
                numeric_threshold.Enabled = true;
                checkBox1.Enabled = true;
                btn_writeFlash.Enabled = true;
                checkBox2.Enabled = true;
                numeric_exposure.Enabled = true;
                checkBox3.Enabled = true;
                return;
            }
            numeric_threshold.Enabled = false;
            checkBox1.Enabled = false;
            btn_writeFlash.Enabled = false;
            checkBox2.Enabled = false;
            numeric_exposure.Enabled = false;
            checkBox3.Enabled = false;
        }

        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            UpdateMask();
        }

        private void checkBox3_CheckedChanged(object sender, EventArgs e)
        {
            UpdateRGBCalibration();
        }

        /// <summary>
        /// Apply the mask points typed in the text boxes.
        /// </summary>
        private void button3_Click_1(object sender, EventArgs e)
        {
            // A box that holds no number leaves all four points as they were, and nothing is sent.
            Point[] before = { Global.MaskP1, Global.MaskP2, Global.MaskP3, Global.MaskP4 };
            try
            {
                // Convert.ToInt32 throws on text that is not a whole number. The eight boxes are
                // read in order, so some points may already be changed when a later box fails; the
                // catch below puts them back.
                Global.MaskP1.X = Convert.ToInt32(textBoxP1X.Text);
                Global.MaskP1.Y = Convert.ToInt32(textBoxP1Y.Text);
                Global.MaskP2.X = Convert.ToInt32(textBoxP2X.Text);
                Global.MaskP2.Y = Convert.ToInt32(textBoxP2Y.Text);
                Global.MaskP3.X = Convert.ToInt32(textBoxP3X.Text);
                Global.MaskP3.Y = Convert.ToInt32(textBoxP3Y.Text);
                Global.MaskP4.X = Convert.ToInt32(textBoxP4X.Text);
                Global.MaskP4.Y = Convert.ToInt32(textBoxP4Y.Text);
            }
            catch (Exception)
            {
                // Point is a struct, so the "before" array holds copies, and assigning them back
                // undoes any partial update.
                Global.MaskP1 = before[0];
                Global.MaskP2 = before[1];
                Global.MaskP3 = before[2];
                Global.MaskP4 = before[3];
                return;
            }
            // The mask is sent before the calibration points are redrawn, and neither runs when
            // parsing failed.
            UpdateMask();
            DrawCalibrationPoint();
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void Menu_CalibrationFront_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Save the preview image, named by the current date and time.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;
            // The date and time fields are joined without padding or separators, so 9:05
            // contributes "95" to the name.
            string fileName = now.Year.ToString() + now.Month.ToString() + now.Day.ToString() + now.Hour.ToString() + now.Minute.ToString();
            saveFileDialog1.FileName = fileName;
            // The chosen filter picks the encoder: FilterIndex is 1-based, in the filter's order.
            saveFileDialog1.Filter = "PNG|*.png|BMP|*.bmp|Gif |*.gif|JPG|*.jpg";
            // The dialog opens only when the preview holds an image, so a missing image saves
            // nothing and asks nothing.
            if (pictureBox1.Image != null && saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // The order of this array must match the filter string above: FilterIndex 2 picks
                // index 1, which is Bmp.
                ImageFormat[] formats = { ImageFormat.Png, ImageFormat.Bmp, ImageFormat.Gif, ImageFormat.Jpeg };
                pictureBox1.Image.Save(saveFileDialog1.FileName, formats[saveFileDialog1.FilterIndex - 1]);
            }
        }

        private void Menu_PreviewTooling_Click(object sender, EventArgs e)
        {
            button1_Click(sender, e);
        }

        public void UpdateMaskBufferData()
        {
            // Stores the current mask in the DMask copy, which ReLoadMaskData later writes back.
            DMaskP1 = MaskP1;
            DMaskP2 = MaskP2;
            DMaskP3 = MaskP3;
            DMaskP4 = MaskP4;
        }

        public void ReLoadPreMaskData()
        {
            // Loads the preview mask points from the MaskPP set.
            PreMaskP1 = MaskPP1;
            PreMaskP2 = MaskPP2;
            PreMaskP3 = MaskPP3;
            PreMaskP4 = MaskPP4;
        }

        public void ReLoadMaskData()
        {
            // The reverse of UpdateMaskBufferData: the saved DMask copy replaces the current mask.
            MaskP1 = DMaskP1;
            MaskP2 = DMaskP2;
            MaskP3 = DMaskP3;
            MaskP4 = DMaskP4;
        }

        private void StopLoadPoint()
        {
            // Nothing is sent when VID_List holds no entries.
            if (VID_List.Items.Count > 0)
            {
                // ListForHidDevice runs first, with the same arguments as in GetFWVersion, and
                // then the write goes to OpenHIDHandle.
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
                uint NumberOfBytesWrite = 0;
                byte[] bufferW = new byte[65];

                // Byte 0 is the HID report ID slot, and byte 1 holds 0x04, the same value the
                // firmware query uses. This report differs from that query in bytes 2 and 3 (0x31,
                // 0x02).
                bufferW[0] = 0x00;
                bufferW[1] = 0x04;
                bufferW[2] = 0x31;
                bufferW[3] = 0x02;
                bufferW[4] = 0x00;
                Win32Api.WriteFile(OpenHIDHandle, bufferW, 65, out NumberOfBytesWrite, IntPtr.Zero);
            }
        }

        private void Menu_Mask_Calibration_Click(object sender, EventArgs e)
        {
            // In engmode the menu item does nothing. Otherwise it starts the auto mask flow,
            // passing no sender or event data.
            if (!engmode)
            {
                autoMaskToolStripMenuItem_Click(null, null);
            }
        }

        private void zerodeta_timer_Tick(object sender, EventArgs e)
        {
            // The timer stops itself first, so each Start gives one tick.
            MaskCalibrationForm.zerodeta_timer.Stop();
            // Only during mask calibration does the tick reset the pointer state to released:
            // m_DownState false and m_UPState true.
            if (MaskCalibration)
            {
                m_DownState = false;
                m_UPState = true;
            }
        }

        /// <summary>
        /// Draw the two diagonals of the primary screen.
        /// </summary>
        private void MaskCalibrationForm_Paint(object sender, PaintEventArgs e)
        {
            // Draws through CreateGraphics rather than e.Graphics, so the Graphics is created here
            // and must be disposed at the end.
            Graphics graphics = MaskCalibrationForm.CreateGraphics();
            int width, height;
            width = Screen.PrimaryScreen.Bounds.Width;
            height = Screen.PrimaryScreen.Bounds.Height;
            // Uses the primary screen bounds, not the form's client size, so the two lines run
            // corner to corner of that screen.
            graphics.DrawLine(Pens.Black, new Point(0, 0), new Point(width, height));
            graphics.DrawLine(Pens.Black, new Point(width, 0), new Point(0, height));
            graphics.Dispose();
        }

        /// <summary>
        /// ESC leaves the mask calibration and restores the previous mask.
        /// </summary>
        private void MaskCalibrationForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // The target window is looked up by the title "LightPenIII" first, then by
                // AppName. 0x8017 is sent when leaving, while the entry paths send 0x8016.
                IntPtr hWnd = Win32Api.FindWindow(null, "LightPenIII");
                if (hWnd == IntPtr.Zero)
                {
                    hWnd = Win32Api.FindWindow(null, AppName);
                }
                Win32Api.SendMessage(hWnd, 0x8017u, IntPtr.Zero, IntPtr.Zero);
                // The cursor hidden on entry is shown again before the form is closed and
                // disposed.
                Cursor.Show();
                MaskCalibrationForm.Close();
                MaskCalibrationForm.Dispose();
                cursorControl = true;
                IntoCalibration = false;
                // ReLoadMaskData restores the points from the DMask copy before UpdateMask is
                // called. The preview points are then reloaded and redrawn.
                ReLoadMaskData();
                UpdateMask();
                ReLoadPreMaskData();
                DrawCalibrationPoint();
                // Both calibration flags are cleared last, after the mask has been restored.
                MaskcalibrationState = 0;
                MaskCalibration = false;
            }
        }

        private void numeric_AGain_ValueChanged(object sender, EventArgs e)
        {
            // The gain is sent only once b_HIDstart is set, but the label below is updated either
            // way.
            if (b_HIDstart)
            {
                UpdateAnalogGain();
            }
            // Each numeric step is 1/16 of gain: a value of 16 shows "1.00 X" and 24 shows "1.50
            // X".
            Gainlabel.Text = string.Format("{0:0.00}", (float)numeric_AGain.Value * 0.0625) + " X";
        }

        private void btn_syncenable_Click(object sender, EventArgs e)
        {
            LaserSyncTrigger(true);
        }

        private void btn_syncdisable_Click(object sender, EventArgs e)
        {
            LaserSyncTrigger(false);
        }

        private void btn_info_Click(object sender, EventArgs e)
        {
            MessageBox.Show(GetFWVersion());
        }

        /// <summary>
        /// Ask the device for its firmware version.
        /// </summary>
        /// <returns>version text, empty if no device</returns>
        public string GetFWVersion()
        {
            string version = "";
            if (VID_List.Items.Count > 0)
            {
                // Selects the first device entry before the device list is queried.
                VID_List.SelectedIndex = 0;
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
                uint NumberOfBytesWrite = 0;
                byte[] bufferW = new byte[65];
                byte[] bufferR = new byte[65];
                int NumberOfBytesRead = 0;
                // A zeroed OVERLAPPED with offset 0 is passed to every ReadFile in the loop below.
                Win32Api.OVERLAPPED overlapped = default(Win32Api.OVERLAPPED);
                overlapped.Offset = 0;
                overlapped.OffsetHigh = 0;

                // The request is the report ID 0 followed by 0x04 and three zero bytes.
                bufferW[0] = 0x00;
                bufferW[1] = 0x04;
                bufferW[2] = 0x00;
                bufferW[3] = 0x00;
                bufferW[4] = 0x00;
                Win32Api.WriteFile(OpenHIDHandle, bufferW, 65, out NumberOfBytesWrite, IntPtr.Zero);

                // bufferR starts zeroed, so at least one read runs. The loop keeps reading until
                // byte 1 is 0x04, the same value the request wrote in bufferW[1]; a failed read
                // gives up with the empty version.
                while (bufferR[1] != 0x04)
                {
                    if (!Win32Api.ReadFile(OpenHIDHandle, bufferR, 65, out NumberOfBytesRead, ref overlapped))
                    {
                        return version;
                    }
                }

                // Byte 11 picks the suffix: 0x49 gives "V2", 0x23 gives "V1", and any other value
                // leaves it empty, so the text ends in "_".
                if (bufferR[11] == 0x49)
                {
                    version = "V2";
                }
                else if (bufferR[11] == 0x23)
                {
                    version = "V1";
                }
                // For example, bytes 5 to 11 = 1, 3, 2, 1, 4, 0, 0x49 give "A :1.2.3_V1     B
                // :0.4_V2" after the heading line.
                version = "Firmware Version:" + Environment.NewLine
                    + "A :" + bufferR[8].ToString() + "." + bufferR[7].ToString() + "." + bufferR[6].ToString() + "_V" + bufferR[5].ToString()
                    + "     B :" + bufferR[10].ToString() + "." + bufferR[9].ToString() + "_" + version;
            }
            return version;
        }

        /// <summary>
        /// Move the current auto mask corner one step outward.
        /// </summary>
        private void mask_timer_Tick(object sender, EventArgs e)
        {
            // MaskAutoStep picks the corner: step k moves corner k-1 by stepoffset in X and by
            // MaskM[k-1] * stepoffset in Y.
            switch (MaskAutoStep)
            {
                case 1:
                    // Corner 1 moves left and up. For example, stepoffset 2 and MaskM[0] = 0.5
                    // take (100, 80) to (98, 79).
                    FinalMaskdstX[0] = FinalMaskdstX[0] - stepoffset;
                    FinalMaskdstY[0] = FinalMaskdstY[0] - MaskM[0] * stepoffset;
                    // The float coordinates are truncated to int only for the preview point.
                    // FinalMaskdst keeps the fractions for the next step.
                    PreMaskP1 = new Point((int)FinalMaskdstX[0], (int)FinalMaskdstY[0]);
                    break;
                case 2:
                    // Corner 2 moves right and up.
                    FinalMaskdstX[1] = FinalMaskdstX[1] + stepoffset;
                    FinalMaskdstY[1] = FinalMaskdstY[1] - MaskM[1] * stepoffset;
                    PreMaskP2 = new Point((int)FinalMaskdstX[1], (int)FinalMaskdstY[1]);
                    break;
                case 3:
                    // Corner 3 moves right and down.
                    FinalMaskdstX[2] = FinalMaskdstX[2] + stepoffset;
                    FinalMaskdstY[2] = FinalMaskdstY[2] + MaskM[2] * stepoffset;
                    PreMaskP3 = new Point((int)FinalMaskdstX[2], (int)FinalMaskdstY[2]);
                    break;
                case 4:
                    // Corner 4 moves left and down.
                    FinalMaskdstX[3] = FinalMaskdstX[3] - stepoffset;
                    FinalMaskdstY[3] = FinalMaskdstY[3] + MaskM[3] * stepoffset;
                    PreMaskP4 = new Point((int)FinalMaskdstX[3], (int)FinalMaskdstY[3]);
                    break;
                case 5:
                    // Step 5 ends the process through MaskcalibrationStatus, with no corner moved.
                    MaskcalibrationStatus(0, 0);
                    break;
            }
            // The preview is updated and redrawn on every tick except step 5, even when no case
            // matched.
            if (MaskAutoStep != 5)
            {
                UpdatePreMask();
                DrawCalibrationPoint();
            }
        }

        private void listBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void maskdelay_timer_Tick(object sender, EventArgs e)
        {
            // One-shot delay: it stops itself, advances to the next corner, then restarts
            // mask_timer.
            maskdelay_timer.Stop();
            // Steps advance 1 to 2 to 3 to 4 to 5. Any other value is left as it is.
            switch (MaskAutoStep)
            {
                case 1:
                    MaskAutoStep = 2;
                    break;
                case 2:
                    MaskAutoStep = 3;
                    break;
                case 3:
                    MaskAutoStep = 4;
                    break;
                case 4:
                    MaskAutoStep = 5;
                    break;
            }
            delayflag = true;
            mask_timer.Start();
        }

        private void autoMaskToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The result of TouchFunctionONOFF(true) is kept in LaserONflag on both paths.
            LaserONflag = TouchFunctionONOFF(true);
            // When an auto mask is already marked active, the prompt is skipped.
            if (MaskAutoState)
            {
                AutoMaskProcess();
                return;
            }

            string[] parts;
            string savedAutoStr = AutoStr;
            if (RTLactive)
            {
                // For right-to-left text, the part before the first ':' and the part after it are
                // put on two lines. AutoStr is restored afterwards, so the next call splits the
                // original text again.
                parts = AutoStr.Split(new char[] { ':' });
                AutoStr = parts[0] + Environment.NewLine + parts[1];
            }
            DialogResult result = MessageBox.Show(AutoStr, "Info.", MessageBoxButtons.OKCancel);
            AutoStr = savedAutoStr;
            if (result == DialogResult.OK)
            {
                AutoMaskProcess();
            }
        }

        /// <summary>
        /// Show the full screen target form for the automatic mask calibration.
        /// </summary>
        private void AutoMaskProcess()
        {
            MaskAutoState = true;
            // Checking checkBox3 raises its CheckedChanged handler, and so UpdateRGBCalibration,
            // when the box was not already checked.
            checkBox3.Checked = true;
            Rectangle workingArea;
            ImageCalibrationForm = new Form();
            ImageCalibrationForm.TopMost = true;
            notifyIcon1.ContextMenuStrip.Enabled = false;
            IntoCalibration = true;
            cursorControl = false;

            target = new PictureBox();
            target2 = new PictureBox();
            target3 = new PictureBox();
            target4 = new PictureBox();
            target5 = new PictureBox();
            target6 = new PictureBox();
            target7 = new PictureBox();
            target8 = new PictureBox();

            // The screen size is stored in the shared fields that processSP10_TenPoints_TouchUP
            // also uses to scale points.
            screenWidth = Screen.PrimaryScreen.Bounds.Width;
            screenHeight = Screen.PrimaryScreen.Bounds.Height;

            ImageCalibrationForm.WindowState = FormWindowState.Normal;
            ImageCalibrationForm.FormBorderStyle = FormBorderStyle.None;
            ImageCalibrationForm.BackColor = Color.Black;

            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream stream1 = assembly.GetManifestResourceStream("SPdriver.Res.targrt40x40-1.png");
            Bitmap bitmap1 = new Bitmap(stream1);
            Stream stream2 = assembly.GetManifestResourceStream("SPdriver.Res.targrt40x40-2.png");
            Bitmap bitmap2 = new Bitmap(stream2);
            Stream stream3 = assembly.GetManifestResourceStream("SPdriver.Res.targrt40x40-3.png");
            Bitmap bitmap3 = new Bitmap(stream3);
            Stream stream4 = assembly.GetManifestResourceStream("SPdriver.Res.targrt40x40-4.png");
            Bitmap bitmap4 = new Bitmap(stream4);
            Stream streamCenter = assembly.GetManifestResourceStream("SPdriver.Res.targrt100x100.png");
            Bitmap bitmapCenter = new Bitmap(streamCenter);

            target.Height = bitmap1.Size.Height;
            target.Width = bitmap1.Size.Width;
            target.Image = bitmap1;
            target2.Height = bitmap2.Size.Height;
            target2.Width = bitmap2.Size.Width;
            target2.Image = bitmap2;
            target3.Height = bitmap3.Size.Height;
            target3.Width = bitmap3.Size.Width;
            target3.Image = bitmap3;
            target4.Height = bitmap4.Size.Height;
            target4.Width = bitmap4.Size.Width;
            target4.Image = bitmap4;
            target5.Height = bitmapCenter.Size.Height;
            target5.Width = bitmapCenter.Size.Width;
            target5.Image = bitmapCenter;
            target6.Height = bitmapCenter.Size.Height;
            target6.Width = bitmapCenter.Size.Width;
            target6.Image = bitmapCenter;
            target7.Height = bitmapCenter.Size.Height;
            target7.Width = bitmapCenter.Size.Width;
            target7.Image = bitmapCenter;
            target8.Height = bitmapCenter.Size.Height;
            target8.Width = bitmapCenter.Size.Width;
            target8.Image = bitmapCenter;

            // The four corner images sit flush in the top-left, top-right, bottom-left and
            // bottom-right corners.
            target.Location = new Point(0, 0);
            target2.Location = new Point((int)(screenWidth - target2.Width), 0);
            target3.Location = new Point(0, (int)(screenHeight - target3.Height));
            target4.Location = new Point((int)(screenWidth - target4.Width), (int)(screenHeight - target4.Height));
            if (!MaskCeiling)
            {
                // The centre target sits at 90% of the height, or at 10% for MaskCeiling. On
                // 1920x1080 with a 100x100 image this gives (910, 922), or (910, 58) for
                // MaskCeiling.
                target5.Location = new Point((int)(screenWidth - (screenWidth * 0.5 + target5.Width / 2)), (int)(screenHeight - (screenHeight * 0.1 + target5.Height / 2)));
            }
            else
            {
                target5.Location = new Point((int)(screenWidth - (screenWidth * 0.5 + target5.Width / 2)), (int)(screenHeight - (screenHeight * 0.9 + target5.Height / 2)));
            }

            DisplayText = new Label();
            DisplayText.AutoSize = true;
            DisplayText.Font = ChangeFontSize(DisplayText.Font, DisplayText.Font.Size * 2f);
            DisplayText.BackColor = Color.Red;
            if (RTLactive)
            {
                DisplayText.RightToLeft = RightToLeft.Yes;
            }
            DisplayText.Text = Msg_MaskProcess;
            // Estimates the width as character count times font height; AutoSize is also set on
            // the label.
            DisplayText.Width = DisplayText.Text.Length * DisplayText.Font.Height;
            // The message starts 40 px from the left, centred vertically on the screen.
            DisplayText.Location = new Point(40, (int)(screenHeight / 2f - DisplayText.Size.Height / 2));

            ImageCalibrationForm.Controls.Add(DisplayText);
            ImageCalibrationForm.Controls.Add(target);
            ImageCalibrationForm.Controls.Add(target2);
            ImageCalibrationForm.Controls.Add(target3);
            ImageCalibrationForm.Controls.Add(target4);
            ImageCalibrationForm.Controls.Add(target5);
            ImageCalibrationForm.KeyDown += new KeyEventHandler(ImageCalibrationForm_KeyDown);
            ImageCalibrationForm.Paint += new PaintEventHandler(ImageCalibrationForm_Paint);
            // The form is shown before its working area is read, because Screen.GetWorkingArea
            // takes the form to find its screen.
            ImageCalibrationForm.Show();

            workingArea = Screen.GetWorkingArea(ImageCalibrationForm);
            ImageCalibrationForm.Left = 0;
            ImageCalibrationForm.Top = 0;
            ImageCalibrationForm.Size = new Size(workingArea.Width, workingArea.Height);
            // The form is sized to the working area at (0, 0) and then maximized.
            ImageCalibrationForm.WindowState = FormWindowState.Maximized;
            Cursor.Hide();

            IntPtr hWnd = Win32Api.FindWindow(null, "LightPenIII");
            if (hWnd == IntPtr.Zero)
            {
                hWnd = Win32Api.FindWindow(null, AppName);
            }
            Win32Api.SendMessage(hWnd, 0x8016u, IntPtr.Zero, IntPtr.Zero);
            // After the window message, AutoCalibrationTimer is started.
            AutoCalibrationTimer.Start();
        }

        /// <summary>
        /// Show the preview hint only when no touch digitizer is present.
        /// </summary>
        private void deviceCheckToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // SM_DIGITIZER
            int digitizer = Win32Api.GetSystemMetrics(94);
            // 0x80, 0x40 and 0x01 are the NID_READY, NID_MULTI_INPUT and NID_INTEGRATED_TOUCH
            // flags. If any of them is set, no message is shown.
            if ((digitizer & 0xFF & 0x80) > 0)
            {
                return;
            }
            if ((digitizer & 0xFF & 0x40) > 0)
            {
                return;
            }
            if ((digitizer & 0xFF & 0x01) > 0)
            {
                return;
            }

            string message = Msg_Maskpreviewlong;
            if (RTLactive)
            {
                string[] parts = Msg_Maskpreviewlong.Split(new char[] { ':' });
                // The four ':' parts are shown in reverse order with the colons dropped, so
                // "a:b:c:d" becomes "dcba".
                message = parts[3] + parts[2] + parts[1] + parts[0];
            }
            MessageBox.Show(message, "Info.");
        }

        private void Menu_CalibrationAuto_Click(object sender, EventArgs e)
        {
            // Forwards to the image calibration handler, with no sender or event data.
            Menu_ImageCalibration_Click(null, null);
        }

        /// <summary>
        /// Start the manual calibration with a full screen target form.
        /// </summary>
        private void Menu_CalibrationManual_Click(object sender, EventArgs e)
        {
            LaserONflag = TouchFunctionONOFF(true);
            IntPtr hWnd = Win32Api.FindWindow(null, "LightPenIII");
            if (hWnd == IntPtr.Zero)
            {
                hWnd = Win32Api.FindWindow(null, AppName);
            }
            // The window is found and notified the same way as in AutoMaskProcess, before the form
            // is built.
            Win32Api.SendMessage(hWnd, 0x8016u, IntPtr.Zero, IntPtr.Zero);
            Cursor.Hide();

            CalibrationForm = new Form();
            target = new PictureBox();
            tween1 = new TweenLibrary();
            screenWidth = Screen.PrimaryScreen.Bounds.Width;
            screenHeight = Screen.PrimaryScreen.Bounds.Height;
            CalibrationForm.WindowState = FormWindowState.Maximized;
            CalibrationForm.FormBorderStyle = FormBorderStyle.None;

            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream stream = assembly.GetManifestResourceStream("SPdriver.Res.target.png");
            Bitmap bitmap = new Bitmap(stream);
            target.Height = bitmap.Size.Height;
            target.Width = bitmap.Size.Width;
            target.Image = bitmap;
            // The target is centred on the point at calibrationMargin of each screen dimension.
            // For example, margin 0.1 on 1920 wide with a 40 px target gives x = 192 - 20 = 172.
            target.Location = new Point((int)(screenWidth * calibrationMargin) - target.Width / 2, (int)(screenHeight * calibrationMargin) - target.Height / 2);

            DisplayText = new Label();
            DisplayText.AutoSize = true;
            DisplayText.Font = ChangeFontSize(DisplayText.Font, 12f);
            // Device calibration shows a fixed English text. Otherwise the message text comes from
            // Msg_Calibration.
            if (ModuleCalibration)
            {
                DisplayText.Text = "<Device Calibration>:Please use the Light Pen to touch the target marks on the screen.";
            }
            else
            {
                DisplayText.Text = Msg_Calibration;
            }
            if (RTLactive)
            {
                DisplayText.RightToLeft = RightToLeft.Yes;
            }
            DisplayText.Width = DisplayText.Text.Length * DisplayText.Font.Height;
            DisplayText.Location = new Point((int)(screenWidth * calibrationMargin) - target.Width / 2, (int)(screenHeight / 2f - DisplayText.Size.Height / 2));

            CalibrationForm.Controls.Add(DisplayText);
            CalibrationForm.Controls.Add(target);
            CalibrationForm.KeyDown += new KeyEventHandler(CalibrationForm_KeyDown);
            CalibrationForm.Show();

            Rectangle workingArea = Screen.GetWorkingArea(CalibrationForm);
            CalibrationForm.Left = 0;
            CalibrationForm.Top = 0;
            // The form is sized to the working area after Show, the same way as in
            // AutoMaskProcess.
            CalibrationForm.Size = new Size(workingArea.Width, workingArea.Height);

            IntoCalibration = true;
            cursorControl = false;
            // The calibration flags and calibrationState = 1 are set, and an optional screen
            // snapshot is saved, before doCalibration runs.
            calibrationState = 1;
            if (snapcheckBox.Checked)
            {
                SaveScreenSnap(true);
            }
            doCalibration();
        }

        private void manualMaskToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LaserONflag = TouchFunctionONOFF(true);
            // The tooling view is opened first; ManualMaskState is then set before ManualMask
            // runs.
            Menu_Tooling_Click(null, null);
            ManualMaskState = true;
            ManualMask();
        }
    }
}// end of namespace: SPdriver
