/*
 * Writes a device configuration into flash over HID, restarts the application, brings up the HID
 * connection, and classifies the shape of a four-point calibration quad. btn_writeFlash_Click
 * erases flash and copies the current four corner points into the slot for the detected aspect
 * ratio. It then sends eight 65-byte output reports, each addressed 0x20 further into the config
 * area, with one read after every write. StartHID enumerates the device, runs one-time setup
 * guarded by readFlag, records the device IDs, enables the menus and starts the read thread once,
 * using detectFlag as the gate. doPointsModify derives a width/height ratio and a trapezoid area
 * from centerPoint and sets WHRation and AutoK2 from them; all of these methods share the form's
 * fields.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Management;
using System.Threading;

namespace SPdriver
{
    public partial class SP3 : Form
    {
        #region config file
        //8051flash中寫入config_struct。
        private void btn_writeFlash_Click(object sender, EventArgs e)
        {
            // One 65-byte buffer is reused for all eight reports. In each report, byte 0 is the
            // report id, bytes 1 and 2 are the command, bytes 3 and 4 are a little-endian offset
            // into the config area, byte 5 is the length field, and data starts at byte 6. Only
            // the bytes a block sets are rewritten before it is sent, so the order of the blocks
            // below matters when one is edited.
            byte[] SetFeatureData = new byte[65];
            byte[] GetFeatureData = new byte[65];
            int nBytesRead = 0;
            uint nBytesWrite = 0;
            // The same overlapped structure, with both offsets at zero, is passed by reference to
            // each of the eight reads.
            Win32Api.OVERLAPPED HidOverlapped = new Win32Api.OVERLAPPED();

            HidOverlapped.Offset = 0;
            HidOverlapped.OffsetHigh = 0;

            // The returned string picks the per-ratio slot for the current points: "4:3", "16:9",
            // "16:10" and "5:4" each have their own arrays, and any other string falls through to
            // the srcX_else/srcY_else slot.
            string tmpstr = CheckAspectRatio();
            // When no device is listed, nothing is erased, stored or sent.
            if (VID_List.Items.Count > 0)
            {
                // Flash is erased before any report goes out, and the method waits 100 ms after
                // the erase before the first write.
                FlashErase(1);
                System.Threading.Thread.Sleep(100);

                // Copies all four corners into the 4:3 slot and raises flag43. This method never
                // clears any of the five flags, so a slot filled on an earlier click keeps its
                // flag and its points and is sent again with each later write.
                if (tmpstr == "4:3")
                {
                    srcX_43[0] = srcX[0];
                    srcY_43[0] = srcY[0];
                    srcX_43[1] = srcX[1];
                    srcY_43[1] = srcY[1];
                    srcX_43[2] = srcX[2];
                    srcY_43[2] = srcY[2];
                    srcX_43[3] = srcX[3];
                    srcY_43[3] = srcY[3];
                    flag43 = 1;
                }
                else if (tmpstr == "16:9")
                {
                    srcX_1609[0] = srcX[0];
                    srcY_1609[0] = srcY[0];
                    srcX_1609[1] = srcX[1];
                    srcY_1609[1] = srcY[1];
                    srcX_1609[2] = srcX[2];
                    srcY_1609[2] = srcY[2];
                    srcX_1609[3] = srcX[3];
                    srcY_1609[3] = srcY[3];
                    flag1609 = 1;
                }
                else if (tmpstr == "16:10")
                {
                    srcX_1610[0] = srcX[0];
                    srcY_1610[0] = srcY[0];
                    srcX_1610[1] = srcX[1];
                    srcY_1610[1] = srcY[1];
                    srcX_1610[2] = srcX[2];
                    srcY_1610[2] = srcY[2];
                    srcX_1610[3] = srcX[3];
                    srcY_1610[3] = srcY[3];
                    flag1610 = 1;
                }
                else if (tmpstr == "5:4")
                {
                    srcX_54[0] = srcX[0];
                    srcY_54[0] = srcY[0];
                    srcX_54[1] = srcX[1];
                    srcY_54[1] = srcY[1];
                    srcX_54[2] = srcX[2];
                    srcY_54[2] = srcY[2];
                    srcX_54[3] = srcX[3];
                    srcY_54[3] = srcY[3];
                    flag54 = 1;
                }
                else
                {
                    // The fallback slot is the only branch that records the screen size. For the
                    // four named ratios, ScreenWidthInflash and ScreenHeightInflash keep whatever
                    // values they held before.
                    srcX_else[0] = srcX[0];
                    srcY_else[0] = srcY[0];
                    srcX_else[1] = srcX[1];
                    srcY_else[1] = srcY[1];
                    srcX_else[2] = srcX[2];
                    srcY_else[2] = srcY[2];
                    srcX_else[3] = srcX[3];
                    srcY_else[3] = srcY[3];
                    flagothers = 1;

                    // These are the primary screen's pixel bounds, for example 1920 by 1080.
                    ScreenWidthInflash = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
                    ScreenHeightInflash = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
                }

                #region try_send_settings
                // Shows each corner on the form as text such as "(120,85)", taken from the current
                // points, not from the slot they were just copied into.
                Pt1_list.Text = "(" + srcX[0].ToString() + "," + srcY[0].ToString() + ")";
                Pt2_list.Text = "(" + srcX[1].ToString() + "," + srcY[1].ToString() + ")";
                Pt3_list.Text = "(" + srcX[2].ToString() + "," + srcY[2].ToString() + ")";
                Pt4_list.Text = "(" + srcX[3].ToString() + "," + srcY[3].ToString() + ")";

                // Enumerates the device again and asks for generic read and write access, whereas
                // StartHID passes 0 for the access flags.
                ListForHidDevice(CompareDevice, DeviceType_List.Text, Win32Api.GENERIC_READ | Win32Api.GENERIC_WRITE, Win32Api.FILE_SHARE_READ | Win32Api.FILE_SHARE_WRITE, false, false, 1);

                // The first block goes to offset 0x0000. It holds the threshold in bytes 6 and 7
                // and the exposure in bytes 8 and 9, followed by four corner points, a front/rear
                // byte and one gain byte.
                SetFeatureData[0] = 0x00; //report id
                SetFeatureData[1] = 0x02; //command id
                SetFeatureData[2] = 0x01; //command type
                SetFeatureData[3] = 0x00; //command offset
                SetFeatureData[4] = 0x00; //command offset 
                SetFeatureData[5] = 0x0A; //command length
                // Each 16-bit value is split low byte first. For example, a threshold of 300
                // (0x012C) gives 0x2C in byte 6 and 0x01 in byte 7. Bits above 16 are dropped, and
                // -1 becomes 0xFF, 0xFF. Decimal.ToInt32 truncates the control's decimal value
                // toward zero.
                SetFeatureData[6] = (byte)(Decimal.ToInt32(numeric_threshold.Value) & 0x00ff); //command data Threshold
                SetFeatureData[7] = (byte)((Decimal.ToInt32(numeric_threshold.Value) & 0xff00) >> 8); //command data
                SetFeatureData[8] = (byte)(Decimal.ToInt32(numeric_exposure.Value) & 0x00ff); //command data Exposure (Band)
                SetFeatureData[9] = (byte)((Decimal.ToInt32(numeric_exposure.Value) & 0xff00) >> 8); //command data
                // Corner i takes four bytes starting at 10 + 4*i, in the order X low, X high, Y
                // low, Y high, so corner 2 fills bytes 18 to 21. The values come from the
                // srcX_else/srcY_else slot.
                SetFeatureData[10] = (byte)(Decimal.ToInt32((int)srcX_else[0]) & 0x00ff); //command data
                SetFeatureData[11] = (byte)((Decimal.ToInt32((int)srcX_else[0]) & 0xff00) >> 8); //command data 
                SetFeatureData[12] = (byte)(Decimal.ToInt32((int)srcY_else[0]) & 0x00ff); //command data 
                SetFeatureData[13] = (byte)((Decimal.ToInt32((int)srcY_else[0]) & 0xff00) >> 8); //command data  
                SetFeatureData[14] = (byte)(Decimal.ToInt32((int)srcX_else[1]) & 0x00ff); //command data 
                SetFeatureData[15] = (byte)((Decimal.ToInt32((int)srcX_else[1]) & 0xff00) >> 8); //command data 
                SetFeatureData[16] = (byte)(Decimal.ToInt32((int)srcY_else[1]) & 0x00ff); //command data 
                SetFeatureData[17] = (byte)((Decimal.ToInt32((int)srcY_else[1]) & 0xff00) >> 8); //command data  
                SetFeatureData[18] = (byte)(Decimal.ToInt32((int)srcX_else[2]) & 0x00ff); //command data 
                SetFeatureData[19] = (byte)((Decimal.ToInt32((int)srcX_else[2]) & 0xff00) >> 8); //command data 
                SetFeatureData[20] = (byte)(Decimal.ToInt32((int)srcY_else[2]) & 0x00ff); //command data 
                SetFeatureData[21] = (byte)((Decimal.ToInt32((int)srcY_else[2]) & 0xff00) >> 8); //command data  
                SetFeatureData[22] = (byte)(Decimal.ToInt32((int)srcX_else[3]) & 0x00ff); //command data 
                SetFeatureData[23] = (byte)((Decimal.ToInt32((int)srcX_else[3]) & 0xff00) >> 8); //command data 
                SetFeatureData[24] = (byte)(Decimal.ToInt32((int)srcY_else[3]) & 0x00ff); //command data 
                SetFeatureData[25] = (byte)((Decimal.ToInt32((int)srcY_else[3]) & 0xff00) >> 8); //command data  
                // Byte 26 is 1 when the front radio button is checked and 0 otherwise.
                if (radioFront.Checked == true)
                    SetFeatureData[26] = 0x01;
                else
                    SetFeatureData[26] = 0x00;
                // Only the low byte of the analog gain is sent, so 260 would arrive as 4.
                SetFeatureData[27] = (byte)(Decimal.ToInt32(numeric_AGain.Value) & 0x00ff); //command data
                
                // Each write is followed by a read of one 65-byte report into GetFeatureData
                // before the next block is packed, so the blocks leave in a fixed order.
                Win32Api.WriteFile(OpenHIDHandle, SetFeatureData, 65, out nBytesWrite, IntPtr.Zero);
                Win32Api.ReadFile(OpenHIDHandle, GetFeatureData, 65, out nBytesRead, ref HidOverlapped);
                
                // The second block goes to offset 0x20. Byte 6 holds the low byte of
                // Reloadcounter, bytes 7 to 9 hold the three version bytes, bytes 10 to 25 hold
                // the four mask corners in the same layout as the first block, bytes 26 to 29 hold
                // the stored screen size, and byte 30 holds flagothers.
                SetFeatureData[0] = 0x00; //report id
                SetFeatureData[1] = 0x02; //command id
                SetFeatureData[2] = 0x01; //command type
                SetFeatureData[3] = 0x20; //command offset
                SetFeatureData[4] = 0x00; //command offset 
                SetFeatureData[5] = 0x0B; //command length
                SetFeatureData[6] = (byte)(Decimal.ToInt32(Reloadcounter) & 0x00ff); //command data
                SetFeatureData[7] = Version[0];  //command data
                SetFeatureData[8] = Version[1]; //command data
                SetFeatureData[9] = Version[2]; //command data
                SetFeatureData[10] = (byte)(Decimal.ToInt32(MaskP1.X) & 0x00ff); //command data
                SetFeatureData[11] = (byte)((Decimal.ToInt32(MaskP1.X) & 0xff00) >> 8); //command data  
                SetFeatureData[12] = (byte)(Decimal.ToInt32(MaskP1.Y) & 0x00ff); //command data 
                SetFeatureData[13] = (byte)((Decimal.ToInt32(MaskP1.Y) & 0xff00) >> 8); //command data  
                SetFeatureData[14] = (byte)(Decimal.ToInt32(MaskP2.X) & 0x00ff); //command data 
                SetFeatureData[15] = (byte)((Decimal.ToInt32(MaskP2.X) & 0xff00) >> 8); //command data  
                SetFeatureData[16] = (byte)(Decimal.ToInt32(MaskP2.Y) & 0x00ff); //command data 
                SetFeatureData[17] = (byte)((Decimal.ToInt32(MaskP2.Y) & 0xff00) >> 8); //command data   
                SetFeatureData[18] = (byte)(Decimal.ToInt32(MaskP3.X) & 0x00ff); //command data 
                SetFeatureData[19] = (byte)((Decimal.ToInt32(MaskP3.X) & 0xff00) >> 8); //command data  
                SetFeatureData[20] = (byte)(Decimal.ToInt32(MaskP3.Y) & 0x00ff); //command data 
                SetFeatureData[21] = (byte)((Decimal.ToInt32(MaskP3.Y) & 0xff00) >> 8); //command data  
                SetFeatureData[22] = (byte)(Decimal.ToInt32(MaskP4.X) & 0x00ff); //command data 
                SetFeatureData[23] = (byte)((Decimal.ToInt32(MaskP4.X) & 0xff00) >> 8); //command data  
                SetFeatureData[24] = (byte)(Decimal.ToInt32(MaskP4.Y) & 0x00ff); //command data 
                SetFeatureData[25] = (byte)((Decimal.ToInt32(MaskP4.Y) & 0xff00) >> 8); //command data  
                // For example, 1920 by 1080 is sent as 0x80, 0x07 for the width and 0x38, 0x04 for
                // the height.
                SetFeatureData[26] = (byte)(Decimal.ToInt32(ScreenWidthInflash) & 0x00ff); //command data 
                SetFeatureData[27] = (byte)((Decimal.ToInt32(ScreenWidthInflash) & 0xff00) >> 8); //command data  
                SetFeatureData[28] = (byte)(Decimal.ToInt32(ScreenHeightInflash) & 0x00ff); //command data 
                SetFeatureData[29] = (byte)((Decimal.ToInt32(ScreenHeightInflash) & 0xff00) >> 8); //command data  
                SetFeatureData[30] = (byte)((flagothers) & 0x00ff); //command data

                Win32Api.WriteFile(OpenHIDHandle, SetFeatureData, 65, out nBytesWrite, IntPtr.Zero);
                Win32Api.ReadFile(OpenHIDHandle, GetFeatureData, 65, out nBytesRead, ref HidOverlapped);

                // The third block goes to offset 0x40 and holds the 5x5 RegionGain table row by
                // row. Entry [r, c] lands at byte 6 + 5*r + c, so [2, 3] goes to byte 19 and [4,
                // 4] to byte 30. Only the low byte of each entry is kept, so a gain of 300 would
                // arrive as 44.
                SetFeatureData[0] = 0x00; //report id
                SetFeatureData[1] = 0x02; //command id
                SetFeatureData[2] = 0x01; //command type
                SetFeatureData[3] = 0x40; //command OFFSET1400 
                SetFeatureData[4] = 0x00; //command offset 
                SetFeatureData[5] = 0x0C; //command length 
                SetFeatureData[6] = (byte)(Decimal.ToInt32(RegionGain[0, 0]) & 0x00ff);
                SetFeatureData[7] = (byte)(Decimal.ToInt32(RegionGain[0, 1]) & 0x00ff);
                SetFeatureData[8] = (byte)(Decimal.ToInt32(RegionGain[0, 2]) & 0x00ff);
                SetFeatureData[9] = (byte)(Decimal.ToInt32(RegionGain[0, 3]) & 0x00ff);
                SetFeatureData[10] = (byte)(Decimal.ToInt32(RegionGain[0, 4]) & 0x00ff);
                SetFeatureData[11] = (byte)(Decimal.ToInt32(RegionGain[1, 0]) & 0x00ff);
                SetFeatureData[12] = (byte)(Decimal.ToInt32(RegionGain[1, 1]) & 0x00ff);
                SetFeatureData[13] = (byte)(Decimal.ToInt32(RegionGain[1, 2]) & 0x00ff);
                SetFeatureData[14] = (byte)(Decimal.ToInt32(RegionGain[1, 3]) & 0x00ff);
                SetFeatureData[15] = (byte)(Decimal.ToInt32(RegionGain[1, 4]) & 0x00ff);
                SetFeatureData[16] = (byte)(Decimal.ToInt32(RegionGain[2, 0]) & 0x00ff);
                SetFeatureData[17] = (byte)(Decimal.ToInt32(RegionGain[2, 1]) & 0x00ff);
                SetFeatureData[18] = (byte)(Decimal.ToInt32(RegionGain[2, 2]) & 0x00ff);
                SetFeatureData[19] = (byte)(Decimal.ToInt32(RegionGain[2, 3]) & 0x00ff);
                SetFeatureData[20] = (byte)(Decimal.ToInt32(RegionGain[2, 4]) & 0x00ff);
                SetFeatureData[21] = (byte)(Decimal.ToInt32(RegionGain[3, 0]) & 0x00ff);
                SetFeatureData[22] = (byte)(Decimal.ToInt32(RegionGain[3, 1]) & 0x00ff);
                SetFeatureData[23] = (byte)(Decimal.ToInt32(RegionGain[3, 2]) & 0x00ff);
                SetFeatureData[24] = (byte)(Decimal.ToInt32(RegionGain[3, 3]) & 0x00ff);
                SetFeatureData[25] = (byte)(Decimal.ToInt32(RegionGain[3, 4]) & 0x00ff);
                SetFeatureData[26] = (byte)(Decimal.ToInt32(RegionGain[4, 0]) & 0x00ff);
                SetFeatureData[27] = (byte)(Decimal.ToInt32(RegionGain[4, 1]) & 0x00ff);
                SetFeatureData[28] = (byte)(Decimal.ToInt32(RegionGain[4, 2]) & 0x00ff);
                SetFeatureData[29] = (byte)(Decimal.ToInt32(RegionGain[4, 3]) & 0x00ff);
                SetFeatureData[30] = (byte)(Decimal.ToInt32(RegionGain[4, 4]) & 0x00ff);
                
                Win32Api.WriteFile(OpenHIDHandle, SetFeatureData, 65, out nBytesWrite, IntPtr.Zero);
                Win32Api.ReadFile(OpenHIDHandle, GetFeatureData, 65, out nBytesRead, ref HidOverlapped);

                // The fourth block goes to offset 0x60. RegionGridX[i] fills bytes 6 + 2*i and 7 +
                // 2*i, and RegionGridY[i] fills bytes 18 + 2*i and 19 + 2*i, for i from 0 to 5.
                // For example, RegionGridY[2] fills bytes 22 and 23.
                SetFeatureData[0] = 0x00; //report id
                SetFeatureData[1] = 0x02; //command id
                SetFeatureData[2] = 0x01; //command type
                SetFeatureData[3] = 0x60; //command OFFSET1600 
                SetFeatureData[4] = 0x00; //command OFFSET1600 
                SetFeatureData[5] = 0x0D; //command length 
                SetFeatureData[6] = (byte)(Decimal.ToInt32(RegionGridX[0]) & 0x00ff);
                SetFeatureData[7] = (byte)((Decimal.ToInt32(RegionGridX[0]) & 0xff00) >> 8);
                SetFeatureData[8] = (byte)(Decimal.ToInt32(RegionGridX[1]) & 0x00ff);
                SetFeatureData[9] = (byte)((Decimal.ToInt32(RegionGridX[1]) & 0xff00) >> 8);
                SetFeatureData[10] = (byte)(Decimal.ToInt32(RegionGridX[2]) & 0x00ff);
                SetFeatureData[11] = (byte)((Decimal.ToInt32(RegionGridX[2]) & 0xff00) >> 8);
                SetFeatureData[12] = (byte)(Decimal.ToInt32(RegionGridX[3]) & 0x00ff);
                SetFeatureData[13] = (byte)((Decimal.ToInt32(RegionGridX[3]) & 0xff00) >> 8);
                SetFeatureData[14] = (byte)(Decimal.ToInt32(RegionGridX[4]) & 0x00ff);
                SetFeatureData[15] = (byte)((Decimal.ToInt32(RegionGridX[4]) & 0xff00) >> 8);
                SetFeatureData[16] = (byte)(Decimal.ToInt32(RegionGridX[5]) & 0x00ff);
                SetFeatureData[17] = (byte)((Decimal.ToInt32(RegionGridX[5]) & 0xff00) >> 8);
                SetFeatureData[18] = (byte)(Decimal.ToInt32(RegionGridY[0]) & 0x00ff);
                SetFeatureData[19] = (byte)((Decimal.ToInt32(RegionGridY[0]) & 0xff00) >> 8);
                SetFeatureData[20] = (byte)(Decimal.ToInt32(RegionGridY[1]) & 0x00ff);
                SetFeatureData[21] = (byte)((Decimal.ToInt32(RegionGridY[1]) & 0xff00) >> 8);
                SetFeatureData[22] = (byte)(Decimal.ToInt32(RegionGridY[2]) & 0x00ff);
                SetFeatureData[23] = (byte)((Decimal.ToInt32(RegionGridY[2]) & 0xff00) >> 8);
                SetFeatureData[24] = (byte)(Decimal.ToInt32(RegionGridY[3]) & 0x00ff);
                SetFeatureData[25] = (byte)((Decimal.ToInt32(RegionGridY[3]) & 0xff00) >> 8);
                SetFeatureData[26] = (byte)(Decimal.ToInt32(RegionGridY[4]) & 0x00ff);
                SetFeatureData[27] = (byte)((Decimal.ToInt32(RegionGridY[4]) & 0xff00) >> 8);
                SetFeatureData[28] = (byte)(Decimal.ToInt32(RegionGridY[5]) & 0x00ff);
                SetFeatureData[29] = (byte)((Decimal.ToInt32(RegionGridY[5]) & 0xff00) >> 8);

                Win32Api.WriteFile(OpenHIDHandle, SetFeatureData, 65, out nBytesWrite, IntPtr.Zero);
                Win32Api.ReadFile(OpenHIDHandle, GetFeatureData, 65, out nBytesRead, ref HidOverlapped);

                // The fifth block goes to offset 0x80 and holds the 4:3 slot. Byte 6 is its flag
                // and bytes 10 to 25 are its four corners, in the same layout as the first block.
                // All four ratio blocks are sent on every write, whichever ratio was detected this
                // time, and only the flag byte marks whether a slot was filled.
                SetFeatureData[0] = 0x00; //report id
                SetFeatureData[1] = 0x02; //command id
                SetFeatureData[2] = 0x01; //command type
                SetFeatureData[3] = 0x80; //command offset 4:3
                SetFeatureData[4] = 0x00; //command offset 
                SetFeatureData[5] = 0x0e; //command length 
                SetFeatureData[6] = (byte)(flag43 & 0x00ff); //flag
                SetFeatureData[10] = (byte)(Decimal.ToInt32((int)srcX_43[0]) & 0x00ff); //position and aspect ratio
                SetFeatureData[11] = (byte)((Decimal.ToInt32((int)srcX_43[0]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[12] = (byte)(Decimal.ToInt32((int)srcY_43[0]) & 0x00ff); //position and aspect ratio
                SetFeatureData[13] = (byte)((Decimal.ToInt32((int)srcY_43[0]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[14] = (byte)(Decimal.ToInt32((int)srcX_43[1]) & 0x00ff); //position and aspect ratio
                SetFeatureData[15] = (byte)((Decimal.ToInt32((int)srcX_43[1]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[16] = (byte)(Decimal.ToInt32((int)srcY_43[1]) & 0x00ff); //position and aspect ratio
                SetFeatureData[17] = (byte)((Decimal.ToInt32((int)srcY_43[1]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[18] = (byte)(Decimal.ToInt32((int)srcX_43[2]) & 0x00ff); //position and aspect ratio
                SetFeatureData[19] = (byte)((Decimal.ToInt32((int)srcX_43[2]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[20] = (byte)(Decimal.ToInt32((int)srcY_43[2]) & 0x00ff); //position and aspect ratio
                SetFeatureData[21] = (byte)((Decimal.ToInt32((int)srcY_43[2]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[22] = (byte)(Decimal.ToInt32((int)srcX_43[3]) & 0x00ff); //position and aspect ratio
                SetFeatureData[23] = (byte)((Decimal.ToInt32((int)srcX_43[3]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[24] = (byte)(Decimal.ToInt32((int)srcY_43[3]) & 0x00ff); //position and aspect ratio
                SetFeatureData[25] = (byte)((Decimal.ToInt32((int)srcY_43[3]) & 0xff00) >> 8); //position and aspect ratio

                Win32Api.WriteFile(OpenHIDHandle, SetFeatureData, 65, out nBytesWrite, IntPtr.Zero);
                Win32Api.ReadFile(OpenHIDHandle, GetFeatureData, 65, out nBytesRead, ref HidOverlapped);

                // The 16:10 slot goes to 0xA0, so in flash the ratio blocks run 4:3, 16:10, 16:9,
                // 5:4, which is not the order of the branches above.
                SetFeatureData[0] = 0x00; //report id
                SetFeatureData[1] = 0x02; //command id
                SetFeatureData[2] = 0x01; //command type
                SetFeatureData[3] = 0xa0; //command offset1610:a0,1609:c0,5:4:e0
                SetFeatureData[4] = 0x00; //command offset 
                SetFeatureData[5] = 0x0f; //command length 
                SetFeatureData[6] = (byte)(flag1610 & 0x00ff); //flag
                SetFeatureData[10] = (byte)(Decimal.ToInt32((int)srcX_1610[0]) & 0x00ff); //position and aspect ratio
                SetFeatureData[11] = (byte)((Decimal.ToInt32((int)srcX_1610[0]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[12] = (byte)(Decimal.ToInt32((int)srcY_1610[0]) & 0x00ff); //position and aspect ratio
                SetFeatureData[13] = (byte)((Decimal.ToInt32((int)srcY_1610[0]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[14] = (byte)(Decimal.ToInt32((int)srcX_1610[1]) & 0x00ff); //position and aspect ratio
                SetFeatureData[15] = (byte)((Decimal.ToInt32((int)srcX_1610[1]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[16] = (byte)(Decimal.ToInt32((int)srcY_1610[1]) & 0x00ff); //position and aspect ratio
                SetFeatureData[17] = (byte)((Decimal.ToInt32((int)srcY_1610[1]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[18] = (byte)(Decimal.ToInt32((int)srcX_1610[2]) & 0x00ff); //position and aspect ratio
                SetFeatureData[19] = (byte)((Decimal.ToInt32((int)srcX_1610[2]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[20] = (byte)(Decimal.ToInt32((int)srcY_1610[2]) & 0x00ff); //position and aspect ratio
                SetFeatureData[21] = (byte)((Decimal.ToInt32((int)srcY_1610[2]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[22] = (byte)(Decimal.ToInt32((int)srcX_1610[3]) & 0x00ff); //position and aspect ratio
                SetFeatureData[23] = (byte)((Decimal.ToInt32((int)srcX_1610[3]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[24] = (byte)(Decimal.ToInt32((int)srcY_1610[3]) & 0x00ff); //position and aspect ratio
                SetFeatureData[25] = (byte)((Decimal.ToInt32((int)srcY_1610[3]) & 0xff00) >> 8); //position and aspect ratio

                Win32Api.WriteFile(OpenHIDHandle, SetFeatureData, 65, out nBytesWrite, IntPtr.Zero);
                Win32Api.ReadFile(OpenHIDHandle, GetFeatureData, 65, out nBytesRead, ref HidOverlapped);

                // The 16:9 slot goes to offset 0xC0, using the same flag and corner layout.
                SetFeatureData[0] = 0x00; //report id
                SetFeatureData[1] = 0x02; //command id
                SetFeatureData[2] = 0x01; //command type
                SetFeatureData[3] = 0xc0; //command offset1610:a0,1609:c0,5:4:e0
                SetFeatureData[4] = 0x00; //command offset 
                SetFeatureData[5] = 0x10; //command length 
                SetFeatureData[6] = (byte)(flag1609 & 0x00ff); //flag
                SetFeatureData[10] = (byte)(Decimal.ToInt32((int)srcX_1609[0]) & 0x00ff); //position and aspect ratio
                SetFeatureData[11] = (byte)((Decimal.ToInt32((int)srcX_1609[0]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[12] = (byte)(Decimal.ToInt32((int)srcY_1609[0]) & 0x00ff); //position and aspect ratio
                SetFeatureData[13] = (byte)((Decimal.ToInt32((int)srcY_1609[0]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[14] = (byte)(Decimal.ToInt32((int)srcX_1609[1]) & 0x00ff); //position and aspect ratio
                SetFeatureData[15] = (byte)((Decimal.ToInt32((int)srcX_1609[1]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[16] = (byte)(Decimal.ToInt32((int)srcY_1609[1]) & 0x00ff); //position and aspect ratio
                SetFeatureData[17] = (byte)((Decimal.ToInt32((int)srcY_1609[1]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[18] = (byte)(Decimal.ToInt32((int)srcX_1609[2]) & 0x00ff); //position and aspect ratio
                SetFeatureData[19] = (byte)((Decimal.ToInt32((int)srcX_1609[2]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[20] = (byte)(Decimal.ToInt32((int)srcY_1609[2]) & 0x00ff); //position and aspect ratio
                SetFeatureData[21] = (byte)((Decimal.ToInt32((int)srcY_1609[2]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[22] = (byte)(Decimal.ToInt32((int)srcX_1609[3]) & 0x00ff); //position and aspect ratio
                SetFeatureData[23] = (byte)((Decimal.ToInt32((int)srcX_1609[3]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[24] = (byte)(Decimal.ToInt32((int)srcY_1609[3]) & 0x00ff); //position and aspect ratio
                SetFeatureData[25] = (byte)((Decimal.ToInt32((int)srcY_1609[3]) & 0xff00) >> 8); //position and aspect ratio

                Win32Api.WriteFile(OpenHIDHandle, SetFeatureData, 65, out nBytesWrite, IntPtr.Zero);
                Win32Api.ReadFile(OpenHIDHandle, GetFeatureData, 65, out nBytesRead, ref HidOverlapped);

                // The 5:4 slot goes to offset 0xE0, the last 32-byte step after 0x00, 0x20, 0x40,
                // 0x60, 0x80, 0xA0 and 0xC0.
                SetFeatureData[0] = 0x00; //report id
                SetFeatureData[1] = 0x02; //command id
                SetFeatureData[2] = 0x01; //command type
                SetFeatureData[3] = 0xe0; //command offset1610:a0,1609:c0,5:4:e0
                SetFeatureData[4] = 0x00; //command offset 
                SetFeatureData[5] = 0x11; //command length 
                SetFeatureData[6] = (byte)(flag54 & 0x00ff); //flag
                SetFeatureData[10] = (byte)(Decimal.ToInt32((int)srcX_54[0]) & 0x00ff); //position and aspect ratio
                SetFeatureData[11] = (byte)((Decimal.ToInt32((int)srcX_54[0]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[12] = (byte)(Decimal.ToInt32((int)srcY_54[0]) & 0x00ff); //position and aspect ratio
                SetFeatureData[13] = (byte)((Decimal.ToInt32((int)srcY_54[0]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[14] = (byte)(Decimal.ToInt32((int)srcX_54[1]) & 0x00ff); //position and aspect ratio
                SetFeatureData[15] = (byte)((Decimal.ToInt32((int)srcX_54[1]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[16] = (byte)(Decimal.ToInt32((int)srcY_54[1]) & 0x00ff); //position and aspect ratio
                SetFeatureData[17] = (byte)((Decimal.ToInt32((int)srcY_54[1]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[18] = (byte)(Decimal.ToInt32((int)srcX_54[2]) & 0x00ff); //position and aspect ratio
                SetFeatureData[19] = (byte)((Decimal.ToInt32((int)srcX_54[2]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[20] = (byte)(Decimal.ToInt32((int)srcY_54[2]) & 0x00ff); //position and aspect ratio
                SetFeatureData[21] = (byte)((Decimal.ToInt32((int)srcY_54[2]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[22] = (byte)(Decimal.ToInt32((int)srcX_54[3]) & 0x00ff); //position and aspect ratio
                SetFeatureData[23] = (byte)((Decimal.ToInt32((int)srcX_54[3]) & 0xff00) >> 8); //position and aspect ratio
                SetFeatureData[24] = (byte)(Decimal.ToInt32((int)srcY_54[3]) & 0x00ff); //position and aspect ratio
                SetFeatureData[25] = (byte)((Decimal.ToInt32((int)srcY_54[3]) & 0xff00) >> 8); //position and aspect ratio

                Win32Api.WriteFile(OpenHIDHandle, SetFeatureData, 65, out nBytesWrite, IntPtr.Zero);
                Win32Api.ReadFile(OpenHIDHandle, GetFeatureData, 65, out nBytesRead, ref HidOverlapped);
                #endregion
                // Runs only after all eight blocks have been written and read back.
                BackToPointMode();
            }
        }
        #endregion

        /// <summary>
        /// Resets smoothing to 4, removes the tray icon, closes Program.Run and restarts the
        /// application. Application.Restart starts a new instance, and the kill that follows ends
        /// the current process at once, so no code after it runs.
        /// </summary>
        private void btn_reload_Click(object sender, EventArgs e)
        {
            numeric_smoothing.Value = 4;

            // The icon is hidden and disposed only when one is set, which keeps a stale icon from
            // staying in the notification area after the restart.
            if (notifyIcon1.Icon != null)
            {
                notifyIcon1.Visible = false;
                notifyIcon1.Icon.Dispose();
            }

            Program.Run.Close();
            Application.Restart();

            Process myProcess =
             Process.GetCurrentProcess();
            myProcess.Kill();
        }

        /// <summary>
        /// Connects to the device when enumeration finds one. First-time setup is guarded by
        /// readFlag, and detectFlag ensures the read thread is started only when the form was in
        /// the non-synced state.
        /// </summary>
        private void StartHID()
        {
            // Enumerates with 0 as the access flags and shared read/write, unlike the flash write,
            // which asks for generic read and write access.
            ListForHidDevice(CompareDevice, string.Empty, 0, Win32Api.FILE_SHARE_READ | Win32Api.FILE_SHARE_WRITE, false, false, 0);
            // Everything below depends on at least one device being listed, so with an empty list
            // this method changes nothing after the enumeration.
            if (VID_List.Items.Count > 0)
            {
                // This block runs only while readFlag is false, and readFlag is set true a few
                // lines later, so the flush, IR close, calibration load and image stop happen
                // once. HidD_FlushQueue discards input reports already queued for the handle.
                if (!readFlag)
                {
                    Win32Api.HidD_FlushQueue(OpenHIDHandle);

                    IRClose();
                    loadCalibrationData();

                    UpdatePhotoCalibration(false);
                    StopLoadImage();
                }
                // Turns the touch function on and keeps its result in LaserONflag.
                LaserONflag = TouchFunctionONOFF(true);
                readFlag = true;

                b_HIDstart = true;
                // Selects the first listed device, whose VID_List.Text is parsed below.
                VID_List.SelectedIndex = 0;
                // The previous icon is disposed before being replaced. The constructor loads
                // "Connect.ico" as a manifest resource scoped to this form type's namespace.
                if (notifyIcon1.Icon != null) notifyIcon1.Icon.Dispose();
                notifyIcon1.Icon = new System.Drawing.Icon(GetType(), "Connect.ico");

                ReconvertState(false);

                // Substring(2) drops the first two characters and the rest is parsed as hex, so
                // "0x1234" becomes 4660. Text shorter than two characters throws
                // ArgumentOutOfRangeException, non-hex text throws FormatException, and values
                // above FFFF throw OverflowException.
                CompareDevice.VendorID = Convert.ToUInt16(VID_List.Text.Substring(2), 16);
                CompareDevice.ProductID = Convert.ToUInt16(PID_List.Text.Substring(2), 16);
                CompareDevice.VersionNumber = Convert.ToUInt16(SN_List.Text.Substring(2), 16);

                // detectFlag is set true inside this block, so a second call while still connected
                // skips it and does not start a second read thread.
                if (detectFlag == false)
                {
                    //detectFlag=false代表不同步狀態
                    if (b_StartPreview == true)
                    {
                        b_StartPreview = false;
                    }

                    // The first time the device is seen, the tray menu is enabled and the warning
                    // label is sized and placed. detectForm is hidden only when its timer is not
                    // running.
                    if (b_IsDeviceOn == false)
                    {
                        notifyIcon1.ContextMenuStrip.Enabled = true;

                        detectForm.Label_Warning.Height = detectForm.Height;
                        // The label is centred horizontally and placed at one third of the height.
                        // For example, a 600 by 300 form with a 200-wide label puts it at (200,
                        // 100).
                        detectForm.Label_Warning.Location = new Point((detectForm.Width - detectForm.Label_Warning.Width) / 2, detectForm.Height / 3);

                        detectFlag = true;

                        if (!detectForm.timer1.Enabled)
                        {
                            detectForm.Hide();
                        }

                        b_IsDeviceOn = true;
                    }

                    #region Menu_Enabled
                    // Enables every device menu now that a device is connected.
                    Menu_Calibration.Enabled = Menu_Preview.Enabled = Menu_ImageCalibration.Enabled = Menu_DeviceSetting.Enabled = Menu_Tooling.Enabled = true;
                    Menu_Mask_Calibration.Enabled = true;
                    Menu_PreviewTooling.Enabled = true;
                    Menu_LaserBeam_Adjust.Enabled = true;
                    Menu_Threshold_Adjust.Enabled = true;
                    Menu_Installation.Enabled = true;
                    Menu_TouchFunction.Enabled = true;
                    Menu_SystemSetting.Enabled = true;
                    #endregion

                    detectFlag = true;

                    // ShowData is assigned before the thread starts, and the new thread runs
                    // ReadDataThread alongside the UI thread.
                    ShowData = new HIDProcDelegate(ShowHIDData);
                    Read_Write_Thread = new Thread(new ThreadStart(ReadDataThread));
                    Read_Write_Thread.Start();

                    // Sleep(0) gives up the rest of the current time slice to other ready threads,
                    // such as the one just started.
                    Thread.Sleep(0);
                }

                // Any calibrationState of 5 or more is brought back to 0 on each connect; smaller
                // values are kept.
                if (calibrationState >= 5)
                {
                    calibrationState = 0;
                }
            }
        }

        /// <summary>
        /// Estimates the shape of the quad formed by the four centre points and, from its ratio and
        /// area, sets WHRation and AutoK2 for later use.
        /// </summary>
        private void doPointsModify()
        {
            // Indices 2, 3, 0 and 1 are named right-down, left-down, right-top and left-top, in
            // that order.
            var ptRDown = centerPoint[2];
            var ptLDown = centerPoint[3];
            var ptRTop = centerPoint[0];
            var ptLTop = centerPoint[1];

            double widthMiddle_Area;
            // Euclidean lengths: dist12 runs from point 2 to point 3, dist34 from point 2 to point
            // 0, and dist41_21 from point 0 to point 1. The Y parts index centerPoint directly,
            // which gives the same points as the named copies.
            double ptWidth_dist12 = Math.Sqrt(Math.Pow(ptRDown.X - ptLDown.X, 2) + Math.Pow(centerPoint[2].Y - centerPoint[3].Y, 2));
            double ptWidth_dist34 = Math.Sqrt(Math.Pow(ptRDown.X - ptRTop.X, 2) + Math.Pow(centerPoint[2].Y - centerPoint[0].Y, 2));
            double ptWidth_dist41_21 = Math.Sqrt(Math.Pow(ptRTop.X - ptLTop.X, 2) + Math.Pow(centerPoint[0].Y - centerPoint[1].Y, 2));

            // The ratio is the lower edge divided by the side edge. A zero side edge gives
            // Infinity, two zero edges give NaN, and double division throws in neither case.
            WHRation = (float)(ptWidth_dist12 / ptWidth_dist34);
            widthMiddle_Area = 0;
            // Trapezoid area, the mean of the top and bottom edges times the side edge. For
            // example, edges of 300 and 300 with a side of 200 give 60000.
            widthMiddle_Area = (ptWidth_dist41_21 + ptWidth_dist12) * ptWidth_dist34 / 2;

            // The test passes for ratios of 2.3 or more and for ratios from 1.4 up to just under
            // 2. Ratios from 2 up to 2.3, ratios below 1.4 and NaN fall to the else branch, while
            // Infinity passes.
            if ((WHRation >= 2.3 && WHRation >= 2f) || (WHRation >= 1.4 && WHRation < 2f))//4:3
            {
                WHRation = 2.5f;//4:3

                // Area picks the result. At or below AreaCheckMax, WHRation becomes 1.0 and AutoK2
                // becomes -2; above it, WHRation becomes 2.5 and AutoK2 becomes -3. For example,
                // ratio 1.5 with area 60000 and AreaCheckMax 80000 gives 1.0 and -2.
                if (widthMiddle_Area <= AreaCheckMax)
                {
                    WHRation = 1.0f;//16:9         
                    AutoK2 = -2;
                }
                else
                {
                    WHRation = 2.5f;//4:3 
                    AutoK2 = -3;
                }
            }
            else
            {
                // Here WHRation keeps the computed ratio, for example 2.1 when the edges are 420
                // and 200, and only AutoK2 is set, to -2.
                AutoK2 = -2;

            }

        }
    }
}
