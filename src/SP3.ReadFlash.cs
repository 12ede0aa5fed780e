/*
 * Exchanges fixed-size HID reports with the device to read stored settings into the form and write
 * them back. Each of the three Update methods makes the first device entry the selection, calls
 * ListForHidDevice, and writes one 65-byte report holding a command pair and a value taken from a
 * numeric control. readFlash runs nine request/response exchanges in a set order. Each reply is
 * checked by an id byte and decoded from little-endian 16-bit fields into the numeric controls,
 * Global and several point arrays. It then writes threshold, exposure, mask and gains back through
 * the Update methods, and chooses one calibration point set from the ratio that CheckAspectRatio
 * reports for the primary screen. UpdateParticleSetting turns a stored index into the
 * offsetx/offsety pair.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Management;

namespace SPdriver
{
	/// <summary>
	/// Summary description for SP3.
	/// </summary>
	public partial class SP3 : System.Windows.Forms.Form
	{
        /// <summary>
        /// Sends the exposure as a 16-bit little-endian value in bytes 3 and 4, after the command
        /// pair 3, 17 in bytes 1 and 2. readFlash calls it after loading numeric_exposure from the
        /// device, so the value read is written back.
        /// </summary>
        private void UpdateExposure()
        {
			// An empty list skips the whole write. Setting SelectedIndex to 0 on an empty list
			// control would throw ArgumentOutOfRangeException, so the guard has to come first.
			if(VID_List.Items.Count>0)  //Avoid plugging out device or no device .
			{
				// The first entry is always made the selection before ListForHidDevice runs with
				// the device type currently shown in DeviceType_List.
				VID_List.SelectedIndex = 0;				

				// ListForHidDevice is called right before the write, as it is before every write
				// in this file. The WriteFile call below then uses OpenHIDHandle.
				ListForHidDevice(CompareDevice, DeviceType_List.Text,  MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);

				uint outsize = 0;
				// 65 bytes means one report-ID byte plus 64 data bytes. The whole buffer is
				// written even though only the first few bytes carry data, and the rest stay zero.
				byte[] dataBuffer= new byte[65];
				Win32Api.OVERLAPPED ovlOut = new Win32Api.OVERLAPPED();

				ovlOut.Offset = 0; 
				ovlOut.OffsetHigh = 0; 
	
				dataBuffer[0] = 0; //for HID edit report ID
				dataBuffer[1] = 3;
				dataBuffer[2] = 17;
				// Low byte of the exposure. With a value of 300, 300 & 0xff gives 44 here, and 300
				// >> 8 gives 1 in byte 4.
				dataBuffer[3] =(byte)(decimal.ToInt32(numeric_exposure.Value)&0xff);
				dataBuffer[4] =(byte)((decimal.ToInt32(numeric_exposure.Value)>>8)&0xff);
	
				// The full 65-byte buffer is written synchronously, because no OVERLAPPED pointer
				// is passed.
				Win32Api.WriteFile(OpenHIDHandle, dataBuffer, 65, out outsize, System.IntPtr.Zero);
			}
		}

		/// <summary>
		/// Sends the threshold as one byte in position 6, after the fixed prefix 4, 1, 16, 0, 1 in
		/// bytes 1 to 5. The layout differs from the exposure and gain commands, which start with 3
		/// in byte 1.
		/// </summary>
		private void UpdateThreshold()
		{
			if(VID_List.Items.Count>0)  //Avoid plugging out device or no device .
			{
				VID_List.SelectedIndex = 0;

				ListForHidDevice(CompareDevice, DeviceType_List.Text,  MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);

				uint outsize = 0;
				byte[] dataBuffer= new byte[65];
				Win32Api.OVERLAPPED ovlOut = new Win32Api.OVERLAPPED();

				ovlOut.Offset = 0; 
				ovlOut.OffsetHigh = 0; 

				dataBuffer[0] = 0; //for HID edit report ID
				dataBuffer[1] = 4;
				dataBuffer[2] = 1;
				dataBuffer[3] = 16;
				dataBuffer[4] = 0;
				dataBuffer[5] = 1;
				// An explicit decimal-to-byte conversion throws OverflowException for values
				// outside 0 to 255 instead of wrapping. Exposure, by contrast, is masked byte by
				// byte.
				dataBuffer[6] = (byte) numeric_threshold.Value;

				Win32Api.WriteFile(OpenHIDHandle, dataBuffer, 65, out outsize, System.IntPtr.Zero);
			}
		}

		/// <summary>
		/// Sends the analog gain with the command pair 3, 33, the same leading byte 3 as exposure
		/// uses with 17. The gain goes in byte 3 as a single byte, and byte 4 is cleared to 0 where
		/// exposure would put its high byte.
		/// </summary>
		private void UpdateAnalogGain()
		{
			if(VID_List.Items.Count>0)  //Avoid plugging out device or no device .
			{
				VID_List.SelectedIndex = 0;

				ListForHidDevice(CompareDevice, DeviceType_List.Text,  MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);

				uint outsize = 0;
				byte[] dataBuffer= new byte[65];
				Win32Api.OVERLAPPED ovlOut = new Win32Api.OVERLAPPED();

				ovlOut.Offset = 0; 
				ovlOut.OffsetHigh = 0; 

				dataBuffer[0] = 0; //for HID edit report ID
				dataBuffer[1] = 3;
				dataBuffer[2] = 33;
				// Same decimal-to-byte rule as the threshold: a control value above 255 throws
				// OverflowException rather than being truncated.
				dataBuffer[3] = (byte) numeric_AGain.Value;
				dataBuffer[4] = 0;

				Win32Api.WriteFile(OpenHIDHandle, dataBuffer, 65, out outsize, System.IntPtr.Zero);
			}
		}

		/// <summary>
		/// Reads the device's stored configuration in nine blocks and applies it to the form. Each
		/// block follows the same pattern: write a request with byte 1 = 2 and a selector in bytes
		/// 3 and 4, then read until a report with byte 1 = 2 arrives. Next, compare byte 5 with the
		/// block id expected for that request, and decode the payload in a try block with
		/// fallbacks. The expected ids run 0x0A through 0x11, and the ninth block repeats 0x0A.
		/// </summary>
		private void readFlash()
		{
			if(VID_List.Items.Count>0)  //Avoid plugging out device or no device .
			{
                #region initialize varables etc....
                // The ratio is computed once and kept in AS. It picks the calibration point set at
                // the end of the method, and the label shows it next to the resolution, for
                // example "16:9" and "1920x1080".
                string AS;
                AS=CheckAspectRatio();
                label17.Text = AS;
                label18.Text = Screen.PrimaryScreen.Bounds.Width+"x"+Screen.PrimaryScreen.Bounds.Height;
                #endregion initialize end

				VID_List.SelectedIndex = 0;

				ListForHidDevice(CompareDevice, DeviceType_List.Text,  MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);

				uint outsize = 0;
				byte[] dataBuffer= new byte[65];
                // Replies go into their own buffer, so the request in dataBuffer stays intact for
                // the next block, which only changes bytes 3 and 4.
                byte[] dataBuffer_recvice = new byte[65];
                int count = 0;
				Win32Api.OVERLAPPED ovlOut = new Win32Api.OVERLAPPED();

				ovlOut.Offset = 0; 
				ovlOut.OffsetHigh = 0; 

				// First request: read command 2 with selector bytes 0, 0. The reply is expected to
				// carry id 0x0A in byte 5.
				dataBuffer[0] = 0; //for HID in report ID
				dataBuffer[1] = 2;
                dataBuffer[2] = 0;
                dataBuffer[3] = 0;
                dataBuffer[4] = 0;
                dataBuffer_recvice[1] = 0;
				
				Win32Api.WriteFile(OpenHIDHandle, dataBuffer, 65, out outsize, System.IntPtr.Zero);

                // Byte 1 is cleared before waiting so that the loop can only end on a fresh reply
                // whose byte 1 is 2. For the same reason, every later block clears it before its
                // write.
                dataBuffer_recvice[1] = 0;
                // maxcount is 32. Once more than 32 reads have gone by without a byte-1 value of
                // 2, each further pass hides and disposes the tray icon when one is set and calls
                // btn_reload_Click. The loop itself only ends when byte 1 becomes 2.
                int checkcount=0, maxcount=32;
                while (dataBuffer_recvice[1] != 0x2)
                {
                    // ReadFile fills dataBuffer_recvice with up to 65 bytes and reports the byte
                    // count in count. ovlOut is passed by reference with zero offsets.
                    Win32Api.ReadFile(OpenHIDHandle, dataBuffer_recvice, 65, out count, ref ovlOut);
                    checkcount++;
                    if (checkcount > maxcount)
                    {
                        if (this.notifyIcon1.Icon != null)
                        {
                            this.notifyIcon1.Visible = false;
                            this.notifyIcon1.Icon.Dispose();
                        }
                        btn_reload_Click(null, null);
                    }
                }
                // Byte 5 identifies which block the device answered with. A mismatch calls
                // button5_Click and then btn_reload_Click, and the decoding below still runs on
                // whatever the buffer holds.
                if (dataBuffer_recvice[5] != 0x0A)
                {
                    button5_Click(null, null);
                    btn_reload_Click(null, null);
                }
                try
                {
                    // 16-bit values are little-endian: low byte plus high byte times 0x100. For
                    // example, bytes 6 and 7 = 0x2E, 0x01 give 46 + 256 = 302. Assigning
                    // NumericUpDown.Value outside Minimum..Maximum throws
                    // ArgumentOutOfRangeException, which skips the rest of this try block and
                    // falls to the defaults.
                    numeric_threshold.Value = dataBuffer_recvice[6] + dataBuffer_recvice[7] * 0x100;
                    numeric_exposure.Value = dataBuffer_recvice[8] + dataBuffer_recvice[9] * 0x100;
                    // The analog gain comes from a single byte at position 27, placed after the
                    // ceiling flag at 26.
                    this.numeric_AGain.Value = dataBuffer_recvice[27];

                    // Four points follow from byte 10 onward, 4 bytes each: X low, X high, Y low,
                    // Y high. Point n starts at byte 10 + 4n, so point 2 uses bytes 18 to 21. This
                    // set is the one used when the screen ratio is "others".
                    srcX_else[0] = dataBuffer_recvice[10] + dataBuffer_recvice[11] * 0x100;
                    srcY_else[0] = dataBuffer_recvice[12] + dataBuffer_recvice[13] * 0x100;

                    srcX_else[1] = dataBuffer_recvice[14] + dataBuffer_recvice[15] * 0x100;
                    srcY_else[1] = dataBuffer_recvice[16] + dataBuffer_recvice[17] * 0x100;

                    srcX_else[2] = dataBuffer_recvice[18] + dataBuffer_recvice[19] * 0x100;
                    srcY_else[2] = dataBuffer_recvice[20] + dataBuffer_recvice[21] * 0x100;

                    srcX_else[3] = dataBuffer_recvice[22] + dataBuffer_recvice[23] * 0x100;
                    srcY_else[3] = dataBuffer_recvice[24] + dataBuffer_recvice[25] * 0x100;

                    // A nonzero byte 26 selects front mounting and clears MaskCeiling, while zero
                    // selects ceiling and sets MaskCeiling. UpdateImageFlip later receives
                    // MaskCeiling for both of its arguments.
                    if (dataBuffer_recvice[26] > 0)
                    {
                        this.radioFront.Checked = true;

                        MaskCeiling = false;
                    }
                    else
                    {
                        radioCeiling.Checked = true;
                        MaskCeiling = true;
                    }

                }
                catch
                {
                    // Fallbacks for the three controls: 46 for threshold, 32 for exposure and 32
                    // for gain. They replace any value already assigned before the throw, and the
                    // srcX_else/srcY_else points keep whatever they held.
                    numeric_threshold.Value = 0x2e;
                    numeric_exposure.Value = 0x20;
                    numeric_AGain.Value = 0x20;

                }

                // Second block: selector 0x20 in byte 3, with id 0x0B expected in byte 5.
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);

                dataBuffer[0] = 0; //for HID in report ID
                dataBuffer[1] = 2;
                dataBuffer[2] = 0;
                dataBuffer[3] = 0x20;
                dataBuffer[4] = 0;
                dataBuffer_recvice[1] = 0;

                Win32Api.WriteFile(OpenHIDHandle, dataBuffer, 65, out outsize, System.IntPtr.Zero);
                checkcount = 0;
                while (dataBuffer_recvice[1] != 0x2)
                {
                    Win32Api.ReadFile(OpenHIDHandle, dataBuffer_recvice, 65, out count, ref ovlOut);
                    checkcount++;
                    if (checkcount > maxcount)
                    {
                        if (this.notifyIcon1.Icon != null)
                        {
                            this.notifyIcon1.Visible = false;
                            this.notifyIcon1.Icon.Dispose();
                        }
                        btn_reload_Click(null, null);
                    }
                }
                if (dataBuffer_recvice[5] != 0x0B)
                {
                    button5_Click(null, null);
                    btn_reload_Click(null, null);
                }
                try
                {
                    // The block's fields are only applied when bytes 7, 8 and 9 match
                    // Version[0..2]. Otherwise a message showing Version is displayed, and
                    // button5_Click then btn_reload_Click run, leaving the mask points unchanged.
                    if ((Version[0] == dataBuffer_recvice[7]) &&
                        (Version[1] == dataBuffer_recvice[8]) &&
                        (Version[2] == dataBuffer_recvice[9]))
                    {
                        // Byte 6 goes to Reloadcounter. The four mask corners use the same
                        // 4-byte-per-point layout as the first block's points, in bytes 10 to 25.
                        Reloadcounter = dataBuffer_recvice[6];
                        Global.MaskP1.X = dataBuffer_recvice[10] + dataBuffer_recvice[11] * 0x100;
                        Global.MaskP1.Y = dataBuffer_recvice[12] + dataBuffer_recvice[13] * 0x100;

                        Global.MaskP2.X = dataBuffer_recvice[14] + dataBuffer_recvice[15] * 0x100;
                        Global.MaskP2.Y = dataBuffer_recvice[16] + dataBuffer_recvice[17] * 0x100;

                        Global.MaskP3.X = dataBuffer_recvice[18] + dataBuffer_recvice[19] * 0x100;
                        Global.MaskP3.Y = dataBuffer_recvice[20] + dataBuffer_recvice[21] * 0x100;

                        Global.MaskP4.X = dataBuffer_recvice[22] + dataBuffer_recvice[23] * 0x100;
                        Global.MaskP4.Y = dataBuffer_recvice[24] + dataBuffer_recvice[25] * 0x100;

                        // The stored screen size is two more little-endian words, width at bytes
                        // 26 and 27 and height at bytes 28 and 29. For example, 0x80, 0x07 gives
                        // 1920. Byte 30 goes to flagothers.
                        ScreenWidthInflash = dataBuffer_recvice[26] + dataBuffer_recvice[27] * 0x100;
                        ScreenHeightInflash = dataBuffer_recvice[28] + dataBuffer_recvice[29] * 0x100;
                        flagothers = dataBuffer_recvice[30];

                    }
                    else
                    {
                        MessageBox.Show("<Load Default Setting >. Version :" + Version[0].ToString() + "."
                            + Version[1].ToString() + "." + Version[2].ToString());
                        button5_Click(null, null);
                        btn_reload_Click(null, null);
                    }
                }
                catch
                {
                    // Fallback mask corners for when anything in the try block throws.
                    // ScreenWidthInflash, ScreenHeightInflash, flagothers and Reloadcounter keep
                    // their earlier values.
                    Global.MaskP1.X = 145; Global.MaskP1.Y = 299;

                    Global.MaskP2.X = 2804; Global.MaskP2.Y = 1070;

                    Global.MaskP3.X = 2089; Global.MaskP3.Y = 1737;

                    Global.MaskP4.X = 521; Global.MaskP4.Y = 1528;
                }

                // Third block: selector 0x40, with id 0x0C expected.
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);

                dataBuffer[0] = 0; //for HID in report ID
                dataBuffer[1] = 0x02;
                dataBuffer[2] = 0;
                dataBuffer[3] = 0x40;
                dataBuffer[4] = 0;
                dataBuffer_recvice[1] = 0;

                Win32Api.WriteFile(OpenHIDHandle, dataBuffer, 65, out outsize, System.IntPtr.Zero);
                checkcount = 0;
                while (dataBuffer_recvice[1] != 0x2)
                {
                    Win32Api.ReadFile(OpenHIDHandle, dataBuffer_recvice, 65, out count, ref ovlOut);
                    checkcount++;
                    if (checkcount > maxcount)
                    {
                        if (this.notifyIcon1.Icon != null)
                        {
                            this.notifyIcon1.Visible = false;
                            this.notifyIcon1.Icon.Dispose();
                        }
                        btn_reload_Click(null, null);
                    }
                }
                if (dataBuffer_recvice[5] != 0xC)
                {
                    button5_Click(null, null);
                    btn_reload_Click(null, null);
                }
                try
                {
                    // Twenty-five single-byte region gains fill a 5x5 table row by row.
                    // RegionGain[r, c] comes from byte 6 + 5r + c, so [2, 3] reads byte 19 and [4,
                    // 4] reads byte 30.
                    Global.RegionGain[0, 0] = dataBuffer_recvice[6];
                    Global.RegionGain[0, 1] = dataBuffer_recvice[7];
                    Global.RegionGain[0, 2] = dataBuffer_recvice[8];
                    Global.RegionGain[0, 3] = dataBuffer_recvice[9];
                    Global.RegionGain[0, 4] = dataBuffer_recvice[10];

                    Global.RegionGain[1, 0] = dataBuffer_recvice[11];
                    Global.RegionGain[1, 1] = dataBuffer_recvice[12];
                    Global.RegionGain[1, 2] = dataBuffer_recvice[13];
                    Global.RegionGain[1, 3] = dataBuffer_recvice[14];
                    Global.RegionGain[1, 4] = dataBuffer_recvice[15];

                    Global.RegionGain[2, 0] = dataBuffer_recvice[16];
                    Global.RegionGain[2, 1] = dataBuffer_recvice[17];
                    Global.RegionGain[2, 2] = dataBuffer_recvice[18];
                    Global.RegionGain[2, 3] = dataBuffer_recvice[19];
                    Global.RegionGain[2, 4] = dataBuffer_recvice[20];

                    Global.RegionGain[3, 0] = dataBuffer_recvice[21];
                    Global.RegionGain[3, 1] = dataBuffer_recvice[22];
                    Global.RegionGain[3, 2] = dataBuffer_recvice[23];
                    Global.RegionGain[3, 3] = dataBuffer_recvice[24];
                    Global.RegionGain[3, 4] = dataBuffer_recvice[25];

                    Global.RegionGain[4, 0] = dataBuffer_recvice[26];
                    Global.RegionGain[4, 1] = dataBuffer_recvice[27];
                    Global.RegionGain[4, 2] = dataBuffer_recvice[28];
                    Global.RegionGain[4, 3] = dataBuffer_recvice[29];
                    Global.RegionGain[4, 4] = dataBuffer_recvice[30];
                }
                catch
                {
                    // Fallback gain table used only when the assignments above throw. Values
                    // mostly rise toward higher column indexes, reaching 8 at [4, 4].
                    Global.RegionGain[0, 0] = 3;
                    Global.RegionGain[0, 1] = 4;
                    Global.RegionGain[0, 2] = 4;
                    Global.RegionGain[0, 3] = 7;
                    Global.RegionGain[0, 4] = 7;

                    Global.RegionGain[1, 0] = 3;
                    Global.RegionGain[1, 1] = 3;
                    Global.RegionGain[1, 2] = 4;
                    Global.RegionGain[1, 3] = 5;
                    Global.RegionGain[1, 4] = 6;

                    Global.RegionGain[2, 0] = 2;
                    Global.RegionGain[2, 1] = 2;
                    Global.RegionGain[2, 2] = 3;
                    Global.RegionGain[2, 3] = 4;
                    Global.RegionGain[2, 4] = 5;

                    Global.RegionGain[3, 0] = 2;
                    Global.RegionGain[3, 1] = 2;
                    Global.RegionGain[3, 2] = 3;
                    Global.RegionGain[3, 3] = 5;
                    Global.RegionGain[3, 4] = 6;

                    Global.RegionGain[4, 0] = 2;
                    Global.RegionGain[4, 1] = 2;
                    Global.RegionGain[4, 2] = 3;
                    Global.RegionGain[4, 3] = 5;
                    Global.RegionGain[4, 4] = 8;
                }

                // Fourth block: selector 0x60, with id 0x0D expected.
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);

                dataBuffer[0] = 0; //for HID in report ID
                dataBuffer[1] = 0x02;
                dataBuffer[2] = 0;
                dataBuffer[3] = 0x60;
                dataBuffer[4] = 0;
                dataBuffer_recvice[1] = 0;

                Win32Api.WriteFile(OpenHIDHandle, dataBuffer, 65, out outsize, System.IntPtr.Zero);
                checkcount = 0;
                while (dataBuffer_recvice[1] != 0x2)
                {
                    Win32Api.ReadFile(OpenHIDHandle, dataBuffer_recvice, 65, out count, ref ovlOut);
                    checkcount++;
                    if (checkcount > maxcount)
                    {
                        if (this.notifyIcon1.Icon != null)
                        {
                            this.notifyIcon1.Visible = false;
                            this.notifyIcon1.Icon.Dispose();
                        }
                        btn_reload_Click(null, null);
                    }
                }
                if (dataBuffer_recvice[5] != 0xD)
                {
                    button5_Click(null, null);
                    btn_reload_Click(null, null);
                }
                try
                {
                    // Six X grid lines are read from bytes 6 to 17, followed by six Y grid lines
                    // from bytes 18 to 29, each a little-endian word. Six lines bound the five
                    // rows and columns of the RegionGain table.
                    Global.RegionGridX[0] = (dataBuffer_recvice[6] + dataBuffer_recvice[7] * 0x100);
                    Global.RegionGridX[1] = (dataBuffer_recvice[8] + dataBuffer_recvice[9] * 0x100);
                    Global.RegionGridX[2] = (dataBuffer_recvice[10] + dataBuffer_recvice[11] * 0x100);
                    Global.RegionGridX[3] = (dataBuffer_recvice[12] + dataBuffer_recvice[13] * 0x100);
                    Global.RegionGridX[4] = (dataBuffer_recvice[14] + dataBuffer_recvice[15] * 0x100);
                    Global.RegionGridX[5] = (dataBuffer_recvice[16] + dataBuffer_recvice[17] * 0x100);

                    Global.RegionGridY[0] = (dataBuffer_recvice[18] + dataBuffer_recvice[19] * 0x100);
                    Global.RegionGridY[1] = (dataBuffer_recvice[20] + dataBuffer_recvice[21] * 0x100);
                    Global.RegionGridY[2] = (dataBuffer_recvice[22] + dataBuffer_recvice[23] * 0x100);
                    Global.RegionGridY[3] = (dataBuffer_recvice[24] + dataBuffer_recvice[25] * 0x100);
                    Global.RegionGridY[4] = (dataBuffer_recvice[26] + dataBuffer_recvice[27] * 0x100);
                    Global.RegionGridY[5] = (dataBuffer_recvice[28] + dataBuffer_recvice[29] * 0x100);
                }
                catch
                {
                    // Fallback grid: X runs 0 to 752 and Y runs 0 to 480, both increasing, applied
                    // only if the reads above throw.
                    Global.RegionGridX[0] = 0;
                    Global.RegionGridX[1] = 187;
                    Global.RegionGridX[2] = 300;
                    Global.RegionGridX[3] = 375;
                    Global.RegionGridX[4] = 441;
                    Global.RegionGridX[5] = 752;

                    Global.RegionGridY[0] = 0;
                    Global.RegionGridY[1] = 182;
                    Global.RegionGridY[2] = 292;
                    Global.RegionGridY[3] = 363;
                    Global.RegionGridY[4] = 404;
                    Global.RegionGridY[5] = 480;
                }

                // Fifth block: selector 0x80, with id 0x0E expected. It holds the "4:3" point set.
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);

                dataBuffer[0] = 0; //for HID in report ID
                dataBuffer[1] = 0x02;
                dataBuffer[2] = 0;
                dataBuffer[3] = 0x80;
                dataBuffer[4] = 0;
                dataBuffer_recvice[1] = 0;

                Win32Api.WriteFile(OpenHIDHandle, dataBuffer, 65, out outsize, System.IntPtr.Zero);
                checkcount = 0;
                while (dataBuffer_recvice[1] != 0x2)
                {
                    Win32Api.ReadFile(OpenHIDHandle, dataBuffer_recvice, 65, out count, ref ovlOut);
                    checkcount++;
                    if (checkcount > maxcount)
                    {
                        if (this.notifyIcon1.Icon != null)
                        {
                            this.notifyIcon1.Visible = false;
                            this.notifyIcon1.Icon.Dispose();
                        }
                        btn_reload_Click(null, null);
                    }
                }
                if (dataBuffer_recvice[5] != 0xE)
                {
                    button5_Click(null, null);
                    btn_reload_Click(null, null);
                }
                try
                {
                    // Byte 6 is the set's flag. Bytes 7 to 9 are skipped, and the points use the
                    // same layout from byte 10 as the first block. The empty catch leaves any
                    // point not yet assigned at its previous value.
                    flag43 = dataBuffer_recvice[6];
                    srcX_43[0] = dataBuffer_recvice[10] + dataBuffer_recvice[11] * 0x100;
                    srcY_43[0] = dataBuffer_recvice[12] + dataBuffer_recvice[13] * 0x100;

                    srcX_43[1] = dataBuffer_recvice[14] + dataBuffer_recvice[15] * 0x100;
                    srcY_43[1] = dataBuffer_recvice[16] + dataBuffer_recvice[17] * 0x100;

                    srcX_43[2] = dataBuffer_recvice[18] + dataBuffer_recvice[19] * 0x100;
                    srcY_43[2] = dataBuffer_recvice[20] + dataBuffer_recvice[21] * 0x100;

                    srcX_43[3] = dataBuffer_recvice[22] + dataBuffer_recvice[23] * 0x100;
                    srcY_43[3] = dataBuffer_recvice[24] + dataBuffer_recvice[25] * 0x100;

                }
                catch
                {
                }

                // Sixth block: selector 0xA0, with id 0x0F expected. It holds the "16:10" set in
                // the same layout.
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);

                dataBuffer[0] = 0; //for HID in report ID
                dataBuffer[1] = 0x02;
                dataBuffer[2] = 0;
                dataBuffer[3] = 0xA0;
                dataBuffer[4] = 0;
                dataBuffer_recvice[1] = 0;

                Win32Api.WriteFile(OpenHIDHandle, dataBuffer, 65, out outsize, System.IntPtr.Zero);
                checkcount = 0;
                while (dataBuffer_recvice[1] != 0x2)
                {
                    Win32Api.ReadFile(OpenHIDHandle, dataBuffer_recvice, 65, out count, ref ovlOut);
                    checkcount++;
                    if (checkcount > maxcount)
                    {
                        if (this.notifyIcon1.Icon != null)
                        {
                            this.notifyIcon1.Visible = false;
                            this.notifyIcon1.Icon.Dispose();
                        }
                        btn_reload_Click(null, null);
                    }
                }
                if (dataBuffer_recvice[5] != 0xF)
                {
                    button5_Click(null, null);
                    btn_reload_Click(null, null);
                }
                try
                {
                    flag1610 = dataBuffer_recvice[6];
                    srcX_1610[0] = dataBuffer_recvice[10] + dataBuffer_recvice[11] * 0x100;
                    srcY_1610[0] = dataBuffer_recvice[12] + dataBuffer_recvice[13] * 0x100;

                    srcX_1610[1] = dataBuffer_recvice[14] + dataBuffer_recvice[15] * 0x100;
                    srcY_1610[1] = dataBuffer_recvice[16] + dataBuffer_recvice[17] * 0x100;

                    srcX_1610[2] = dataBuffer_recvice[18] + dataBuffer_recvice[19] * 0x100;
                    srcY_1610[2] = dataBuffer_recvice[20] + dataBuffer_recvice[21] * 0x100;

                    srcX_1610[3] = dataBuffer_recvice[22] + dataBuffer_recvice[23] * 0x100;
                    srcY_1610[3] = dataBuffer_recvice[24] + dataBuffer_recvice[25] * 0x100;

                }
                catch
                {
                }

                // Seventh block: selector 0xC0, with id 0x10 expected. It holds the "16:9" set.
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);

                dataBuffer[0] = 0; //for HID in report ID
                dataBuffer[1] = 0x02;
                dataBuffer[2] = 0;
                dataBuffer[3] = (byte)0xC0;
                dataBuffer[4] = 0;
                dataBuffer_recvice[1] = 0;

                Win32Api.WriteFile(OpenHIDHandle, dataBuffer, 65, out outsize, System.IntPtr.Zero);
                checkcount = 0;
                while (dataBuffer_recvice[1] != 0x2)
                {
                    Win32Api.ReadFile(OpenHIDHandle, dataBuffer_recvice, 65, out count, ref ovlOut);
                    checkcount++;
                    if (checkcount > maxcount)
                    {
                        if (this.notifyIcon1.Icon != null)
                        {
                            this.notifyIcon1.Visible = false;
                            this.notifyIcon1.Icon.Dispose();
                        }
                        btn_reload_Click(null, null);
                    }
                }
                if (dataBuffer_recvice[5] != 0x10)
                {
                    button5_Click(null, null);
                    btn_reload_Click(null, null);
                }
                try
                {
                    flag1609 = dataBuffer_recvice[6];
                    srcX_1609[0] = dataBuffer_recvice[10] + dataBuffer_recvice[11] * 0x100;
                    srcY_1609[0] = dataBuffer_recvice[12] + dataBuffer_recvice[13] * 0x100;

                    srcX_1609[1] = dataBuffer_recvice[14] + dataBuffer_recvice[15] * 0x100;
                    srcY_1609[1] = dataBuffer_recvice[16] + dataBuffer_recvice[17] * 0x100;

                    srcX_1609[2] = dataBuffer_recvice[18] + dataBuffer_recvice[19] * 0x100;
                    srcY_1609[2] = dataBuffer_recvice[20] + dataBuffer_recvice[21] * 0x100;

                    srcX_1609[3] = dataBuffer_recvice[22] + dataBuffer_recvice[23] * 0x100;
                    srcY_1609[3] = dataBuffer_recvice[24] + dataBuffer_recvice[25] * 0x100;

                }
                catch
                {
                }

                // Eighth block: selector 0xE0, with id 0x11 expected. It holds the "5:4" set.
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);

                dataBuffer[0] = 0; //for HID in report ID
                dataBuffer[1] = 0x02;
                dataBuffer[2] = 0;
                dataBuffer[3] = 0xE0;
                dataBuffer[4] = 0;
                dataBuffer_recvice[1] = 0;

                Win32Api.WriteFile(OpenHIDHandle, dataBuffer, 65, out outsize, System.IntPtr.Zero);
                checkcount = 0;
                while (dataBuffer_recvice[1] != 0x2)
                {
                    Win32Api.ReadFile(OpenHIDHandle, dataBuffer_recvice, 65, out count, ref ovlOut);
                    checkcount++;
                    if (checkcount > maxcount)
                    {
                        if (this.notifyIcon1.Icon != null)
                        {
                            this.notifyIcon1.Visible = false;
                            this.notifyIcon1.Icon.Dispose();
                        }
                        btn_reload_Click(null, null);
                    }
                }
                if (dataBuffer_recvice[5] != 0x11)
                {
                    button5_Click(null, null);
                    btn_reload_Click(null, null);
                }
                try
                {
                    flag54 = dataBuffer_recvice[6];
                    srcX_54[0] = dataBuffer_recvice[10] + dataBuffer_recvice[11] * 0x100;
                    srcY_54[0] = dataBuffer_recvice[12] + dataBuffer_recvice[13] * 0x100;

                    srcX_54[1] = dataBuffer_recvice[14] + dataBuffer_recvice[15] * 0x100;
                    srcY_54[1] = dataBuffer_recvice[16] + dataBuffer_recvice[17] * 0x100;

                    srcX_54[2] = dataBuffer_recvice[18] + dataBuffer_recvice[19] * 0x100;
                    srcY_54[2] = dataBuffer_recvice[20] + dataBuffer_recvice[21] * 0x100;

                    srcX_54[3] = dataBuffer_recvice[22] + dataBuffer_recvice[23] * 0x100;
                    srcY_54[3] = dataBuffer_recvice[24] + dataBuffer_recvice[25] * 0x100;

                }
                catch
                {
                }

                // Ninth block: unlike the others, the selector goes in byte 4 as 0xF0 with byte 3
                // cleared, and the reply is expected to carry id 0x0A.
                ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);

                dataBuffer[0] = 0; //for HID in report ID
                dataBuffer[1] = 0x02;
                dataBuffer[2] = 0;
                dataBuffer[3] = 0;
                dataBuffer[4] = 0xF0;
                dataBuffer_recvice[1] = 0;

                Win32Api.WriteFile(OpenHIDHandle, dataBuffer, 65, out outsize, System.IntPtr.Zero);
                checkcount = 0;
                while (dataBuffer_recvice[1] != 0x2)
                {
                    Win32Api.ReadFile(OpenHIDHandle, dataBuffer_recvice, 65, out count, ref ovlOut);
                    checkcount++;
                    if (checkcount > maxcount)
                    {
                        if (this.notifyIcon1.Icon != null)
                        {
                            this.notifyIcon1.Visible = false;
                            this.notifyIcon1.Icon.Dispose();
                        }
                        btn_reload_Click(null, null);
                    }
                }
                // A mismatch here calls SaveParticledefault(0) rather than button5_Click before
                // reloading.
                if (dataBuffer_recvice[5] != 0xA)
                {
                    SaveParticledefault(0);
                    btn_reload_Click(null, null);
                }
                try
                {
                    // Only 0 through 6 are kept, which are exactly the cases UpdateParticleSetting
                    // maps to distinct offsets. Any other byte becomes 0.
                    if ((dataBuffer_recvice[6] < 7) && (dataBuffer_recvice[6] >= 0))
                    {
                        finalsetting = dataBuffer_recvice[6];
                    }
                    else
                    {
                        finalsetting = 0;
                    }

                }
                catch
                {
                    finalsetting = 0;
                }

                // Write-back order: particle offsets, image flip, then threshold, exposure, mask,
                // analog gain and digital gain. The numeric controls now hold the values read
                // above, so UpdateThreshold, UpdateExposure and UpdateAnalogGain send those values
                // back to the device, each after its own ListForHidDevice call.
                UpdateParticleSetting(finalsetting);
                UpdateImageFlip(MaskCeiling, MaskCeiling);

                UpdateThreshold();
                UpdateExposure();
                UpdateMask();
                UpdateAnalogGain();
                UpdateDigitalGain(1);
                // The four mask corners are shown as plain numbers through string concatenation,
                // for example "145" for an X of 145.
                textBoxP1X.Text ="" +MaskP1.X;
                textBoxP1Y.Text ="" +MaskP1.Y;

                textBoxP2X.Text ="" +MaskP2.X;
                textBoxP2Y.Text ="" +MaskP2.Y;

                textBoxP3X.Text = "" + MaskP3.X;
                textBoxP3Y.Text ="" + MaskP3.Y;

                textBoxP4X.Text ="" +MaskP4.X;
                textBoxP4Y.Text ="" + MaskP4.Y;
                
                // Chooses the calibration points that match the primary screen's ratio. "4:3",
                // "16:9", "16:10" and "5:4" have their own sets, and "others" takes the points read
                // from the first block.
                if (AS == "4:3")
                {
                    // The "4:3" set from the fifth block is copied element by element into
                    // srcX/srcY, the arrays displayed below.
                    srcX[0] = srcX_43[0];
                    srcY[0] = srcY_43[0];

                    srcX[1] = srcX_43[1];
                    srcY[1] = srcY_43[1];

                    srcX[2] = srcX_43[2];
                    srcY[2] = srcY_43[2];

                    srcX[3] = srcX_43[3];
                    srcY[3] = srcY_43[3];

                }
                else if(AS == "16:9")
                {
                    srcX[0] = srcX_1609[0];
                    srcY[0] = srcY_1609[0];

                    srcX[1] = srcX_1609[1];
                    srcY[1] = srcY_1609[1];

                    srcX[2] = srcX_1609[2];
                    srcY[2] = srcY_1609[2];

                    srcX[3] = srcX_1609[3];
                    srcY[3] = srcY_1609[3];

                }
                else if (AS == "16:10")
                {
                    srcX[0] = srcX_1610[0];
                    srcY[0] = srcY_1610[0];

                    srcX[1] = srcX_1610[1];
                    srcY[1] = srcY_1610[1];

                    srcX[2] = srcX_1610[2];
                    srcY[2] = srcY_1610[2];

                    srcX[3] = srcX_1610[3];
                    srcY[3] = srcY_1610[3];

                }
                else if (AS == "5:4")
                {
                    srcX[0] = srcX_54[0];
                    srcY[0] = srcY_54[0];

                    srcX[1] = srcX_54[1];
                    srcY[1] = srcY_54[1];

                    srcX[2] = srcX_54[2];
                    srcY[2] = srcY_54[2];

                    srcX[3] = srcX_54[3];
                    srcY[3] = srcY_54[3];

                }
                else
                {
                    // A ratio that matches none of the four names falls back to the points decoded
                    // from the first block.
                    srcX[0] = srcX_else[0];
                    srcY[0] = srcY_else[0];

                    srcX[1] = srcX_else[1];
                    srcY[1] = srcY_else[1];

                    srcX[2] = srcX_else[2];
                    srcY[2] = srcY_else[2];

                    srcX[3] = srcX_else[3];
                    srcY[3] = srcY_else[3];
                }

                // Each chosen point is displayed as "(x,y)". For example, X 145 and Y 299 give
                // "(145,299)".
                Pt1_list.Text = "(" + srcX[0].ToString() + "," + srcY[0].ToString() + ")";
                Pt2_list.Text = "(" + srcX[1].ToString() + "," + srcY[1].ToString() + ")";
                Pt3_list.Text = "(" + srcX[2].ToString() + "," + srcY[2].ToString() + ")";
                Pt4_list.Text = "(" + srcX[3].ToString() + "," + srcY[3].ToString() + ")";
                BackToPointMode();
			}
		}

		/// <summary>
		/// Maps a setting index to a pair of offsets that alternately raises x and then y. Setting
		/// s gives offsetx = (s + 1) / 2 and offsety = s / 2 with integer division, so 3 gives (2,
		/// 1) and 6 gives (3, 3). Any other value, including negative ones, gives (0, 0).
		/// </summary>
		private void UpdateParticleSetting(int setting)
		{
			switch(setting)
			{
				case 0: 
					offsetx=0;
					offsety=0;
					break;
				case 1: 
					offsetx=1;
					offsety=0;
					break;
				case 2: 
					offsetx=1;
					offsety=1;
					break;
				case 3: 
					offsetx=2;
					offsety=1;
					break;
				case 4: 
					offsetx=2;
					offsety=2;
					break;
				case 5: 
					offsetx=3;
					offsety=2;
					break;
				case 6: 
					offsetx=3;
					offsety=3;
					break;
				default: 
					offsetx=0;
					offsety=0;
					break;
			}
		}

        /// <summary>
        /// Classifies the primary screen by width divided by height, multiplied by 100 and
        /// truncated to an integer. 1920x1080 gives 177.7 and so "177", "16:9". 1024x768 gives
        /// "133", "4:3". 1280x800 gives "160", "16:10". 1280x1024 gives "125", "5:4". Truncation
        /// also puts near ratios together, so 1366x768 (177.9) also counts as "16:9", while
        /// 2560x1080 gives "237" and "others".
        /// </summary>
        string CheckAspectRatio()
        {
            string a,AS_list=null;
            // The division is done in float, so the fractional part survives until the cast to int
            // drops it. The "G" format then yields plain digits for the comparisons below.
            a = ((int)(((float)System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height) * 100)).ToString("G");
            
            // Matching is an exact string comparison on the truncated value, so a ratio of 1.34
            // (for example, 1034x768) gives "134" and falls to "others".
            switch (a)
            {
                case "133":
                    AS_list = "4:3";
                    break;
                case "160":
                    AS_list = "16:10";
                    break;

                case "177":
                    AS_list = "16:9";
                    break;

                case "125":
                    AS_list = "5:4";
                    break;
                default:
                    AS_list = "others";
                    break;
            }
            return AS_list;
        }

    }
}
