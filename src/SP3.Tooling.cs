/*
 * Reads grayscale images from an opened HID device one tile at a time, turns them into bitmaps for
 * calibration, masking and preview, and wires the full preview dialog's controls to the form's
 * device and gain routines. Each capture walks a grid of tile origins stepped by SWP_SHOWWINDOW
 * and sends one 65-byte output report carrying the tile's x and y. It then reads input reports
 * until 0x45 arrive in order, painting each payload byte from offset 5 as a gray pixel. The form
 * fields x and y are the shared loop counters, and OpenHIDHandle and OpenCapabilities must already
 * describe an open device. The OFF and ON mask captures fill m_OFF_Bitmap and m_ON_Bitmap, which
 * LoadMaskImageALL merges and then disposes, so both captures must run before it.
 */
using System;
using System.IO.Ports;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using System.Drawing.Imaging;

using System.Management;

namespace SPdriver
{
    public partial class SP3 : Form
    {
        #region Load Point
        /// <summary>
        /// Does nothing when VID_List is empty; otherwise it selects the first entry, runs the
        /// device lookup with read/write access and shared read/write, and sends one output report
        /// to whatever handle OpenHIDHandle then holds.
        /// </summary>
        private void StopLoadImage()
        {
            if (VID_List.Items.Count > 0)
            {
                Win32Api.OVERLAPPED HIDOverlapped = new Win32Api.OVERLAPPED();
                HIDOverlapped.Offset = 0;
                HIDOverlapped.OffsetHigh = 0;
                uint BytesWritten = 0;
                // 65 bytes is one report: byte 0 is the report id and the remaining 64 bytes are
                // payload.
                byte[] OutputReportBuffer = new byte[65];
                VID_List.SelectedIndex = 0;
                ListForHidDevice(CompareDevice, DeviceType_List.Text, Win32Api.GENERIC_READ | Win32Api.GENERIC_WRITE, (Win32Api.FILE_SHARE_READ | Win32Api.FILE_SHARE_WRITE), false, false, 1);

                OutputReportBuffer[0] = 0; //zeroth byte is report id
                // Byte 1 is 0x04, the same value the capture requests send and the capture loops
                // expect in byte 1 of each reply.
                OutputReportBuffer[1] = 0x04;
                OutputReportBuffer[2] = 0;
                OutputReportBuffer[3] = 0x02;
                Win32Api.WriteFile(OpenHIDHandle, OutputReportBuffer, 65, out BytesWritten, IntPtr.Zero);
            }
        }
        /// <summary>
        /// Captures a full frame and stores its top-left 752x480 part in _noPointBmp. Each tile is
        /// requested with byte 4 fixed at 0. Replies that fail or don't carry 0x04 are skipped and
        /// the read is repeated, while an out-of-order reply flushes the queue and drops the rest
        /// of the tile.
        /// </summary>
        private void LoadFullShrunkImageOFF()
        {
            int k;
            uint BytesWritten = 0;
            byte[] OutputReportBuffer = new byte[65];
            byte[] InputReportBuffer = new byte[65];
            int index, point;
            int j;
            Color c;
            // The canvas is 768x512, the full extent of the tile grid (3*256 by 1*512), so
            // SetPixel at any tile origin plus an in-tile offset stays inside it; only 752x480 of
            // it is kept.
            Bitmap bmp = new Bitmap(768, 1 * 512, PixelFormat.Format32bppArgb);
            Bitmap bmo = new Bitmap(768, 1 * 512, PixelFormat.Format32bppArgb);
            Rectangle srcR;
            Rectangle cutR = new Rectangle(0, 0, 752, 480);
            Bitmap btemp = new Bitmap(2, 2);
            srcR = new Rectangle(0, 0, 720, 480);
            bool res = false;

            Win32Api.OVERLAPPED HIDOverlapped = new Win32Api.OVERLAPPED();
            HIDOverlapped.Offset = 0;
            HIDOverlapped.OffsetHigh = 0;

            try
            {
                
                // x and y are form fields, not locals, so they hold the current tile origin during
                // the capture and are left past the last tile when it ends.
                for (y = 0; y < 1 * 512; y += SWP_SHOWWINDOW)
                {
                    for (x = 0; x < 3 * 256; x += SWP_SHOWWINDOW)
                    {
                        OutputReportBuffer[0] = 0; //zeroth byte is report id
                        OutputReportBuffer[1] = 0x04;  //SET EXPOSER
                        OutputReportBuffer[2] = 0x01;//DARK
                        OutputReportBuffer[3] = 0x02;//0x22C Set Type to Dark 0 or White 1
                        OutputReportBuffer[4] = 0x00;
                        // x is split into bytes 5 and 6, low byte first; for x = 640 that is byte
                        // 5 = 0x80 and byte 6 = 0x02. The mask keeps each value in 0..255, so
                        // Convert.ToByte cannot overflow. y goes into bytes 7 and 8 the same way.
                        OutputReportBuffer[5] = Convert.ToByte(x & 0xFF);//0~0x27F
                        OutputReportBuffer[6] = Convert.ToByte(x >> 8 & 0xFF);//0x0
                        OutputReportBuffer[7] = Convert.ToByte(y & 0xFF);//0~0x200
                        OutputReportBuffer[8] = Convert.ToByte(y >> 8 & 0xFF);//0x0
                        Win32Api.WriteFile(OpenHIDHandle, OutputReportBuffer, 65, out BytesWritten, IntPtr.Zero);
                       
                        // index is the column and point the row inside the current tile; both
                        // restart at 0 for each tile, and k counts the reports accepted for it.
                        index = 0; point = 0;
                        k = 0;
                        
                        int await4;
                        // A tile is complete after 0x45 accepted reports, whose sequence numbers
                        // in byte 4 must run 0, 1, 2 ... up to 0x44.
                        while (k < 0x45)
                        {
                           
                            Thread.Sleep(0);
                            // Reads one input report of OpenCapabilities.InputReportByteLength
                            // bytes into the 65-byte buffer; the byte count read is not used.
                            res = Win32Api.ReadFile(OpenHIDHandle, InputReportBuffer, OpenCapabilities.InputReportByteLength, out await4, ref HIDOverlapped
                              );
                            // A failed read only calls Docheck. Because this loop has no else
                            // branch, a failed or foreign report simply leads to another read with
                            // k unchanged.
                            if (res == false)
                            {
                                Docheck();
                            }
                            if (InputReportBuffer[1] == 0x04 && res == true)
                            {
                                // If byte 4 doesn't match the expected sequence number, the HID
                                // input queue is flushed and this tile is abandoned, leaving its
                                // unfilled pixels as they were, and the loop moves on to the next
                                // tile.
                                if (InputReportBuffer[4] != k)//Index不正確則message Q FLUSH
                                {
                                    Win32Api.HidD_FlushQueue(OpenHIDHandle);
                                    break;
                                }
                                k += 1;
                                // The last report of a tile carries at most 16 pixels (bytes 5 to
                                // 20). It stops early if the row fills, and it does not wrap to a
                                // new row.
                                if (k == 0x45)
                                {
                                    Thread.Sleep(0);
                                    for (j = 5; j <= 20; j++)
                                    {
                                        // Each payload byte becomes an opaque pixel with R, G and
                                        // B all equal to that byte, so the bitmap is grayscale.
                                        c = System.Drawing.Color.FromArgb(0xFF, Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]));
                                        bmp.SetPixel(index + x, point + y, c);
                                        index += 1;
                                        if (index == SWP_SHOWWINDOW)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    Thread.Sleep(0);
                                    // Every other report carries bytes 5 through SWP_SHOWWINDOW
                                    // inclusive, which is SWP_SHOWWINDOW - 4 pixels. When index
                                    // reaches SWP_SHOWWINDOW the row is full, so index wraps to 0
                                    // and point moves down one row. A row can therefore continue
                                    // across report boundaries.
                                    for (j = 5; j <= SWP_SHOWWINDOW; j++)
                                    {
                                        c = System.Drawing.Color.FromArgb(0xFF, Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]));
                                        bmp.SetPixel(index + x, point + y, c);
                                        index += 1;
                                        if (index == SWP_SHOWWINDOW)
                                        {
                                            index = 0;
                                            point += 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached only if no exception was thrown; the 752x480 crop replaces _noPointBmp.
                _noPointBmp = bmp.Clone(cutR, PixelFormat.DontCare);
            }
            catch (Exception e)
            {
                // Any exception during capture only shows a message, so _noPointBmp keeps its
                // previous value and the caller is not told.
                MessageBox.Show("Auto Calibration Error");
            }
        }
        /// <summary>
        /// Same capture as LoadFullShrunkImageOFF, with identical request bytes, but it stores the
        /// crop in _PointBmp. The two images therefore differ only by what the device returns at
        /// the time of each call.
        /// </summary>
        private void LoadFullShrunkImageON()
        {
            int k;
            uint BytesWritten = 0;
            byte[] OutputReportBuffer = new byte[65];
            byte[] InputReportBuffer = new byte[65];
            int index, point;
            int j;
            Color c;
            Bitmap bmp = new Bitmap(768, 1 * 512, PixelFormat.Format32bppArgb);
            Bitmap bmo = new Bitmap(768, 1 * 512, PixelFormat.Format32bppArgb);
            Rectangle srcR;
            Rectangle cutR = new Rectangle(0, 0, 752, 480);
            Bitmap btemp = new Bitmap(2, 2);
            srcR = new Rectangle(0, 0, 720, 480);
            bool res = false;

            Win32Api.OVERLAPPED HIDOverlapped = new Win32Api.OVERLAPPED();
            HIDOverlapped.Offset = 0;
            HIDOverlapped.OffsetHigh = 0;

            try
            {
               
                for (y = 0; y < 1 * 512; y += SWP_SHOWWINDOW)
                {
                    for (x = 0; x < 3 * 256; x += SWP_SHOWWINDOW)
                    {
                        OutputReportBuffer[0] = 0; //zeroth byte is report id
                        OutputReportBuffer[1] = 0x04;  //SET EXPOSER
                        OutputReportBuffer[2] = 0x01;//DARK
                        OutputReportBuffer[3] = 0x02;//0x22C Set Type to Dark 0 or White 1
                        OutputReportBuffer[4] = 0x00;
                        OutputReportBuffer[5] = Convert.ToByte(x & 0xFF);//0~0x27F
                        OutputReportBuffer[6] = Convert.ToByte(x >> 8 & 0xFF);//0x0
                        OutputReportBuffer[7] = Convert.ToByte(y & 0xFF);//0~0x200
                        OutputReportBuffer[8] = Convert.ToByte(y >> 8 & 0xFF);//0x0
                        Win32Api.WriteFile(OpenHIDHandle, OutputReportBuffer, 65, out BytesWritten, IntPtr.Zero);
                        index = 0; point = 0;
                        k = 0;
                       
                        int await4;
                        while (k < 0x45)
                        {
                           
                            Thread.Sleep(0);
                            res = Win32Api.ReadFile(OpenHIDHandle, InputReportBuffer, OpenCapabilities.InputReportByteLength, out await4, ref HIDOverlapped
                               );
                            if (res == false)
                            {
                                Docheck();
                            }
                            if (InputReportBuffer[1] == 0x04 && res == true)
                            {
                                // An out-of-order reply flushes the HID input queue and abandons
                                // the rest of this tile.
                                if (InputReportBuffer[4] != k)//Index不正確則message Q FLUSH
                                {
                                    Win32Api.HidD_FlushQueue(OpenHIDHandle);
                                    break;
                                }
                                k += 1;
                                // The final report contributes at most 16 pixels from bytes 5 to
                                // 20 and does not advance the row.
                                if (k == 0x45)
                                {
                                    Thread.Sleep(0);
                                    for (j = 5; j <= 20; j++)
                                    {
                                        c = System.Drawing.Color.FromArgb(0xFF, Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]));
                                        bmp.SetPixel(index + x, point + y, c);
                                        index += 1;
                                        if (index == SWP_SHOWWINDOW)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    Thread.Sleep(0);
                                    // Non-final reports give SWP_SHOWWINDOW - 4 pixels each,
                                    // wrapping to the next row of the tile whenever index reaches
                                    // SWP_SHOWWINDOW.
                                    for (j = 5; j <= SWP_SHOWWINDOW; j++)
                                    {
                                        c = System.Drawing.Color.FromArgb(0xFF, Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]));
                                        bmp.SetPixel(index + x, point + y, c);
                                        index += 1;
                                        if (index == SWP_SHOWWINDOW)
                                        {
                                            index = 0;
                                            point += 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Only a capture that finishes without an exception replaces _PointBmp.
                _PointBmp = bmp.Clone(cutR, PixelFormat.DontCare);

            }
            catch (Exception e)
            {
                MessageBox.Show("Auto Calibration Error");
            }
        }
        #endregion


        #region ManualMask
        /// <summary>
        /// Builds m_ALL_Bitmap pixel by pixel from whichever of m_OFF_Bitmap and m_ON_Bitmap has
        /// the larger green value. For example, OFF G=40 and ON G=90 picks the ON pixel, and a tie
        /// keeps the OFF pixel. Both sources must be at least 752x480 (the crops made by the mask
        /// captures are exactly that), and m_ALL_Bitmap must already exist.
        /// </summary>
        private void LoadMaskImageALL()
        {
            for (y = 0; y < 480; y += 1)
            {
                for (x = 0; x < 752; x += 1)
                {
                    Color c = m_OFF_Bitmap.GetPixel(x, y);
                    Color c1;
                    // Captured pixels are gray with R=G=B, so comparing G compares the brightness
                    // of the two captures.
                    if (c.G >= m_ON_Bitmap.GetPixel(x, y).G)
                    {
                        c1 = m_OFF_Bitmap.GetPixel(x, y);
                    }
                    else
                    {
                        c1 = m_ON_Bitmap.GetPixel(x, y);
                    }
                    m_ALL_Bitmap.SetPixel(x, y, c1);
                }
            }
            // The picture box is given m_ALL_Bitmap itself, so later writes to that bitmap show on
            // the next refresh.
            fullpreviewDialog.pictureBox1.Image = m_ALL_Bitmap;
            fullpreviewDialog.pictureBox1.Refresh();
            // Both source bitmaps are disposed after merging, so the OFF and ON captures must be
            // repeated before LoadMaskImageALL can run again.
            m_OFF_Bitmap.Dispose();
            m_ON_Bitmap.Dispose();
        }
        /// <summary>
        /// Captures a frame into m_OFF_Bitmap. Byte 4 of each request comes from the dialog's
        /// numericPreviewUpDown value. Unlike the calibration captures, a failed read or a reply
        /// without 0x04 ends the current tile instead of being retried.
        /// </summary>
        private void LoadMaskImageOFF()
        {
            int k;
            uint BytesWritten = 0;
            byte[] OutputReportBuffer = new byte[65];
            byte[] InputReportBuffer = new byte[65];
            int index, point;
            int j;
            Color c;
            Bitmap bmp = new Bitmap(768, 1 * 512, PixelFormat.Format32bppArgb);
            Rectangle srcR = new Rectangle(0, 0, 752, 480);
            bool res = false;
            int await4;
            Win32Api.OVERLAPPED HIDOverlapped = new Win32Api.OVERLAPPED();
            HIDOverlapped.Offset = 0;
            HIDOverlapped.OffsetHigh = 0;

            try
            {
                for (y = 0; y < 1 * 512; y += SWP_SHOWWINDOW)
                {
                    for (x = 0; x < 3 * 256; x += SWP_SHOWWINDOW)
                    {
                        OutputReportBuffer[0] = 0; //zeroth byte is report id
                        OutputReportBuffer[1] = 0x04;  //SET EXPOSER
                        OutputReportBuffer[2] = 0x01;//DARK
                        OutputReportBuffer[3] = 0x02;//0x22C Set Type to Dark 0 or White 1
                        // The explicit decimal-to-byte conversion throws OverflowException for
                        // values outside 0..255 (a fraction is dropped), and that exception lands
                        // in the catch below and shows "Auto Mask Error".
                        OutputReportBuffer[4] = (byte)fullpreviewDialog.numericPreviewUpDown.Value;
                        OutputReportBuffer[5] = Convert.ToByte(x & 0xFF);//0~0x27F
                        OutputReportBuffer[6] = Convert.ToByte(x >> 8 & 0xFF);//0x0
                        OutputReportBuffer[7] = Convert.ToByte(y & 0xFF);//0~0x200
                        OutputReportBuffer[8] = Convert.ToByte(y >> 8 & 0xFF);//0x0
                        Win32Api.WriteFile(OpenHIDHandle, OutputReportBuffer, 65, out BytesWritten, IntPtr.Zero);
                        index = 0; point = 0;
                        k = 0;
                       
                        while (k < 0x45)
                        {
                            res = Win32Api.ReadFile(OpenHIDHandle, InputReportBuffer, OpenCapabilities.InputReportByteLength, out await4, ref HIDOverlapped
                               );
                            // Docheck runs on a failed read. Because res is false, the else branch
                            // below then ends this tile.
                            if (res == false)
                            {
                                Docheck();
                            }
                            if (InputReportBuffer[1] == 0x04 && res == true)
                            {
                                if (InputReportBuffer[4] != k)//Index不正確則message Q FLUSH
                                {
                                    Win32Api.HidD_FlushQueue(OpenHIDHandle);
                                    break;
                                }
                                k += 1;//num of report is 69+1
                                if (k == 0x45)
                                {
                                    for (j = 5; j <= 20; j++)
                                    {
                                        c = System.Drawing.Color.FromArgb(0xFF, Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]));
                                        bmp.SetPixel(index + x, point + y, c);
                                        index += 1;
                                        if (index == SWP_SHOWWINDOW)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    for (j = 5; j <= SWP_SHOWWINDOW; j++)
                                    {
                                        c = System.Drawing.Color.FromArgb(0xFF, Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]));
                                        bmp.SetPixel(index + x, point + y, c);
                                        index += 1;
                                        if (index == SWP_SHOWWINDOW)
                                        {
                                            index = 0;
                                            point += 1;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A failed read or a report without 0x04 in byte 1 abandons the
                                // rest of this tile; the outer loops continue with the next tile.
                                break;
                            }
                        }
                    }
                }
                // The 752x480 crop becomes m_OFF_Bitmap, the OFF input that LoadMaskImageALL
                // needs.
                m_OFF_Bitmap = bmp.Clone(srcR, PixelFormat.DontCare);
            }
            catch (Exception e)
            {
                MessageBox.Show("Auto Mask Error");
            }
        }
        /// <summary>
        /// Mirror of LoadMaskImageOFF that stores its crop in m_ON_Bitmap. It sends the same
        /// requests, including the numericPreviewUpDown value in byte 4, and uses the same
        /// tile-abandoning rules.
        /// </summary>
        private void LoadMaskImageON()
        {
            int k;
            uint BytesWritten = 0;
            byte[] OutputReportBuffer = new byte[65];
            byte[] InputReportBuffer = new byte[65];
            int index, point;
            int j;
            Color c;
            Bitmap bmp = new Bitmap(768, 1 * 512, PixelFormat.Format32bppArgb);
            Rectangle srcR = new Rectangle(0, 0, 752, 480);
            bool res = false;
            Win32Api.OVERLAPPED HIDOverlapped = new Win32Api.OVERLAPPED();
            HIDOverlapped.Offset = 0;
            HIDOverlapped.OffsetHigh = 0;
            int await4;
            try
            {
                for (y = 0; y < 1 * 512; y += SWP_SHOWWINDOW)
                {
                    for (x = 0; x < 3 * 256; x += SWP_SHOWWINDOW)
                    {
                        OutputReportBuffer[0] = 0; //zeroth byte is report id
                        OutputReportBuffer[1] = 0x04;  //SET EXPOSER
                        OutputReportBuffer[2] = 0x01;//DARK
                        OutputReportBuffer[3] = 0x02;//0x22C Set Type to Dark 0 or White 1
                        OutputReportBuffer[4] = (byte)fullpreviewDialog.numericPreviewUpDown.Value;
                        OutputReportBuffer[5] = Convert.ToByte(x & 0xFF);//0~0x27F
                        OutputReportBuffer[6] = Convert.ToByte(x >> 8 & 0xFF);//0x0
                        OutputReportBuffer[7] = Convert.ToByte(y & 0xFF);//0~0x200
                        OutputReportBuffer[8] = Convert.ToByte(y >> 8 & 0xFF);//0x0
                        Win32Api.WriteFile(OpenHIDHandle, OutputReportBuffer, 65, out BytesWritten, IntPtr.Zero);
                        index = 0; point = 0;
                        k = 0;
                       
                        while (k < 0x45)
                        {
                            res = Win32Api.ReadFile(OpenHIDHandle, InputReportBuffer, OpenCapabilities.InputReportByteLength, out await4, ref HIDOverlapped
                                );
                            if (res == false)
                            {
                                Docheck();
                            }
                            // Only a successful read whose byte 1 is 0x04 is used; anything else
                            // goes to the else branch and ends this tile.
                            if (InputReportBuffer[1] == 0x04 && res == true)
                            {
                                if (InputReportBuffer[4] != k)//Index不正確則message Q FLUSH
                                {
                                    Win32Api.HidD_FlushQueue(OpenHIDHandle);
                                    break;
                                }
                                k += 1;//num of report is 69+1
                                if (k == 0x45)
                                {
                                    for (j = 5; j <= 20; j++)
                                    {
                                        
                                        c = System.Drawing.Color.FromArgb(0xFF, Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]));
                                        bmp.SetPixel(index + x, point + y, c);
                                        index += 1;
                                        if (index == SWP_SHOWWINDOW)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    for (j = 5; j <= SWP_SHOWWINDOW; j++)
                                    {
                                        
                                        c = System.Drawing.Color.FromArgb(0xFF, Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]));
                                        bmp.SetPixel(index + x, point + y, c);
                                        index += 1;
                                        if (index == SWP_SHOWWINDOW)
                                        {
                                            index = 0;
                                            point += 1;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        
                    }
                }
                
                // The crop becomes m_ON_Bitmap, the second input that LoadMaskImageALL needs.
                m_ON_Bitmap = bmp.Clone(srcR, PixelFormat.DontCare);
            }
            catch (Exception e)
            {
                MessageBox.Show("Auto Mask Error");
            }
        }

        /// <summary>
        /// Returns true when more than 3000 dark bytes (value 30 or less) are seen in a central
        /// window of the frame. The window is y from 64 (1*512/8) to below 192 (3*512/8) and x from
        /// 256 to below 384. Tiles in the first column (x == 256) or the first row (y == 64) are
        /// requested but not counted. Any exception returns false.
        /// </summary>
        private bool CheckMaskImage()
        {
            int k;
            uint BytesWritten = 0;
            byte[] OutputReportBuffer = new byte[65];
            byte[] InputReportBuffer = new byte[65];
            int index, point;
            int j;
            bool res = false;
            int res2 = 0;
            bool flag = false;
            Win32Api.OVERLAPPED HIDOverlapped = new Win32Api.OVERLAPPED();
            HIDOverlapped.Offset = 0;
            HIDOverlapped.OffsetHigh = 0;
            try
            {
                // Uses the same request format and reply sequencing as the mask captures, but only
                // counts pixels and draws nothing.
                for (y = 1 * 512 / 8; y < 3 * 512 / 8; y += SWP_SHOWWINDOW)
                {
                    for (x = 256; x < 384; x += SWP_SHOWWINDOW)
                    {
                        OutputReportBuffer[0] = 0; //zeroth byte is report id
                        OutputReportBuffer[1] = 0x04;  //SET EXPOSER
                        OutputReportBuffer[2] = 0x01;//DARK
                        OutputReportBuffer[3] = 0x02;//0x22C Set Type to Dark 0 or White 1
                        OutputReportBuffer[4] = (byte)fullpreviewDialog.numericPreviewUpDown.Value;
                        OutputReportBuffer[5] = Convert.ToByte(x & 0xFF);//0~0x27F
                        OutputReportBuffer[6] = Convert.ToByte(x >> 8 & 0xFF);//0x0
                        OutputReportBuffer[7] = Convert.ToByte(y & 0xFF);//0~0x200
                        OutputReportBuffer[8] = Convert.ToByte(y >> 8 & 0xFF);//0x0
                        Win32Api.WriteFile(OpenHIDHandle, OutputReportBuffer, 65, out BytesWritten, IntPtr.Zero);
                        index = 0; point = 0;
                        k = 0;
                        int await4;
                        while (k < 0x45)
                        {
                            res = Win32Api.ReadFile(OpenHIDHandle, InputReportBuffer, OpenCapabilities.InputReportByteLength, out await4, ref HIDOverlapped
                               );
                            if (res == false)
                            {
                                Docheck();
                            }
                            if (InputReportBuffer[1] == 0x04 && res == true)
                            {
                                if (InputReportBuffer[4] != k)//Index不正確則message Q FLUSH
                                {
                                    Win32Api.HidD_FlushQueue(OpenHIDHandle);
                                    break;
                                }
                                k += 1;//num of report is 69+1
                                if (k == 0x45)
                                {
                                    for (j = 5; j <= 20; j++)
                                    {
                                        // res2 accumulates over every counted tile. A byte of 30
                                        // counts and 31 does not. Bytes are counted even when the
                                        // row-full check below then breaks the loop.
                                        if (x != 256 && y != 1 * 512 / 8 && InputReportBuffer[j] <= 30)
                                        {
                                            res2 += 1;
                                        }
                                        index += 1;
                                        if (index == SWP_SHOWWINDOW)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    for (j = 5; j <= SWP_SHOWWINDOW; j++)
                                    {
                                        if (x != 256 && y != 1 * 512 / 8 && InputReportBuffer[j] <= 30)
                                        {
                                            res2 += 1;
                                        }
                                        index += 1;
                                        if (index == SWP_SHOWWINDOW)
                                        {
                                            index = 0;
                                            point += 1;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        
                    }
                }
                // The 3000 threshold is strict, so a count of exactly 3000 still returns false.
                if (res2 > 3000)
                {
                    flag = true;
                }
                return flag;
            }
            catch (Exception e)
            {
                // Failures report false, the same result as finding too few dark pixels.
                return flag;
            }
        }
        #endregion

       
		#region Preview Image 

        #region Full Shrunk
        /// <summary>
        /// Captures a full frame for the preview dialog and shows it while it fills. After each
        /// tile the 752x480 crop is pushed to pictureBox1, so the image appears tile by tile.
        /// Request byte 4 comes from numericPreviewUpDown. A failed or foreign reply ends the
        /// current tile without calling Docheck. Unlike the other captures, an exception is
        /// rethrown to the caller after the message.
        /// </summary>
        private void LoadPreviewFullShrunkImage()
        {

            int k;
            uint BytesWritten = 0;
            byte[] OutputReportBuffer = new byte[65];
            byte[] InputReportBuffer = new byte[65];
            int index, point;
            int j;
            Color c;

            Bitmap bmp = new Bitmap(768, 1 * 512, PixelFormat.Format32bppArgb);
            Bitmap bmo = new Bitmap(768, 1 * 512, PixelFormat.Format32bppArgb);
            Rectangle srcR;
            Rectangle cutR = new Rectangle(0, 0, 752, 480);
            Bitmap btemp = new Bitmap(2, 2);
            srcR = new Rectangle(0, 0, 720, 480);
            bool res = false;

            Win32Api.OVERLAPPED HIDOverlapped = new Win32Api.OVERLAPPED();
            HIDOverlapped.Offset = 0;
            HIDOverlapped.OffsetHigh = 0;
            try
            {
                
                for (y = 0; y < 1 * 512; y += SWP_SHOWWINDOW)
                {
                    for (x = 0; x < 3 * 256; x += SWP_SHOWWINDOW)
                    {
                        OutputReportBuffer[0] = 0; //zeroth byte is report id
                        OutputReportBuffer[1] = 0x04;  //SET EXPOSER
                        OutputReportBuffer[2] = 0x01;//DARK
                        OutputReportBuffer[3] = 0x02;//0x22C Set Type to Dark 0 or White 1
                        OutputReportBuffer[4] = (byte)fullpreviewDialog.numericPreviewUpDown.Value;
                        OutputReportBuffer[5] = Convert.ToByte(x & 0xFF);//0~0x27F
                        OutputReportBuffer[6] = Convert.ToByte(x >> 8 & 0xFF);//0x0
                        OutputReportBuffer[7] = Convert.ToByte(y & 0xFF);//0~0x200
                        OutputReportBuffer[8] = Convert.ToByte(y >> 8 & 0xFF);//0x0
                        Win32Api.WriteFile(OpenHIDHandle, OutputReportBuffer, 65, out BytesWritten, IntPtr.Zero);
                        index = 0; point = 0;
                        k = 0;
                        int await4;
                        while (k < 0x45)
                        {
                       
                            res = Win32Api.ReadFile(OpenHIDHandle, InputReportBuffer, OpenCapabilities.InputReportByteLength, out await4, ref HIDOverlapped
                                );

                            // The read result is not checked before the test; a failed read takes
                            // the else branch and ends this tile.
                            if (InputReportBuffer[1] == 0x04 && res == true)
                            {
                                if (InputReportBuffer[4] != k)//Index不正確則message Q FLUSH
                                {
                                    Thread.Sleep(0);
                                    Win32Api.HidD_FlushQueue(OpenHIDHandle);
                                    break;
                                }
                                k += 1;//num of report is 69+1
                                if (k == 0x45)
                                {
                                    Thread.Sleep(0);
                                    for (j = 5; j <= 20; j++)
                                    {

                                        c = System.Drawing.Color.FromArgb(0xFF, Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]));
                                        bmp.SetPixel(index + x, point + y, c);
                                        // bmo is set to opaque white at every pixel written to
                                        // bmp, so it records which positions have received data.
                                        bmo.SetPixel(index + x, point + y, System.Drawing.Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF));
                                        index += 1;
                                        if (index == SWP_SHOWWINDOW)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    Thread.Sleep(0);
                                    for (j = 5; j <= SWP_SHOWWINDOW; j++)
                                    {
                                        c = System.Drawing.Color.FromArgb(0xFF, Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]), Convert.ToByte(InputReportBuffer[j]));
                                        bmp.SetPixel(index + x, point + y, c);
                                        bmo.SetPixel(index + x, point + y, System.Drawing.Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF));
                                        index += 1;
                                        if (index == SWP_SHOWWINDOW)
                                        {
                                            index = 0;
                                            point += 1;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        #region yes
                        // Each tile makes a fresh 752x480 clone of the canvas so far and shows it,
                        // which is what makes the preview grow during the scan.
                        btemp = bmp.Clone(cutR, PixelFormat.DontCare);
                        ShowImage(fullpreviewDialog.pictureBox1, btemp);
                        fullpreviewDialog.pictureBox1.Refresh();
                        #endregion
                    }
                }

                //修正最後的fullpreviewDialog.pictureBox1.Image=bmp會使截圖時出現灰框
                btemp = bmp.Clone(cutR, PixelFormat.DontCare);
                // The finished frame is cloned and shown once more after the last tile.
                ShowImage(fullpreviewDialog.pictureBox1, btemp);
                fullpreviewDialog.pictureBox1.Refresh();
            }
            catch (Exception e)
            {
                MessageBox.Show("Preview Image");
                // After the message, the exception is rethrown, so the caller sees the failure;
                // the other captures swallow theirs.
                throw;
            }
        }

        #endregion
        #endregion

        #region fullpreviewForm
        /// <summary>
        /// Opens a new non-modal FullPreviewForm on every click and subscribes this form's handlers
        /// to its controls and timer. The handlers all read the fullpreviewDialog field, so they
        /// act on the most recently created dialog. StopLoadPoint runs and b_IsPreviewOn is set
        /// before the dialog exists.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            StopLoadPoint();
            b_IsPreviewOn = true;
            fullpreviewDialog = new FullPreviewForm();
            fullpreviewDialog.btn_Save.Click += new System.EventHandler(Fullpreviewform_btn_Save_Click);
            fullpreviewDialog.btn_fullpreview.Click += new System.EventHandler(Fullpreviewform_btn_Fullpreview_Click);
            fullpreviewDialog.btn_OK.Click += new EventHandler(Fullpreviewform_btn_OK_Click);
            fullpreviewDialog.FormClosed += new FormClosedEventHandler(FullpreviewDialog_FormClosed);
            fullpreviewDialog.QuickScancheckBox.CheckedChanged += new EventHandler(QuickScancheckBox_CheckedChanged);
            fullpreviewDialog.btn_OpenShutter.Click += new System.EventHandler(Fullpreviewform_btn_OpenShutter_Click);
            fullpreviewDialog.btn_CloseShutter.Click += new System.EventHandler(Fullpreviewform_btn_CloseShutter_Click);
            fullpreviewDialog.Scantimer.Tick += new System.EventHandler(Scantimer_Tick);
            fullpreviewDialog.radioButton1.CheckedChanged += new EventHandler(radioButton1_CheckedChanged);
            fullpreviewDialog.radioButton2.CheckedChanged += new EventHandler(radioButton2_CheckedChanged);
            fullpreviewDialog.btn_Update.Click += new EventHandler(btn_Update_Click);
            fullpreviewDialog.numeric_DGain.ValueChanged += new EventHandler(numeric_DGain_ValueChanged);
            fullpreviewDialog.AreacheckBox.CheckedChanged += new EventHandler(AreacheckBox_CheckedChanged);
            fullpreviewDialog.radioButtonRgain.CheckedChanged += new EventHandler(radioButtonRgain_CheckedChanged);
            fullpreviewDialog.radioButtonGgain.CheckedChanged += new EventHandler(radioButtonGgain_CheckedChanged);
            fullpreviewDialog.btn_Default.Click += new System.EventHandler(btn_Default_Click);
            fullpreviewDialog.btn_MaskPreview.Click += new EventHandler(btn_MaskPreview_Click);
            // Making this form the owner keeps the dialog above it and minimizes and closes it
            // together with it.
            fullpreviewDialog.Owner = this;
            fullpreviewDialog.Show();
        }

       
        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            // Sets DarkType to true whenever this button's state changes, whether it became
            // checked or unchecked.
            DarkType = true;
        }
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            // Sets DarkType to false on any state change of this button, checked or unchecked.
            DarkType = false;
        }


        /// <summary>
        /// Unchecking quick scan also clears checkBox3 and selects R gain, while checking it
        /// selects G gain. Either selection raises that radio button's CheckedChanged, which
        /// repaints the picture box.
        /// </summary>
        private void QuickScancheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (fullpreviewDialog.QuickScancheckBox.Checked != true)
            {
                checkBox3.Checked = false;
                fullpreviewDialog.radioButtonRgain.Checked = true;
            }
            else
            {
                fullpreviewDialog.radioButtonGgain.Checked = true;
            }
        }
        private void btn_MaskPreview_Click(object sender, EventArgs e)
        {
            // The flag is set first so that ManualMask runs with ManualMaskState already true.
            ManualMaskState = true;
            ManualMask();
        }

        private void btn_Default_Click(object sender, EventArgs e)
        {
            // Resets the dialog's region gains to their defaults, copies them to the main form,
            // and then applies them as the Update button would, which also writes flash when R
            // gain is selected.
            fullpreviewDialog.initialDefaultRegionGain();
            fullpreviewDialog.UpdateRegionGainToMain();
            btn_Update_Click(null, null);
        }

        #region Area Gain
        private void radioButtonGgain_CheckedChanged(object sender, EventArgs e)
        {
            // Only repaints the picture box so that its drawing reflects the newly selected gain
            // mode.
            fullpreviewDialog.pictureBox1.Refresh();
        }

        private void radioButtonRgain_CheckedChanged(object sender, EventArgs e)
        {
            fullpreviewDialog.pictureBox1.Refresh();
        }

        private void AreacheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Repaints the picture box after the area option is toggled.
            fullpreviewDialog.pictureBox1.Refresh();
        }

        /// <summary>
        /// Applies the digital gain only in G gain mode. The label shows the value times 0.25 with
        /// two decimals, so a value of 6 reads "1.50 X".
        /// </summary>
        private void numeric_DGain_ValueChanged(object sender, EventArgs e)
        {
            if (fullpreviewDialog.radioButtonGgain.Checked)
            {
                UpdateDigitalGain(0);
                fullpreviewDialog.labelDGain.Text = string.Format("{0:0.00}", (float)fullpreviewDialog.numeric_DGain.Value * 0.25) + " X";
            }
        }
        /// <summary>
        /// In G gain mode only UpdateDigitalGain(0) runs. Otherwise UpdateDigitalGain(1) runs and
        /// the result is then written to flash through the flash button's handler.
        /// </summary>
        private void btn_Update_Click(object sender, EventArgs e)
        {
            if (fullpreviewDialog.radioButtonGgain.Checked) UpdateDigitalGain(0);
            else
            {
                UpdateDigitalGain(1);
                btn_writeFlash_Click(null, null);
            }
        }
        #endregion

        /// <summary>
        /// While quick scan is checked, each tick repeats the device lookup and runs a quick
        /// preview capture. When quick scan is unchecked, the timer stops itself, so checking the
        /// box again does not restart it.
        /// </summary>
        private void Scantimer_Tick(object sender, EventArgs e)
        {
            if (fullpreviewDialog.QuickScancheckBox.Checked)
            {
                ListForHidDevice(CompareDevice, DeviceType_List.Text
                        , Win32Api.GENERIC_READ | Win32Api.GENERIC_WRITE, (Win32Api.FILE_SHARE_READ | Win32Api.FILE_SHARE_WRITE), false, false, 1);
                LoadQuickPreviewFullShrunkImage();
                return;
            }
            fullpreviewDialog.Scantimer.Stop();
        }
        #region Fullpreviewform_btn
        /// <summary>
        /// Closes the shutter and applies the final mask first. In mask setting mode the
        /// application then restarts. Otherwise the preview state is cleared, the dialog is closed,
        /// and HID handling is started again.
        /// </summary>
        public void Fullpreviewform_btn_OK_Click(object sender, EventArgs e)
        {
            IRClose();
            FinalMask();
            if (SP3.Global.MaskSetingMode)
            {
                StopLoadImage();
                // The tray icon is hidden and its icon disposed before the process ends, so it
                // does not stay behind in the notification area.
                if (notifyIcon1.Icon != null)
                {
                    notifyIcon1.Visible = false;
                    notifyIcon1.Icon.Dispose();
                }
                StopLoadImage();
                // Closes the main form and starts a new instance. Kill then ends this process, so
                // the return after it is not reached.
                Program.Run.Close();
                Application.Restart();
                System.Diagnostics.Process p = System.Diagnostics.Process.GetCurrentProcess();
                p.Kill();
                return;
            }
            // The flags are cleared before the dialog closes, and StartHID runs only after the
            // dialog is gone.
            shutteropen = false;
            b_IsPreviewOn = false;
            fullpreviewDialog.Close();
            StartHID();
            StopLoadImage();
        }
        
        private void Fullpreviewform_btn_OpenShutter_Click(object sender, EventArgs e)
        {
            IRopen();
        }

        private void Fullpreviewform_btn_CloseShutter_Click(object sender, EventArgs e)
        {
            IRClose();
        }
        private void Fullpreviewform_btn_ModuleCalibration_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Saves the image currently in the preview box, suggesting a name built from the year,
        /// month, day, hour and minute of the current time. The parts are not zero-padded, so a
        /// month of 3 adds "3", not "03".
        /// </summary>
        private void Fullpreviewform_btn_Save_Click(object sender, EventArgs e)
        {
            DateTime time = DateTime.Now;
            string currentTime = time.Year.ToString() + time.Month.ToString() + time.Day.ToString() + time.Hour.ToString() + time.Minute.ToString();
            saveFileDialog1.FileName = currentTime;
            saveFileDialog1.Filter = "PNG|*.png|BMP|*.bmp|Gif |*.gif|JPG|*.jpg";
            if (fullpreviewDialog.pictureBox1.Image != null && saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                Image img;
                img = fullpreviewDialog.pictureBox1.Image;
                ImageFormat[] formats = { ImageFormat.Png, ImageFormat.Bmp, ImageFormat.Gif, ImageFormat.Jpeg };
                // FilterIndex is 1-based and is clamped to 1..4 before indexing, so index 4 saves
                // as JPEG and an out-of-range 0 falls back to PNG. The file extension is not
                // checked against the chosen format.
                int formatIndex = Math.Min(Math.Max(saveFileDialog1.FilterIndex, 1), formats.Length) - 1;
                img.Save(saveFileDialog1.FileName, formats[formatIndex]);
            }
        }
        #endregion

        private void button2_Click(object sender, EventArgs e)
        {
            // Forwards to PreviewWindow_Click with no sender or event data.
            PreviewWindow_Click(null, null);
        }

        private void mouseModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Mouse mode clears TouchDeviceFlag, and the two menu checks are kept mutually
            // exclusive.
            TouchDeviceFlag = false;
            mouseModeToolStripMenuItem.Checked = true;
            touchDeviceToolStripMenuItem.Checked = false;
        }

        private void touchDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Touch mode sets TouchDeviceFlag and moves the menu check to the touch item.
            TouchDeviceFlag = true;
            mouseModeToolStripMenuItem.Checked = false;
            touchDeviceToolStripMenuItem.Checked = true;
        }

        private void Menu_Tooling_Click(object sender, EventArgs e)
        {
            // MaskSetingMode is set before the dialog opens, so its OK button later takes the
            // restart path. checkBox1 is cleared after the dialog is shown.
            Global.MaskSetingMode = true;
            button1_Click(sender, e);
            checkBox1.Checked = false;
        }

        private void Menu_Module_Click(object sender, EventArgs e)
        {

        }

        #region 延植原始程式功能

        /// <summary>
        /// Copies the four source corners into PreviewForm at one eighth scale. The cast to int
        /// happens before the integer division, so 1003.7 becomes 1003 and then 125. pts1 is scaled
        /// the same way into the R fields.
        /// </summary>
        public void UpdateToPreviewForm()
        {
            PreviewForm.srcp0 = new Point((int)srcX[0] / 8, (int)srcY[0] / 8);
            PreviewForm.srcp1 = new Point((int)srcX[1] / 8, (int)srcY[1] / 8);
            PreviewForm.srcp2 = new Point((int)srcX[2] / 8, (int)srcY[2] / 8);
            PreviewForm.srcp3 = new Point((int)srcX[3] / 8, (int)srcY[3] / 8);

            PreviewForm.Rsrcp0 = new Point(pts1[0].X / 8, pts1[0].Y / 8);
            PreviewForm.Rsrcp1 = new Point(pts1[1].X / 8, pts1[1].Y / 8);
            PreviewForm.Rsrcp2 = new Point(pts1[2].X / 8, pts1[2].Y / 8);
            PreviewForm.Rsrcp3 = new Point(pts1[3].X / 8, pts1[3].Y / 8);
        }

        private void RangecheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Mirrors the checkbox state into PreviewForm.Showflag.
            PreviewForm.Showflag = RangecheckBox.Checked ? true : false;
        }

        private void deviceCalibrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Sets ModuleCalibration before starting calibration, so Calibration_Click runs in
            // module mode. button3 does exactly the same.
            ModuleCalibration = true;
            Calibration_Click(sender, e);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            // Same action as the device calibration menu item: set ModuleCalibration, then run
            // Calibration_Click.
            ModuleCalibration = true;
            Calibration_Click(sender, e);
        }
        #endregion

        #endregion

    }
}
