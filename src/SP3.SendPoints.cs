/*
 * Drives a HID device through the open handle OpenHIDHandle and passes tracked light points to
 * another window. PreviewModeSwitch and ModeSwitch build output reports that set device modes, and
 * ModeSwitch takes threshold and exposure from form controls. DetectDot reads one input report and
 * returns a flag derived from two of its bytes. The Send methods format coordinates as
 * comma-separated text and deliver it by WM_COPYDATA to a window found by its title.
 * AfterdoPointsModify classifies the four corners held in srcX/srcY and, in calibration mode,
 * moves them back onto stored defaults; the Draw methods render those corners, the mask outline
 * and detected points at quarter scale. GetDriverNewVersion scans drives for a newer executable
 * and offers to launch it.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Forms;
using System.Diagnostics;


using System.Management;

using System.Security.Cryptography;

namespace SPdriver
{
    public partial class SP3 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Reads one input report and returns false only when byte 1 equals 1 and byte 4 is
        /// non-zero; every other report yields true. Byte 0 of a HID report buffer holds the report
        /// ID, so the payload starts at index 1.
        /// </summary>
        public bool DetectDot()
        {
            int bytesRead = 0;
            // The offsets are set to zero, so the read starts at the beginning; whether the
            // OVERLAPPED is used asynchronously depends on how the handle was opened.
            Win32Api.OVERLAPPED gOverlapped = new Win32Api.OVERLAPPED();
            gOverlapped.Offset = 0;
            gOverlapped.OffsetHigh = 0;
            byte[] inputReportBuffer = new byte[OpenCapabilities.InputReportByteLength];		
            // The return value and bytesRead are not examined. If nothing is delivered, the buffer
            // stays all zeros, byte 1 is then 0 and the method returns true. Indexes 1 and 4
            // require InputReportByteLength to be at least five.
            Win32Api.ReadFile(OpenHIDHandle, inputReportBuffer, OpenCapabilities.InputReportByteLength, out bytesRead, ref gOverlapped);	
            if (inputReportBuffer[1] == 1)
            {
                if (inputReportBuffer[4] > 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Sends a 65-byte output report: report ID 0 in byte 0, 0x04 in byte 1, the mode code in
        /// byte 2, then fixed bytes 1 and 0. Only modes 0x01 and 0xB1 are copied into byte 2. Any
        /// other mode leaves byte 2 at 0, and the report is still sent. Returns WriteFile's success
        /// flag.
        /// </summary>
        public bool PreviewModeSwitch(int mode)
        {
            uint bytesWrite = 0;
            byte[] buff = new byte[65];
            buff[1] = 0x04;
            switch (mode)
            {
                case 0x01:
                    buff[2] = 0x01;
                    break;
                case 0xB1:
                    buff[2] = 0xB1;
                    break;
            }
            buff[3] = 0x01;
            buff[4] = 0x00;
            // A null overlapped pointer makes this a plain write on the handle; the count of bytes
            // written is discarded.
            return Win32Api.WriteFile(OpenHIDHandle, buff, 65, out bytesWrite, IntPtr.Zero);
        }

        /// <summary>
        /// Builds a 64-byte report with 0x04 in byte 0 and, in byte 1, a code chosen by mode:
        /// 1→0x20, 2→0x01, 3→0x03, 4→0x24. Any other mode leaves byte 1 at 0. Bytes 2 to 5 carry
        /// the threshold and exposure, read from the numeric controls at call time, so the controls
        /// must already hold the wanted values.
        /// </summary>
        public bool ModeSwitch(int mode)
        {
            uint bytesWrite = 0;
            byte[] buff = new byte[64];
            buff[0] = 0x04;
            switch (mode)
            {
                case 0x01:
                    buff[1] = 0x20;
                    break;
                case 0x02:
                    buff[1] = 0x01;
                    break;
                case 0x03:
                    buff[1] = 0x03;
                    break;
                case 0x04:
                    buff[1] = 0x24;
                    break;
            }
            // The threshold is split into ten bits: the low eight here and bits 8–9 in the next
            // byte. Example: 700 is 0x2BC, which gives 0xBC (188) and 2. Higher bits are dropped,
            // so 1100 (0x44C) sends 0x4C and 0.
            buff[2] = (byte)((decimal.ToInt32(numeric_threshold.Value)) & 0xFF);//Threshold low byte
            buff[3] = (byte)((decimal.ToInt32(numeric_threshold.Value) & 0x300) >> 8);//Threshold high byte 
            buff[4] = 0x02;
            // Only the low byte of the exposure is sent, so 300 becomes 44.
            buff[5] = (byte)((decimal.ToInt32(numeric_exposure.Value)) & 0xFF);
            return Win32Api.WriteFile(OpenHIDHandle, buff, 64, out bytesWrite, IntPtr.Zero);
        }

        /// <summary>
        /// Searches every logical disk reported by WMI for one whose volume label matches a fixed
        /// name. It reads the file version of an executable at that drive's root and, when the
        /// version is newer than VersionA, asks by an OK/Cancel box whether to launch it. Any
        /// exception for a disk is swallowed by the empty catch, and the loop moves on to the next
        /// disk.
        /// </summary>
        public void GetDriverNewVersion()
        {            
            int VersionA = 35;   // Product Version = XX XXA = Driver Version = A + X.X  EX: Product Version=35 Driver Version=A(3)+X.X(5.0)
            char[] delimiter = new char[] {'.'};
            string driver_version = "";
            string[] driver_version_s;
            
            //GetDriveName:  
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM  Win32_LogicalDisk");
            foreach (ManagementObject disk in searcher.Get())
            {   
                try
                {
                    // VolumeName can be null, for example on a drive without media. ToString then
                    // throws, and the catch skips that disk.
                    if (disk["VolumeName"].ToString() == "solviTia Driver")
                    {
                        driver_version = System.Diagnostics.FileVersionInfo.GetVersionInfo(disk["Caption"].ToString() + "\\solviTia Driver.exe").FileVersion.ToString();
                        // The version must have at least four dot-separated parts. Reading index 3
                        // of a shorter one throws, and a non-numeric part makes Convert.ToInt32
                        // throw; both are swallowed.
                        driver_version_s = driver_version.Split(delimiter);
                        // Only versions whose second part is exactly "1" are considered.
                        if (driver_version_s[1] == "1")
                        {
                            // The prompt below uses the caption "Info.", so an existing top-level
                            // window with that title means a prompt is already open, and no second
                            // one is shown.
                            IntPtr hwnd = Win32Api.FindWindow(null, "Info.");
                            if (hwnd == IntPtr.Zero)
                            {
                                if (VersionA < Convert.ToInt32(driver_version_s[2]) * 10 + Convert.ToInt32(driver_version_s[3]))
                                {
                                    DialogResult result;
                                    // RTLactive only changes the order in which the version text
                                    // and the CDROM and CDUpdate strings are joined in the
                                    // message.
                                    if (RTLactive == true)
                                    {
                                        result = MessageBox.Show("(V" +System.Diagnostics.FileVersionInfo.GetVersionInfo(disk["Caption"].ToString() + "\\solviTia Driver.exe").FileVersion.ToString().TrimEnd()+ ")" +CDROM + Environment.NewLine + CDUpdate, "Info.", MessageBoxButtons.OKCancel);
                                    }
                                    else
                                    {
                                        result = MessageBox.Show(CDROM + "V" + System.Diagnostics.FileVersionInfo.GetVersionInfo(disk["Caption"].ToString() +"\\solviTia Driver.exe").FileVersion.ToString().TrimEnd() + CDUpdate, "Info.", MessageBoxButtons.OKCancel);
                                    }
                                
                                    // Only OK starts the executable. After Cancel the prompt
                                    // window is gone, so a later matching disk can prompt again.
                                    if (result == DialogResult.OK)
                                    {
                                        System.Diagnostics.Process RouteManage = new System.Diagnostics.Process();
                                        RouteManage.StartInfo.FileName = disk["Caption"].ToString() + "\\solviTia Driver.exe";
                                        // Start launches the executable with default start
                                        // settings and does not wait for it to exit.
                                        RouteManage.Start();
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        //Send Message.
        public void SendLightPoint(Point Newpoint)
        {
            // The message text is the point count followed by each X and Y, comma separated: the
            // point (120, 45) becomes "1,120,45". The leading count always equals the number of
            // coordinate pairs that follow.
            String SendStr = "1" + "," + Newpoint.X.ToString() + "," + Newpoint.Y.ToString();
            // The text is copied into unmanaged memory as ANSI bytes because WM_COPYDATA carries a
            // raw pointer and a length to the receiving window.
            IntPtr stringptr = Marshal.StringToHGlobalAnsi(SendStr);
            // The target window is looked up by title on every call; when no such window exists,
            // hwnd is zero.
            IntPtr hwnd = FindWindow(null, "Dual Pen White Board");
            COPYDATASTRUCT postStr = new COPYDATASTRUCT();
            postStr.dwData = IntPtr.Zero;
            // cbData is the character count. Digits, commas and minus signs are one byte each in
            // ANSI, so this equals the byte length, not counting the terminating null.
            postStr.cbData = SendStr.Length;
            postStr.lpData = stringptr;
            const Int32 WM_COPYDATA = 0x4A;
            // SendMessage returns only after the target has handled WM_COPYDATA, and the data is
            // valid for the receiver only during that handling. That is why the buffer is freed
            // right after the call and not before.
            Win32Api.SendMessage(hwnd, WM_COPYDATA, 0, ref postStr);
            Marshal.FreeHGlobal(stringptr);
        }
        /// <summary>
        /// Same transfer as SendLightPoint with prefix 2 and two pairs: (10,20) and (30,40) give
        /// "2,10,20,30,40".
        /// </summary>
        public void SendDualLightPoint(Point Newpoint, Point Newpoint2)
        {
            String SendStr = "2" + "," + Newpoint.X.ToString() + "," + Newpoint.Y.ToString() + "," + Newpoint2.X.ToString() + "," + Newpoint2.Y.ToString();
            IntPtr stringptr = Marshal.StringToHGlobalAnsi(SendStr);
            IntPtr hwnd = FindWindow(null, "Dual Pen White Board");
            COPYDATASTRUCT postStr = new COPYDATASTRUCT();
            postStr.dwData = IntPtr.Zero;
            postStr.cbData = SendStr.Length;
            postStr.lpData = stringptr;
            const Int32 WM_COPYDATA = 0x4A;
            Win32Api.SendMessage(hwnd, WM_COPYDATA, 0, ref postStr);
            Marshal.FreeHGlobal(stringptr);
        }
        /// <summary>
        /// Three-point variant: prefix 3, then three X,Y pairs, sent and freed the same way.
        /// </summary>
        public void SendLightThreePoint(Point Newpoint, Point Newpoint2, Point Newpoint3)
        {
            String SendStr = "3" + "," + Newpoint.X.ToString() + "," + Newpoint.Y.ToString()
                + "," + Newpoint2.X.ToString() + "," + Newpoint2.Y.ToString()
                + "," + Newpoint3.X.ToString() + "," + Newpoint3.Y.ToString();
            IntPtr stringptr = Marshal.StringToHGlobalAnsi(SendStr);
            IntPtr hwnd = FindWindow(null, "Dual Pen White Board");
            COPYDATASTRUCT postStr = new COPYDATASTRUCT();
            postStr.dwData = IntPtr.Zero;
            postStr.cbData = SendStr.Length;
            postStr.lpData = stringptr;
            const Int32 WM_COPYDATA = 0x4A;
            Win32Api.SendMessage(hwnd, WM_COPYDATA, 0, ref postStr);
            Marshal.FreeHGlobal(stringptr);
        }
        /// <summary>
        /// Four-point variant with prefix 4 and four X,Y pairs in argument order.
        /// </summary>
        public void SendLightFourPoint(Point Newpoint, Point Newpoint2, Point Newpoint3, Point Newpoint4)
        {
            String SendStr = "4" + "," + Newpoint.X.ToString() + "," + Newpoint.Y.ToString()
                + "," + Newpoint2.X.ToString() + "," + Newpoint2.Y.ToString()
                + "," + Newpoint3.X.ToString() + "," + Newpoint3.Y.ToString()
                + "," + Newpoint4.X.ToString() + "," + Newpoint4.Y.ToString();
            IntPtr stringptr = Marshal.StringToHGlobalAnsi(SendStr);
            IntPtr hwnd = FindWindow(null, "Dual Pen White Board");
            COPYDATASTRUCT postStr = new COPYDATASTRUCT();
            postStr.dwData = IntPtr.Zero;
            postStr.cbData = SendStr.Length;
            postStr.lpData = stringptr;
            const Int32 WM_COPYDATA = 0x4A;
            Win32Api.SendMessage(hwnd, WM_COPYDATA, 0, ref postStr);
            Marshal.FreeHGlobal(stringptr);
        }
        /// <summary>
        /// Five-point variant with prefix 5 and five X,Y pairs in argument order.
        /// </summary>
        public void SendLightFivePoint(Point Newpoint, Point Newpoint2, Point Newpoint3, Point Newpoint4, Point Newpoint5)
        {
            String SendStr = "5" + "," + Newpoint.X.ToString() + "," + Newpoint.Y.ToString()
                + "," + Newpoint2.X.ToString() + "," + Newpoint2.Y.ToString()
                + "," + Newpoint3.X.ToString() + "," + Newpoint3.Y.ToString()
                + "," + Newpoint4.X.ToString() + "," + Newpoint4.Y.ToString()
                + "," + Newpoint5.X.ToString() + "," + Newpoint5.Y.ToString();
            IntPtr stringptr = Marshal.StringToHGlobalAnsi(SendStr);
            IntPtr hwnd = FindWindow(null, "Dual Pen White Board");
            COPYDATASTRUCT postStr = new COPYDATASTRUCT();
            postStr.dwData = IntPtr.Zero;
            postStr.cbData = SendStr.Length;
            postStr.lpData = stringptr;
            const Int32 WM_COPYDATA = 0x4A;
            Win32Api.SendMessage(hwnd, WM_COPYDATA, 0, ref postStr);
            Marshal.FreeHGlobal(stringptr);
        }

        /// <summary>
        /// Works on the four corners in srcX/srcY: 0 and 1 form the top edge, 2 and 3 the bottom
        /// edge, and 0 and 2 the left edge. Outside calibration it only sets WHRation and AutoK2.
        /// With ModuleCalibration set, it records each corner's offset from its default, moves the
        /// corners back onto the defaults, then clears ModuleCalibration and shows the cursor, so
        /// the calibration branch runs once per calibration pass.
        /// </summary>
        private void AfterdoPointsModify()
        {
            if (ModuleCalibration == false)
            {
                double lenDown = Math.Sqrt(Math.Pow((srcX[2] - srcX[3]), 2) + Math.Pow((srcY[2] - srcY[3]), 2));
                double lenLeft = Math.Sqrt(Math.Pow((srcX[2] - srcX[0]), 2) + Math.Pow((srcY[2] - srcY[0]), 2));
                double lenUp = Math.Sqrt(Math.Pow((srcX[0] - srcX[1]), 2) + Math.Pow((srcY[0] - srcY[1]), 2));
                // Ratio of bottom-edge length to left-edge length. Example: bottom 1600 and left
                // 800 give 2.0.
                WHRation = (float)(lenDown / lenLeft);
                double Area = 0;
                // Trapezoid area, taking the left edge as the height: top 1500, bottom 1600 and
                // left 800 give (1500+1600)*800/2 = 1,240,000.
                Area = (lenUp + lenDown) * lenLeft / 2;
                // The test passes for ratios from 1.4 up to but not including 2.0, and for 2.3 and
                // above. Ratios below 1.4 or in [2.0, 2.3) take the else branch, so the example
                // ratio 2.0 sets AutoK2 to -2 and leaves WHRation at 2.0.
                if ((WHRation >= 2.3 && WHRation >= 2.0f) || (WHRation >= 1.4 && WHRation < 2.0f))
                {
                    WHRation = 2.5f;
                    // An area of at most AreaCheckMax gives WHRation 1.0 with AutoK2 -2; a larger
                    // area gives 2.5 with -3.
                    if (Area <= this.AreaCheckMax)
                    {
                        WHRation = 1.0f;
                        AutoK2 = -2;
                    }
                    else
                    {
                        WHRation = 2.5f;
                        AutoK2 = -3;
                    }
                }
                else
                {
                    AutoK2 = -2;
                }
            }
            else
            {
                double lenDown = Math.Sqrt(Math.Pow((srcX[2] - srcX[3]), 2) + Math.Pow((srcY[2] - srcY[3]), 2));
                double lenLeft = Math.Sqrt(Math.Pow((srcX[2] - srcX[0]), 2) + Math.Pow((srcY[2] - srcY[0]), 2));
                double lenUp = Math.Sqrt(Math.Pow((srcX[0] - srcX[1]), 2) + Math.Pow((srcY[0] - srcY[1]), 2));
                WHRation = (float)(lenDown / lenLeft);
                double Area = 0;
                Area = (lenUp + lenDown) * lenLeft / 2;
                // The same ratio classes decide which offset arrays are filled:
                // srcXoffset/srcYoffset for the passing class, srcXoffsetXGA/srcYoffsetXGA
                // otherwise.
                if ((WHRation >= 2.3 && WHRation >= 2.0f) || (WHRation >= 1.4 && WHRation < 2.0f))
                {
                    // Without frontceilingflag, each corner is compared with the default of the
                    // same index. With it, the defaults are paired in reverse order: 0 with 3, 1
                    // with 2, 2 with 1, 3 with 0.
                    if (frontceilingflag == false)
                    {
                        srcXoffset[0] = (int)(srcX[0] - srcXdefault[0]);
                        srcYoffset[0] = (int)(srcY[0] - srcYdefault[0]);
                        srcXoffset[1] = (int)(srcX[1] - srcXdefault[1]);
                        srcYoffset[1] = (int)(srcY[1] - srcYdefault[1]);
                        srcXoffset[2] = (int)(srcX[2] - srcXdefault[2]);
                        srcYoffset[2] = (int)(srcY[2] - srcYdefault[2]);
                        srcXoffset[3] = (int)(srcX[3] - srcXdefault[3]);
                        srcYoffset[3] = (int)(srcY[3] - srcYdefault[3]);
                    }
                    else
                    {
                        srcXoffset[0] = (int)(srcX[0] - srcXdefault[3]);
                        srcYoffset[0] = (int)(srcY[0] - srcYdefault[3]);
                        srcXoffset[1] = (int)(srcX[1] - srcXdefault[2]);
                        srcYoffset[1] = (int)(srcY[1] - srcYdefault[2]);
                        srcXoffset[2] = (int)(srcX[2] - srcXdefault[1]);
                        srcYoffset[2] = (int)(srcY[2] - srcYdefault[1]);
                        srcXoffset[3] = (int)(srcX[3] - srcXdefault[0]);
                        srcYoffset[3] = (int)(srcY[3] - srcYdefault[0]);
                    }
                    // In calibration, WHRation becomes 1.0 or 2.5 by area, while AutoK2 is left
                    // unchanged.
                    if (Area <= this.AreaCheckMax)
                    {
                        WHRation = 1.0f;
                    }
                    else
                    {
                        WHRation = 2.5f;
                    }
                    // Subtracting the truncated offset moves each corner back onto its paired
                    // default: srcX[0] = 412 with default 400 gives offset 12, and 412 - 12 = 400.
                    // Every offset is computed from the unchanged corners, so this block must
                    // follow the offset block.
                    srcX[0] = ((int)srcX[0] - srcXoffset[0]);
                    srcY[0] = ((int)srcY[0] - srcYoffset[0]);
                    srcX[1] = ((int)srcX[1] - srcXoffset[1]);
                    srcY[1] = ((int)srcY[1] - srcYoffset[1]);
                    srcX[2] = ((int)srcX[2] - srcXoffset[2]);
                    srcY[2] = ((int)srcY[2] - srcYoffset[2]);
                    srcX[3] = ((int)srcX[3] - srcXoffset[3]);
                    srcY[3] = ((int)srcY[3] - srcYoffset[3]);
                }
                else
                {
                    if (frontceilingflag == false)
                    {
                        srcXoffsetXGA[0] = (int)(srcX[0] - srcXdefault[0]);
                        srcYoffsetXGA[0] = (int)(srcY[0] - srcYdefault[0]);
                        srcXoffsetXGA[1] = (int)(srcX[1] - srcXdefault[1]);
                        srcYoffsetXGA[1] = (int)(srcY[1] - srcYdefault[1]);
                        srcXoffsetXGA[2] = (int)(srcX[2] - srcXdefault[2]);
                        srcYoffsetXGA[2] = (int)(srcY[2] - srcYdefault[2]);
                        srcXoffsetXGA[3] = (int)(srcX[3] - srcXdefault[3]);
                        srcYoffsetXGA[3] = (int)(srcY[3] - srcYdefault[3]);
                    }
                    else
                    {
                        srcXoffsetXGA[0] = (int)(srcX[0] - srcXdefault[3]);
                        srcYoffsetXGA[0] = (int)(srcY[0] - srcYdefault[3]);
                        srcXoffsetXGA[1] = (int)(srcX[1] - srcXdefault[2]);
                        srcYoffsetXGA[1] = (int)(srcY[1] - srcYdefault[2]);
                        srcXoffsetXGA[2] = (int)(srcX[2] - srcXdefault[1]);
                        srcYoffsetXGA[2] = (int)(srcY[2] - srcYdefault[1]);
                        srcXoffsetXGA[3] = (int)(srcX[3] - srcXdefault[0]);
                        srcYoffsetXGA[3] = (int)(srcY[3] - srcYdefault[0]);
                    }
                    // This class keeps the measured WHRation and moves the corners back onto the
                    // defaults using the separate offset arrays.
                    srcX[0] = ((int)srcX[0] - srcXoffsetXGA[0]);
                    srcY[0] = ((int)srcY[0] - srcYoffsetXGA[0]);
                    srcX[1] = ((int)srcX[1] - srcXoffsetXGA[1]);
                    srcY[1] = ((int)srcY[1] - srcYoffsetXGA[1]);
                    srcX[2] = ((int)srcX[2] - srcXoffsetXGA[2]);
                    srcY[2] = ((int)srcY[2] - srcYoffsetXGA[2]);
                    srcX[3] = ((int)srcX[3] - srcXoffsetXGA[3]);
                    srcY[3] = ((int)srcY[3] - srcYoffsetXGA[3]);
                }
                // Clearing the flag makes later calls take the non-calibration path until
                // calibration is requested again.
                ModuleCalibration = false;
                Cursor.Show();
            }
        }

        /// <summary>
        /// Draws a single 3×3 blue circle on a new transparent 768×512 bitmap and replaces
        /// MaskCalibrationForm's picture, so each call shows only the latest point. The coordinate
        /// is truncated to int, then halved twice: (1000, 600) lands at (250, 150).
        /// </summary>
        public void DrawMaskCalibrationPoint(float x, float y)
        {
            System.Drawing.SolidBrush dr1;
            dr1 = new System.Drawing.SolidBrush(Color.Red);
            Pen redpen = new Pen(dr1, 1);

            System.Drawing.SolidBrush dr2;
            dr2 = new System.Drawing.SolidBrush(Color.Blue);
            Pen bluepen = new Pen(dr2, 1);

            System.Drawing.SolidBrush dr3;
            dr3 = new System.Drawing.SolidBrush(Color.Green);
            Pen greenpen = new Pen(dr3, 1);

            System.Drawing.SolidBrush dr4;
            dr4 = new System.Drawing.SolidBrush(Color.Black);
            Pen blackpen = new Pen(dr4, 1);

            Bitmap bmp1;
            bmp1 = new Bitmap(768, 512,
            System.Drawing.Imaging.PixelFormat.Format32bppArgb);//Original
            Graphics gp1;
            gp1 = Graphics.FromImage(bmp1);

            gp1.DrawEllipse(bluepen, (int)x / 2 / 2, (int)y / 2 / 2, 3, 3);//Match Driver


            MaskCalibrationForm.pictureBox1.Image = bmp1;
            MaskCalibrationForm.pictureBox1.Refresh();
        }

        
        /// <summary>
        /// Redraws the main pictureBox1 from a blank bitmap at quarter scale. The red outline joins
        /// corners 0→1→3→2→0, following the edge layout used in AfterdoPointsModify, and the green
        /// outline joins MaskP1 through MaskP4 and back. A negative corner coordinate can make
        /// Convert.ToUInt32 throw OverflowException.
        /// </summary>
        public void DrawCalibrationPoint()
        {
            System.Drawing.SolidBrush dr1;
            dr1 = new System.Drawing.SolidBrush(Color.Red);
            Pen redpen = new Pen(dr1, 1);

            System.Drawing.SolidBrush dr3;
            dr3 = new System.Drawing.SolidBrush(Color.Green);
            Pen greenpen = new Pen(dr3, 1);

            System.Drawing.SolidBrush dr4;
            dr4 = new System.Drawing.SolidBrush(Color.Black);
            Pen blackpen = new Pen(dr4, 1);

            Bitmap bmp1;
            bmp1 = new Bitmap(752, 480,
            System.Drawing.Imaging.PixelFormat.Format32bppArgb);//Original
            Graphics gp1;
            gp1 = Graphics.FromImage(bmp1);

            gp1.DrawLine(redpen, new Point((int)System.Convert.ToUInt32(srcX[0]) / 4, (int)System.Convert.ToUInt32(srcY[0]) / 4), new Point((int)System.Convert.ToUInt32(srcX[1]) / 4, (int)System.Convert.ToUInt32(srcY[1]) / 4));
            gp1.DrawLine(redpen, new Point((int)System.Convert.ToUInt32(srcX[1]) / 4, (int)System.Convert.ToUInt32(srcY[1]) / 4), new Point((int)System.Convert.ToUInt32(srcX[3]) / 4, (int)System.Convert.ToUInt32(srcY[3]) / 4));
            gp1.DrawLine(redpen, new Point((int)System.Convert.ToUInt32(srcX[3]) / 4, (int)System.Convert.ToUInt32(srcY[3]) / 4), new Point((int)System.Convert.ToUInt32(srcX[2]) / 4, (int)System.Convert.ToUInt32(srcY[2]) / 4));
            gp1.DrawLine(redpen, new Point((int)System.Convert.ToUInt32(srcX[2]) / 4, (int)System.Convert.ToUInt32(srcY[2]) / 4), new Point((int)System.Convert.ToUInt32(srcX[0]) / 4, (int)System.Convert.ToUInt32(srcY[0]) / 4));

            gp1.DrawLine(greenpen, new Point(MaskP1.X / 4, MaskP1.Y / 4), new Point(MaskP2.X / 4, MaskP2.Y / 4));
            gp1.DrawLine(greenpen, new Point(MaskP2.X / 4, MaskP2.Y / 4), new Point(MaskP3.X / 4, MaskP3.Y / 4));
            gp1.DrawLine(greenpen, new Point(MaskP3.X / 4, MaskP3.Y / 4), new Point(MaskP4.X / 4, MaskP4.Y / 4));
            gp1.DrawLine(greenpen, new Point(MaskP4.X / 4, MaskP4.Y / 4), new Point(MaskP1.X / 4, MaskP1.Y / 4));

            pictureBox1.Image = bmp1;
            pictureBox1.Refresh();
        }

        /// <summary>
        /// Draws the green mask outline and a 3×3 blue circle for each of the first counter entries
        /// of pointarray, all at quarter scale, into fullpreviewDialog's picture box. counter must
        /// not exceed the array length, and a negative point coordinate makes Convert.ToUInt32
        /// throw.
        /// </summary>
        public void DrawPointOnFullpreviewForm(System.Drawing.Point[] pointarray, int counter)
        {
            System.Drawing.SolidBrush dr1;
            dr1 = new System.Drawing.SolidBrush(Color.Red);
            Pen redpen = new Pen(dr1, 1);

            System.Drawing.SolidBrush dr2;
            dr2 = new System.Drawing.SolidBrush(Color.Blue);
            Pen bluepen = new Pen(dr2, 1);

            System.Drawing.SolidBrush dr3;
            dr3 = new System.Drawing.SolidBrush(Color.Green);
            Pen greenpen = new Pen(dr3, 1);

            System.Drawing.SolidBrush dr4;
            dr4 = new System.Drawing.SolidBrush(Color.Black);
            Pen blackpen = new Pen(dr4, 1);

            Bitmap bmp1;
            bmp1 = new Bitmap(752, 480,
            System.Drawing.Imaging.PixelFormat.Format32bppArgb);//Original
            Graphics gp1;
            gp1 = Graphics.FromImage(bmp1);

            gp1.DrawLine(greenpen, new Point(MaskP1.X / 4, MaskP1.Y / 4), new Point(MaskP2.X / 4, MaskP2.Y / 4));
            gp1.DrawLine(greenpen, new Point(MaskP2.X / 4, MaskP2.Y / 4), new Point(MaskP3.X / 4, MaskP3.Y / 4));
            gp1.DrawLine(greenpen, new Point(MaskP3.X / 4, MaskP3.Y / 4), new Point(MaskP4.X / 4, MaskP4.Y / 4));
            gp1.DrawLine(greenpen, new Point(MaskP4.X / 4, MaskP4.Y / 4), new Point(MaskP1.X / 4, MaskP1.Y / 4));

            for (int I = 0; I < counter; I++)
            {
                gp1.DrawEllipse(bluepen, System.Convert.ToUInt32(pointarray[I].X) / 4, System.Convert.ToUInt32(pointarray[I].Y) / 4, 3, 3);
            }
            // The Graphics, pens and brushes are released once drawing ends. The bitmap is kept
            // because it is handed to ShowImage for display.
            foreach (IDisposable used in new IDisposable[] { gp1, redpen, bluepen, greenpen, blackpen, dr1, dr2, dr3, dr4 })
                used.Dispose();

            ShowImage(fullpreviewDialog.pictureBox1, bmp1);
            fullpreviewDialog.pictureBox1.Refresh();
        }

        /// <summary>
        /// Same drawing as DrawPointOnFullpreviewForm, shown in thresholdDialog's picture box
        /// instead.
        /// </summary>
        public void DrawPointOnThresholdForm(System.Drawing.Point[] pointarray, int counter)
        {
            System.Drawing.SolidBrush dr1;
            dr1 = new System.Drawing.SolidBrush(Color.Red);
            Pen redpen = new Pen(dr1, 1);

            System.Drawing.SolidBrush dr2;
            dr2 = new System.Drawing.SolidBrush(Color.Blue);
            Pen bluepen = new Pen(dr2, 1);

            System.Drawing.SolidBrush dr3;
            dr3 = new System.Drawing.SolidBrush(Color.Green);
            Pen greenpen = new Pen(dr3, 1);

            System.Drawing.SolidBrush dr4;
            dr4 = new System.Drawing.SolidBrush(Color.Black);
            Pen blackpen = new Pen(dr4, 1);

            Bitmap bmp1;
            bmp1 = new Bitmap(752, 480,
            System.Drawing.Imaging.PixelFormat.Format32bppArgb);//Original
            Graphics gp1;
            gp1 = Graphics.FromImage(bmp1);

            gp1.DrawLine(greenpen, new Point(MaskP1.X / 4, MaskP1.Y / 4), new Point(MaskP2.X / 4, MaskP2.Y / 4));
            gp1.DrawLine(greenpen, new Point(MaskP2.X / 4, MaskP2.Y / 4), new Point(MaskP3.X / 4, MaskP3.Y / 4));
            gp1.DrawLine(greenpen, new Point(MaskP3.X / 4, MaskP3.Y / 4), new Point(MaskP4.X / 4, MaskP4.Y / 4));
            gp1.DrawLine(greenpen, new Point(MaskP4.X / 4, MaskP4.Y / 4), new Point(MaskP1.X / 4, MaskP1.Y / 4));

            for (int I = 0; I < counter; I++)
            {
                gp1.DrawEllipse(bluepen, System.Convert.ToUInt32(pointarray[I].X) / 4, System.Convert.ToUInt32(pointarray[I].Y) / 4, 3, 3);
            }
            foreach (IDisposable used in new IDisposable[] { gp1, redpen, bluepen, greenpen, blackpen, dr1, dr2, dr3, dr4 })
                used.Dispose();

            ShowImage(thresholdDialog.pictureBox1, bmp1);
            thresholdDialog.pictureBox1.Refresh();
        }

        /// <summary>
        /// Combines DrawCalibrationPoint's red corner outline and green mask outline with the blue
        /// point circles of the preview variants, shown in the main pictureBox1.
        /// </summary>
        public void DrawPoint(System.Drawing.Point[] pointarray, int counter)
        {
            System.Drawing.SolidBrush dr1;
            dr1 = new System.Drawing.SolidBrush(Color.Red);
            Pen redpen = new Pen(dr1, 1);

            System.Drawing.SolidBrush dr2;
            dr2 = new System.Drawing.SolidBrush(Color.Blue);
            Pen bluepen = new Pen(dr2, 1);

            System.Drawing.SolidBrush dr3;
            dr3 = new System.Drawing.SolidBrush(Color.Green);
            Pen greenpen = new Pen(dr3, 1);

            System.Drawing.SolidBrush dr4;
            dr4 = new System.Drawing.SolidBrush(Color.Black);
            Pen blackpen = new Pen(dr4, 1);

            Bitmap bmp1;
            bmp1 = new Bitmap(752, 480,
            System.Drawing.Imaging.PixelFormat.Format32bppArgb);//Original
            Graphics gp1;
            gp1 = Graphics.FromImage(bmp1);
            gp1.DrawLine(redpen, new Point((int)System.Convert.ToUInt32(srcX[0]) / 4, (int)System.Convert.ToUInt32(srcY[0]) / 4), new Point((int)System.Convert.ToUInt32(srcX[1]) / 4, (int)System.Convert.ToUInt32(srcY[1]) / 4));
            gp1.DrawLine(redpen, new Point((int)System.Convert.ToUInt32(srcX[1]) / 4, (int)System.Convert.ToUInt32(srcY[1]) / 4), new Point((int)System.Convert.ToUInt32(srcX[3]) / 4, (int)System.Convert.ToUInt32(srcY[3]) / 4));
            gp1.DrawLine(redpen, new Point((int)System.Convert.ToUInt32(srcX[3]) / 4, (int)System.Convert.ToUInt32(srcY[3]) / 4), new Point((int)System.Convert.ToUInt32(srcX[2]) / 4, (int)System.Convert.ToUInt32(srcY[2]) / 4));
            gp1.DrawLine(redpen, new Point((int)System.Convert.ToUInt32(srcX[2]) / 4, (int)System.Convert.ToUInt32(srcY[2]) / 4), new Point((int)System.Convert.ToUInt32(srcX[0]) / 4, (int)System.Convert.ToUInt32(srcY[0]) / 4));

            gp1.DrawLine(greenpen, new Point(MaskP1.X / 4, MaskP1.Y / 4), new Point(MaskP2.X / 4, MaskP2.Y / 4));
            gp1.DrawLine(greenpen, new Point(MaskP2.X / 4, MaskP2.Y / 4), new Point(MaskP3.X / 4, MaskP3.Y / 4));
            gp1.DrawLine(greenpen, new Point(MaskP3.X / 4, MaskP3.Y / 4), new Point(MaskP4.X / 4, MaskP4.Y / 4));
            gp1.DrawLine(greenpen, new Point(MaskP4.X / 4, MaskP4.Y / 4), new Point(MaskP1.X / 4, MaskP1.Y / 4));

            for (int I = 0; I < counter; I++)
            {
                // Each circle's bounding box starts at the scaled point, so the mark sits just
                // below and to the right of it: (400, 200) gives a box at (100, 50).
                gp1.DrawEllipse(bluepen, System.Convert.ToUInt32(pointarray[I].X) / 4, System.Convert.ToUInt32(pointarray[I].Y) / 4, 3, 3);
            }
            foreach (IDisposable used in new IDisposable[] { gp1, redpen, bluepen, greenpen, blackpen, dr1, dr2, dr3, dr4 })
                used.Dispose();

            ShowImage(pictureBox1, bmp1);
            pictureBox1.Refresh();
        }
        /// <summary>
        /// Builds and sends exactly the same prefix-5 message as SendLightFivePoint.
        /// </summary>
        public void SendFiveLightPoint(Point Newpoint, Point Newpoint2, Point Newpoint3, Point Newpoint4, Point Newpoint5)
        {
            String SendStr = "5" + "," + Newpoint.X.ToString() + "," + Newpoint.Y.ToString()
                + "," + Newpoint2.X.ToString() + "," + Newpoint2.Y.ToString()
                + "," + Newpoint3.X.ToString() + "," + Newpoint3.Y.ToString()
                + "," + Newpoint4.X.ToString() + "," + Newpoint4.Y.ToString()
                + "," + Newpoint5.X.ToString() + "," + Newpoint5.Y.ToString();
            IntPtr stringptr = Marshal.StringToHGlobalAnsi(SendStr);
            IntPtr hwnd = FindWindow(null, "Dual Pen White Board");
            COPYDATASTRUCT postStr = new COPYDATASTRUCT();
            postStr.dwData = IntPtr.Zero;
            postStr.cbData = SendStr.Length;
            postStr.lpData = stringptr;
            const Int32 WM_COPYDATA = 0x4A;
            Win32Api.SendMessage(hwnd, WM_COPYDATA, 0, ref postStr);
            Marshal.FreeHGlobal(stringptr);
        }
        /// <summary>
        /// Calls ListForHidDevice with read/write access and shared read/write on both paths, then
        /// sends ModeSwitch(1) when preview is off and ModeSwitch(2) when it is on. The mode report
        /// is written to OpenHIDHandle after that call.
        /// </summary>
        private void btn_update_Click()
        {
            if (!b_IsPreviewOn)
            {
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 2);
                ModeSwitch(1);
            }
            else
            {
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 2);
                ModeSwitch(2);
            }
        }

        /// <summary>
        /// On each tick, sets RKeyFlag when cursorControl and buttonDown are both true; this
        /// handler never clears the flag.
        /// </summary>
        private void XP_RKey_timer_Tick(object sender, System.EventArgs e)
        {
            if (cursorControl == true && buttonDown == true)
            {
                this.RKeyFlag = true;
            }
        }
    }
}
