/*
 * Runs the form's camera-based calibration and device-command work. A one-shot timer tick captures
 * an image set with the on-screen targets in place and another after removing them.
 * ImageCalibration then analyses the two images for five centre points and either turns them into
 * mask corners or hands them to the normal point list. The re-entry flags Autocounter,
 * MaskAutoState and RedoCaliflag decide what the tick reopens afterwards. Each HID helper calls
 * ListForHidDevice before writing a fixed 65-byte report through OpenHIDHandle. Hotkey positions
 * are read from an INI file into rotated square regions on the hotkeypath fields.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Management;
using System.Threading;
using System.Windows.Forms;

namespace SPdriver
{
    public partial class SP3 : System.Windows.Forms.Form
    {
        #region Calibration point mask change
        /// <summary>
        /// Turns four raw corners into mask corners. Each corner goes through DistortionCorrection
        /// with its own coefficient (AutoK, AutoK2, AutoK4, AutoK3), gets a fixed pixel offset, and
        /// is clamped to a 3008x1920 frame. The result is stored back and copied into
        /// MaskP1..MaskP4.
        /// </summary>
        private void ModifyAutoMaskPoint(Point[] RectPoint1, Point[] RectPoint2, Point[] RectPoint3, Point[] RectPoint4)
        {
            // The second detected centre point is the distortion centre for all four corners.
            // centerPoint must therefore hold at least two entries, and the only caller runs this
            // after finding exactly five.
            bufferPoint = new Point(centerPoint[1].X, centerPoint[1].Y);

            // 1504 and 960 are half of 3008 and 1920, so the centre is passed relative to the
            // middle of the frame. AutoX and AutoY are overwritten by every call, so each corner
            // must be read out before the next correction.
            DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, RectPoint1[0].X, RectPoint1[0].Y, AutoK, ref AutoX, ref AutoY);
            int x1 = (int)AutoX - 133;
            int y1 = (int)AutoY - 60;
            if (x1 <= 0)
                x1 = 0;
            if (y1 <= 0)
                y1 = 0;
            // This runs after the y clamp. For example, AutoX = 100 gives x1 = -33, which is
            // clamped to 0, and then y1 drops by a further 10; a y1 already clamped to 0 ends at
            // -10.
            if (x1 == 0) { y1 = y1 - 10; }
            SaverectPoint1[0] = new Point(x1, y1);

            // This corner is only bounded on the right edge (x ≤ 3008) and the top edge (y ≥ 0).
            DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, RectPoint2[1].X, RectPoint2[1].Y, AutoK2, ref AutoX, ref AutoY);
            int x2 = (int)AutoX + 45;
            int y2 = (int)AutoY + 37;
            if (x2 >= 3008)
                x2 = 3008;
            if (y2 <= 0)
                y2 = 0;
            SaverectPoint2[1] = new Point(x2, y2);

            // This reads RectPoint3[2] but writes SaverectPoint4[2]. The caller passes
            // SaverectPoint4 as RectPoint3, so the corner is read from and written back to the
            // same array slot.
            DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, RectPoint3[2].X, RectPoint3[2].Y, AutoK4, ref AutoX, ref AutoY);
            int x4 = (int)AutoX + 27;
            int y4 = (int)AutoY - 5;
            if (x4 >= 3008)
                x4 = 3008;
            if (y4 >= 1920)
                y4 = 1920;
            SaverectPoint4[2] = new Point(x4, y4);


            // As above, RectPoint4 is SaverectPoint3 at the call site. Index 3 therefore stays in
            // SaverectPoint3, corrected with AutoK3.
            DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, RectPoint4[3].X, RectPoint4[3].Y, AutoK3, ref AutoX, ref AutoY);
            int x3 = (int)AutoX - 45;
            int y3 = (int)AutoY + 15;
            if (x3 <= 0)
                x3 = 0;
            if (y3 >= 1920)
                y3 = 1920;
            SaverectPoint3[3] = new Point(x3, y3);
            // MaskP3 comes from SaverectPoint4 and MaskP4 from SaverectPoint3, matching the
            // swapped argument order.
            MaskP1 = SaverectPoint1[0];
            MaskP2 = SaverectPoint2[1];
            MaskP3 = SaverectPoint4[2];
            MaskP4 = SaverectPoint3[3];
        }
        #endregion Calibration point mask change



        #region Image calibration ------> Get 5 calibration point
        /// <summary>
        /// Analyses the captured on/off images and acts on the number of centre points found.
        /// Exactly five points means success: in mask mode they become mask corners and are saved,
        /// otherwise they go to the normal point list. Any other count shows a message and sets the
        /// flags the timer tick uses to retry. On every path except the first mask failure, the
        /// calibration form is closed and a close message is sent to the window found here.
        /// </summary>
        private void ImageCalibration()
        {
            DialogResult rs;
            // The window is looked up by a fixed title first, falling back to AppName. The handle
            // is later the target of the close message.
            IntPtr hDTIIR = Win32Api.FindWindow(null, "LightPenIII");
            if (hDTIIR == IntPtr.Zero)
            { hDTIIR = Win32Api.FindWindow(null, AppName); }
            _noPointSource = picSizeChanged(_noPointBmp, 4);
            _noPointRGBData = getRGBData(_noPointSource);
            _PointSource = picSizeChanged(_PointBmp, 4);
            _PointRGBData = getRGBData(_PointSource);
            if ((_PointBmp != null) && (_noPointBmp != null))
            {
                result = new Bitmap(_noPointBmp.Width, _noPointBmp.Height);
                // resultRGBData and copyResultRGBData receive the same returned value from one
                // getRGBData call.
                resultRGBData = copyResultRGBData = getRGBData(result);
                // This is integer division. A width of 1280 gives 2, and any width under 640 gives
                // 0.
                sizeProportion = (_noPointSource.Width) / 640;
                maxAnalysisValue = findValue(_noPointSource, _PointSource);
                if (analysisImage_v3(_noPointSource, _PointSource))
                {
                    // keyValue is set before findCenterPoint_v2 runs: 100 in mask mode, 500
                    // otherwise.
                    if (MaskAutoState)
                        keyValue = 100;
                    else
                        keyValue = 500;
                    findCenterPoint_v2();//save five raw point now
                    // Only exactly five points counts as success; four or six both take the
                    // failure branch.
                    if (centerPoint.Count == 5)
                    {
                        #region Start Calibration
                        // On success, mask mode clears MaskAutoState, so the tick does not start
                        // auto mask again.
                        if (MaskAutoState)        //enter mask mode
                        {
                            //Normal Calibration
                            ModifyAutoMaskPoint(SaverectPoint1, SaverectPoint2, SaverectPoint4, SaverectPoint3);
                            // The retry counter is reset on success so a later failure starts
                            // again from the first attempt.
                            Autocounter = 0;
                            UpdateMask();
                            DrawCalibrationPoint();
                            MaskAutoState = false;
                            saveCalibrationData();
                        }
                        else
                        {
                            //normal calibration here
                            checkfrontceiling();
                            // This is the normal, non-mask path. RedoCaliflag is left as it is
                            // here, and only the failure branch below sets it.
                            writePointToList();

                        }
                        #endregion Start Calibration
                    }
                    else
                    {
                        // Autocounter counts consecutive failures. In mask mode it allows one
                        // silent retry before giving up.
                        Autocounter++;
                        Cursor.Show();
                        b_IsPreviewOn = false;
                        if (MaskAutoState)        //enter mask mode
                        {
                            // On the first failure (Autocounter == 1) MaskAutoState stays true, so
                            // after returning, the tick calls autoMaskToolStripMenuItem_Click
                            // again.
                            if (Autocounter < 2)
                            {
                                rs = MessageBox.Show(Msg_Automaskfail, "Info.", MessageBoxButtons.OK);
                                if (rs == DialogResult.OK)
                                {
                                    ImageCalibrationForm.Close();
                                    ImageCalibrationForm.Dispose();
                                    // This early return skips the close and the window close
                                    // message at the end of the method.
                                    return;
                                }
                            }
                            else
                            {
                                rs = MessageBox.Show(failStr, "Info.", MessageBoxButtons.OK);
                                if (rs == DialogResult.OK)
                                {
                                    // On the second mask failure the counter is reset and mask
                                    // mode is dropped, so the tick does not retry.
                                    Autocounter = 0;
                                    MaskAutoState = false;
                                }
                            }
                        }
                        else
                        {
                            Autocounter = 0;
                            rs = MessageBox.Show(failStr, "Info.", MessageBoxButtons.OKCancel);
                            if (rs == DialogResult.OK)
                            {
                                Cursor.Hide();
                                // OK asks for a redo: the tick sees RedoCaliflag and opens manual
                                // calibration.
                                RedoCaliflag = true;
                            }
                            else
                            {
                                RedoCaliflag = false;
                                Cursor.Hide();
                                // Cancel sends the close message here, and the same message is
                                // sent again after the form is closed below.
                                Win32Api.SendMessage(hDTIIR, (UInt32)Win32Api.Msg.CLOSE, IntPtr.Zero, IntPtr.Zero);
                            }

                        }

                    }
                    // Reached on success and on every failure except the first mask failure, which
                    // returned early.
                    ImageCalibrationForm.Close();
                    ImageCalibrationForm.Dispose();
                    Win32Api.SendMessage(hDTIIR, (UInt32)Win32Api.Msg.CLOSE, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }
        #endregion Image calibration ------> Get 5 calibration point

        #region Auto Calibration Timer
        /// <summary>
        /// Fired once per calibration run. It captures the on and off images, runs
        /// ImageCalibration, restores normal pointer operation, and then reopens auto mask or
        /// manual calibration depending on the flags ImageCalibration left.
        /// </summary>
        private void AutoCalibrationTimer_Tick(object sender, EventArgs e)
        {
            // start point mode
            AutoCalibrationTimer.Enabled = false;
            // The timer is stopped first so the long capture and analysis cannot be re-entered by
            // another tick.
            AutoCalibrationTimer.Stop();
            // Old centre points are cleared so findCenterPoint_v2 starts from an empty list.
            centerPoint.Clear();
            b_IsPreviewOn = true;
            IRopen();
            if (snapcheckBox.Checked)
                SaveScreenSnap(true);
            // The device list is refreshed before each capture, the same way the HID command
            // helpers do before writing.
            ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
            LoadFullShrunkImageON();
            #region Remove Point
            // The eight target controls are removed between the ON and OFF captures, so the OFF
            // pass runs with the form no longer holding them.
            ImageCalibrationForm.Controls.Remove(target);
            ImageCalibrationForm.Controls.Remove(target2);
            ImageCalibrationForm.Controls.Remove(target3);
            ImageCalibrationForm.Controls.Remove(target4);
            ImageCalibrationForm.Controls.Remove(target5);
            ImageCalibrationForm.Controls.Remove(target6);
            ImageCalibrationForm.Controls.Remove(target7);
            ImageCalibrationForm.Controls.Remove(target8);
            #endregion Remove Point
            // change to non-point mode

            if (snapcheckBox.Checked)
                SaveScreenSnap(false);
            ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
            // IRClose follows the OFF capture, which pairs with the IRopen above.
            LoadFullShrunkImageOFF();
            IRClose();
            checkBox3.Checked = false;

            if (snapcheckBox.Checked)
            {
                DateTime dt = DateTime.Now;
                // The fields are concatenated without zero padding, so the name's length varies.
                // The two files share the name and differ only by the -ON and -OFF suffix.
                string filename = dt.Month.ToString() + dt.Day.ToString() + dt.Hour.ToString() + dt.Minute.ToString() + dt.Second.ToString();
                _PointBmp.Save(Application.StartupPath + "\\" + filename + "-ON.PNG");
                _noPointBmp.Save(Application.StartupPath + "\\" + filename + "-OFF.PNG");
            }
            // Image Calibration
            ImageCalibration();
            // This cleanup runs whatever ImageCalibration decided, including after its early
            // return.
            Cursor.Show();
            this.notifyIcon1.ContextMenuStrip.Enabled = true;

            UpdateTrackingUtilization();
            cursorControl = true;
            IntoCalibration = false;
            StartHID();
            calibrationState = 0;
            // centerPoint is cleared again so the next run does not see this run's points.
            centerPoint.Clear();
            if (snapcheckBox.Checked)
                backSource();
            StartLoadPointTimer();
            StopLoadImage();


            // MaskAutoState is still true only after the first mask failure. This call starts the
            // retry.
            if (MaskAutoState)
            {
                // run back auto Mask-mod
                autoMaskToolStripMenuItem_Click(null, null);
            }

            // RedoCaliflag is set true only when the user pressed OK on a normal-mode failure.
            if (RedoCaliflag)
            {
                // RUN BACK Recalibration
                Menu_CalibrationManual_Click(null, null);
            }


        }
        #endregion Auto Calibration Timer

        #region Image processing for Laser Beam
        /// <summary>
        /// Hands the current FinalSource bitmap to the laser dialog through a fresh
        /// BackgroundWorker. The DoWork step only returns FinalSource as its result. The completed
        /// handler shows it, updates the counter text and restarts laserbeamimagetimer, so the next
        /// frame is captured only after this one is shown.
        /// </summary>
        public void DoCapture()
        {
            BackgroundWorker backgroundWorker_doCapture;
            backgroundWorker_doCapture = new BackgroundWorker();
            backgroundWorker_doCapture.DoWork +=
                   delegate(object sender, DoWorkEventArgs args)
                   {
                       // No processing happens on the worker thread; the bitmap reference is
                       // passed through as the result.
                       args.Result = FinalSource;
                   };
            backgroundWorker_doCapture.RunWorkerCompleted +=
                delegate(object sender, RunWorkerCompletedEventArgs e)
                {
                    // RunWorkerCompleted runs on the thread that started the worker when that
                    // thread has a synchronization context, such as the UI thread, so the dialog
                    // controls are updated here.
                    ShowImage(laseradjustDialog.pictureBoxLaser, (Bitmap)e.Result);
                    laseradjustDialog.textBox1.Text = previewcounter.ToString();
                    laseradjustDialog.pictureBoxLaser.Refresh();
                    laserbeamimagetimer.Start();
                };
            // startbackgroundWorker
            backgroundWorker_doCapture.RunWorkerAsync();
        }
        #endregion




        #region back to point mode
        /// <summary>
        /// Writes a single 65-byte report with command bytes 0x2, 0xff. No reply is read. It does
        /// nothing when VID_List is empty.
        /// </summary>
        private void BackToPointMode()
        {
            if (VID_List.Items.Count > 0)
            {
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
                UInt32 BytesWritten = 0;
                byte[] cmd_data = new byte[65];
                Win32Api.OVERLAPPED overlapped = new Win32Api.OVERLAPPED();
                overlapped.Offset = 0;
                overlapped.OffsetHigh = 0;
                // Byte 0 is the report ID slot and stays 0; the command starts at byte 1.
                cmd_data[0] = 0;
                cmd_data[1] = 0x2;
                cmd_data[2] = 0xff;
                Win32Api.WriteFile(OpenHIDHandle, cmd_data, 65, out BytesWritten, IntPtr.Zero);
            }
        }
        #endregion back to point mode

        #region Flash Erase
        /// <summary>
        /// Sends an erase report for a page and returns byte 2 of the device's reply. With no
        /// device listed it returns 0xff without sending anything.
        /// </summary>
        private int FlashErase(int pageindex)
        {
            int returnValue = 0xff;
            if (VID_List.Items.Count > 0)
            {
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
                UInt32 BytesWritten = 0;
                byte[] cmd_data = new byte[65];
                byte[] read_data = new byte[65];
                int Nobytesread = 0;
                Win32Api.OVERLAPPED overlapped = new Win32Api.OVERLAPPED();
                overlapped.Offset = 0;
                overlapped.OffsetHigh = 0;
                cmd_data[0] = 0;
                //Flash Erase
                cmd_data[1] = 0x2;
                cmd_data[2] = 0x2;

                // Only page 15 changes the address bytes, to 0x00, 0xF0. Page 1 and every other
                // value send 0x00, 0x00.
                switch (pageindex)
                {
                    case 1:
                        cmd_data[3] = 0x0; cmd_data[4] = 0x0;
                        break;
                    case 15:
                        cmd_data[3] = 0x00; cmd_data[4] = 0xF0;
                        break;
                    default:
                        cmd_data[3] = 0x0; cmd_data[4] = 0x0;
                        break;
                }
                Win32Api.WriteFile(OpenHIDHandle, cmd_data, 65, out BytesWritten, IntPtr.Zero);
                Win32Api.ReadFile(OpenHIDHandle, read_data, 65, out Nobytesread, ref overlapped);
                // The reply is read into a separate buffer, and its third byte is taken as the
                // status. The ReadFile result itself is not checked.
                returnValue = read_data[2];
            }
            return returnValue;
        }
        #endregion Flash Erase
        #region Save setting
        /// <summary>
        /// Stores one byte of setting in device flash. CheckAspectRatio runs first, then page 15 is
        /// erased, and after a 100 ms pause a write report is sent to the same 0x00, 0xF0 address
        /// the erase used.
        /// </summary>
        private void SaveParticledefault(int setting)
        {
            UInt32 BytesWritten = 0;
            byte[] cmd_data = new byte[65];
            byte[] read_data = new byte[65];
            Win32Api.OVERLAPPED overlapped = new Win32Api.OVERLAPPED();
            overlapped.Offset = 0;
            overlapped.OffsetHigh = 0;
            int Nobytesread = 0;
            CheckAspectRatio();
            if (VID_List.Items.Count > 0)
            {
                // The erase status returned by FlashErase is not checked before writing.
                FlashErase(15);
                Thread.Sleep(100);
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
                cmd_data[0] = 0;
                cmd_data[1] = 0x2;
                cmd_data[2] = 0x1;
                // The address matches the page-15 erase, so the erase must come first for the
                // write to land on the page just cleared.
                cmd_data[3] = 0x00; cmd_data[4] = 0xF0;
                cmd_data[5] = 10;
                // The setting is truncated to one byte, so 300 is sent as 44.
                cmd_data[6] = (byte)setting;
                Win32Api.WriteFile(OpenHIDHandle, cmd_data, 65, out BytesWritten, IntPtr.Zero);
                // The reply is read but not inspected.
                Win32Api.ReadFile(OpenHIDHandle, read_data, 65, out Nobytesread, ref overlapped);
            }
        }
        #endregion Save setting
        #region Jitter Smooth for Calibration
        /// <summary>
        /// Sends the jitter-smoothing level as report 0x3, 0xD1. The first device entry is selected
        /// before the list refresh.
        /// </summary>
        private void JitterSmooth(int Level)
        {
            if (VID_List.Items.Count > 0)
            {
                // Forces the first VID entry, so with several devices only the first one receives
                // the setting.
                VID_List.SelectedIndex = 0;
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
                UInt32 BytesWritten = 0;
                byte[] cmd_data = new byte[65];
                Win32Api.OVERLAPPED overlapped = new Win32Api.OVERLAPPED();
                overlapped.Offset = 0;
                overlapped.OffsetHigh = 0;
                cmd_data[0] = 0;
                cmd_data[1] = 0x3;
                cmd_data[2] = 0xD1;
                // Only the low byte is sent, so 260 becomes 4.
                cmd_data[3] = (byte)(Level & 0xff);
                Win32Api.WriteFile(OpenHIDHandle, cmd_data, 65, out BytesWritten, IntPtr.Zero);
            }
        }
        #endregion Jitter Smooth for Calibration

        #region Image Flip for Calibration
        /// <summary>
        /// Sends report 0x3, 0x41 with the horizontal flag in byte 3 and the vertical flag in byte
        /// 4, each 1 or 0. The first device entry is selected first.
        /// </summary>
        private void UpdateImageFlip(bool HorFlip, bool VFlip)
        {

            if (VID_List.Items.Count > 0)
            {
                VID_List.SelectedIndex = 0;

                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
                UInt32 BytesWritten = 0;
                byte[] cmd_data = new byte[65];
                Win32Api.OVERLAPPED overlapped = new Win32Api.OVERLAPPED();
                overlapped.Offset = 0;
                overlapped.OffsetHigh = 0;

                cmd_data[0] = 0;
                cmd_data[1] = 0x3;
                cmd_data[2] = 0x41;
                if (HorFlip)
                    cmd_data[3] = 0x1;
                else
                    cmd_data[3] = 0x0;
                if (VFlip)
                    cmd_data[4] = 0x1;
                else
                    cmd_data[4] = 0x0;
                Win32Api.WriteFile(OpenHIDHandle, cmd_data, 65, out BytesWritten, IntPtr.Zero);
            }
        }
        #endregion Image Flip for Calibration

        #region 滑鼠滑近hotkey時偵測
        /// <summary>
        /// Loads 20 hotkey centre points from HotKeys.ini and builds a rotated square region for
        /// each one on hotkeypath..hotkeypath20. It also sets the RM hotkey menu text from
        /// DefaultON. A missing file is created and the application restarts. Any exception resets
        /// the points to defaults and writes them back without building regions.
        /// </summary>
        public void RMreadPositionsFromINI()
        {

            string RMfolderName;
            // The INI file lives in a fixed subfolder of the user's Personal (Documents) folder.
            RMfolderName = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\iProjector Driver";
            double AngelX = 0;
            int interval = 17;
            int Size = 0;
            try
            {
                if (File.Exists((RMfolderName + "\\HotKeys.ini")))
                {
                    //Reading Positions
                    using (TINI iniFile = new TINI(Path.Combine(RMfolderName, "HotKeys.ini")))
                    {
                        // Keys are numbered from 1, so HotkeyList[0] reads X1/Y1 and
                        // HotkeyList[19] reads X20/Y20.
                        for (int x = 0; x < 20; x++)
                        {
                            HotkeyList[x].X = (Convert.ToInt32(iniFile.getKeyValue("location", "X" + (x + 1).ToString())));
                            HotkeyList[x].Y = Convert.ToInt32(iniFile.getKeyValue("location", "Y" + (x + 1).ToString()));
                        }
                        for (int u = 0; u < 20; u++)
                        {
                            Size = 0;
                            if (u > 9)
                            {
                                // x = 10 ~ 19 for hotkey b
                                int tsize = (int)Math.Sqrt(Math.Pow(HotkeyList[18].X - HotkeyList[19].X, 2) + Math.Pow(HotkeyList[18].Y - HotkeyList[19].Y, 2));
                                // A zero distance becomes 3, giving a half-size of 1 for group b
                                // and 0 for group a.
                                if (tsize == 0)
                                    tsize = 3;
                                Size = tsize / 2;
                            }
                            else
                            {
                                // x = 0 ~ 9 for hotkey a
                                int tsize = (int)Math.Sqrt(Math.Pow(HotkeyList[8].X - HotkeyList[9].X, 2) + Math.Pow(HotkeyList[8].Y - HotkeyList[9].Y, 2));
                                if (tsize == 0)
                                    tsize = 3;
                                Size = tsize / 2 - 1;
                            }
                            // Half-size is capped at 17. For example, points 8 and 9 at (100,100)
                            // and (130,140) are 50 apart, giving 24 for group a, which becomes 17.
                            if (Size > interval)
                                Size = interval;


                            //1.00 is 360 degree
                            if (u > 9)
                                AngelX = ConvertPositionAngel(new Point(HotkeyList[10].X, HotkeyList[10].Y), new Point(HotkeyList[19].X, HotkeyList[19].Y)) / 360 * 2 * Math.PI;   // u is type, b:5
                            else
                                AngelX = ConvertPositionAngel(new Point(HotkeyList[0].X, HotkeyList[0].Y), new Point(HotkeyList[9].X, HotkeyList[9].Y)) / 360 * 2 * Math.PI;   // u is type, a:5
                            // These are the square's corners around the origin: bottom-left,
                            // bottom-right, top-right, top-left. The angle is a bearing from
                            // ConvertPositionAngel, converted from degrees to radians.
                            ptsbuffer[0].X = -Size;
                            ptsbuffer[0].Y = Size;
                            ptsbuffer[1].X = Size;
                            ptsbuffer[1].Y = Size;
                            ptsbuffer[2].X = Size;
                            ptsbuffer[2].Y = -Size;
                            ptsbuffer[3].X = -Size;
                            ptsbuffer[3].Y = -Size;
                            for (int t = 0; t < 4; t++)
                            {
                                // Each corner is rotated by AngelX and moved to the hotkey point.
                                // Each product is truncated to int separately before summing.
                                pts4[t].X = HotkeyList[u].X + (int)(ptsbuffer[t].X * Math.Cos(AngelX)) - (int)(ptsbuffer[t].Y * Math.Sin(AngelX));
                                pts4[t].Y = HotkeyList[u].Y + (int)(ptsbuffer[t].X * Math.Sin(AngelX)) + (int)(ptsbuffer[t].Y * Math.Cos(AngelX));
                            }
                            // AddPolygon appends a figure, so calling this again adds more squares
                            // to the same paths rather than replacing them.
                            switch (u)
                            {
                                case 0:
                                    hotkeypath.AddPolygon(pts4);
                                    break;
                                case 1:
                                    hotkeypath2.AddPolygon(pts4);
                                    break;
                                case 2:
                                    hotkeypath3.AddPolygon(pts4);
                                    break;
                                case 3:
                                    hotkeypath4.AddPolygon(pts4);
                                    break;
                                case 4:
                                    hotkeypath5.AddPolygon(pts4);
                                    break;
                                case 5:
                                    hotkeypath6.AddPolygon(pts4);
                                    break;
                                case 6:
                                    hotkeypath7.AddPolygon(pts4);
                                    break;
                                case 7:
                                    hotkeypath8.AddPolygon(pts4);
                                    break;
                                case 8:
                                    hotkeypath9.AddPolygon(pts4);
                                    break;
                                case 9:
                                    hotkeypath10.AddPolygon(pts4);
                                    break;
                                case 10:
                                    hotkeypath11.AddPolygon(pts4);
                                    break;
                                case 11:
                                    hotkeypath12.AddPolygon(pts4);
                                    break;
                                case 12:
                                    hotkeypath13.AddPolygon(pts4);
                                    break;
                                case 13:
                                    hotkeypath14.AddPolygon(pts4);
                                    break;
                                case 14:
                                    hotkeypath15.AddPolygon(pts4);
                                    break;
                                case 15:
                                    hotkeypath16.AddPolygon(pts4);
                                    break;
                                case 16:
                                    hotkeypath17.AddPolygon(pts4);
                                    break;
                                case 17:
                                    hotkeypath18.AddPolygon(pts4);
                                    break;
                                case 18:
                                    hotkeypath19.AddPolygon(pts4);
                                    break;
                                case 19:
                                    hotkeypath20.AddPolygon(pts4);
                                    break;

                            }
                        }
                        // DefaultON above 0 labels the menu item ON; 0 or a negative value labels
                        // it OFF.
                        ONOFFRecord = Convert.ToInt32(iniFile.getKeyValue("location", "DefaultON"));
                        if (ONOFFRecord > 0)
                        {
                            RMKotKeyONToolStripMenuItem.Text = "RM Hotkey          "+MenuON;
                        }
                        else
                        {
                            RMKotKeyONToolStripMenuItem.Text = "RM Hotkey          "+MenuOFF;
                        }
                    }
                }
                else
                {
                    // An empty HotKeys.ini is created, then the app restarts and kills its own
                    // process, so nothing after this line runs in the current instance.
                    File.Create(RMfolderName + "\\HotKeys.ini").Close();
                    Program.Run.Close();
                    notifyIcon1.Visible = false;
                    Application.Restart();
                    Process process = Process.GetCurrentProcess();
                    process.Kill();
                }
            }
            catch (Exception)
            {
                // The defaults are spread by index, so HotkeyList[3] becomes (258,131). They are
                // written back through RMwritePositionsToINI.
                for (int x = 0; x < 20; x++)
                {
                    HotkeyList[x].X = 255 + x;
                    HotkeyList[x].Y = 128 + x;
                }
                RMwritePositionsToINI(HotkeyList);
            }
        }
        /// <summary>
        /// Adds fixed, unrotated squares with a half-size of 20 around the first ten points to
        /// hotkeypath..hotkeypath10. points must have at least ten entries, and entries past ten
        /// are ignored.
        /// </summary>
        public void ReLoadHotKeyPositions(Point[] points)
        {
            for (int x = 0; x < 10; x++)//10個字母，會有20個不同的
            {
                int sizeall = 20;//for B buttom
                pts4[0].X = points[x].X - sizeall;
                pts4[0].Y = points[x].Y + sizeall;
                pts4[1].X = points[x].X + sizeall;
                pts4[1].Y = points[x].Y + sizeall;
                pts4[2].X = points[x].X + sizeall;
                pts4[2].Y = points[x].Y - sizeall;
                pts4[3].X = points[x].X - sizeall;
                pts4[3].Y = points[x].Y - sizeall;
                switch (x)
                {
                    case 0:
                        hotkeypath.AddPolygon(pts4);
                        break;
                    case 1:
                        hotkeypath2.AddPolygon(pts4);
                        break;
                    case 2:
                        hotkeypath3.AddPolygon(pts4);
                        break;
                    case 3:
                        hotkeypath4.AddPolygon(pts4);
                        break;
                    case 4:
                        hotkeypath5.AddPolygon(pts4);
                        break;
                    case 5:
                        hotkeypath6.AddPolygon(pts4);
                        break;
                    case 6:
                        hotkeypath7.AddPolygon(pts4);
                        break;
                    case 7:
                        hotkeypath8.AddPolygon(pts4);
                        break;
                    case 8:
                        hotkeypath9.AddPolygon(pts4);
                        break;
                    case 9:
                        hotkeypath10.AddPolygon(pts4);
                        break;
                }
            }
        }

        /// <summary>
        /// One-shot 1000 ms delay created in SPdriver_Load. It stops itself, sets UPflag, then
        /// passes the buffered hotkey to RMHotKeystate.
        /// </summary>
        private void DelayTimer_Tick(object sender, EventArgs e)
        {
            DelayTimer.Enabled = false;
            DelayTimer.Stop();
            UPflag = true;
            RMHotKeystate(HotKeyBuffer);
        }
        #endregion
        #region Mask buffer
        /// <summary>
        /// Snapshots the current mask state: the PreMask corners go into MaskPP1..4 and the current
        /// MaskP corners into DMaskP1..4.
        /// </summary>
        private void InitialMaskBufferData()
        {
            MaskPP1 = PreMaskP1;
            MaskPP2 = PreMaskP2;
            MaskPP3 = PreMaskP3;
            MaskPP4 = PreMaskP4;
            DMaskP1 = MaskP1;
            DMaskP2 = MaskP2;
            DMaskP3 = MaskP3;
            DMaskP4 = MaskP4;
        }

        /// <summary>
        /// One-shot: the timer is stopped before calling GetDriverNewVersion, so the version check
        /// runs once per start.
        /// </summary>
        private void poolingTimer_Tick(object sender, EventArgs e)
        {
            poolingTimer.Enabled = false;
            poolingTimer.Stop();
            GetDriverNewVersion();

        }
        #endregion


        /// <summary>
        /// Form startup. It hides the form, registers hotkey id 111, records the primary screen
        /// size and hooks power and session events. It then disables the calibration menus, picks
        /// mouse or touch mode by OS, starts HID, starts the polling timer, loads hotkey regions
        /// and creates DelayTimer.
        /// </summary>
        private void SPdriver_Load(object sender, System.EventArgs e)
        {
            // MouseorPoint records whether a window with this fixed title exists at load time.
            IntPtr hWindow = FindWindow(null, "Dual Pen White Board");

            this.Hide();

            HotKey.RegKey(this.Handle, 111, 2, (int)Keys.Q);
            screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            screenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
            SystemEvents.SessionEnding += new SessionEndingEventHandler(SystemEvents_SessionEnding);
            detectForm = new DetectInterfereForm();

            adjustCulture();
            // These menu items are all disabled here during startup.
            Menu_Calibration.Enabled = Menu_Preview.Enabled = Menu_ImageCalibration.Enabled = Menu_DeviceSetting.Enabled = Menu_Tooling.Enabled = false;
            Menu_Mask_Calibration.Enabled = false;
            Menu_PreviewTooling.Enabled = false;
            Menu_LaserBeam_Adjust.Enabled = false;
            Menu_Threshold_Adjust.Enabled = false;
            Menu_Installation.Enabled = false;
            Menu_TouchFunction.Enabled = false;
            Menu_SystemSetting.Enabled = false;
            toolStripMenuAAuto.Visible = false;
            toolStripMenuAManual.Visible = false;

            if (hWindow != IntPtr.Zero)
            {
                MouseorPoint = true;
            }
            else
            {
                MouseorPoint = false;
            }
            mouseModeToolStripMenuItem.Checked = true;
            touchDeviceToolStripMenuItem.Checked = false;

            // XP and Vista disable the touch-device option; 7 and 8 switch the default from mouse
            // mode to touch-device mode. Any other value leaves mouse mode checked.
            if ((OSver.getOSLegacy().ToString() == "XP") || (OSver.getOSLegacy().ToString() == "Vista"))
            {
                touchDeviceToolStripMenuItem.Enabled = false; //CE os no need to be check
            }
            if ((OSver.getOSLegacy().ToString() == "8") || (OSver.getOSLegacy().ToString() == "7"))
            {
                mouseModeToolStripMenuItem.Checked = false;
                touchDeviceToolStripMenuItem.Checked = true;
                this.TouchDeviceFlag = true;
            }

            AddcheckPointMaskArea();

            // Customer Threshold HID function
            thresholdDialog = new ThresholdForm();


            // StartHID runs before CheckScreenCaliFlag and before any reopening of the laser
            // adjust window.
            StartHID();

            CheckScreenCaliFlag();
            // A non-zero Reloadcounter reopens the laser adjust window straight after startup.
            if (Reloadcounter != 0)
            {
                Menu_LaserBeam_Adjust_Click(null, null);//Jitter setting OK then back to Laser adjust Window
            }

            poolingTimer.Enabled = true;
            poolingTimer.Start();

            //Parameter settings File Read & check File point invalid
            RMreadPositionsFromINI();

            // DelayTimer is created after RMreadPositionsFromINI, which may restart the
            // application before reaching this line. It is only configured here, not started.
            DelayTimer = new System.Windows.Forms.Timer();
            DelayTimer.Tick += new EventHandler(DelayTimer_Tick);
            DelayTimer.Interval = 1000;
        }



        /// <summary>
        /// Returns the bearing from soucePoint to targetPoint in degrees within [0, 360), in screen
        /// coordinates where y grows downward. Up is 0, right is 90, down is 180 and left is 270;
        /// identical points give 90.
        /// </summary>
        private double ConvertPositionAngel(Point soucePoint, Point targetPoint)
        {
            // Atan2 gives the angle from the +x axis in (-180, 180], which increases clockwise on
            // screen because y points down.
            double AngleEnd = Math.Atan2(targetPoint.Y - soucePoint.Y, targetPoint.X - soucePoint.X) / Math.PI * 180;
            // For [0, 180], adding 90 gives [90, 270]; for example, straight down (90) becomes
            // 180.
            if ((AngleEnd >= 0) && (AngleEnd <= 180.0))
            {
                return AngleEnd = AngleEnd + 90;
            }
            else
            {
                if ((AngleEnd < 0) && (AngleEnd >= -90))
                {
                    return AngleEnd = AngleEnd + 90;
                }
                else
                {
                    // Angles below -90 (up-left) get 450 added, so -135 becomes 315 and the result
                    // stays under 360.
                    return AngleEnd = AngleEnd + (90 + 360);
                }

            }

        }
    }
}
