/*
 * Turns camera frames into black-and-white masks, shows full-screen forms for the mask and
 * calibration steps, and talks to the HID device through fixed-size output reports. Frames go from
 * getRGBData into int[x, y, channel] arrays and come back through setResultRGB. analysisImage_v3
 * thresholds one bitmap against another in place and stores it in the shared result field, which
 * eatSuperStar then reads, filters and replaces. The calibration forms share the
 * ImageCalibrationForm, DisplayText and target fields, and the Escape handler tears them down. The
 * HID helpers all write through OpenHIDHandle after calling ListForHidDevice with the first
 * VID_List entry selected.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using System.Security.Principal;
using System.Reflection;
using Microsoft.Win32;
using System.Management.Instrumentation;
using System.Resources;

namespace SPdriver
{
    public partial class SP3 : Form
    {

        //******************************************************************************
        private Bitmap setResultRGB(int[,,] rgbData)
        {
            // Builds a 24bpp bitmap from an array laid out as [x, y, channel], where channel 0 is
            // red, 1 is green and 2 is blue. GDI+ stores each 24bpp pixel as blue, green, red, so
            // the loop writes index 2 first. Each value is cast to byte, so the array is expected
            // to hold 0..255.
            try
            {
                // Dimension 0 is the width and dimension 1 is the height, matching the order
                // getRGBData fills.
                int iW = rgbData.GetLength(0);
                int iH = rgbData.GetLength(1);

                Bitmap newBitmap = new Bitmap(iW, iH, PixelFormat.Format24bppRgb);

                BitmapData bmpData = newBitmap.LockBits(new Rectangle(0, 0, iW, iH), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                int stride = bmpData.Stride;
                IntPtr iptr = bmpData.Scan0;

                // Rows in locked bitmap data are padded to a stride that is a multiple of 4 bytes.
                // For a width of 5, nOffset is 15, the stride is 16 and pad is 1.
                int nOffset = newBitmap.Width * 3;
                int pad = stride - nOffset;
                unsafe
                {
                    byte* pRow = (byte*)(void*)iptr;  //指向图像数据区
                    for (int j = 0; j < iH; j++)      //For H
                    {
                        for (int i = 0; i < iW; i++)  //For W
                        {
                            *pRow = (byte)rgbData[i, j, 2];  //指向像素的RGB
                            pRow++;
                            *pRow = (byte)rgbData[i, j, 1];
                            pRow++;
                            *pRow = (byte)rgbData[i, j, 0];
                            pRow++;
                        }
                        // Skips the padding bytes so the next row starts exactly one stride after
                        // the previous one.
                        pRow += pad;
                    }
                }

                // The pixels written through the pointer become part of the bitmap only once the
                // bits are unlocked.
                newBitmap.UnlockBits(bmpData);
                return newBitmap;
            }
            catch (Exception ex)
            {
                // Any failure shows a notice and calls btn_reload_Click. The exception is then
                // rethrown, so the caller still sees it after the reload.
                MessageBox.Show("ToucuDriver exception occurs,it will restart.", "info.", MessageBoxButtons.OK);
                btn_reload_Click(null, null);
                throw;
            }

        }

        /// <summary>
        /// Picks a number from the mode flags alone; neither bitmap is read. In automatic mask mode
        /// it returns 10 on the first pass (Autocounter equal to 1) and 13 on later passes; outside
        /// automatic mode it returns 25.
        /// </summary>
        private int findValue(Bitmap bimage1, Bitmap bimage2)
        {
            if (MaskAutoState)
            {
                if (Autocounter == 1)
                {
                    return 10;
                }
                else
                {
                    return 13;
                }
            }
            else
            {
                return 25;
            }   
        }



            /// <summary>
            /// Thresholds bimage1 against bimage2 byte by byte and overwrites bimage1 with the
            /// outcome. Each colour channel is judged separately, so a pixel is pure white only
            /// when all three of its channels differ by at least maxAnalysisValue. Width, height,
            /// stride and pad all come from bimage1, so bimage2 must have the same size. The
            /// thresholded bitmap becomes the shared result field, and the method returns true
            /// whenever it completes.
            /// </summary>
            public bool analysisImage_v3(Bitmap bimage1, Bitmap bimage2)
        {
            // Both images are locked as 24bpp so every pixel is three bytes and one pointer walk
            // covers both. bimage1 is opened read-write because it is rewritten in place.
            BitmapData bmpData1 = bimage1.LockBits(new Rectangle(0, 0, bimage1.Width, bimage1.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            BitmapData bmpData2 = bimage2.LockBits(new Rectangle(0, 0, bimage2.Width, bimage2.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);


            int stride = bmpData1.Stride; //相差距离，这里为一组字节偏移长度
            IntPtr iptr1 = bmpData1.Scan0; //图像数据区: 确切位置
            IntPtr iptr2 = bmpData2.Scan0;

            int nOffset = bimage1.Width * 3;
            int pad = stride - nOffset;

            int iH = bimage1.Height;

            unsafe
            {
                byte* pRow1 = (byte*)(void*)iptr1;
                byte* pRow2 = (byte*)(void*)iptr2;


                for (int j = 0; j < iH; j++)  //对每一行的像素操作
                {
                    // The inner loop counts bytes, not pixels, so it runs three times per pixel.
                    for (int i = 0; i < nOffset; i++)
                    {

                        // Example with maxAnalysisValue at 25: bytes 120 and 90 give a difference
                        // of 30, which is not below 25, so the byte becomes 255; bytes 100 and 90
                        // give 10 and become 0.
                        int diff = Math.Abs(*pRow1 - *pRow2);
                        if (diff < maxAnalysisValue)
                        {
                            *pRow1 = (byte)0;
                        }
                        else
                        {
                            *pRow1 = (byte)255;  //暂时全设为最大
                        }


                        pRow1++;
                        pRow2++;
                    }
                    // The same pad is applied to both pointers, which holds only when both images
                    // share a stride.
                    pRow1 += pad;
                    pRow2 += pad;
                }
            }
            bimage1.UnlockBits(bmpData1);
            bimage2.UnlockBits(bmpData2);

            // result now refers to bimage1 itself, so eatSuperStar and any other reader of result
            // see the thresholded pixels.
            result = bimage1;
            if (snapcheckBox.Checked)
                result.Save(Application.StartupPath + @"\" + "Result.bmp");

            return true;
        }
    

        //=======================================================================

        public Bitmap picSizeChanged(Bitmap originBmp, double iSize)
        {
            // The scaled size is rounded to the nearest integer, so a 640x480 image at 0.5 becomes
            // 320x240. A factor that yields a zero width or height makes the Bitmap constructor
            // throw. The new bitmap uses the default 32bpp ARGB format and belongs to the caller.
            int q_width = Convert.ToInt32(originBmp.Width * iSize);
            int q_height = Convert.ToInt32(originBmp.Height * iSize);

            Bitmap newBitmap = new Bitmap(q_width, q_height);

            Graphics g = Graphics.FromImage(newBitmap);

            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;//设置高质量插值法 
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;//设置高质量,低速度呈现平滑程度
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            // This replaces the HighQuality smoothing set above, so anti-aliasing is the mode in
            // effect when drawing.
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;//消除锯齿 

            g.DrawImage(originBmp, new Rectangle(0, 0, q_width, q_height), new Rectangle(0, 0, originBmp.Width, originBmp.Height), GraphicsUnit.Pixel);
            g.Dispose();

            return newBitmap;
        }
        //=======================================================================
        public Bitmap picSizeChangedNoSmooth(Bitmap originBmp, double iSize)
        {
            // Scales like picSizeChanged but with nearest-neighbour sampling, so each source pixel
            // becomes a sharp block. At factor 3, a 64x64 tile becomes 192x192 with every pixel
            // repeated as a 3x3 square.
            int q_width = Convert.ToInt32(originBmp.Width * iSize);
            int q_height = Convert.ToInt32(originBmp.Height * iSize);

            Bitmap newBitmap = new Bitmap(q_width, q_height);

            Graphics g = Graphics.FromImage(newBitmap);

            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

            g.DrawImage(originBmp, new Rectangle(0, 0, q_width, q_height), new Rectangle(0, 0, originBmp.Width, originBmp.Height), GraphicsUnit.Pixel);
            g.Dispose();

            return newBitmap;
        }

        //*****************************************************************
        public int[, ,] getRGBData(Bitmap bimage)
        {
            

            // Reads a bitmap into a new int array indexed [x, y, channel], with 0 for red, 1 for
            // green and 2 for blue. Locking as 24bpp lets GDI+ convert other source formats to
            // three bytes per pixel. The array uses W*H*3 ints, and it is the format setResultRGB
            // accepts back.
            BitmapData bmpData = bimage.LockBits(new Rectangle(0, 0, bimage.Width, bimage.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            int stride = bmpData.Stride;
            IntPtr iptr = bmpData.Scan0;

            int nOffset = bimage.Width * 3;
            int pad = stride - nOffset;

            int iH = bimage.Height;
            int iW = bimage.Width;

            int[, ,] rgbData = new int[iW, iH, 3];

            unsafe
            {
                byte* pRow = (byte*)(void*)iptr;  //指向图像数据区
                for (int j = 0; j < iH; j++)      //For H
                {
                    for (int i = 0; i < iW; i++)  //For W
                    {
                        // Bytes arrive in blue, green, red order, so the first byte goes to
                        // channel 2.
                        rgbData[i, j, 2] = *pRow;    //指向像素的RGB
                        pRow++;
                        rgbData[i, j, 1] = *pRow;   
                        pRow++;
                        rgbData[i, j, 0] = *pRow;    
                        pRow++;                         //如果不是4的倍数，需要加一定字节
                    }
                    // Skips the stride padding at the end of each row, as in setResultRGB.
                    pRow += pad;
                }
            }

            bimage.UnlockBits(bmpData);
            return rgbData;
        }

        //================================================================================
        // 吃掉亮星
        //*****************************************************************
        private void eatSuperStar()
        {
            // Removes small white specks from result by scanning it in square blocks. Each block
            // with any pure-white pixel is checked: if the integer ratio of other pixels to white
            // pixels is above starSize, the whole block is set to black. Example: with starNum 4,
            // a full block covers 5x5 = 25 pixels; 2 white and 23 other give 23 / 2 = 11, which
            // clears the block when starSize is 10. starNum must be at least 1, or the outer loops
            // never advance.
            resultRGBData = getRGBData(result);
            int count1 = 0;
            int count2 = 0;
            // The loop variables start at 1 and each block spans j-1 to j+starNum-1, which is
            // starNum+1 rows and columns. Neighbouring blocks therefore share one edge row or
            // column. A block cleared earlier has already blacked out that shared edge when the
            // next block counts it.
            for (int j = 1; j <= result.Height; j += starNum)
                for (int i = 1; i <= result.Width; i += starNum)
                {
                    count1 = count2 = 0;
                    // The bounds checks clip the last row and column of blocks at the image edge,
                    // so those blocks can be smaller.
                    for (int k = j - 1; k < j + starNum && k < result.Height; k++)
                        for (int kk = i - 1; kk < i + starNum && kk < result.Width; kk++)
                        {
                            if ((resultRGBData[kk, k, 0] == 255) && (resultRGBData[kk, k, 1] == 255) && (resultRGBData[kk, k, 2] == 255))
                                count1++;
                            else
                                count2++;
                        }
                    // A block with no pure-white pixel is skipped, which also keeps the division
                    // below from dividing by zero.
                    if (count1 != 0)
                        if (count2 / count1 > starSize)
                        {
                            count1 = count2 = 0;

                            for (int k = j - 1; k < j + starNum && k < result.Height; k++)
                                for (int kk = i - 1; kk < i + starNum && kk < result.Width; kk++)
                                    resultRGBData[kk, k, 0] = resultRGBData[kk, k, 1] = resultRGBData[kk, k, 2] = 0;
                        }
                }

            // The filtered array is turned back into a new bitmap that replaces result.
            result = setResultRGB(resultRGBData);
        }

        //************************************************************************
        #region Mask

        private void ImageCalibrationForm_KeyDown(object sender, KeyEventArgs e)
        {
             // Escape leaves mask or calibration mode. It re-enables the tray menu, shows the
             // cursor hidden by Menu_ImageCalibration_Click, and closes and disposes the
             // full-screen form. It then restores the cursor and calibration flags, restarts HID
             // handling, and switches the IR off.
             if (e.KeyCode == Keys.Escape)
            {
                    
                    MaskAutoState = false;
                    notifyIcon1.ContextMenuStrip.Enabled = true ;
                    
                    Cursor.Show();
                    ImageCalibrationForm.Close();
                    ImageCalibrationForm.Dispose();
                    cursorControl = true;
                    IntoCalibration=false;
                    StartHID();
                    calibrationState = 0;
                    IRClose();
            }
         }
        /// <summary>
        /// Sends a 65-byte output report with command byte 0x04 that sets the mode. Byte 4 is 1
        /// when type is true and 0 otherwise. Nothing is sent when VID_List is empty. The first
        /// list entry is selected before ListForHidDevice is called, so the write goes through the
        /// OpenHIDHandle it sets up.
        /// </summary>
        public void LaserSyncTrigger(bool type)
        {
            if (VID_List.Items.Count > 0)
            {
                VID_List.SelectedIndex = 0;
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
                UInt32 Count = 0;
                byte[] temp = new byte[65];
                Win32Api.OVERLAPPED HIDOverlapped = new Win32Api.OVERLAPPED();
                HIDOverlapped.Offset = 0;
                HIDOverlapped.OffsetHigh = 0;
                temp[0] = 0x00;  // The first byte is the report number.
                temp[1] = 0x04; 
                temp[2] = 0x01; //type mode
                temp[3] = 0x01; //type length
                if (type)
                {
                    temp[4] = 0x01;  //force 
                }
                else
                {
                    temp[4] = 0x00;  //normal
                }


                // The write passes IntPtr.Zero instead of the OVERLAPPED structure built above.
                Win32Api.WriteFile(OpenHIDHandle, temp, 65, out Count, IntPtr.Zero);
            }
        }
        /// <summary>
        /// Sends command 0x03, sub-code 0xE1 with value 0 to switch the IR off, then clears
        /// shutteropen. The flag changes only when a device is listed.
        /// </summary>
        public void IRClose()
        {

            if (VID_List.Items.Count > 0)
            {

                VID_List.SelectedIndex = 0;
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
                UInt32 Count = 0;
                byte[] temp = new byte[65];
                Win32Api.OVERLAPPED HIDOverlapped = new Win32Api.OVERLAPPED();
                HIDOverlapped.Offset = 0;
                HIDOverlapped.OffsetHigh = 0;
                temp[0] = 0x00;  // The first byte is the report number.
                temp[1] = 0x03;  // IR open 
                temp[2] = 0xE1;
                temp[3] = 0x00;  //IR Close
                Win32Api.WriteFile(OpenHIDHandle, temp, 65, out Count, IntPtr.Zero);
                // PreLoadPreviewFullShrunkImage reads shutteropen to choose the IR byte of its
                // request.
                shutteropen = false;

            }
        }
        /// <summary>
        /// Same report as IRClose with value 1. It sets shutteropen so later preview requests ask
        /// for IR on.
        /// </summary>
        public void IRopen()
        {

            if (VID_List.Items.Count > 0)
            {

                VID_List.SelectedIndex = 0;
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
                UInt32 Count = 0;
                byte[] temp = new byte[65];
                Win32Api.OVERLAPPED HIDOverlapped = new Win32Api.OVERLAPPED();
                HIDOverlapped.Offset = 0;
                HIDOverlapped.OffsetHigh = 0;
                temp[0] = 0x00;  // The first byte is the report number.
                temp[1] = 0x03;  // IR open 
                temp[2] = 0xE1;
                temp[3] = 0x01;  //IR Open
                Win32Api.WriteFile(OpenHIDHandle, temp, 65, out Count, IntPtr.Zero);
                shutteropen = true;

            }
        }
        /// <summary>
        /// Copies every entry of the 5x5 Global.RegionGain table into RegionGainTemp, then sets all
        /// 25 global entries to 4. A second call before the values are put back would copy the 4s
        /// over the saved ones.
        /// </summary>
        public void InitialTempGainRegion()    //引用以前保留的值
        {
                int counter,oldregiongain;
                oldregiongain = 4;
                for (counter = 0; counter < 5; counter++)
                {
                    RegionGainTemp[counter, 0] = Global.RegionGain[counter, 0];
                    RegionGainTemp[counter, 1] = Global.RegionGain[counter, 1];
                    RegionGainTemp[counter, 2] = Global.RegionGain[counter, 2];
                    RegionGainTemp[counter, 3] = Global.RegionGain[counter, 3];
                    RegionGainTemp[counter, 4] = Global.RegionGain[counter, 4];

                    Global.RegionGain[counter, 0] = oldregiongain;
                    Global.RegionGain[counter, 1] = oldregiongain;
                    Global.RegionGain[counter, 2] = oldregiongain;
                    Global.RegionGain[counter, 3] = oldregiongain;
                    Global.RegionGain[counter, 4] = oldregiongain;
                }
        }
        /// <summary>
        /// Opens the manual mask screen: a borderless, topmost, black form titled "Mask" with a red
        /// message label, owned by this form. Calibration photos are updated and the HID input
        /// queue is flushed first, so reports queued earlier are dropped. ManualMaskTimer is
        /// started last, once the form is shown and sized. The title "Mask" is what
        /// ImageCalibrationForm_Load searches for.
        /// </summary>
        public void ManualMask()
        {
            UpdatePhotoCalibration(true);
            Win32Api.HidD_FlushQueue(OpenHIDHandle);
                Rectangle rect = new Rectangle();

                ImageCalibrationForm = new Form();
                ImageCalibrationForm.TopMost = true;
                notifyIcon1.ContextMenuStrip.Enabled = false; //禁用原菜单
                // IntoCalibration and cursorControl stay in this state until the Escape handler
                // resets them.
                IntoCalibration = true; //允许射红外
                cursorControl = false;
                bool DualScreenCalMode = false;
                if (DualScreenCalMode)
                {
                    foreach (Screen ScreenObj in Screen.AllScreens)
                    {
                        if (!ScreenObj.Primary)
                        {
                            screenWidth = ScreenObj.Bounds.Width;
                            screenHeight = ScreenObj.Bounds.Height;
                        }
                    }
                }
                else
                {
                    screenWidth = Screen.PrimaryScreen.Bounds.Width;
                    screenHeight = Screen.PrimaryScreen.Bounds.Height;
                }
                
                ImageCalibrationForm.WindowState = FormWindowState.Normal;
                ImageCalibrationForm.FormBorderStyle = FormBorderStyle.None;
                ImageCalibrationForm.BackColor = Color.Black;
                ImageCalibrationForm.Text = "Mask";
                DisplayText = new System.Windows.Forms.Label();
                DisplayText.AutoSize = true;
                DisplayText.Font = ChangeFontSize(DisplayText.Font, DisplayText.Font.Size * 2.0f);
                
                DisplayText.BackColor = Color.Red;
                if (RTLactive)
                    DisplayText.RightToLeft = RightToLeft.Yes;
                DisplayText.Text = Msg_MaskProcess;  //顶部的文字
                // The width is estimated as character count times font height. Because AutoSize is
                // on, the label may still size itself to its text.
                DisplayText.Width = DisplayText.Text.Length * DisplayText.Font.Height;
                
                // The label sits 40 pixels from the left edge, vertically centred on the screen
                // height.
                DisplayText.Location = new Point(40, (int)(screenHeight / 2.0f - DisplayText.Size.Height / 2));
                ImageCalibrationForm.Controls.Add(DisplayText);
                // Escape on this form runs ImageCalibrationForm_KeyDown, which closes it and
                // restores the normal state.
                ImageCalibrationForm.KeyDown += new KeyEventHandler(ImageCalibrationForm_KeyDown);
                ImageCalibrationForm.Paint += new PaintEventHandler(ImageCalibrationForm_Paint);
                ImageCalibrationForm.Owner = this;
                ImageCalibrationForm.Show();
                if (DualScreenCalMode)
                {
                    foreach (Screen ScreenObj in Screen.AllScreens)
                    {
                        if (!ScreenObj.Primary)
                        {
                            ImageCalibrationForm.Left = Screen.PrimaryScreen.Bounds.Width;
                            rect = Screen.GetWorkingArea(ImageCalibrationForm);

                        }
                    }
                }
                else
                {
                    // The working area is taken from the screen the form is on after Show, which
                    // is why the form is shown before it is positioned.
                    rect = Screen.GetWorkingArea(ImageCalibrationForm);
                    ImageCalibrationForm.Left = 0;
                }
                ImageCalibrationForm.Top = 0;

                ImageCalibrationForm.Size = new Size(rect.Width, rect.Height);
                // After being sized to the working area at 0,0, the form is maximized over the
                // whole screen.
                ImageCalibrationForm.WindowState = FormWindowState.Maximized;
                ManualMaskTimer.Start();
        }
        /// <summary>
        /// FormBorderStyle, WindowState and TopMost here are unqualified, so they apply to the SP3
        /// instance itself. The window moved by SetWindowPos is the top-level window titled "Mask"
        /// that FindWindow returns, stretched to the primary screen's bounds.
        /// </summary>
        private void ImageCalibrationForm_Load(object sender, EventArgs e)
        {
            FormBorderStyle = FormBorderStyle.None;
            WindowState = FormWindowState.Maximized;

            int x, y;
            IntPtr MyWnd;
            Rectangle rect = Screen.PrimaryScreen.Bounds;
            x = rect.Width;
            y = Screen.PrimaryScreen.Bounds.Height;
            MyWnd = FindWindow(null, "Mask");
            SetWindowPos(MyWnd, HWND_TOP, 0, 0, x, y, SWP_SHOWWINDOW);
            TopMost = true;
        }
        /// <summary>
        /// Starts automatic calibration after the user confirms. It turns the touch function on and
        /// keeps the result in LaserONflag. It then opens a black full-screen form with corner
        /// targets and an auxiliary target, hides the cursor, sends message 32790 to the main
        /// window, and starts AutoCalibrationTimer.
        /// </summary>
        private void Menu_ImageCalibration_Click(object sender, EventArgs e)
        {
            //防露模式時需要開燈
            LaserONflag = TouchFunctionONOFF(true);
            String[] Temp;
            string initialstring = AutoStr;
            if (RTLactive)
            {
                // In right-to-left mode the prompt is split at ':' and shown on two lines. AutoStr
                // must contain a colon, or Temp[1] is out of range. Text after a second colon is
                // dropped.
                Temp = AutoStr.Split(':');
                AutoStr = Temp[0] + Environment.NewLine + Temp[1];
            }
            DialogResult aa_chk = MessageBox.Show(AutoStr, "Info.", MessageBoxButtons.OKCancel);
            // AutoStr is restored so the split text does not persist into the next prompt.
            AutoStr = initialstring;
            if (aa_chk == DialogResult.OK)     //啟動Mask運行
            {
                checkBox3.Checked = true;
                Rectangle rect = new Rectangle();

                bool DualScreenCalMode = false;

                ImageCalibrationForm = new Form();
                ImageCalibrationForm.TopMost = true;
                notifyIcon1.ContextMenuStrip.Enabled = false; //禁用原菜单
                IntoCalibration = true; //允许射红外
                cursorControl = false;

                target = new PictureBox();
                target2 = new PictureBox();
                target3 = new PictureBox();
                target4 = new PictureBox();

                target5 = new PictureBox();
                target6 = new PictureBox();
                target7 = new PictureBox();
                target8 = new PictureBox();

                if (DualScreenCalMode)
                {
                    foreach (Screen ScreenObj in Screen.AllScreens)
                    {
                        if (!ScreenObj.Primary)
                        {
                            screenWidth = ScreenObj.Bounds.Width;
                            screenHeight = ScreenObj.Bounds.Height;
                        }
                    }
                }
                else
                {
                    screenWidth = Screen.PrimaryScreen.Bounds.Width;
                    screenHeight = Screen.PrimaryScreen.Bounds.Height;
                }

                ImageCalibrationForm.WindowState = FormWindowState.Normal;
                ImageCalibrationForm.FormBorderStyle = FormBorderStyle.None;
                ImageCalibrationForm.BackColor = Color.Black;

                // GetManifestResourceStream returns null when the resource name is absent, and the
                // Bitmap constructor then throws. Targets 1 to 4 each get their own bitmap from
                // the resource, while targets 5 to 8 share _bitmap5.
                Assembly _assembly = Assembly.GetExecutingAssembly();
                Stream _imageStream = _assembly.GetManifestResourceStream("SPdriver.Res.targrt100x100.png");
                Bitmap _bitmap = new Bitmap(_imageStream);
                Stream _imageStream2 = _assembly.GetManifestResourceStream("SPdriver.Res.targrt100x100.png");
                Bitmap _bitmap2 = new Bitmap(_imageStream2);
                Stream _imageStream3 = _assembly.GetManifestResourceStream("SPdriver.Res.targrt100x100.png");
                Bitmap _bitmap3 = new Bitmap(_imageStream3);
                Stream _imageStream4 = _assembly.GetManifestResourceStream("SPdriver.Res.targrt100x100.png");
                Bitmap _bitmap4 = new Bitmap(_imageStream4);
                Stream _imageStream5 = _assembly.GetManifestResourceStream("SPdriver.Res.targrt100x100.png");
                Bitmap _bitmap5 = new Bitmap(_imageStream5);

                target.Height = _bitmap.Size.Height;
                target.Width = _bitmap.Size.Width;
                target.Image = _bitmap;

                target2.Height = _bitmap2.Size.Height;
                target2.Width = _bitmap2.Size.Width;
                target2.Image = _bitmap2;

                target3.Height = _bitmap3.Size.Height;
                target3.Width = _bitmap3.Size.Width;
                target3.Image = _bitmap3;

                target4.Height = _bitmap4.Size.Height;
                target4.Width = _bitmap4.Size.Width;
                target4.Image = _bitmap4;
                //***********************************************************************

                target5.Height = _bitmap5.Size.Height;
                target5.Width = _bitmap5.Size.Width;
                target5.Image = _bitmap5;
                target5.Height = _bitmap5.Size.Height;
                target5.Width = _bitmap5.Size.Width;
                target5.Image = _bitmap5;
                target6.Height = _bitmap5.Size.Height;
                target6.Width = _bitmap5.Size.Width;
                target6.Image = _bitmap5;
                target7.Height = _bitmap5.Size.Height;
                target7.Width = _bitmap5.Size.Width;
                target7.Image = _bitmap5;
                target8.Height = _bitmap5.Size.Height;
                target8.Width = _bitmap5.Size.Width;
                target8.Image = _bitmap5;

                // Each corner target is centred at the calibrationMargin fraction in from its two
                // nearest edges. Example: on 1920x1080 with a margin of 0.1 and a 100x100 image,
                // target is placed at (142, 58), centred on (192, 108). target2's x is 1920 - (192
                // + 50) = 1678, centring it on 1728.
                target.Location = new Point((int)(screenWidth * calibrationMargin) - target.Width / 2, (int)(screenHeight * calibrationMargin) - target.Height / 2);
                target2.Location = new Point((int)(screenWidth - (screenWidth * calibrationMargin + target2.Width / 2)), (int)(screenHeight * calibrationMargin) - target2.Height / 2);
                target3.Location = new Point((int)(screenWidth * calibrationMargin - target3.Width / 2), (int)(screenHeight - (screenHeight * calibrationMargin + target3.Height / 2)));
                target4.Location = new Point((int)(screenWidth - (screenWidth * calibrationMargin + target4.Width / 2)), (int)(screenHeight - (screenHeight * calibrationMargin + target4.Height / 2)));
                //*******************************************************************************************************

                //防露模式需要輔助掃描位置

                if (!MaskCeiling)
                {
                    // Centres target5 horizontally with its centre 10% of the height above the
                    // bottom; on 1080 rows its top is 1080 - (108 + 50) = 922.
                    target5.Location = new Point((int)(screenWidth - (screenWidth * 0.5 + target5.Width / 2)), (int)(screenHeight - (screenHeight * 0.1 + target5.Height / 2)));//中央下方

                }
                else
                {
                    //天花板模式為中點偏上
                    target5.Location = new Point((int)(screenWidth - (screenWidth * 0.5 + target5.Width / 2)), (int)(screenHeight - (screenHeight * 0.9 + target5.Height / 2)));  

                }
                DisplayText = new System.Windows.Forms.Label();
                
                
                DisplayText.AutoSize = true;
                DisplayText.Font = ChangeFontSize(DisplayText.Font, DisplayText.Font.Size * 2.0f);
                DisplayText.BackColor = Color.Red;
                if (RTLactive)
                    DisplayText.RightToLeft = RightToLeft.Yes;
                DisplayText.Text = Msg_MaskProcess;  //顶部的文字
                DisplayText.Width = DisplayText.Text.Length * DisplayText.Font.Height;

                DisplayText.Location = new Point(40, (int)(screenHeight / 2.0f - DisplayText.Size.Height / 2));
                // This form is titled "info.", so a window search for "Mask" does not find it.
                ImageCalibrationForm.Text = "info.";
                ImageCalibrationForm.Controls.Add(DisplayText);
                // Only the four corner targets and target5 are placed on the form.
                ImageCalibrationForm.Controls.Add(target);
                ImageCalibrationForm.Controls.Add(target2);
                ImageCalibrationForm.Controls.Add(target3);
                ImageCalibrationForm.Controls.Add(target4);
                ImageCalibrationForm.Controls.Add(target5);

                ImageCalibrationForm.KeyDown += new KeyEventHandler(ImageCalibrationForm_KeyDown);
                ImageCalibrationForm.Paint += new PaintEventHandler(ImageCalibrationForm_Paint);
                ImageCalibrationForm.Show();
                if (DualScreenCalMode)
                {
                    foreach (Screen ScreenObj in Screen.AllScreens)
                    {
                        if (!ScreenObj.Primary)
                        {
                            ImageCalibrationForm.Left = Screen.PrimaryScreen.Bounds.Width;
                            rect = Screen.GetWorkingArea(ImageCalibrationForm);

                        }
                    }
                }
                else
                {
                    rect = Screen.GetWorkingArea(ImageCalibrationForm);
                    ImageCalibrationForm.Left = 0;
                }
                ImageCalibrationForm.Top = 0;

                ImageCalibrationForm.Size = new Size(rect.Width, rect.Height);
                ImageCalibrationForm.WindowState = FormWindowState.Maximized;
                // The cursor stays hidden until the Escape handler calls Cursor.Show.
                Cursor.Hide();

                // The message goes to the window titled "LightPenIII", or to the one titled
                // AppName when that search finds nothing.
                IntPtr TWCH = Win32Api.FindWindow(null, "LightPenIII");
                if (TWCH == IntPtr.Zero)
                {
                    TWCH = Win32Api.FindWindow(null, AppName);
                }
                Win32Api.SendMessage(TWCH, 32790, IntPtr.Zero, IntPtr.Zero); //發送ESC msg 關燈
                AutoCalibrationTimer.Start();
            }
        }
        #endregion
        //************************************************************************
        private void FullpreviewDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Marks the preview as closed and gives the tray menu back.
            b_IsPreviewOn = false;
            notifyIcon1.ContextMenuStrip.Enabled = true;
        }
        /// <summary>
        /// Runs one preview capture when a device is listed. In quick-scan mode it reads a single
        /// grey 64x64 tile and starts the dialog's Scantimer; otherwise it runs
        /// LoadPreviewFullShrunkImage. Both paths call ListForHidDevice first so OpenHIDHandle
        /// refers to the first listed device.
        /// </summary>
        private void Fullpreviewform_btn_Fullpreview_Click(object sender, EventArgs e)
        {
            if (VID_List.Items.Count > 0)
            {
                if (fullpreviewDialog.QuickScancheckBox.Checked)
                {
                    checkBox3.Checked = true;
                    ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
                    LoadQuickPreviewFullShrunkImage();
                    fullpreviewDialog.Scantimer.Start();
                }
                else
                {
                    ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
                    LoadPreviewFullShrunkImage();
                }
            }
        }
        /// <summary>
        /// Requests a 2x2 grid of regions at x in {0, 80} and y in {0, 60} and waits for 80 data
        /// reports per region. The counters k and l walk 60 bytes per report across 80-wide rows,
        /// so 80 reports make 60 rows. x and y are class fields, shared with
        /// LoadQuickPreviewFullShrunkImage.
        /// </summary>
        private void PreLoadPreviewFullShrunkImage()
        {
            int l_BulkReadByteNum = 0;
            UInt32 Count = 0;
            Byte[] OutputReportBuffer = new Byte[64];
            Byte[] InputReportBuffer = new Byte[64];
            Bitmap mybitmap = new Bitmap(640, 480, PixelFormat.Format32bppArgb);
            Win32Api.OVERLAPPED HIDOverlapped = new Win32Api.OVERLAPPED();
            HIDOverlapped.Offset = 0;
            HIDOverlapped.OffsetHigh = 0;
            for (y = 0; y < 120; y += 60)
            {
                for (x = 0; x < 160; x += 80)
                {
                    OutputReportBuffer[0] = 0x04;   //channal
                    // Byte 1 is 7 when shutteropen is set and 3 when it is clear.
                    OutputReportBuffer[1] = (shutteropen== true) ? (byte)7 : (byte)3;  //IR ON / OFF
                    OutputReportBuffer[2] = (byte)255;    //RateSel2 = FF (global mode)
                    OutputReportBuffer[3] = 0x03;        // Output Format setting 3:RGB ,num = 1:Y only ,num=4---Bayer(for field mode)
                    OutputReportBuffer[4] = (fullpreviewDialog.AEcheckBox.Checked)? (byte)1: (byte)2;//AE breakup
                    // Only the low 8 bits of the exposure value fit in this byte.
                    OutputReportBuffer[5] = (byte)(Decimal.ToInt32(numeric_exposure.Value) & 0xFF);
                    OutputReportBuffer[6] = 0;
                    // The region origin is sent as (coordinate - 4) >> 2, and byte 8 also carries
                    // a set high bit. Example: x = 80 gives 76 >> 2 = 19; y = 60 gives 14 | 0x80 =
                    // 0x8E; x or y = 0 gives -1, which masks to 0xFF.
                    OutputReportBuffer[7] = (byte)(((x - 4) >> 2) & 0xFF);
                    OutputReportBuffer[8] = (byte)((((y - 4) >> 2) & 0x7F) | 0x80);
                    for (int h_size = 9; h_size < 64; h_size++)
                    {
                        OutputReportBuffer[h_size] = 0X00;
                    }

                    Win32Api.WriteFile(OpenHIDHandle, OutputReportBuffer, 64, out Count, IntPtr.Zero);

                    int k = 0;
                    int l = 0;
                    int i = 0;
                    // Only reports whose first byte is 0x04 count toward the 80; any other report
                    // is read and ignored. The loop ends only when 80 such reports have arrived.
                    while (i < 80)
                    {
                        Win32Api.ReadFile(OpenHIDHandle, InputReportBuffer, 64, out l_BulkReadByteNum, ref HIDOverlapped);
                        if (InputReportBuffer[0] == 0x04)
                        {
                            i++;
                            for (int l_i = 1; l_i <= 60; l_i++)
                            {
                                k++;
                                if (k == 80)
                                {
                                    k = 0;
                                    l++;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads one 64x64 greyscale tile at (128, 384) from the device into a 768x512 bitmap. It
        /// shows a 752x480 crop in pictureBox1 and the tile enlarged three times in pictureBox2.
        /// Reports must arrive in sequence; a gap flushes the queue and abandons the rest of the
        /// tile. A failed read returns with nothing displayed.
        /// </summary>
        private void LoadQuickPreviewFullShrunkImage()
        {
          int m_BulkReadByteNum = 0;
          uint m_MyWinAPITestWriteNum = 0;
          Byte[] myWinHIDOutReportBuffer = new Byte[65];
          Byte[] myWinHIDInReportBuffer = new Byte[65];

          
          Color test;
          Bitmap BitmapToImageSource = new Bitmap(768, 512, PixelFormat.Format32bppArgb);
          Bitmap BitmapToImageSource1 = new Bitmap(768, 512, PixelFormat.Format32bppArgb);

          Rectangle rectme = new Rectangle(0, 0, 720, 480);
          Rectangle rectres = new Rectangle(0, 0, 752, 480);
          Rectangle TarSize = new Rectangle(128, 384, 64, 64);

          Bitmap TempBitmap = new Bitmap(2, 2);

          bool re = false;
          Win32Api.OVERLAPPED HIDOverlapped = new Win32Api.OVERLAPPED();
          HIDOverlapped.Offset = 0;
          HIDOverlapped.OffsetHigh = 0;

          try
          {
              // With a step of 64 against bounds 64 beyond the start, each loop runs once, so only
              // the tile at x = 128, y = 384 is requested.
              for (y = 384; y < 448; y += 64)
              {
                  for (x = 128; x < 192; x += 64)
                  {
                      myWinHIDOutReportBuffer[0] = 0x00;
                      myWinHIDOutReportBuffer[1] = 0x04;
                      myWinHIDOutReportBuffer[2] = 0x01;        //Output Format setting 3:RGB ,num = 1:Y only ,num=4---Bayer(for field mode)
                      myWinHIDOutReportBuffer[3] = 0x02;        //RateSel :Top 3 select  Min : 01 Max 7
                      myWinHIDOutReportBuffer[4] = (byte)fullpreviewDialog.numericPreviewUpDown.Value;  //control the follow byte is green or red or IR   不受RateSel影响
                      // Coordinates go out as 16-bit little-endian values: x = 128 becomes 0x80,
                      // 0x00 and y = 384 becomes 0x80, 0x01.
                      myWinHIDOutReportBuffer[5] = (byte)(x & 0xFF);
                      myWinHIDOutReportBuffer[6] = (byte)((x >> 8) & 0xFF);
                      myWinHIDOutReportBuffer[7] = (byte)((y) & 0xFF);
                      myWinHIDOutReportBuffer[8] = (byte)((y >> 8) & 0xFF);
                      Win32Api.WriteFile(OpenHIDHandle, myWinHIDOutReportBuffer, 65, out m_MyWinAPITestWriteNum, IntPtr.Zero);

                      int k = 0;
                      int l = 0;
                      int j = 0;
                      while (j < 69)
                      {
                          Thread.Sleep(0);
                          // The read length comes from the device capabilities while the buffer
                          // holds 65 bytes, so the input report must be no longer than that.
                          re = Win32Api.ReadFile(OpenHIDHandle, myWinHIDInReportBuffer, OpenCapabilities.InputReportByteLength, out m_BulkReadByteNum, ref HIDOverlapped);
                          if (!re)
                          {
                              return;
                          }
                          // Byte 1 marks a data report, and byte 4 carries its sequence number,
                          // which must equal the count of reports taken so far.
                          if (myWinHIDInReportBuffer[1] == 0x04)
                          {
                              if (re)
                              {
                                  if (myWinHIDInReportBuffer[4] != j)
                                  {
                                      // On a sequence mismatch the queued reports are discarded
                                      // and reading stops. Pixels already written stay, and the
                                      // tile is shown incomplete.
                                      Win32Api.HidD_FlushQueue(OpenHIDHandle);
                                      break;
                                  }
                                  else
                                  {
                                      j++;
                                      // Each report carries 60 grey bytes at offsets 5 to 64.
                                      // After 68 reports, 4080 pixels fill 63 rows and 48 pixels
                                      // of the 64th. The 69th report needs only 16 more, so it
                                      // reads bytes 5 to 20 and stops when k reaches 64, giving
                                      // 4096 = 64x64 pixels.
                                      if (j == 69)
                                      {
                                          for (int l_i = 5; l_i <= 20; l_i++)
                                          {
                                              // Each byte becomes an opaque grey pixel with equal
                                              // red, green and blue.
                                              test = System.Drawing.Color.FromArgb(255, myWinHIDInReportBuffer[l_i], myWinHIDInReportBuffer[l_i], myWinHIDInReportBuffer[l_i]);
                                              BitmapToImageSource.SetPixel(k + x, l + y, test);
                                              k++;
                                              if (k == 64)
                                              {
                                                  break;
                                              }
                                          }
                                      }
                                      else
                                          for (int l_i = 5; l_i <= 64; l_i++)
                                          {
                                              test = System.Drawing.Color.FromArgb(255, myWinHIDInReportBuffer[l_i], myWinHIDInReportBuffer[l_i], myWinHIDInReportBuffer[l_i]);
                                              BitmapToImageSource.SetPixel(k + x, l + y, test);
                                              //*****************
                                              k++;
                                              if (k == 64)
                                              {
                                                  k = 0;
                                                  l++;
                                              }
                                          }
                                  }
                              }
                          }
                      }
                  }
              }
              
              // The 752x480 crop starts at 0,0, so the tile at (128, 384) falls inside it.
              ShowImage(fullpreviewDialog.pictureBox1, BitmapToImageSource.Clone(rectres, PixelFormat.Undefined));

              TempBitmap.Dispose();
              // The tile is cut out at its own position and size before being enlarged.
              TempBitmap = BitmapToImageSource.Clone(TarSize, PixelFormat.Undefined);

              // Nearest-neighbour scaling by 3 turns the 64x64 tile into a 192x192 image, kept in
              // FinalSource for pictureBox2.
              FinalSource = picSizeChangedNoSmooth(TempBitmap, 3f);
              TempBitmap.Dispose();
              BitmapToImageSource.Dispose();
              BitmapToImageSource1.Dispose();
        
              ShowImage(fullpreviewDialog.pictureBox2, FinalSource);
              fullpreviewDialog.pictureBox2.Refresh();

              fullpreviewDialog.pictureBox1.Refresh();
          }
          catch (Exception)
          {
              // Any exception in the capture or display shows this notice and is rethrown to the
              // click handler.
              MessageBox.Show("Quick Preview ERROR");
              throw;
          }
        }

    }
}
