/*
 * Localizes the tray form's menus and messages, reacts to logoff, shutdown and resume, and
 * exchanges fixed 65-byte HID reports with the first listed device to read and write its sensor
 * values, mask corners and gain tables. Each device method does nothing unless VID_List has an
 * entry; otherwise it selects the first entry and calls ListForHidDevice for read and write access
 * before writing to OpenHIDHandle. Every report is a zero byte, a command byte (3 or 4), a
 * subcommand and a payload, with 16-bit values sent low byte first. Readers send a request and
 * then loop on ReadFile until byte 1 echoes the command.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Management;
using System.Windows.Forms;
using System.Text;
using System.Drawing.Imaging;
using System.Resources;
using System.Reflection;
using System.Globalization;
using Microsoft.Win32;



namespace SPdriver
{
	public partial class SP3 : System.Windows.Forms.Form
	{

		/// <summary>
		/// Chooses a resource set from the first two letters of CultureInfo.CurrentCulture.Name,
		/// then fills menu items and string fields from it. For example "fr-CA" gives prefix "fr"
		/// and the set SPdriver.Res.LangStr.fr, "nb-NO" gives the "no" set, and a prefix with no
		/// case, such as "fi", falls to the default English set.
		/// </summary>
		private void adjustCulture()
		{
			string baseName = "SPdriver.Res.LangStr." + CultureInfo.CurrentCulture.Name;

			switch (CultureInfo.CurrentCulture.Name.Substring(0, 2))
			{
				// Only the exact name "zh-CN" keeps its own set; every other Chinese culture, such
				// as "zh-HK" or "zh-SG", is given the zh-TW set.
				case "zh":
					if (CultureInfo.CurrentCulture.Name == "zh-CN")
					{
						baseName = "SPdriver.Res.LangStr." + CultureInfo.CurrentCulture.Name;
					}
					else
					{
						baseName = "SPdriver.Res.LangStr.zh-TW";
					}
					break;
				case "en":
					baseName = "SPdriver.Res.LangStr.en";
					break;
				case "ja":
					baseName = "SPdriver.Res.LangStr.ja";
					break;
				case "fr":
					baseName = "SPdriver.Res.LangStr.fr";
					break;
				case "de":
					baseName = "SPdriver.Res.LangStr.de";
					break;
				case "es":
					baseName = "SPdriver.Res.LangStr.es";
					break;
				case "it":
					baseName = "SPdriver.Res.LangStr.it";
					break;
				// Arabic is the only case that sets RTLactive, which is checked later in this
				// method to mirror the context menu.
				case "ar":
					baseName = "SPdriver.Res.LangStr.ar";
					RTLactive = true;
					break;
				case "ko":
					baseName = "SPdriver.Res.LangStr.ko";
					break;
				case "pt":
					baseName = "SPdriver.Res.LangStr.pt";
					break;
				case "ru":
					baseName = "SPdriver.Res.LangStr.ru";
					break;
				case "th":
					baseName = "SPdriver.Res.LangStr.th";
					break;
				case "nl":
					baseName = "SPdriver.Res.LangStr.nl";
					break;
				case "sv":
					baseName = "SPdriver.Res.LangStr.sv";
					break;
				case "pl":
					baseName = "SPdriver.Res.LangStr.pl";
					break;
				case "tr":
					baseName = "SPdriver.Res.LangStr.tr";
					break;
				// Both Norwegian written forms share one resource set, named "no".
				case "nn":
				case "nb":
					baseName = "SPdriver.Res.LangStr.no";
					break;
				case "da":
					baseName = "SPdriver.Res.LangStr.da";
					break;
				default:
					baseName = "SPdriver.Res.LangStr.en";
					break;
			}

			// culture and AllLanguageSetting keep the chosen culture and base name for other code
			// in the class; culture is also passed to the Msg_terminate lookup in the English
			// fallback.
			culture = CultureInfo.CurrentCulture;
			AllLanguageSetting = baseName;
			// The constructor loads nothing yet. A missing resource set only surfaces on the first
			// GetString, which is inside the try and so leads to the English fallback.
			ResourceManager resourceManager = new ResourceManager(baseName, typeof(SP3).Assembly);

			// GetString returns null for an absent key. Lookups followed by ToString() then throw
			// a NullReferenceException, while lookups without it just store null. Either kind of
			// exception jumps to the catch, and everything assigned before that point keeps the
			// chosen language.
			try
			{
				detectForm.Label_Warning.Text = resourceManager.GetString("Msg_check_environment").ToString();
				Menu_Calibration.Text = resourceManager.GetString("Menu_Calibration").ToString();
				Menu_ImageCalibration.Text = resourceManager.GetString("Menu_AutoCalibration").ToString();
				AutoStr = resourceManager.GetString("Menu_AutoCalibrationInfo").ToString();
				resStr = resourceManager.GetString("Menu_ReCalibration").ToString();
				resStr2 = resourceManager.GetString("Msg_New_FirstTime").ToString();
				failStr = resourceManager.GetString("Menu_AutoCalibrationFail").ToString();
				USBErrorStr = resourceManager.GetString("Msg_Error").ToString();
				Menu_Preview.Text = resourceManager.GetString("Menu_Preview").ToString();
				Menu_About.Text = resourceManager.GetString("Menu_About").ToString();
				Menu_Exit.Text = resourceManager.GetString("Menu_Exit").ToString();
				Msg_terminate = resourceManager.GetString("Msg_terminate");
				Msg_Calibration = resourceManager.GetString("Msg_Calibration");
				Msg_CalibrationFinish = resourceManager.GetString("Msg_CalibrationFinish");
				Msg_CalibrationFinishTitle = resourceManager.GetString("Update_Setting_Message");
				mouseModeToolStripMenuItem.Text = resourceManager.GetString("Msg_Mouse");
				touchDeviceToolStripMenuItem.Text = resourceManager.GetString("Msg_Touch");
				deviceCalibrationToolStripMenuItem.Text = resourceManager.GetString("Menu_DeviceCalibration");
				Msg_MaskProcess = resourceManager.GetString("Msg_New_Process");
				Menu_Mask_Calibration.Text = resourceManager.GetString("Msg_New_AutoActiveArea");
				Menu_Threshold_Adjust.Text = resourceManager.GetString("Msg_New_Sensitivity");
				autoMaskToolStripMenuItem.Text = resourceManager.GetString("Msg_New_Auto");
				manualMaskToolStripMenuItem.Text = resourceManager.GetString("Msg_New_Manual");
				Menu_CalibrationAuto.Text = resourceManager.GetString("Msg_New_Auto");
				Menu_CalibrationManual.Text = resourceManager.GetString("Msg_New_Manual");
				Msg_Maskpreviewlong = resourceManager.GetString("Msg_New_Replug");
				Msg_Automaskfail = resourceManager.GetString("Msg_New_AutoMaskFail");
				Msg_Long = resourceManager.GetString("Msg_New_Laserlong");
				Menu_LaserBeam_Adjust.Text = resourceManager.GetString("Msg_New_LaserBeamAdjust");
				LaserexitStr = resourceManager.GetString("Menu_Exit").ToString();
				SensitivityStr = resourceManager.GetString("Msg_New_Level").ToString();
				Menu_Default.Text = resourceManager.GetString("Msg_New_Default").ToString();
				// RTLactive is set in this method only in the Arabic case, so only then is the
				// context menu mirrored here.
				if (RTLactive)
				{
					contextMenuStrip1.RightToLeft = RightToLeft.Yes;
				}
				// These literal labels are replaced further down by the localized name plus MenuON
				// or MenuOFF. They only stay visible if the try fails between the two assignments,
				// because the catch does not set them.
				Menu_TouchFunction.Text = "Touch Function              On";
				toolStripMenuInstallation.Text = "Installation                 Off";
				richMsg1 = resourceManager.GetString("Msg_richTextBox_Warrning1").ToString();
				richMsg2 = resourceManager.GetString("Msg_richTextBox_Warrning2").ToString();
				PageUPMsg = resourceManager.GetString("Msg_UpPage").ToString();
				PageDownMsg = resourceManager.GetString("Msg_DownPage").ToString();
				LaserExitMsg = resourceManager.GetString("Msg_LaserExit").ToString();
				LaserP1PurposeMsg = resourceManager.GetString("Msg_LaserPurpose").ToString();
				LaserP1DirectionMsg = resourceManager.GetString("Msg_LaserDirection").ToString();
				LaserP2toohighMsg = resourceManager.GetString("Msg_P2TooHigh").ToString();
				LaserP2toolowMsg = resourceManager.GetString("Msg_P2TooLow").ToString();
				LaserP2CCMsg = resourceManager.GetString("Msg_P2CCLaser").ToString();
				LaserP2CMsg = resourceManager.GetString("Msg_P2CLaser").ToString();
				LaserP2ACCMsg = resourceManager.GetString("Msg_P2Accept").ToString();
				LaserP2ACCMsg2 = resourceManager.GetString("Msg_P2AcceptHigh").ToString();
				LaserP2GoodMsg = resourceManager.GetString("Msg_P2Good").ToString();
				LaserP2ScrewMsg = resourceManager.GetString("Msg_P2Screw").ToString();
				LaserP3halo = resourceManager.GetString("Msg_P3Halo").ToString();
				LaserP3haloNo = resourceManager.GetString("Msg_P3HaloNo").ToString();
				LaserP3haloGood = resourceManager.GetString("Msg_P3HaloGood").ToString();
				toolStripMenuTouchArea.Text = resourceManager.GetString("Msg_New_AutoActiveArea");
				toolStripMenuAAuto.Text = resourceManager.GetString("Msg_New_Auto");
				toolStripMenuAManual.Text = resourceManager.GetString("Msg_New_Manual");
				toolStripMenuLaserBeam.Text = resourceManager.GetString("Msg_New_LaserBeamAdjust");
				toolStripMenuCalibration.Text = resourceManager.GetString("Menu_Calibration");
				toolStripMenuCAuto.Text = resourceManager.GetString("Msg_New_Auto");
				toolStripMenuCManual.Text = resourceManager.GetString("Msg_New_Manual");
				toolStripMenuThreshold.Text = resourceManager.GetString("Msg_New_Sensitivity");
				toolStripMenuDefault.Text = resourceManager.GetString("Msg_New_Default");
				MenuON = resourceManager.GetString("Msg_ON");
				MenuOFF = resourceManager.GetString("Msg_OFF");
				InstallMode = resourceManager.GetString("Menu_installation");
				// The installation item starts out labelled Off and the touch function item On;
				// each label is the localized name, spaces, then the state word.
				toolStripMenuInstallation.Text = InstallMode + "          " + MenuOFF;
				Menu_SystemSetting.Text = resourceManager.GetString("Menu_SysSetting");
				InstallInfo = resourceManager.GetString("Msg_InstallInfo");
				TouchOFFInfo = resourceManager.GetString("Msg_TouchOFFInfo");
				ToucgFunInfo = resourceManager.GetString("Msg_Touchfunction");
				Menu_DeviceSetting.Text = resourceManager.GetString("Msg_Mode");
				Menu_TouchFunction.Text = ToucgFunInfo + "          " + MenuON;
				CDROM = resourceManager.GetString("Msg_CDROM");
				CDUpdate = resourceManager.GetString("Msg_CDUpdate");
				LoadFromCDROM = resourceManager.GetString("Msg_NewFromCDROM");
				RM_Step = resourceManager.GetString("Menu_RM_HotkeysStep");
				RM_Strip = resourceManager.GetString("Menu_RM_HotkeysStrip");
				RM_Setting = resourceManager.GetString("Menu_RM_HotkeysSetting");
				RM_ESC = resourceManager.GetString("Menu_RM_HotkeysESC");
				RMHotKeySettingToolStripMenuItem.Text = RM_Setting;
				DefaultStr = resourceManager.GetString("Msg_BeforeResetDefault");
			}
			catch
			{
				// The fallback reloads the English set and refills only a subset of the items.
				// Anything it does not set keeps what the try reached, or its previous value.
				// Menu_DeviceSetting is read here from key "Msg_Setting", whereas the try reads it
				// from "Msg_Mode".
				resourceManager = new ResourceManager("SPdriver.Res.LangStr.en", (typeof(SP3)).Assembly);
				detectForm.Label_Warning.Text = resourceManager.GetString("Msg_check_environment").ToString();
				Menu_Calibration.Text = resourceManager.GetString("Menu_Calibration").ToString();
				Menu_ImageCalibration.Text = resourceManager.GetString("Menu_AutoCalibration").ToString();
				AutoStr = resourceManager.GetString("Menu_AutoCalibrationInfo").ToString();
				resStr = resourceManager.GetString("Menu_ReCalibration").ToString();
				failStr = resourceManager.GetString("Menu_AutoCalibrationFail").ToString();
				USBErrorStr = resourceManager.GetString("Msg_Error").ToString();
				Menu_Preview.Text = resourceManager.GetString("Menu_Preview").ToString();
				Menu_About.Text = resourceManager.GetString("Menu_About").ToString();
				Menu_Exit.Text = resourceManager.GetString("Menu_Exit").ToString();
				// Only this lookup passes culture explicitly, so it asks for the current culture's
				// variant of Msg_terminate under the English base name.
				Msg_terminate = resourceManager.GetString("Msg_terminate", culture);
				Msg_Calibration = resourceManager.GetString("Msg_Calibration");
				Msg_CalibrationFinish = resourceManager.GetString("Msg_CalibrationFinish");
				Msg_CalibrationFinishTitle = resourceManager.GetString("Update_Setting_Message");
				Menu_DeviceSetting.Text = resourceManager.GetString("Msg_Setting");
				mouseModeToolStripMenuItem.Text = resourceManager.GetString("Msg_Mouse");
				touchDeviceToolStripMenuItem.Text = resourceManager.GetString("Msg_Touch");
				deviceCalibrationToolStripMenuItem.Text = resourceManager.GetString("Menu_DeviceCalibration");
			}
		}


		/// <summary>
		/// Both SessionEndReasons values run the same steps. They flush the HID input queue on
		/// OpenHIDHandle, stop image loading, and then run the reload button handler with null
		/// sender and args, so that handler must accept nulls.
		/// </summary>
		private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
		{
			switch (e.Reason)
			{
				case SessionEndReasons.Logoff:
					Win32Api.HidD_FlushQueue(OpenHIDHandle);
					StopLoadImage();
					btn_reload_Click(null, null);
					break;
				case SessionEndReasons.SystemShutdown:
					Win32Api.HidD_FlushQueue(OpenHIDHandle);
					StopLoadImage();
					btn_reload_Click(null, null);
					break;
			}
		}

		/// <summary>
		/// On Resume the device list is emptied and enumerated again. Only when at least one device
		/// is found is the first one selected, the tray icon set to the connected icon, and
		/// StartKiller called. Suspend, StatusChange and a resume that finds nothing leave the icon
		/// and state unchanged.
		/// </summary>
		private void SystemEvents_PowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
		{
			switch (e.Mode)
			{
				case Microsoft.Win32.PowerModes.Resume:
					VID_List.Items.Clear();
					VID_List.Text = string.Empty;
					// This call passes a zeroed vendor ID, empty type text, zero access and a
					// final 0. The device methods below instead pass DeviceType_List.Text,
					// GENERIC_READ|GENERIC_WRITE and 1.
					Win32Api.HIDD_ATTRIBUTES compareDevice = default(Win32Api.HIDD_ATTRIBUTES);
					compareDevice.VendorID = 0;
					ListForHidDevice(compareDevice, string.Empty, 0u, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 0);
					if (VID_List.Items.Count > 0)
					{
						VID_List.SelectedIndex = 0;
						if (notifyIcon1.Icon != null)
						{
							// The old icon is disposed before being replaced so repeated resumes
							// do not pile up icon handles. The new one is loaded from the embedded
							// resource "Connect.ico" in this type's namespace.
							notifyIcon1.Icon.Dispose();
						}
						notifyIcon1.Icon = new Icon(this.GetType(), "Connect.ico");
						StartKiller();
					}
					break;
				case Microsoft.Win32.PowerModes.StatusChange:
				case Microsoft.Win32.PowerModes.Suspend:
					break;
			}
		}

		/// <summary>
		/// Makes three request/reply exchanges that fill numeric_threshold, numeric_exposure and
		/// numeric_AGain in that order. A failed ReadFile returns at once, so the controls for the
		/// exchanges after it keep their old values.
		/// </summary>
		private void readMCU()
		{
			if (VID_List.Items.Count > 0)
			{
				VID_List.SelectedIndex = 0;
				// Opens the first listed device for read and write; the writes and reads below go
				// through OpenHIDHandle.
				ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
				uint NumBytesWritten = 0u;
				Byte[] Control_CMD = new Byte[65];
				Byte[] BufAck = new Byte[65];
				int NumberOfBytesRead = 0;
				Win32Api.OVERLAPPED Overlapped = default(Win32Api.OVERLAPPED);
				Overlapped.Offset = 0u;
				Overlapped.OffsetHigh = 0u;
				// Byte 0 is the HID report ID (0), which WriteFile on a HID handle expects first,
				// so the buffer is that byte plus 64 report bytes. This request is command 4 with
				// byte 3 = 16; readMask sends the same command with byte 3 = 4.
				Control_CMD[0] = 0;
				Control_CMD[1] = 4;
				Control_CMD[2] = 0;
				Control_CMD[3] = 16;
				Control_CMD[4] = 0;
				Win32Api.WriteFile(OpenHIDHandle, Control_CMD, 65, out NumBytesWritten, IntPtr.Zero);
				// The reply buffer is reused. Reading repeats until byte 1 echoes the command byte
				// sent in Control_CMD[1], and only that reply is copied into the control. A failed
				// read leaves the controls as they are.
				while (BufAck[1] != 4)
				{
					if (!Win32Api.ReadFile(OpenHIDHandle, BufAck, 65, out NumberOfBytesRead, ref Overlapped))
					{
						return;
					}
				}
				// The threshold is the single byte at offset 6 of the reply. Setting
				// NumericUpDown.Value throws ArgumentOutOfRangeException if the byte lies outside
				// the control's Minimum..Maximum.
				numeric_threshold.Value = BufAck[6];
				Control_CMD[0] = 0;
				Control_CMD[1] = 3;
				Control_CMD[2] = 16;
				Win32Api.WriteFile(OpenHIDHandle, Control_CMD, 65, out NumBytesWritten, IntPtr.Zero);
				// BufAck[1] still holds 4 from the previous reply, so this loop always reads at
				// least once.
				while (BufAck[1] != 3)
				{
					if (!Win32Api.ReadFile(OpenHIDHandle, BufAck, 65, out NumberOfBytesRead, ref Overlapped))
					{
						return;
					}
				}
				// The reply holds a 16-bit value with the low byte at offset 3 and the high byte
				// at offset 4. For example, bytes 0x34 and 0x12 give 0x12*256 + 0x34 = 4660.
				numeric_exposure.Value = BufAck[4] * 256 + BufAck[3];
				Control_CMD[0] = 0;
				Control_CMD[1] = 3;
				Control_CMD[2] = 32;
				// This reset is required because byte 1 already holds 3 from the exposure reply.
				// Without it the loop below would not read, and the gain would be taken from the
				// exposure reply.
				BufAck[1] = 0;
				Win32Api.WriteFile(OpenHIDHandle, Control_CMD, 65, out NumBytesWritten, IntPtr.Zero);
				while (BufAck[1] != 3)
				{
					if (!Win32Api.ReadFile(OpenHIDHandle, BufAck, 65, out NumberOfBytesRead, ref Overlapped))
					{
						return;
					}
				}
				numeric_AGain.Value = BufAck[4] * 256 + BufAck[3];
			}
		}

		/// <summary>
		/// Sends one report, command 3 with subcommand 0xF1, and reads no reply. Byte 3 carries
		/// Mode as 1 or 0, and bytes 4 and 5 are chosen from the mask state.
		/// </summary>
		private void UpdatePhotoCalibration(bool Mode)
		{
			if (VID_List.Items.Count > 0)
			{
				VID_List.SelectedIndex = 0;
				ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
				uint NumBytesWritten = 0u;
				Byte[] Control_CMD = new Byte[65];
				Win32Api.OVERLAPPED Overlapped = default(Win32Api.OVERLAPPED);
				Overlapped.Offset = 0u;
				Overlapped.OffsetHigh = 0u;
				Control_CMD[0] = 0;
				Control_CMD[1] = 3;
				Control_CMD[2] = 0xF1;
				if (Mode)
				{
					Control_CMD[3] = 1;
				}
				else
				{
					Control_CMD[3] = 0;
				}
				// In manual mask state radioButton1 is checked first, then radioButton2, then
				// DarkType decides. With both radios unchecked and DarkType false, the bytes match
				// radioButton1's. Outside manual mask state the pair 0x40, 2 is always sent,
				// whatever the radios or DarkType say.
				if (ManualMaskState)
				{
					if (fullpreviewDialog.radioButton1.Checked)
					{
						Control_CMD[4] = 0x10;
						Control_CMD[5] = 1;
					}
					else if (fullpreviewDialog.radioButton2.Checked)
					{
						Control_CMD[4] = 0x40;
						Control_CMD[5] = 4;
					}
					else if (!DarkType)
					{
						Control_CMD[4] = 0x10;
						Control_CMD[5] = 1;
					}
					else
					{
						Control_CMD[4] = 0x40;
						Control_CMD[5] = 4;
					}
				}
				else
				{
					Control_CMD[4] = 0x40;
					Control_CMD[5] = 2;
				}
				Win32Api.WriteFile(OpenHIDHandle, Control_CMD, 65, out NumBytesWritten, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Sends command 3 with subcommand 193, byte 3 mirroring checkBoxMask and all remaining
		/// bytes zero; no reply is read.
		/// </summary>
		private void UpdatePointMask()
		{
			if (VID_List.Items.Count > 0)
			{
				VID_List.SelectedIndex = 0;
				ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
				uint NumBytesWritten = 0u;
				Byte[] Control_CMD = new Byte[65];
				Win32Api.OVERLAPPED Overlapped = default(Win32Api.OVERLAPPED);
				Overlapped.Offset = 0u;
				Overlapped.OffsetHigh = 0u;
				Control_CMD[0] = 0;
				Control_CMD[1] = 3;
				Control_CMD[2] = 193;
				if (checkBoxMask.Checked)
				{
					Control_CMD[3] = 1;
				}
				else
				{
					Control_CMD[3] = 0;
				}
				Win32Api.WriteFile(OpenHIDHandle, Control_CMD, 65, out NumBytesWritten, IntPtr.Zero);
			}
		}


		/// <summary>
		/// Uses the same subcommand 0xF1 as UpdatePhotoCalibration, but the flag comes from
		/// checkBox3, byte 4 is always 0x10, and byte 5 stays 0, a value none of
		/// UpdatePhotoCalibration's branches sends.
		/// </summary>
		private void UpdateRGBCalibration()
		{
			if (VID_List.Items.Count > 0)
			{
				VID_List.SelectedIndex = 0;
				ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
				uint NumBytesWritten = 0u;
				Byte[] Control_CMD = new Byte[65];
				Win32Api.OVERLAPPED Overlapped = default(Win32Api.OVERLAPPED);
				Overlapped.Offset = 0u;
				Overlapped.OffsetHigh = 0u;
				Control_CMD[0] = 0;
				Control_CMD[1] = 3;
				Control_CMD[2] = 0xF1;
				if (checkBox3.Checked)
				{
					Control_CMD[3] = 1;
				}
				else
				{
					Control_CMD[3] = 0;
				}
				Control_CMD[4] = 0x10;
				Win32Api.WriteFile(OpenHIDHandle, Control_CMD, 65, out NumBytesWritten, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Requests the four mask corners with command 4 and byte 3 = 4, stores them in
		/// Global.MaskP1..MaskP4, and shows MaskP1..MaskP4 in labelM1..labelM4.
		/// </summary>
		private void readMask()
		{
			if (VID_List.Items.Count > 0)
			{
				VID_List.SelectedIndex = 0;
				ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
				uint NumBytesWritten = 0u;
				Byte[] Control_CMD = new Byte[65];
				Byte[] BufAck = new Byte[65];
				int NumberOfBytesRead = 0;
				Win32Api.OVERLAPPED Overlapped = default(Win32Api.OVERLAPPED);
				Overlapped.Offset = 0u;
				Overlapped.OffsetHigh = 0u;
				Control_CMD[0] = 0;
				Control_CMD[1] = 4;
				Control_CMD[2] = 0;
				Control_CMD[3] = 4;
				Win32Api.WriteFile(OpenHIDHandle, Control_CMD, 65, out NumBytesWritten, IntPtr.Zero);
				// Unlike readMCU, ReadFile's result is not used here, and the corners and labels
				// are rewritten on every pass. The values left behind are those of the reply whose
				// byte 1 is 4.
				while (BufAck[1] != 4)
				{
					Win32Api.ReadFile(OpenHIDHandle, BufAck, 65, out NumberOfBytesRead, ref Overlapped);
					// The reply holds four points, each X then Y, each low byte first, from byte 5
					// to byte 20. For example, byte 5 = 0x20 and byte 6 = 0x01 give MaskP1.X =
					// 288.
					Global.MaskP1.X = BufAck[6] * 256 + BufAck[5];
					Global.MaskP1.Y = BufAck[8] * 256 + BufAck[7];
					Global.MaskP2.X = BufAck[10] * 256 + BufAck[9];
					Global.MaskP2.Y = BufAck[12] * 256 + BufAck[11];
					Global.MaskP3.X = BufAck[14] * 256 + BufAck[13];
					Global.MaskP3.Y = BufAck[16] * 256 + BufAck[15];
					Global.MaskP4.X = BufAck[18] * 256 + BufAck[17];
					Global.MaskP4.Y = BufAck[20] * 256 + BufAck[19];
					labelM1.Text = "(" + MaskP1.X + "," + MaskP1.Y + ")";
					labelM2.Text = "(" + MaskP2.X + "," + MaskP2.Y + ")";
					labelM3.Text = "(" + MaskP3.X + "," + MaskP3.Y + ")";
					labelM4.Text = "(" + MaskP4.X + "," + MaskP4.Y + ")";
				}
			}
		}

		/// <summary>
		/// Writes PreMaskP1..PreMaskP4 using command 4 and byte 3 = 4, as readMask does, but with
		/// byte 2 = 1 where readMask sends 0. The enable byte is fixed at 1, and the points use the
		/// same byte layout readMask parses.
		/// </summary>
		private void SetPreMask()
		{
			if (VID_List.Items.Count > 0)
			{
				VID_List.SelectedIndex = 0;
				ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
				uint NumBytesWritten = 0u;
				Byte[] Control_CMD = new Byte[65];
				Win32Api.OVERLAPPED Overlapped = default(Win32Api.OVERLAPPED);
				Overlapped.Offset = 0u;
				Overlapped.OffsetHigh = 0u;
				Control_CMD[0] = 0;
				Control_CMD[1] = 4;
				Control_CMD[2] = 1;
				Control_CMD[3] = 4;
				Control_CMD[4] = 1;
				// Each coordinate is split into its low byte and then bits 8 to 15, so only the
				// low 16 bits are sent. For example, X = 1000 (0x03E8) goes out as 0xE8, 0x03,
				// while 70000 would arrive as 4464.
				Control_CMD[5] = (byte)(PreMaskP1.X & 0xFF);
				Control_CMD[6] = (byte)(PreMaskP1.X >> 8 & 0xFF);
				Control_CMD[7] = (byte)(PreMaskP1.Y & 0xFF);
				Control_CMD[8] = (byte)(PreMaskP1.Y >> 8 & 0xFF);

				Control_CMD[9] = (byte)(PreMaskP2.X & 0xFF);
				Control_CMD[10] = (byte)(PreMaskP2.X >> 8 & 0xFF);
				Control_CMD[11] = (byte)(PreMaskP2.Y & 0xFF);
				Control_CMD[12] = (byte)(PreMaskP2.Y >> 8 & 0xFF);

				Control_CMD[13] = (byte)(PreMaskP3.X & 0xFF);
				Control_CMD[14] = (byte)(PreMaskP3.X >> 8 & 0xFF);
				Control_CMD[15] = (byte)(PreMaskP3.Y & 0xFF);
				Control_CMD[16] = (byte)(PreMaskP3.Y >> 8 & 0xFF);

				Control_CMD[17] = (byte)(PreMaskP4.X & 0xFF);
				Control_CMD[18] = (byte)(PreMaskP4.X >> 8 & 0xFF);
				Control_CMD[19] = (byte)(PreMaskP4.Y & 0xFF);
				Control_CMD[20] = (byte)(PreMaskP4.Y >> 8 & 0xFF);
				Win32Api.WriteFile(OpenHIDHandle, Control_CMD, 65, out NumBytesWritten, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Does the same as SetPreMask, except that byte 4 follows checkBox2, so an unchecked box
		/// sends the points with 0 there.
		/// </summary>
		public void UpdatePreMask()
		{
			if (VID_List.Items.Count > 0)
			{
				VID_List.SelectedIndex = 0;
				ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
				uint NumBytesWritten = 0u;
				Byte[] Control_CMD = new Byte[65];
				Win32Api.OVERLAPPED Overlapped = default(Win32Api.OVERLAPPED);
				Overlapped.Offset = 0u;
				Overlapped.OffsetHigh = 0u;
				Control_CMD[0] = 0;
				Control_CMD[1] = 4;
				Control_CMD[2] = 1;
				Control_CMD[3] = 4;
				if (checkBox2.Checked)
				{
					Control_CMD[4] = 1;
				}
				else
				{
					Control_CMD[4] = 0;
				}
				Control_CMD[5] = (byte)(PreMaskP1.X & 0xFF);
				Control_CMD[6] = (byte)(PreMaskP1.X >> 8 & 0xFF);
				Control_CMD[7] = (byte)(PreMaskP1.Y & 0xFF);
				Control_CMD[8] = (byte)(PreMaskP1.Y >> 8 & 0xFF);

				Control_CMD[9] = (byte)(PreMaskP2.X & 0xFF);
				Control_CMD[10] = (byte)(PreMaskP2.X >> 8 & 0xFF);
				Control_CMD[11] = (byte)(PreMaskP2.Y & 0xFF);
				Control_CMD[12] = (byte)(PreMaskP2.Y >> 8 & 0xFF);

				Control_CMD[13] = (byte)(PreMaskP3.X & 0xFF);
				Control_CMD[14] = (byte)(PreMaskP3.X >> 8 & 0xFF);
				Control_CMD[15] = (byte)(PreMaskP3.Y & 0xFF);
				Control_CMD[16] = (byte)(PreMaskP3.Y >> 8 & 0xFF);

				Control_CMD[17] = (byte)(PreMaskP4.X & 0xFF);
				Control_CMD[18] = (byte)(PreMaskP4.X >> 8 & 0xFF);
				Control_CMD[19] = (byte)(PreMaskP4.Y & 0xFF);
				Control_CMD[20] = (byte)(PreMaskP4.Y >> 8 & 0xFF);
				Win32Api.WriteFile(OpenHIDHandle, Control_CMD, 65, out NumBytesWritten, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Uses the same layout and checkBox2 flag as UpdatePreMask, but sends MaskP1..MaskP4, the
		/// points readMask shows in its labels, instead of the PreMask points.
		/// </summary>
		public void UpdateMask()
		{
			if (VID_List.Items.Count > 0)
			{
				VID_List.SelectedIndex = 0;
				ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
				uint NumBytesWritten = 0u;
				Byte[] Control_CMD = new Byte[65];
				Win32Api.OVERLAPPED Overlapped = default(Win32Api.OVERLAPPED);
				Overlapped.Offset = 0u;
				Overlapped.OffsetHigh = 0u;
				Control_CMD[0] = 0;
				Control_CMD[1] = 4;
				Control_CMD[2] = 1;
				Control_CMD[3] = 4;
				if (checkBox2.Checked)
				{
					Control_CMD[4] = 1;
				}
				else
				{
					Control_CMD[4] = 0;
				}
				Control_CMD[5] = (byte)(MaskP1.X & 0xFF);
				Control_CMD[6] = (byte)(MaskP1.X >> 8 & 0xFF);
				Control_CMD[7] = (byte)(MaskP1.Y & 0xFF);
				Control_CMD[8] = (byte)(MaskP1.Y >> 8 & 0xFF);

				Control_CMD[9] = (byte)(MaskP2.X & 0xFF);
				Control_CMD[10] = (byte)(MaskP2.X >> 8 & 0xFF);
				Control_CMD[11] = (byte)(MaskP2.Y & 0xFF);
				Control_CMD[12] = (byte)(MaskP2.Y >> 8 & 0xFF);

				Control_CMD[13] = (byte)(MaskP3.X & 0xFF);
				Control_CMD[14] = (byte)(MaskP3.X >> 8 & 0xFF);
				Control_CMD[15] = (byte)(MaskP3.Y & 0xFF);
				Control_CMD[16] = (byte)(MaskP3.Y >> 8 & 0xFF);

				Control_CMD[17] = (byte)(MaskP4.X & 0xFF);
				Control_CMD[18] = (byte)(MaskP4.X >> 8 & 0xFF);
				Control_CMD[19] = (byte)(MaskP4.Y & 0xFF);
				Control_CMD[20] = (byte)(MaskP4.Y >> 8 & 0xFF);
				Win32Api.WriteFile(OpenHIDHandle, Control_CMD, 65, out NumBytesWritten, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Sends command 3 with subcommand 49 and reads no reply. A mode of 0 sends one gain value
		/// from the preview dialog; any other mode sends the 5x5 RegionGain table and the grid
		/// edges from RegionGridX and RegionGridY.
		/// </summary>
		public void UpdateDigitalGain(int mode)
		{
			if (VID_List.Items.Count > 0)
			{
				VID_List.SelectedIndex = 0;
				ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
				uint NumBytesWritten = 0u;
				Byte[] Control_CMD = new Byte[65];

				Win32Api.OVERLAPPED Overlapped = default(Win32Api.OVERLAPPED);
				Overlapped.Offset = 0u;
				Overlapped.OffsetHigh = 0u;


				Control_CMD[0] = 0;
				Control_CMD[1] = 3;
				Control_CMD[2] = 49;

				if (mode == 0)
				{
					Control_CMD[3] = 0;
					// The explicit decimal-to-byte conversion drops the fraction and throws
					// OverflowException outside 0..255, so the control's range must stay within
					// that.
					Control_CMD[4] = (byte)fullpreviewDialog.numeric_DGain.Value;
				}
				else
				{
					Control_CMD[3] = 1;
					Control_CMD[4] = 0;
					// The table is packed with the first index varying fastest, so RegionGain[i,
					// j] goes to byte 5 + i + 5*j; for example, [2,3] goes to byte 22. Byte 4
					// stays 0 in this mode.
					Control_CMD[5] = (byte)Global.RegionGain[0, 0];
					Control_CMD[6] = (byte)Global.RegionGain[1, 0];
					Control_CMD[7] = (byte)Global.RegionGain[2, 0];
					Control_CMD[8] = (byte)Global.RegionGain[3, 0];
					Control_CMD[9] = (byte)Global.RegionGain[4, 0];

					Control_CMD[10] = (byte)Global.RegionGain[0, 1];
					Control_CMD[11] = (byte)Global.RegionGain[1, 1];
					Control_CMD[12] = (byte)Global.RegionGain[2, 1];
					Control_CMD[13] = (byte)Global.RegionGain[3, 1];
					Control_CMD[14] = (byte)Global.RegionGain[4, 1];

					Control_CMD[15] = (byte)Global.RegionGain[0, 2];
					Control_CMD[16] = (byte)Global.RegionGain[1, 2];
					Control_CMD[17] = (byte)Global.RegionGain[2, 2];
					Control_CMD[18] = (byte)Global.RegionGain[3, 2];
					Control_CMD[19] = (byte)Global.RegionGain[4, 2];

					Control_CMD[20] = (byte)Global.RegionGain[0, 3];
					Control_CMD[21] = (byte)Global.RegionGain[1, 3];
					Control_CMD[22] = (byte)Global.RegionGain[2, 3];
					Control_CMD[23] = (byte)Global.RegionGain[3, 3];
					Control_CMD[24] = (byte)Global.RegionGain[4, 3];

					Control_CMD[25] = (byte)Global.RegionGain[0, 4];
					Control_CMD[26] = (byte)Global.RegionGain[1, 4];
					Control_CMD[27] = (byte)Global.RegionGain[2, 4];
					Control_CMD[28] = (byte)Global.RegionGain[3, 4];
					Control_CMD[29] = (byte)Global.RegionGain[4, 4];

					// Six X edges fill bytes 30 to 41 and six Y edges fill bytes 42 to 53, each
					// low byte first. That is one more entry per axis than the five gain indexes,
					// and bytes 54 to 64 stay zero.
					Control_CMD[30] = (byte)(Global.RegionGridX[0] & 0xFF);
					Control_CMD[31] = (byte)(Global.RegionGridX[0] >> 8 & 0xFF);
					Control_CMD[32] = (byte)(Global.RegionGridX[1] & 0xFF);
					Control_CMD[33] = (byte)(Global.RegionGridX[1] >> 8 & 0xFF);
					Control_CMD[34] = (byte)(Global.RegionGridX[2] & 0xFF);
					Control_CMD[35] = (byte)(Global.RegionGridX[2] >> 8 & 0xFF);
					Control_CMD[36] = (byte)(Global.RegionGridX[3] & 0xFF);
					Control_CMD[37] = (byte)(Global.RegionGridX[3] >> 8 & 0xFF);
					Control_CMD[38] = (byte)(Global.RegionGridX[4] & 0xFF);
					Control_CMD[39] = (byte)(Global.RegionGridX[4] >> 8 & 0xFF);
					Control_CMD[40] = (byte)(Global.RegionGridX[5] & 0xFF);
					Control_CMD[41] = (byte)(Global.RegionGridX[5] >> 8 & 0xFF);

					Control_CMD[42] = (byte)(Global.RegionGridY[0] & 0xFF);
					Control_CMD[43] = (byte)(Global.RegionGridY[0] >> 8 & 0xFF);
					Control_CMD[44] = (byte)(Global.RegionGridY[1] & 0xFF);
					Control_CMD[45] = (byte)(Global.RegionGridY[1] >> 8 & 0xFF);
					Control_CMD[46] = (byte)(Global.RegionGridY[2] & 0xFF);
					Control_CMD[47] = (byte)(Global.RegionGridY[2] >> 8 & 0xFF);
					Control_CMD[48] = (byte)(Global.RegionGridY[3] & 0xFF);
					Control_CMD[49] = (byte)(Global.RegionGridY[3] >> 8 & 0xFF);
					Control_CMD[50] = (byte)(Global.RegionGridY[4] & 0xFF);
					Control_CMD[51] = (byte)(Global.RegionGridY[4] >> 8 & 0xFF);
					Control_CMD[52] = (byte)(Global.RegionGridY[5] & 0xFF);
					Control_CMD[53] = (byte)(Global.RegionGridY[5] >> 8 & 0xFF);
				}
				Win32Api.WriteFile(OpenHIDHandle, Control_CMD, 65, out NumBytesWritten, IntPtr.Zero);
			}
		}
	}
}
