/*
 * Loads and saves calibration, mask, exposure and region-gain settings in the "defaults" section
 * of INI files in the startup folder, and pushes them into fields, controls and the shared
 * SP3.Global arrays. It also moves the calibration target between screen corners, builds the
 * warper from the four source corners, and runs the preview dialog. That dialog's handlers, its
 * 500 ms polling timer and checkBox1 are set up together when it opens and torn down together when
 * it closes. ReadINI reads every key that writeINI writes, plus the PreMask keys, which only
 * writeINIPreMask stores.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.Security.Cryptography;
using System.Management;

namespace SPdriver
{
	public partial class SP3 : Form
	{
		/// <summary>
		/// Each value goes through Convert.ToInt32, so text that is not an integer throws partway
		/// through and leaves the remaining fields at their old values. Setting a NumericUpDown
		/// Value outside its Minimum..Maximum also throws.
		/// </summary>
		public void ReadINI()
		{
			// The check concatenates the path while the open uses Path.Combine; both name the same
			// file under Application.StartupPath.
			if (File.Exists(Application.StartupPath + "\\defaultsetting.ini"))
			{
				using (TINI tINI = new TINI(Path.Combine(Application.StartupPath, "defaultsetting.ini")))
				{
					srcX[0] = Convert.ToInt32(tINI.getKeyValue("defaults", "X0"));
					srcY[0] = Convert.ToInt32(tINI.getKeyValue("defaults", "Y0"));
					srcX[1] = Convert.ToInt32(tINI.getKeyValue("defaults", "X1"));
					srcY[1] = Convert.ToInt32(tINI.getKeyValue("defaults", "Y1"));
					srcX[2] = Convert.ToInt32(tINI.getKeyValue("defaults", "X2"));
					srcY[2] = Convert.ToInt32(tINI.getKeyValue("defaults", "Y2"));
					srcX[3] = Convert.ToInt32(tINI.getKeyValue("defaults", "X3"));
					srcY[3] = Convert.ToInt32(tINI.getKeyValue("defaults", "Y3"));
					numeric_threshold.Value = Convert.ToInt32(tINI.getKeyValue("defaults", "Threshold"));
					numeric_exposure.Value = Convert.ToInt32(tINI.getKeyValue("defaults", "Exposure"));
					// The fields are copied back from the controls so they hold exactly what the
					// controls accepted.
					MThreshold = (int)numeric_threshold.Value;
					MExposure = (int)numeric_exposure.Value;
					// Only 1 selects the front mode (MaskCeiling false); 0 or any other number
					// selects ceiling mode. writeINI stores "1" or "0" from radioFront to match.
					if (Convert.ToInt32(tINI.getKeyValue("defaults", "FrontCeiling")) == 1)
					{
						radioFront.Checked = true;
						MaskCeiling = false;
					}
					else
					{
						radioCeiling.Checked = true;
						MaskCeiling = true;
					}
					// The mask corners go into SP3.Global. The PreMask corners are read here but
					// written only by writeINIPreMask.
					SP3.Global.MaskP1.X = Convert.ToInt32(tINI.getKeyValue("defaults", "MX1"));
					SP3.Global.MaskP1.Y = Convert.ToInt32(tINI.getKeyValue("defaults", "MY1"));
					SP3.Global.MaskP2.X = Convert.ToInt32(tINI.getKeyValue("defaults", "MX2"));
					SP3.Global.MaskP2.Y = Convert.ToInt32(tINI.getKeyValue("defaults", "MY2"));
					SP3.Global.MaskP3.X = Convert.ToInt32(tINI.getKeyValue("defaults", "MX3"));
					SP3.Global.MaskP3.Y = Convert.ToInt32(tINI.getKeyValue("defaults", "MY3"));
					SP3.Global.MaskP4.X = Convert.ToInt32(tINI.getKeyValue("defaults", "MX4"));
					SP3.Global.MaskP4.Y = Convert.ToInt32(tINI.getKeyValue("defaults", "MY4"));
					PreMaskP1.X = Convert.ToInt32(tINI.getKeyValue("defaults", "PMX1"));
					PreMaskP1.Y = Convert.ToInt32(tINI.getKeyValue("defaults", "PMY1"));
					PreMaskP2.X = Convert.ToInt32(tINI.getKeyValue("defaults", "PMX2"));
					PreMaskP2.Y = Convert.ToInt32(tINI.getKeyValue("defaults", "PMY2"));
					PreMaskP3.X = Convert.ToInt32(tINI.getKeyValue("defaults", "PMX3"));
					PreMaskP3.Y = Convert.ToInt32(tINI.getKeyValue("defaults", "PMY3"));
					PreMaskP4.X = Convert.ToInt32(tINI.getKeyValue("defaults", "PMX4"));
					PreMaskP4.Y = Convert.ToInt32(tINI.getKeyValue("defaults", "PMY4"));
					textBoxP1X.Text = MaskP1.X.ToString();
					textBoxP1Y.Text = MaskP1.Y.ToString();
					textBoxP2X.Text = MaskP2.X.ToString();
					textBoxP2Y.Text = MaskP2.Y.ToString();
					textBoxP3X.Text = MaskP3.X.ToString();
					textBoxP3Y.Text = MaskP3.Y.ToString();
					textBoxP4X.Text = MaskP4.X.ToString();
					textBoxP4Y.Text = MaskP4.Y.ToString();
					numeric_AGain.Value = Convert.ToInt32(tINI.getKeyValue("defaults", "AGain"));
					// The key names carry the indexes: DRX0..DRX5 and DRY0..DRY5 fill six grid
					// entries per axis, and DRGainRC fills RegionGain[R, C], so "DRGain31" lands
					// in [3, 1] of the 5 by 5 table.
					SP3.Global.RegionGridX[0] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRX0"));
					SP3.Global.RegionGridX[1] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRX1"));
					SP3.Global.RegionGridX[2] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRX2"));
					SP3.Global.RegionGridX[3] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRX3"));
					SP3.Global.RegionGridX[4] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRX4"));
					SP3.Global.RegionGridX[5] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRX5"));
					SP3.Global.RegionGridY[0] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRY0"));
					SP3.Global.RegionGridY[1] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRY1"));
					SP3.Global.RegionGridY[2] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRY2"));
					SP3.Global.RegionGridY[3] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRY3"));
					SP3.Global.RegionGridY[4] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRY4"));
					SP3.Global.RegionGridY[5] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRY5"));
					SP3.Global.RegionGain[0, 0] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain00"));
					SP3.Global.RegionGain[0, 1] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain01"));
					SP3.Global.RegionGain[0, 2] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain02"));
					SP3.Global.RegionGain[0, 3] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain03"));
					SP3.Global.RegionGain[0, 4] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain04"));
					SP3.Global.RegionGain[1, 0] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain10"));
					SP3.Global.RegionGain[1, 1] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain11"));
					SP3.Global.RegionGain[1, 2] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain12"));
					SP3.Global.RegionGain[1, 3] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain13"));
					SP3.Global.RegionGain[1, 4] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain14"));
					SP3.Global.RegionGain[2, 0] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain20"));
					SP3.Global.RegionGain[2, 1] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain21"));
					SP3.Global.RegionGain[2, 2] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain22"));
					SP3.Global.RegionGain[2, 3] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain23"));
					SP3.Global.RegionGain[2, 4] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain24"));
					SP3.Global.RegionGain[3, 0] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain30"));
					SP3.Global.RegionGain[3, 1] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain31"));
					SP3.Global.RegionGain[3, 2] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain32"));
					SP3.Global.RegionGain[3, 3] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain33"));
					SP3.Global.RegionGain[3, 4] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain34"));
					SP3.Global.RegionGain[4, 0] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain40"));
					SP3.Global.RegionGain[4, 1] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain41"));
					SP3.Global.RegionGain[4, 2] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain42"));
					SP3.Global.RegionGain[4, 3] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain43"));
					SP3.Global.RegionGain[4, 4] = Convert.ToInt32(tINI.getKeyValue("defaults", "DRGain44"));
					// These run only after every value is loaded, so each one pushes the new
					// settings rather than a mix of old and new.
					UpdateThreshold();
					UpdateExposure();
					UpdateMask();
					UpdateRGBCalibration();
					UpdateAnalogGain();
					UpdateDigitalGain(1);
					// Each label shows a corner as "(x,y)"; for example srcX[0] = 120 and srcY[0]
					// = 80 gives "(120,80)".
					Pt1_list.Text = "(" + srcX[0] + "," + srcY[0] + ")";
					Pt2_list.Text = "(" + srcX[1] + "," + srcY[1] + ")";
					Pt3_list.Text = "(" + srcX[2] + "," + srcY[2] + ")";
					Pt4_list.Text = "(" + srcX[3] + "," + srcY[3] + ")";
					// The return leaves the using block, which disposes tINI, and skips the
					// missing-file message below.
					return;
				}
			}
			// Reached only when defaultsetting.ini is absent; nothing is loaded in that case.
			MessageBox.Show("defaultsetting.ini file is not exist.");
		}

		/// <summary>
		/// readFlash runs first, so the warper's source corners are whatever srcX/srcY hold after
		/// it. setDestination and setSource must both come before computeWarp.
		/// </summary>
		public void loadCalibrationData()
		{
			readFlash();
			JitterSmooth((int)numeric_smoothing.Value);
			InitialMaskBufferData();
			DrawCalibrationPoint();
			// Destination corners are the screen inset by calibrationMargin on every side, in the
			// order top-left, top-right, bottom-left, bottom-right. With 1920 wide and a margin of
			// 0.1, the x values are 192 and 1728.
			warper.setDestination(screenWidth * calibrationMargin, screenHeight * calibrationMargin, screenWidth * (1f - calibrationMargin), screenHeight * calibrationMargin, screenWidth * calibrationMargin, screenHeight * (1f - calibrationMargin), screenWidth * (1f - calibrationMargin), screenHeight * (1f - calibrationMargin));
			warper.setSource(srcX[0], srcY[0], srcX[1], srcY[1], srcX[2], srcY[2], srcX[3], srcY[3]);
			warper.computeWarp();
			cursorControl = true;
			// The percentage this returns is discarded here.
			UpdateTrackingUtilization();
		}

		/// <summary>
		/// Shows the calibration-finished message in a modal 200-pixel-wide dialog, centred
		/// horizontally and one third of the way down; ShowDialog blocks until that dialog closes.
		/// </summary>
		public void loadCalibrationDataInfo()
		{
			DetectInterfereForm detectInterfereForm = new DetectInterfereForm();
			detectInterfereForm.Text = "";
			detectInterfereForm.timer1.Interval = 1000;
			detectInterfereForm.Width = 200;
			detectInterfereForm.Label_Warning.Text = Msg_CalibrationFinish;
			detectInterfereForm.Label_Warning.Location = new Point((detectInterfereForm.Width - detectInterfereForm.Label_Warning.Width) / 2, detectInterfereForm.Height / 3);
			detectInterfereForm.ShowDialog();
		}

		/// <summary>
		/// Shows the cursor again, then reuses the write-flash button handler with null sender and
		/// args.
		/// </summary>
		public void saveCalibrationData()
		{
			Cursor.Show();
			btn_writeFlash_Click(null, null);
		}

		/// <summary>
		/// Only the eight PreMask keys are written, and only into an existing file; a missing file
		/// is not created and no message appears.
		/// </summary>
		public void writeINIPreMask()
		{
			if (File.Exists(Application.StartupPath + "\\defaultsetting.ini"))
			{
				using (TINI tINI = new TINI(Path.Combine(Application.StartupPath, "defaultsetting.ini")))
				{
					tINI.setKeyValue("defaults", "PMX1", PreMaskP1.X.ToString());
					tINI.setKeyValue("defaults", "PMY1", PreMaskP1.Y.ToString());
					tINI.setKeyValue("defaults", "PMX2", PreMaskP2.X.ToString());
					tINI.setKeyValue("defaults", "PMY2", PreMaskP2.Y.ToString());
					tINI.setKeyValue("defaults", "PMX3", PreMaskP3.X.ToString());
					tINI.setKeyValue("defaults", "PMY3", PreMaskP3.Y.ToString());
					tINI.setKeyValue("defaults", "PMX4", PreMaskP4.X.ToString());
					tINI.setKeyValue("defaults", "PMY4", PreMaskP4.Y.ToString());
				}
				// The message is shown after the using block has disposed tINI.
				MessageBox.Show("Save PreMask data.");
			}
		}

		/// <summary>
		/// Does nothing when config.ini is missing.
		/// </summary>
		public void writeConfigToINI(int setting)
		{
			if (File.Exists(Application.StartupPath + "\\config.ini"))
			{
				using (TINI tINI = new TINI(Path.Combine(Application.StartupPath, "config.ini")))
				{
					tINI.setKeyValue("defaults", "ReStart", setting.ToString());
				}
			}
		}

		/// <summary>
		/// Returns 0 both when config.ini is missing and when ReStart is stored as 0, so callers
		/// cannot tell the two apart.
		/// </summary>
		public int ReadConfigFromINI()
		{
			if (File.Exists(Application.StartupPath + "\\config.ini"))
			{
				using (TINI tINI = new TINI(Path.Combine(Application.StartupPath, "config.ini")))
				{
					return Convert.ToInt32(tINI.getKeyValue("defaults", "ReStart"));
				}
			}
			return 0;
		}

		/// <summary>
		/// Writes every key ReadINI reads except the PMX/PMY pair. Unlike ReadINI, a missing file
		/// is skipped silently.
		/// </summary>
		public void writeINI()
		{
			if (File.Exists(Application.StartupPath + "\\defaultsetting.ini"))
			{
				using (TINI tINI = new TINI(Path.Combine(Application.StartupPath, "defaultsetting.ini")))
				{
					tINI.setKeyValue("defaults", "X0", srcX[0].ToString());
					tINI.setKeyValue("defaults", "Y0", srcY[0].ToString());
					tINI.setKeyValue("defaults", "X1", srcX[1].ToString());
					tINI.setKeyValue("defaults", "Y1", srcY[1].ToString());
					tINI.setKeyValue("defaults", "X2", srcX[2].ToString());
					tINI.setKeyValue("defaults", "Y2", srcY[2].ToString());
					tINI.setKeyValue("defaults", "X3", srcX[3].ToString());
					tINI.setKeyValue("defaults", "Y3", srcY[3].ToString());
					tINI.setKeyValue("defaults", "Threshold", numeric_threshold.Value.ToString());
					tINI.setKeyValue("defaults", "Exposure", numeric_exposure.Value.ToString());
					tINI.setKeyValue("defaults", "MX1", MaskP1.X.ToString());
					tINI.setKeyValue("defaults", "MY1", MaskP1.Y.ToString());
					tINI.setKeyValue("defaults", "MX2", MaskP2.X.ToString());
					tINI.setKeyValue("defaults", "MY2", MaskP2.Y.ToString());
					tINI.setKeyValue("defaults", "MX3", MaskP3.X.ToString());
					tINI.setKeyValue("defaults", "MY3", MaskP3.Y.ToString());
					tINI.setKeyValue("defaults", "MX4", MaskP4.X.ToString());
					tINI.setKeyValue("defaults", "MY4", MaskP4.Y.ToString());
					if (radioFront.Checked)
					{
						tINI.setKeyValue("defaults", "FrontCeiling", "1");
					}
					else
					{
						tINI.setKeyValue("defaults", "FrontCeiling", "0");
					}
					tINI.setKeyValue("defaults", "AGain", numeric_AGain.Value.ToString());
					tINI.setKeyValue("defaults", "DRX0", SP3.Global.RegionGridX[0].ToString());
					tINI.setKeyValue("defaults", "DRX1", SP3.Global.RegionGridX[1].ToString());
					tINI.setKeyValue("defaults", "DRX2", SP3.Global.RegionGridX[2].ToString());
					tINI.setKeyValue("defaults", "DRX3", SP3.Global.RegionGridX[3].ToString());
					tINI.setKeyValue("defaults", "DRX4", SP3.Global.RegionGridX[4].ToString());
					tINI.setKeyValue("defaults", "DRX5", SP3.Global.RegionGridX[5].ToString());
					tINI.setKeyValue("defaults", "DRY0", SP3.Global.RegionGridY[0].ToString());
					tINI.setKeyValue("defaults", "DRY1", SP3.Global.RegionGridY[1].ToString());
					tINI.setKeyValue("defaults", "DRY2", SP3.Global.RegionGridY[2].ToString());
					tINI.setKeyValue("defaults", "DRY3", SP3.Global.RegionGridY[3].ToString());
					tINI.setKeyValue("defaults", "DRY4", SP3.Global.RegionGridY[4].ToString());
					tINI.setKeyValue("defaults", "DRY5", SP3.Global.RegionGridY[5].ToString());
					tINI.setKeyValue("defaults", "DRGain00", SP3.Global.RegionGain[0, 0].ToString());
					tINI.setKeyValue("defaults", "DRGain01", SP3.Global.RegionGain[0, 1].ToString());
					tINI.setKeyValue("defaults", "DRGain02", SP3.Global.RegionGain[0, 2].ToString());
					tINI.setKeyValue("defaults", "DRGain03", SP3.Global.RegionGain[0, 3].ToString());
					tINI.setKeyValue("defaults", "DRGain04", SP3.Global.RegionGain[0, 4].ToString());
					tINI.setKeyValue("defaults", "DRGain10", SP3.Global.RegionGain[1, 0].ToString());
					tINI.setKeyValue("defaults", "DRGain11", SP3.Global.RegionGain[1, 1].ToString());
					tINI.setKeyValue("defaults", "DRGain12", SP3.Global.RegionGain[1, 2].ToString());
					tINI.setKeyValue("defaults", "DRGain13", SP3.Global.RegionGain[1, 3].ToString());
					tINI.setKeyValue("defaults", "DRGain14", SP3.Global.RegionGain[1, 4].ToString());
					tINI.setKeyValue("defaults", "DRGain20", SP3.Global.RegionGain[2, 0].ToString());
					tINI.setKeyValue("defaults", "DRGain21", SP3.Global.RegionGain[2, 1].ToString());
					tINI.setKeyValue("defaults", "DRGain22", SP3.Global.RegionGain[2, 2].ToString());
					tINI.setKeyValue("defaults", "DRGain23", SP3.Global.RegionGain[2, 3].ToString());
					tINI.setKeyValue("defaults", "DRGain24", SP3.Global.RegionGain[2, 4].ToString());
					tINI.setKeyValue("defaults", "DRGain30", SP3.Global.RegionGain[3, 0].ToString());
					tINI.setKeyValue("defaults", "DRGain31", SP3.Global.RegionGain[3, 1].ToString());
					tINI.setKeyValue("defaults", "DRGain32", SP3.Global.RegionGain[3, 2].ToString());
					tINI.setKeyValue("defaults", "DRGain33", SP3.Global.RegionGain[3, 3].ToString());
					tINI.setKeyValue("defaults", "DRGain34", SP3.Global.RegionGain[3, 4].ToString());
					tINI.setKeyValue("defaults", "DRGain40", SP3.Global.RegionGain[4, 0].ToString());
					tINI.setKeyValue("defaults", "DRGain41", SP3.Global.RegionGain[4, 1].ToString());
					tINI.setKeyValue("defaults", "DRGain42", SP3.Global.RegionGain[4, 2].ToString());
					tINI.setKeyValue("defaults", "DRGain43", SP3.Global.RegionGain[4, 3].ToString());
					tINI.setKeyValue("defaults", "DRGain44", SP3.Global.RegionGain[4, 4].ToString());
				}
			}
		}

		/// <summary>
		/// Returns the area enclosed by the four calibrated corners as a percentage of a fixed 2593
		/// by 1953 area shrunk by calibrationMargin on both sides.
		/// </summary>
		private float UpdateTrackingUtilization()
		{
			float insetArea = (1f - 2f * calibrationMargin) * 2593f * (1f - 2f * calibrationMargin) * 1953f;
			// The corners are ordered top-left, top-right, bottom-left, bottom-right, so 0–3 and
			// 1–2 are the diagonals, and half the absolute cross product of the diagonals is the
			// quadrilateral's area. Corners (0,0), (1000,0), (0,1000), (1000,1000) give
			// 0.5·|1000·(−1000) − (−1000)·(−1000)| = 1,000,000; with a margin of 0.1 that is about
			// 30.9 percent.
			float calibratedArea = 0.5f * Math.Abs((srcX[1] - srcX[2]) * (srcY[0] - srcY[3]) - (srcX[0] - srcX[3]) * (srcY[1] - srcY[2]));
			return calibratedArea / insetArea * 100f;
		}

		private void CalibrationForm_KeyDown(object sender, KeyEventArgs e)
		{
			// The key code is compared as a byte; 27 is Keys.Escape, and any other key is ignored.
			byte b = (byte)e.KeyCode;
			if (b == 27)
			{
				// Looks up the window titled "LightPenIII" first and falls back to AppName when it
				// is not found, then sends that window message 32791.
				IntPtr hWnd = Win32Api.FindWindow(null, "LightPenIII");
				if (hWnd == IntPtr.Zero)
				{
					hWnd = Win32Api.FindWindow(null, AppName);
				}
				Win32Api.SendMessage(hWnd, 32791u, IntPtr.Zero, IntPtr.Zero);
				Cursor.Show();
				// Close and Dispose end the calibration window; the flags are then reset and
				// StartHID is called, so tracking resumes in the idle state 0.
				CalibrationForm.Close();
				CalibrationForm.Dispose();
				cursorControl = true;
				IntoCalibration = false;
				StartHID();
				calibrationState = 0;
			}
		}

		/// <summary>
		/// Starts a tween that moves the target to the next corner of the screen inset by
		/// calibrationMargin2. Ceiling mode goes to top-right, bottom-left, then top-left for
		/// states 2, 3 and 4; front mode goes to bottom-left, top-right, then bottom-right. Any
		/// other state moves nothing.
		/// </summary>
		private void Masktarget_Click()
		{
			if (pointcount < 4)
			{
				if (MaskCeiling)
				{
					switch (MaskcalibrationState)
					{
					case 2:
						// Half the target size is subtracted so the target's centre lands on the
						// inset point. With width 1920, margin 0.05 and a 40-pixel target, x =
						// 1920 − (96 + 20) = 1804, so the centre is at 1824.
						tween1.startTweenEvent(target, (int)(screenWidth - (screenWidth * calibrationMargin2 + target.Width / 2)), (int)(screenHeight * calibrationMargin2) - target.Height / 2, "easeoutexpo", 60);
						break;
					case 3:
						tween1.startTweenEvent(target, (int)(screenWidth * calibrationMargin2 - target.Width / 2), (int)(screenHeight - (screenHeight * calibrationMargin2 + target.Height / 2)), "easeoutexpo", 60);
						break;
					case 4:
						tween1.startTweenEvent(target, (int)(screenWidth * calibrationMargin2) - target.Width / 2, (int)(screenHeight * calibrationMargin2) - target.Height / 2, "easeoutexpo", 60);
						break;
					}
				}
				else
				{
					switch (MaskcalibrationState)
					{
					case 2:
						tween1.startTweenEvent(target, (int)(screenWidth * calibrationMargin2 - target.Width / 2), (int)(screenHeight - (screenHeight * calibrationMargin2 + target.Height / 2)), "easeoutexpo", 60);
						break;
					case 3:
						tween1.startTweenEvent(target, (int)(screenWidth - (screenWidth * calibrationMargin2 + target.Width / 2)), (int)(screenHeight * calibrationMargin2) - target.Height / 2, "easeoutexpo", 60);
						break;
					case 4:
						tween1.startTweenEvent(target, (int)(screenWidth - (screenWidth * calibrationMargin2 + target.Width / 2)), (int)(screenHeight - (screenHeight * calibrationMargin2 + target.Height / 2)), "easeoutexpo", 60);
						break;
					}
				}
				// This method only reads pointcount and only resets pointcountrow; when the row
				// count reaches 2 it starts a new column.
				if (pointcountrow == 2)
				{
					pointcountrow = 0;
					pointcountcol++;
				}
			}
		}

		/// <summary>
		/// Same stepping as Masktarget_Click but with calibrationMargin. States 2, 3 and 4 go to
		/// top-right, bottom-left and bottom-right, which are corners 1, 2 and 3 in the order
		/// loadCalibrationData passes to setDestination.
		/// </summary>
		private void target_Click()
		{
			if (pointcount < 4)
			{
				switch (calibrationState)
				{
				case 2:
					tween1.startTweenEvent(target, (int)(screenWidth - (screenWidth * calibrationMargin + target.Width / 2)), (int)(screenHeight * calibrationMargin) - target.Height / 2, "easeoutexpo", 60);
					break;
				case 3:
					tween1.startTweenEvent(target, (int)(screenWidth * calibrationMargin - target.Width / 2), (int)(screenHeight - (screenHeight * calibrationMargin + target.Height / 2)), "easeoutexpo", 60);
					break;
				case 4:
					tween1.startTweenEvent(target, (int)(screenWidth - (screenWidth * calibrationMargin + target.Width / 2)), (int)(screenHeight - (screenHeight * calibrationMargin + target.Height / 2)), "easeoutexpo", 60);
					break;
				}
				if (pointcountrow == 2)
				{
					pointcountrow = 0;
					pointcountcol++;
				}
			}
		}

		/// <summary>
		/// Returns the same instance when font is null or already has this size. Otherwise it
		/// returns a new Font that is always Bold, whatever the original style was; the old font is
		/// not disposed.
		/// </summary>
		public static Font ChangeFontSize(Font font, float fontSize)
		{
			if (font != null)
			{
				if (font.Size != fontSize)
				{
					font = new Font(font.Name, fontSize, FontStyle.Bold, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
				}
			}
			return font;
		}

		/// <summary>
		/// Each click builds a new PreviewForm, subscribes the handlers below, creates a new 500 ms
		/// timer and shows the dialog without blocking. checkBox1 is cleared here and set again
		/// when the preview ends.
		/// </summary>
		private void PreviewWindow_Click(object sender, EventArgs e)
		{
			notifyIcon1.ContextMenuStrip.Enabled = false;
			b_IsPreviewOn = true;
			previewDialog = new PreviewForm();
			if (detectFlag)
			{
				previewDialog.Msg_Detect.Visible = false;
				previewDialog.richTextBox_Warrning.Visible = false;
				previewDialog.Height -= (int)(previewDialog.btn_Exit.Height * 3.5);
				previewDialog.Width = (int)(previewDialog.pictureBox1.Width * 1.05);
				previewDialog.btn_Exit.Dock = DockStyle.Bottom;
			}
			previewDialog.pictureBox1.Paint += pictureBox1_Paint;
			previewDialog.btn_SetMask.Click += btn_SetMask_Click;
			previewDialog.Msg_Detect.Click += previewform_btn_OK_Click;
			previewDialog.FormClosed += previewDialog_FormClosed;
			previewDialog.btn_Exit.Click += previewform_btn_Exit_Click;
			previewDialog.ShuttercheckBox.CheckedChanged += ShuttercheckBox_CheckedChanged;
			previewDialog.btn_SetLaserBeam.Click += btn_SetLaserBeam_Click;
			checkBox1.Checked = false;
			UpdatePhotoCalibration(true);
			// Discards queued HID input before polling starts.
			Win32Api.HidD_FlushQueue(OpenHIDHandle);
			imagetimer = new System.Windows.Forms.Timer();
			imagetimer.Tick += imagetimer_Tick;
			imagetimer.Interval = 500;
			imagetimer.Enabled = true;
			imagetimer.Start();
			previewDialog.Show();
		}

		private void btn_SetLaserBeam_Click(object sender, EventArgs e)
		{
			Menu_LaserBeam_Adjust_Click(null, null);
		}

		/// <summary>
		/// A checked shutter box calls IRopen; an unchecked one calls IRClose.
		/// </summary>
		private void ShuttercheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (previewDialog.ShuttercheckBox.Checked)
			{
				IRopen();
			}
			else
			{
				IRClose();
			}
		}

		/// <summary>
		/// Performs the same teardown as previewDialog_FormClosed, plus StopLoadImage and setting
		/// b_StartPreview. Close then raises FormClosed, so that teardown runs a second time before
		/// the manual-mask dialog opens.
		/// </summary>
		private void btn_SetMask_Click(object sender, EventArgs e)
		{
			UpdatePhotoCalibration(false);
			StopLoadImage();
			b_IsPreviewOn = false;
			imagetimer.Enabled = false;
			imagetimer.Stop();
			Thread.Sleep(0);
			checkBox1.Checked = true;
			b_StartPreview = true;
			previewDialog.Close();
			manualMaskToolStripMenuItem_Click(null, null);
		}

		/// <summary>
		/// Does nothing when no VID is listed; otherwise it looks up the HID device again before
		/// each image load.
		/// </summary>
		private void QPreviewMode()
		{
			if (VID_List.Items.Count > 0)
			{
				ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
				LoadShrunkImage2();
			}
		}

		/// <summary>
		/// DoEvents and a 1 ms sleep let pending UI messages run between the device lookup and the
		/// laser-beam image load.
		/// </summary>
		private void LaserBeamQPreviewMode()
		{
			if (VID_List.Items.Count > 0)
			{
				ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
				Application.DoEvents();
				Thread.Sleep(1);
				LaserBeamLoadShrunkImage();
			}
		}

		private void previewform_btn_OK_Click(object sender, EventArgs e)
		{
			// The tray icon is hidden and disposed before restarting.
			if (notifyIcon1.Icon != null)
			{
				notifyIcon1.Visible = false;
				notifyIcon1.Icon.Dispose();
			}
			// Application.Restart launches a new instance, and Kill then ends the current process
			// at once, so nothing after these lines runs.
			Program.Run.Close();
			Application.Restart();
			Process currentProcess = Process.GetCurrentProcess();
			currentProcess.Kill();
		}

		private void imagetimer_Tick(object sender, EventArgs e)
		{
			// Any exception from one poll is swallowed, so the timer keeps ticking and retries 500
			// ms later.
			try
			{
				QPreviewMode();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Stops the polling timer and sets checkBox1 again, undoing what PreviewWindow_Click set
		/// up.
		/// </summary>
		private void previewDialog_FormClosed(object sender, FormClosedEventArgs e)
		{
			UpdatePhotoCalibration(false);
			b_IsPreviewOn = false;
			imagetimer.Enabled = false;
			imagetimer.Stop();
			Thread.Sleep(0);
			checkBox1.Checked = true;
		}

		/// <summary>
		/// Applies a radial model about the centre of the Swidth×Sheight box at (offsetx, offsety):
		/// factor = (1 − N/100) + (N/100)·r²/halfWidth². Points at a distance of halfWidth keep
		/// factor 1. With Swidth 640, Sheight 480, offsets 0, N = 10 and a point at (420, 240), the
		/// centre is (320, 240), dx = 100, factor ≈ 0.90977, and the result is x ≈ 410.98, y = 240.
		/// </summary>
		public void TestDistortionCorrection(int Swidth, int Sheight, int offsetx, int offsety, float disX, float disY, int N, ref float PreoriX, ref float PreoriY)
		{
			float halfWidth = 0.5f * Swidth;
			float halfHeight = 0.5f * Sheight;
			double k1 = (float)(1.0 - N * 0.01);
			double k2 = (float)(N * 0.01 / Math.Pow(halfWidth, 2.0));
			float centerX = offsetx + halfWidth;
			float centerY = offsety + halfHeight;
			// The offsets are truncated to whole pixels, so even N = 0 drops the point's
			// fractional part.
			int dx = (int)(disX - centerX);
			int dy = (int)(disY - centerY);
			double radiusSquared = Math.Pow(dx, 2.0) + Math.Pow(dy, 2.0);
			double factor = k1 + k2 * radiusSquared;
			PreoriX = (float)(centerX + dx * factor);
			PreoriY = (float)(centerY + dy * factor);
		}

		/// <summary>
		/// Uses the same arithmetic as TestDistortionCorrection, writing the corrected point
		/// through PreoriX and PreoriY.
		/// </summary>
		public void DistortionCorrection(int Swidth, int Sheight, int offsetx, int offsety, float disX, float disY, int N, ref float PreoriX, ref float PreoriY)
		{
			float halfWidth = 0.5f * Swidth;
			float halfHeight = 0.5f * Sheight;
			double k1 = (float)(1.0 - N * 0.01);
			double k2 = (float)(N * 0.01 / Math.Pow(halfWidth, 2.0));
			float centerX = offsetx + halfWidth;
			float centerY = offsety + halfHeight;
			int dx = (int)(disX - centerX);
			int dy = (int)(disY - centerY);
			double radiusSquared = Math.Pow(dx, 2.0) + Math.Pow(dy, 2.0);
			double factor = k1 + k2 * radiusSquared;
			PreoriX = (float)(centerX + dx * factor);
			PreoriY = (float)(centerY + dy * factor);
		}
	}
}
