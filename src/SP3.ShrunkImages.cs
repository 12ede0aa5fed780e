/*
 * Pulls small grey-scale camera frames from the HID device and shows them in the preview or
 * laser-adjust dialog. It also handles the tray icon, About and exit commands, draws the
 * full-screen calibration overlay, and turns detected light spots into calibration corners. Each
 * frame loader sends one request report per tile and reassembles the numbered reply reports into
 * 64×64 tiles on a bitmap. The loaders share the class fields x and y as their tile coordinates.
 * checkfrontceiling must run before writePointToList, because it sets bufferPoint and removes that
 * point from centerPoint. writePointToList then sorts the remaining points, corrects them and
 * passes the first four to warper.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using Point = System.Drawing.Point;

namespace SPdriver
{
    public partial class SP3 : Form
    {
        #region 加载图像
        /// <summary>
        /// Builds a 6×4 grid of 64×64 tiles, requested at device coordinates 128 apart. It crops
        /// the result, shows it in the laser-adjust picture box and rotates it 180° when
        /// MaskCeiling is set.
        /// </summary>
        private void LaserBeamLoadShrunkImage2()
        {
            int bytes = 0;
            uint dataOut = 0;
            Byte[] Input = new Byte[65];
            Byte[] Output = new Byte[65];
            bool isWrite = false;

            // Twenty-four tiles of 64 px make 384×256 pixels, which fits in this 400×300 bitmap.
            // Only the top-left 376×240 of it is kept later.
            Bitmap TempImage = new Bitmap(400, 300, PixelFormat.Format32bppArgb);
            Bitmap newBitmap = new Bitmap(400, 300, PixelFormat.Format32bppArgb);
            System.Drawing.Rectangle cloneRect = new Rectangle(0, 0, 180, 120);
            System.Drawing.Rectangle cloneRect2 = new Rectangle(0, 0, 376, 240);
            Bitmap PictureBuffer2 = new Bitmap(376, 240);
            isWrite = false;
            Win32Api.OVERLAPPED ovl = new Win32Api.OVERLAPPED();
            ovl.Offset = 0;
            ovl.OffsetHigh = 0;

            try
            {
                // x and y are class fields rather than locals, so any other code that reads them
                // sees the last tile position requested. This loop visits y = 0, 128, 256, 384 and
                // x = 0, 128, …, 640.
                for (y = 0; y < 512; y += 128)
                {
                    for (x = 0; x < 768; x += 128)
                    {
                        // Byte 0 is the report ID and bytes 1 to 4 are fixed command bytes. The 17
                        // in byte 2 is the only one that differs from the smaller loaders, which
                        // send 49.
                        Input[0] = 0x0;
                        Input[1] = 4;
                        Input[2] = 17;
                        Input[3] = 2;
                        Input[4] = 0;

                        // The tile origin is sent little-endian, x in bytes 5–6 and y in bytes
                        // 7–8. For example x = 640 is sent as 0x80, 0x02.
                        Input[5] = (byte)(x & 0x00ff);
                        Input[6] = (byte)((x >> 8) & 0x00ff);
                        Input[7] = (byte)(y & 0x00ff);
                        Input[8] = (byte)((y >> 8) & 0x00ff);
                        // The write is synchronous and its result is not checked, so a failed
                        // request only shows up as reads that never match.
                        Win32Api.WriteFile(OpenHIDHandle, Input, 65, out dataOut, IntPtr.Zero);


                        // tx and ty are the pixel column and row inside the current tile. They
                        // advance together across all reply reports of that tile.
                        int tx = 0, ty = 0;
                        for (int i = 0; i < 69; )
                        {
                            // Each reply fills Output with up to InputReportByteLength bytes,
                            // using the same ovl for every read. Output holds 65 bytes, so only
                            // 65-byte reports fit.
                            isWrite = Win32Api.ReadFile(OpenHIDHandle, Output, OpenCapabilities.InputReportByteLength, out bytes, ref ovl);
                            if (!isWrite)
                            {
                                return;
                            }

                            // A failed read ends the frame, and reports of another type don't
                            // advance i. The loop keeps reading until all 69 numbered reports of
                            // this tile have arrived or one arrives out of order.
                            if (Output[1] == 4)
                            {
                                if (isWrite)
                                {
                                    // Output[4] carries the report's sequence number. On a
                                    // mismatch the queued input is flushed and the rest of this
                                    // tile is skipped. The pixels already written for this tile
                                    // stay on the bitmap, and the loop moves on to the next tile.
                                    if (Output[4] != i)
                                    {
                                        Win32Api.HidD_FlushQueue(OpenHIDHandle);
                                        break;
                                    }

                                    i++;
                                    // Reports 0 to 67 each carry 60 pixels, which makes 4080 = 63
                                    // rows of 64 plus 48. That leaves tx = 48 and ty = 63, so the
                                    // last report supplies the final 16 pixels from bytes 5 to 20,
                                    // completing 64×64.
                                    if (i == 69)
                                    {
                                        for (int m = 5; m <= 20; m++)
                                        {
                                            // Each data byte becomes an opaque grey pixel with R =
                                            // G = B.
                                            System.Drawing.Color Boundary_Color = Color.FromArgb(255, Output[m], Output[m], Output[m]);
                                            // Halving the request coordinate maps a 128 step to a
                                            // 64-pixel offset, so tiles sit edge to edge. For
                                            // example the tile at x = 256, y = 128 starts at pixel
                                            // (128, 64).
                                            TempImage.SetPixel(tx + (x >> 1), ty + (y >> 1), Boundary_Color);
                                            tx++;
                                            if (tx == 64)
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        for (int m = 5; m <= 64; m++)
                                        {
                                            System.Drawing.Color Boundary_Color = Color.FromArgb(255, Output[m], Output[m], Output[m]);
                                            TempImage.SetPixel(tx + (x >> 1), ty + (y >> 1), Boundary_Color);
                                            tx++;
                                            // After 64 pixels the position wraps to the start of
                                            // the next row within the tile.
                                            if (tx == 64)
                                            {
                                                tx = 0;
                                                ty++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                PictureBuffer2.Dispose();
                // Keeps the top-left 376×240 of the assembled 384×256, dropping the last 8 columns
                // and 16 rows.
                PictureBuffer2 = TempImage.Clone(cloneRect2, PixelFormat.Undefined);
                // The cropped copy goes through picSizeChanged with 2, and its result is the
                // bitmap displayed. The intermediates are disposed right after.
                Bitmap PictureBuffer1 = picSizeChanged(PictureBuffer2, 2);
                TempImage.Dispose();
                newBitmap.Dispose();
                PictureBuffer2.Dispose();
                // With MaskCeiling set, the frame is turned 180° before display.
                if (MaskCeiling == false)
                {
                    ShowImage(laseradjustDialog.pictureBoxLaser, PictureBuffer1);
                }
                else
                {
                    PictureBuffer1.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                    ShowImage(laseradjustDialog.pictureBoxLaser, PictureBuffer1);
                }
                laseradjustDialog.pictureBoxLaser.Refresh();
            }
            catch (Exception pExp)
            {
                MessageBox.Show(pExp.ToString());
            }
        }

        /// <summary>
        /// Requests a 3×2 grid of tiles at device coordinates 256 apart and places them 64 px
        /// apart. It crops the result to 188×120 and shows it in the laser-adjust dialog together
        /// with previewcounter.
        /// </summary>
        private void LaserBeamLoadShrunkImage()
        {
            int bytes = 0;
            uint dataOut = 0;
            Byte[] Input = new Byte[65];
            Byte[] Output = new Byte[65];
            bool isWrite = false;

            Bitmap TempImage = new Bitmap(200, 150, PixelFormat.Format32bppArgb);
            Bitmap newBitmap = new Bitmap(200, 150, PixelFormat.Format32bppArgb);
            System.Drawing.Rectangle cloneRect = new Rectangle(0, 0, 180, 120);
            // Three by two tiles make 192×128. This clone keeps 188×120 of it, dropping 4 columns
            // and 8 rows.
            System.Drawing.Rectangle cloneRect2 = new Rectangle(0, 0, 188, 120);
            Bitmap PictureBuffer2 = new Bitmap(188, 120);
            isWrite = false;
            Win32Api.OVERLAPPED ovl = new Win32Api.OVERLAPPED();
            ovl.Offset = 0;
            ovl.OffsetHigh = 0;

            try
            {
                // Visits y = 0, 256 and x = 0, 256, 512, six tiles in all. Their origins are sent
                // with the command byte 49.
                for (y = 0; y < 512; y += 256)
                {
                    for (x = 0; x < 768; x += 256)
                    {
                        Input[0] = 0x0;
                        Input[1] = 4;
                        Input[2] = 49;
                        Input[3] = 2;
                        Input[4] = 0;

                        Input[5] = (byte)(x & 0x00ff);
                        Input[6] = (byte)((x >> 8) & 0x00ff);
                        Input[7] = (byte)(y & 0x00ff);
                        Input[8] = (byte)((y >> 8) & 0x00ff);
                        Win32Api.WriteFile(OpenHIDHandle, Input, 65, out dataOut, IntPtr.Zero);
                        int tx = 0, ty = 0;
                        for (int i = 0; i < 69; )
                        {
                            isWrite = Win32Api.ReadFile(OpenHIDHandle, Output, OpenCapabilities.InputReportByteLength, out bytes, ref ovl);
                            if (!isWrite)
                            {
                                // A failed read returns before anything is displayed, so the
                                // picture box keeps its previous frame.
                                return;
                            }

                            if (Output[1] == 4)
                            {
                                if (isWrite)
                                {
                                    if (Output[4] != i)
                                    {
                                        Win32Api.HidD_FlushQueue(OpenHIDHandle);
                                        break;
                                    }

                                    i++;
                                    if (i == 69)
                                    {
                                        for (int m = 5; m <= 20; m++)
                                        {

                                            Color Boundary_Color = Color.FromArgb(255, Output[m], Output[m], Output[m]);
                                            // Quartering the request coordinate turns a 256 step
                                            // into a 64-pixel offset. For example x = 512 places
                                            // the tile at column 128.
                                            TempImage.SetPixel(tx + (x >> 2), ty + (y >> 2), Boundary_Color);
                                            tx++;
                                            if (tx == 64)
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        for (int m = 5; m <= 64; m++)
                                        {
                                            System.Drawing.Color Boundary_Color = Color.FromArgb(255, Output[m], Output[m], Output[m]);
                                            TempImage.SetPixel(tx + (x >> 2), ty + (y >> 2), Boundary_Color);
                                            tx++;
                                            if (tx == 64)
                                            {
                                                tx = 0;
                                                ty++;
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
                PictureBuffer2.Dispose();
                PictureBuffer2 = TempImage.Clone(cloneRect2, PixelFormat.Undefined);
                // The crop goes through picSizeChanged with 4 here, unlike LoadShrunkImage, which
                // passes 2 for the same 188×120 crop.
                Bitmap PictureBuffer1 = picSizeChanged(PictureBuffer2, 4);
                TempImage.Dispose();
                newBitmap.Dispose();
                PictureBuffer2.Dispose();
                if (MaskCeiling == false)
                {
                    ShowImage(laseradjustDialog.pictureBoxLaser, PictureBuffer1);
                }
                else
                {
                    PictureBuffer1.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                    ShowImage(laseradjustDialog.pictureBoxLaser, PictureBuffer1);
                }
                // Puts the current previewcounter value in the dialog's text box alongside each
                // frame.
                laseradjustDialog.textBox1.Text = previewcounter.ToString();
                laseradjustDialog.pictureBoxLaser.Refresh();
            }
            catch (Exception pExp)
            {
                MessageBox.Show(pExp.ToString());
            }
        }
        /// <summary>
        /// Uses the same six-tile request and crop as LaserBeamLoadShrunkImage but shows the frame
        /// in previewDialog. It never rotates for ceiling mounting.
        /// </summary>
        private void LoadShrunkImage2()
        {
            int bytes = 0;
            uint dataOut = 0;
            Byte[] Input = new Byte[65];
            Byte[] Output = new Byte[65];
            bool isWrite = false;

            Bitmap TempImage = new Bitmap(200, 150, PixelFormat.Format32bppArgb);
            System.Drawing.Rectangle cloneRect = new Rectangle(0, 0, 180, 120);

            System.Drawing.Rectangle cloneRect2 = new Rectangle(0, 0, 188, 120);

            Bitmap PictureBuffer2 = new Bitmap(188, 120);
            isWrite = false;
            Win32Api.OVERLAPPED ovl = new Win32Api.OVERLAPPED();
            ovl.Offset = 0;
            ovl.OffsetHigh = 0;

            try
            {
                for (y = 0; y < 512; y += 256)
                {
                    for (x = 0; x < 768; x += 256)
                    {
                        Input[0] = 0x0;
                        Input[1] = 4;
                        Input[2] = 49;
                        Input[3] = 2;
                        Input[4] = 0;

                        Input[5] = (byte)(x & 0x00ff);
                        Input[6] = (byte)((x >> 8) & 0x00ff);
                        Input[7] = (byte)(y & 0x00ff);
                        Input[8] = (byte)((y >> 8) & 0x00ff);
                        Win32Api.WriteFile(OpenHIDHandle, Input, 65, out dataOut, IntPtr.Zero);


                        // The per-tile reassembly matches the other loaders: 68 full reports of 60
                        // pixels, then 16 pixels from the last one.
                        int tx = 0, ty = 0;
                        for (int i = 0; i < 69; )
                        {
                            isWrite = Win32Api.ReadFile(OpenHIDHandle, Output, OpenCapabilities.InputReportByteLength, out bytes, ref ovl);
                            // A failed read stops the image timer, runs Docheck and ends this
                            // frame.
                            if (!isWrite)
                            {
                                imagetimer.Stop();
                                Docheck();
                                return;
                            }
                            if (Output[1] == 4)
                            {
                                if (isWrite)
                                {
                                    if (Output[4] != i)
                                    {
                                        Win32Api.HidD_FlushQueue(OpenHIDHandle);
                                        break;
                                    }

                                    i++;
                                    if (i == 69)
                                    {
                                        for (int m = 5; m <= 20; m++)
                                        {
                                            Color Boundary_Color = Color.FromArgb(255, Output[m], Output[m], Output[m]);
                                            TempImage.SetPixel(tx + (x >> 2), ty + (y >> 2), Boundary_Color);
                                            tx++;
                                            if (tx == 64)
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        for (int m = 5; m <= 64; m++)
                                        {
                                            System.Drawing.Color Boundary_Color = Color.FromArgb(255, Output[m], Output[m], Output[m]);
                                            TempImage.SetPixel(tx + (x >> 2), ty + (y >> 2), Boundary_Color);
                                            tx++;
                                            if (tx == 64)
                                            {
                                                tx = 0;
                                                ty++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                PictureBuffer2.Dispose();
                PictureBuffer2 = TempImage.Clone(cloneRect2, PixelFormat.Undefined);
                // Passes 4 to picSizeChanged and shows the result without checking MaskCeiling.
                Bitmap PictureBuffer1 = picSizeChanged(PictureBuffer2, 4);
                TempImage.Dispose();
                PictureBuffer2.Dispose();
                ShowImage(previewDialog.pictureBox1, PictureBuffer1);
                previewDialog.pictureBox1.Refresh();
            }
            catch (Exception pExp)
            {
                MessageBox.Show(pExp.ToString());
            }
        }
        /// <summary>
        /// Uses the same six-tile, 188×120 frame as LoadShrunkImage2 but passes 2 to
        /// picSizeChanged. It rotates 180° when MaskCeiling is set before showing the frame in
        /// previewDialog.
        /// </summary>
        private void LoadShrunkImage()
        {
            int bytes = 0;
            uint dataOut = 0;
            Byte[] Input = new Byte[65];
            Byte[] Output = new Byte[65];
            bool isWrite = false;

            Bitmap TempImage = new Bitmap(200, 150, PixelFormat.Format32bppArgb);
            Bitmap newBitmap = new Bitmap(200, 150, PixelFormat.Format32bppArgb);
            Rectangle cloneRect = new Rectangle(0, 0, 180, 120);

            Rectangle cloneRect2 = new Rectangle(0, 0, 188, 120);

            Bitmap PictureBuffer2 = new Bitmap(188, 120);
            isWrite = false;
            Win32Api.OVERLAPPED ovl = new Win32Api.OVERLAPPED();
            ovl.Offset = 0;
            ovl.OffsetHigh = 0;
            try
            {
                for (y = 0; y < 512; y += 256)
                {
                    for (x = 0; x < 768; x += 256)
                    {
                        Input[0] = 0x0;
                        Input[1] = 4;
                        Input[2] = 49;
                        Input[3] = 2;
                        Input[4] = 0;

                        Input[5] = (byte)(x & 0x00ff);
                        Input[6] = (byte)((x >> 8) & 0x00ff);
                        Input[7] = (byte)(y & 0x00ff);
                        Input[8] = (byte)((y >> 8) & 0x00ff);
                        Win32Api.WriteFile(OpenHIDHandle, Input, 65, out dataOut, IntPtr.Zero);


                        int tx = 0, ty = 0;
                        for (int i = 0; i < 69; )
                        {
                            isWrite = Win32Api.ReadFile(OpenHIDHandle, Output, OpenCapabilities.InputReportByteLength, out bytes, ref ovl);
                            if (!isWrite)
                            {
                                // A failed read here just returns, without stopping imagetimer or
                                // calling Docheck as LoadShrunkImage2 does.
                                return;
                            }
                            if (Output[1] == 4)
                            {
                                if (isWrite)
                                {
                                    if (Output[4] != i)
                                    {
                                        Win32Api.HidD_FlushQueue(OpenHIDHandle);
                                        break;
                                    }

                                    i++;
                                    if (i == 69)
                                    {
                                        for (int m = 5; m <= 20; m++)
                                        {
                                            Color Boundary_Color = Color.FromArgb(255, Output[m], Output[m], Output[m]);
                                            TempImage.SetPixel(tx + (x >> 2), ty + (y >> 2), Boundary_Color);
                                            tx++;
                                            if (tx == 64)
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        for (int m = 5; m <= 64; m++)
                                        {
                                            System.Drawing.Color Boundary_Color = Color.FromArgb(255, Output[m], Output[m], Output[m]);
                                            TempImage.SetPixel(tx + (x >> 2), ty + (y >> 2), Boundary_Color);
                                            tx++;
                                            if (tx == 64)
                                            {
                                                tx = 0;
                                                ty++;
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
                PictureBuffer2.Dispose();
                PictureBuffer2 = TempImage.Clone(cloneRect2, PixelFormat.Undefined);
                Bitmap PictureBuffer1 = picSizeChanged(PictureBuffer2, 2);
                TempImage.Dispose();
                newBitmap.Dispose();
                PictureBuffer2.Dispose();
                // Both branches end in the same ShowImage call; only the rotation differs.
                if (MaskCeiling == false)
                {
                    ShowImage(previewDialog.pictureBox1, PictureBuffer1);
                }
                else
                {
                    PictureBuffer1.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                    ShowImage(previewDialog.pictureBox1, PictureBuffer1);
                }
                previewDialog.pictureBox1.Refresh();
            }
            catch (Exception pExp)
            {
                MessageBox.Show(pExp.ToString());
            }
        }

        /// <summary>
        /// Tears down the preview session. It updates photo calibration with false, stops image
        /// loading, closes the IR side, stops the timer, re-enables the tray menu and closes the
        /// preview dialog.
        /// </summary>
        private void previewform_btn_Exit_Click(object sender, EventArgs e)
        {
            UpdatePhotoCalibration(false);
            StopLoadImage();
            IRClose();
            notifyIcon1.ContextMenuStrip.Enabled = true;
            imagetimer.Stop();
            // checkBox1 is left checked whenever the preview closes this way.
            checkBox1.Checked = true;
            previewDialog.Close();
            // The tray icon is hidden and its icon disposed only if one is assigned.
            if (notifyIcon1.Icon != null)
            {
                notifyIcon1.Visible = false;
                notifyIcon1.Icon.Dispose();
            }

            // Unregisters hot key ID 111, the same ID Exit_Click releases.
            HotKey.UnRegKey(this.Handle, 111);

            // Finishes by running the reload handler directly with null sender and arguments.
            btn_reload_Click(null, null);
        }
        #endregion

        #region HID应用
        private void About_Click(object sender, EventArgs e)
        {
            // The firmware version is read into Global.fwstring before the dialog is built.
            Global.fwstring = GetFWVersion();
            contextMenuStrip1.Update();
            // The tray menu stays disabled while About is open, and comes back however it closes.
            notifyIcon1.ContextMenuStrip.Enabled = false;
            About_Dlg dlg = new About_Dlg();
            dlg.btn_OK.Click += new EventHandler(btn_OK_Click);
            // ShowDialog blocks until the dialog closes, so the lines after it run only once About
            // is dismissed.
            dlg.ShowDialog();
            notifyIcon1.ContextMenuStrip.Enabled = true;
            dlg.Dispose();
        }
        /// <summary>
        /// Attached to the About dialog's OK button. It re-enables the tray menu as soon as OK is
        /// clicked, before the modal call returns.
        /// </summary>
        void btn_OK_Click(object sender, EventArgs e)
        {
            notifyIcon1.ContextMenuStrip.Enabled = true;
        }
        private void Exit_Click(object sender, EventArgs e)
        {
            // If a top-level window titled "SP driver" exists, the exit request is ignored
            // entirely.
            IntPtr TmpSetupHwnd = Win32Api.FindWindow(null, "SP driver");
            if (TmpSetupHwnd != IntPtr.Zero)
                return;
            notifyIcon1.Visible = false;
            if (notifyIcon1.Icon != null)
            {
                notifyIcon1.Icon.Dispose();
            }
            HotKey.UnRegKey(this.Handle, 111);
            // Environment.Exit ends the process with the current exit code once the tray icon and
            // hot key have been released.
            Environment.Exit(Environment.ExitCode);
            Application.Exit();
        }
        protected override CreateParams CreateParams
        {
            get
            {
                // Adds WS_EX_NOACTIVATE so clicking the window does not make it the active window,
                // and ORs CP_NOCLOSE_BUTTON into the class style.
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= WS_EX_NOACTIVATE;
                cp.ClassStyle = cp.ClassStyle | CP_NOCLOSE_BUTTON;
                return cp;
            }
        }
        private void contextMenuStrip1_MouseLeave(object sender, EventArgs e)
        {

        }
        private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Left clicks open the same tray menu as right clicks by calling NotifyIcon's
                // non-public ShowContextMenu through reflection. If that method cannot be found,
                // mi is null and the Invoke call throws.
                System.Reflection.MethodInfo mi = typeof(NotifyIcon).GetMethod("ShowContextMenu", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                mi.Invoke(notifyIcon1, null);
            }
        }
        #endregion

        #region 配合窗口自动标定
        /// <summary>
        /// 尺寸调整重绘线条
        /// </summary>
        private void ImageCalibrationForm_Paint(object sender, PaintEventArgs e)
        {
            // Draws over the full primary-screen bounds rather than the form's client size: a
            // border, two corner-to-corner diagonals and one thick horizontal edge line.
            int w_width = Screen.PrimaryScreen.Bounds.Width;
            int h_height = Screen.PrimaryScreen.Bounds.Height;
            Graphics g = e.Graphics;
            Pen p_1, p_2, p_3;


            // In manual mask mode, radioButton1 chooses white pens and radioButton2 red. With
            // neither checked, DarkType picks red when true and white when false. Outside manual
            // mode, thin red pens are used.
            if (ManualMaskState)
            {
                if (fullpreviewDialog.radioButton1.Checked == true)
                {
                    p_1 = new Pen(System.Drawing.Color.White, 10);
                    p_2 = new Pen(System.Drawing.Color.White, 5);
                    p_3 = new Pen(System.Drawing.Color.White, 10);
                }
                else if (fullpreviewDialog.radioButton2.Checked == true)
                {
                    p_1 = new Pen(System.Drawing.Color.Red, 10);
                    p_2 = new Pen(System.Drawing.Color.Red, 5);
                    p_3 = new Pen(System.Drawing.Color.Red, 10);
                }
                else
                {
                    if (DarkType == false)
                    {
                        p_1 = new Pen(System.Drawing.Color.White, 10);
                        p_2 = new Pen(System.Drawing.Color.White, 5);
                        p_3 = new Pen(System.Drawing.Color.White, 10);
                    }
                    else
                    {
                        p_1 = new Pen(System.Drawing.Color.Red, 10);
                        p_2 = new Pen(System.Drawing.Color.Red, 5);
                        p_3 = new Pen(System.Drawing.Color.Red, 10);
                    }
                }
            }
            else
            {
                p_1 = new Pen(System.Drawing.Color.Red, 2);
                p_2 = new Pen(System.Drawing.Color.Red, 1);
                p_3 = new Pen(System.Drawing.Color.Red, 8);
            }

            Rectangle rect = new Rectangle(0, 0, w_width, h_height);

            g.DrawRectangle(p_1, rect);
            // The thick p_3 line marks the bottom edge when MaskCeiling is set and the top edge
            // otherwise.
            if (MaskCeiling == true)
            {
                g.DrawLine(p_3, new Point(0, h_height), new Point(w_width, h_height));
            }
            else
            {
                g.DrawLine(p_3, new Point(0, 0), new Point(w_width, 0));
            }
            g.DrawLine(p_2, new Point(0, 0), new Point(w_width, h_height));
            g.DrawLine(p_2, new Point(w_width, 0), new Point(0, h_height));
            // All three pens are created on every paint and disposed here.
            p_1.Dispose();
            p_2.Dispose();
            p_3.Dispose();
        }
        #endregion
        #region 图像处理
        //点亮标定点调整不同k值
        private void ChangeCorrectionK(int XPosition)
        {
            // Picks a LeftK/RightK pair by the band XPosition falls in. The bands are split at the
            // integer midpoints 338, 391 and 430: up to 338 uses index 0, 339–391 index 1, 392–430
            // index 2, and above 430 index 3. For example XPosition 400 selects LeftK[2] and
            // RightK[2].
            int[] widthResolution = new int[] { 305, 372, 411, 449 };
            if (XPosition <= (widthResolution[0] + widthResolution[1]) / 2)
            {
                K = LeftK[0];
                K2 = RightK[0];
            }
            else if ((XPosition > (widthResolution[0] + widthResolution[1]) / 2) && (XPosition <= (widthResolution[1] + widthResolution[2]) / 2))
            {
                K = LeftK[1];
                K2 = RightK[1];
            }
            else if ((XPosition > (widthResolution[1] + widthResolution[2]) / 2) && (XPosition <= (widthResolution[2] + widthResolution[3]) / 2))
            {
                K = LeftK[2];
                K2 = RightK[2];
            }
            else if (XPosition > (widthResolution[2] + widthResolution[3]) / 2)
            {
                K = LeftK[3];
                K2 = RightK[3];
            }
            else
            {
                K = LeftK[1];
                K2 = RightK[1];
            }
        }
        //重设显示背景图片
        private void backSource()
        {
            // Rebuilds the no-point, point and result bitmaps from their stored RGB arrays,
            // restoring the displayed images to those saved states.
            _noPointSource = setResultRGB(_noPointRGBData);
            _PointSource = setResultRGB(_PointRGBData);
            result = setResultRGB(copyResultRGBData);
        }
        /// <summary>
        /// 判断是否为前天花板投影
        /// </summary>
        public void checkfrontceiling()
        {
            // frontceilingflag simply mirrors MaskCeiling.
            if (MaskCeiling)
            {
                frontceilingflag = true;
            }
            else
            {
                frontceilingflag = false;
            }
            // The second detected point, index 1, is copied into bufferPoint and removed from
            // centerPoint. centerPoint therefore needs at least two entries here, or the indexer
            // throws.
            bufferPoint = new Point(centerPoint[1].X, centerPoint[1].Y);
            centerPoint.RemoveAt(1);
        }
        /// <summary>
        /// 初始化4点逆转换
        /// </summary>
        private void writePointToList()
        {
            // count is reused as the row index in the sort below, so it must start at zero.
            count = 0;

            // gridSide is the side of a square grid, so 4 points give 2 rows of 2. A count that isn't a
            // perfect square is truncated, and points past gridSide × gridSide are sorted by Y only.
            gridSide = (int)Math.Sqrt(centerPoint.Count);
            rowPoints = new Point[gridSide];
            // Bubble sort by Y first, then each run of gridSide points by X. Four corners therefore end
            // up top-left, top-right, bottom-left, bottom-right in image coordinates, where
            // smaller Y is higher. The k branches below depend on this order.
            for (int i = 1; i <= centerPoint.Count - 1; i++)
            {
                for (int j = 1; j <= centerPoint.Count - i; j++)
                {
                    Point p = new Point();
                    p = centerPoint[j];
                    //重新按Y从小到大排序
                    if (p.Y < centerPoint[j - 1].Y)
                    {
                        swapPoint = centerPoint[j];
                        centerPoint[j] = centerPoint[j - 1];
                        centerPoint[j - 1] = swapPoint;
                    }
                }
            }

            // Each pass copies one row of gridSide points, sorts it by X and writes it back. With
            // four points, rows 0–1 and 2–3 are each put in left-to-right order.
            while (count < gridSide)
            {
                for (int k = 0; k < rowPoints.Length; k++)
                {
                    rowPoints[k] = centerPoint[gridSide * count + k];
                }
                for (int i = 1; i <= rowPoints.Length - 1; i++)
                {
                    for (int j = 1; j <= rowPoints.Length - i; j++)
                    {
                        if (rowPoints[j].X < rowPoints[j - 1].X)
                        {
                            swapPoint = rowPoints[j];
                            rowPoints[j] = rowPoints[j - 1];
                            rowPoints[j - 1] = swapPoint;
                        }
                    }
                }
                for (int k = 0; k < gridSide; k++)
                {
                    centerPoint[gridSide * count + k] = rowPoints[k];
                }
                count++;
            }

            // Each sorted point is passed to DistortionCorrection. The image is 3008×1920 and
            // bufferPoint is given relative to its centre (1504, 960). The k value depends on the
            // point's position in the sort, and a fixed pixel nudge per corner and aspect ratio is
            // then added. Every index from 3 upward takes the last branch.
            for (int k = 0; k < centerPoint.Count; k++)
            {
                //4点校准模式
                //整理标定点坐标
                if (CheckAspectRatio() == "4:3")
                {
                    //4点校准模式
                    if (k == 0)
                    {
                        DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, centerPoint[k].X, centerPoint[k].Y, AutoK + 1, ref AutoX, ref AutoY);
                        AutoX = AutoX - 10;
                        AutoY = AutoY + 3;
                    }
                    else if (k == 1)
                    {
                        DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, centerPoint[k].X, centerPoint[k].Y, AutoK2, ref AutoX, ref AutoY);
                        AutoX = AutoX - 2;
                        AutoY = AutoY + 2;
                    }
                    else if (k == 2)
                    {
                        DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, centerPoint[k].X, centerPoint[k].Y, AutoK3 + 1, ref AutoX, ref AutoY);
                        AutoY = AutoY + 15;
                    }
                    else
                    {
                        DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, centerPoint[k].X, centerPoint[k].Y, AutoK4, ref AutoX, ref AutoY);
                        AutoX += 5;
                        AutoY -= 10;
                    }
                }
                else
                {
                    // CheckAspectRatio is called again for each comparison and each point. Any
                    // ratio other than 4:3, 16:9 or 5:4 falls to the final branch.
                    if (CheckAspectRatio() == "16:9")
                    {
                        //4点校准模式
                        if (k == 0)
                        {
                            DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, centerPoint[k].X, centerPoint[k].Y, AutoK, ref AutoX, ref AutoY);
                            AutoX = AutoX - 10;
                            AutoY = AutoY + 3;
                        }
                        else if (k == 1)
                        {
                            DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, centerPoint[k].X, centerPoint[k].Y, AutoK2, ref AutoX, ref AutoY);
                            AutoX = AutoX - 2;
                            AutoY = AutoY + 2;
                        }
                        else if (k == 2)
                        {
                            DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, centerPoint[k].X, centerPoint[k].Y, AutoK3, ref AutoX, ref AutoY);
                            AutoY = AutoY + 15;
                        }
                        else
                        {
                            DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, centerPoint[k].X, centerPoint[k].Y, AutoK4, ref AutoX, ref AutoY);
                            // For 16:9, corner 3 is moved up 5 pixels and not shifted in X.
                            AutoY -= 5;
                        }
                    }
                    else if (CheckAspectRatio() == "5:4")
                    {
                        //4点校准模式
                        if (k == 0)
                        {
                            DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, centerPoint[k].X, centerPoint[k].Y, AutoK, ref AutoX, ref AutoY);
                            AutoX = AutoX - 5;
                            AutoY = AutoY + 3;
                        }
                        else if (k == 1)
                        {
                            DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, centerPoint[k].X, centerPoint[k].Y, AutoK2, ref AutoX, ref AutoY);
                            AutoX = AutoX - 2;
                            AutoY = AutoY + 2;
                        }
                        else if (k == 2)
                        {
                            DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, centerPoint[k].X, centerPoint[k].Y, AutoK3, ref AutoX, ref AutoY);
                            AutoY = AutoY + 9;
                            AutoX = AutoX + 3;
                        }
                        else
                        {
                            DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, centerPoint[k].X, centerPoint[k].Y, AutoK4, ref AutoX, ref AutoY);
                            AutoX += 5;
                            AutoY -= 10;
                        }
                    }
                    else
                    {
                        //4点校准模式
                        if (k == 0)
                        {
                            DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, centerPoint[k].X, centerPoint[k].Y, AutoK, ref AutoX, ref AutoY);
                            AutoX = AutoX - 10;
                            AutoY = AutoY + 3;
                        }
                        else if (k == 1)
                        {
                            DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, centerPoint[k].X, centerPoint[k].Y, AutoK2, ref AutoX, ref AutoY);
                            AutoX = AutoX - 2;
                            AutoY = AutoY + 2;
                        }
                        else if (k == 2)
                        {
                            DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, centerPoint[k].X, centerPoint[k].Y, AutoK3, ref AutoX, ref AutoY);
                            AutoX = AutoX - 4;
                            AutoY = AutoY + 15;
                        }
                        else
                        {
                            DistortionCorrection(3008, 1920, bufferPoint.X - 1504, bufferPoint.Y - 960, centerPoint[k].X, centerPoint[k].Y, AutoK4, ref AutoX, ref AutoY);
                            AutoY -= 7;
                        }
                    }
                }
                // The corrected coordinates are converted to whole pixels with Convert.ToInt32 and
                // stored by sorted index. setSource reads indices 0 to 3 only.
                srcX[k] = Convert.ToInt32(AutoX);
                srcY[k] = Convert.ToInt32(AutoY);
            }

            //设置ISP坐标
            warper.setSource(srcX[0], srcY[0], srcX[1], srcY[1], srcX[2], srcY[2], srcX[3], srcY[3]);
            warper.computeWarp();

            SetDigitalGain(srcX, srcY);
            saveCalibrationData();
            UpdateToPreviewForm();
            RedoCaliflag = false;

        }
        /// <summary>
        /// 逆转换调整显示画面
        /// </summary>
        private void srcXYPointTransfer()
        {
            // Reflects the four source corners through the 3008×1920 image, a 180° rotation about
            // its centre. For example (100, 200) becomes (2908, 1720). The array order is kept, so
            // index 0 now holds the mirrored bottom-right position.
            int imageWidth = 3008;
            int imageHeight = 1920;
            for (int i = 0; i < 4; i++)
            {
                srcX[i] = imageWidth - srcX[i];
                srcY[i] = imageHeight - srcY[i];
            }
        }
        /// <summary>
        /// 寻找光流中心点新算法
        /// </summary>
        private void findCenterPoint_v2()
        {
            // Scans the result image for pure white spots (255, 255, 255) and measures each spot's
            // vertical and horizontal extent. The white pixels near a large-enough spot go to
            // sortRectPoint. The spot is then blackened so later scan positions skip it, and each
            // accepted centre raises totalCenterPoint.
            totalCenterPoint = 0;
            resultRGBData = getRGBData(result);

            // 由影像資料中 0:0 起始，依序搜尋
            // resultRGBData[Xposition, Yposition, 色彩編號] = 色彩值
            // Ex:  resultRGBData[1, 1, 0] = R
            //      resultRGBData[1, 1, 1] = G
            //      resultRGBData[1, 1, 2] = B

            int bcounter = 0;
            // Rows run from 0 to maxYSearch and columns from minXSearch to maxXSearch. The
            // per-spot counters are reset before every pixel test.
            for (int y = 0; y < maxYSearch; y++)
            {
                for (int x = minXSearch; x < maxXSearch; x++)
                {
                    maxX = 0;
                    maxY = 0;
                    bcounter = 0;
                    isStartXValue = false;
                    //白色光逻辑继续找
                    if (resultRGBData[x, y, 0] == 255 && resultRGBData[x, y, 1] == 255 && resultRGBData[x, y, 2] == 255)
                    {
                        startPoint = new Point(x, y);
                        movY = startPoint.Y;

                        // Walks down from the start pixel for at most keyValue rows, counting
                        // white pixels in maxY and remembering the last one. The walk stops after
                        // more than 10 non-white pixels in total, which need not be consecutive.
                        // The start pixel is white, so endPoint is always set on the first step.
                        while (movY < startPoint.Y + keyValue && movY < _noPointSource.Height)
                        {
                            if (resultRGBData[x, movY, 0] == 255 && resultRGBData[x, movY, 1] == 255 && resultRGBData[x, movY, 2] == 255)
                            {
                                maxY++;
                                endPoint = new Point(x, movY);
                            }
                            else
                            {
                                bcounter++;
                            }

                            if (bcounter > 10)//找到黑色点
                                break;
                            movY++;
                        }

                        // Scans a keyValue-wide window centred on the start column, along the
                        // middle row of the vertical run. It counts white pixels in maxX and
                        // records the first and last white columns.
                        movX = Math.Max(0, startPoint.X - keyValue / 2);

                        while (movX < startPoint.X + keyValue / 2 && (movX < _noPointSource.Width && movX >= 0))
                        {
                            if (resultRGBData[movX, (startPoint.Y + endPoint.Y) / 2, 0] == 255 && resultRGBData[movX, (startPoint.Y + endPoint.Y) / 2, 1] == 255 && resultRGBData[movX, (startPoint.Y + endPoint.Y) / 2, 2] == 255)
                            {

                                //收对检测到的值
                                if (!isStartXValue)
                                {
                                    startX = movX;       // 用于确认光线Ｘ轴起始位置
                                    isStartXValue = true;
                                }
                                maxX++;
                                endXPoint = new Point(movX, (startPoint.Y + endPoint.Y) / 2);

                            }
                            movX++;
                        }

                        // The minimum spot size is 10 pixels in both directions when
                        // maxAnalysisValue is 5 or 7, and 20 otherwise.
                        if (maxAnalysisValue == 5 || maxAnalysisValue == 7)
                        {
                            maxValue = 10;
                        }
                        else
                        {
                            maxValue = 20;
                        }

                        if (maxX >= maxValue && maxY >= maxValue)
                        {
                            //增加扩大找点范围
                            if (MaskAutoState && centerPoint.Count == 0)
                            {
                                searchSize = 200;
                            }
                            else
                            {
                                searchSize = 100;
                            }

                            List<Point> rectPointArrs = new List<Point>();
                            // The box runs from searchSize left of the start to 1.5 × searchSize
                            // right of it, and 1.5 × searchSize down, clamped to the image. With
                            // searchSize 100 and a start at (1000, 500) it covers x 900 to 1149
                            // and y 500 to 649.
                            int rightLowPosition1 = startPoint.X + 1 * searchSize + (int)(0.5 * searchSize);
                            int rightLowPosition2 = startPoint.Y + 1 * searchSize + (int)(0.5 * searchSize);
                            rightLowPosition1 = Math.Min(rightLowPosition1, resultRGBData.GetLength(0));
                            rightLowPosition2 = Math.Min(rightLowPosition2, resultRGBData.GetLength(1));
                            int leftTopPosition1 = (startPoint.X - searchSize) < 1 ? 0 : (startPoint.X - searchSize);
                            for (int x1 = leftTopPosition1; x1 < rightLowPosition1; x1++)
                            {
                                for (int y1 = startPoint.Y; y1 < rightLowPosition2; y1++)
                                {
                                    if (resultRGBData[x1, y1, 0] == 255 && resultRGBData[x1, y1, 1] == 255 && resultRGBData[x1, y1, 2] == 255)
                                    {
                                        rectPointArrs.Add(new Point(x1, y1));
                                    }
                                }
                            }
                            sortRectPoint(rectPointArrs, totalCenterPoint);

                            // ----------------  掃黑Ｘ軸的光點 --------------------    
                            int rightLowPosition3 = (endXPoint.X + maxValue) < 3008 ? (endXPoint.X + maxValue) : 3008;
                            int rightLowPosition4 = (endPoint.Y + maxValue) < 1920 ? (endPoint.Y + maxValue) : 1920;


                            for (int x1 = startX - maxValue; x1 < rightLowPosition3; x1++)
                            {
                                for (int y1 = startPoint.Y; y1 < rightLowPosition4; y1++)
                                {
                                    // Column 0 is never cleared, and the bounds come from
                                    // _noPointSource rather than from the RGB array.
                                    if (x1 > 0 && x1 < _noPointSource.Width && y1 < _noPointSource.Height)
                                    {
                                        resultRGBData[x1, y1, 0] = 0;
                                        resultRGBData[x1, y1, 1] = 0;
                                        resultRGBData[x1, y1, 2] = 0;
                                    }
                                }
                            }

                            //防止影像不全情況
                            if (resultRGBData.GetLength(0) != 3008 || resultRGBData.GetLength(1) != 1920)
                            {
                                totalCenterPoint = 0;
                                break;
                            }

                            //可设为测试态
                            if (snapcheckBox.Checked)
                                result = setResultRGB(resultRGBData);

                            // 計算相對與起始點的中心點
                            //光流中心坐标
                            centerX = Convert.ToInt32(((startX + endXPoint.X) / 2).ToString("0"));
                            centerY = Convert.ToInt32(((startPoint.Y + endPoint.Y) / 2).ToString("0"));


                            // 檢查座標點是否存在範圍裡與是否於接近的數值裡
                            if (checkPointInArea(centerX, centerY) && check_CenterPoints_Diatance(new Point(Convert.ToInt32(centerX), Convert.ToInt32(centerY))))
                            {
                                totalCenterPoint++;
                            }
                        }
                    }
                    // Once more than five centres are counted, the current row ends here. Every
                    // later row is then left after testing its first pixel.
                    if (totalCenterPoint > 5)
                        break;
                }
            }
        }
        #endregion
    }
}
