/*
 * Runs a HID input-report loop and drives the pen's two calibration procedures, along with small
 * handlers for autostart, launching a helper program and polygon hit-tests. Four-point pen
 * calibration works in two steps: calibrationstate stores each captured sensor point in srcX/srcY
 * and advances calibrationState, then doCalibration records the matching screen point in
 * dstX/dstY. At state 5, doCalibration feeds both sets to warper and derives the gain grid. Mask
 * calibration works the same way: MaskcalibrationStatus turns press/release sequences
 * (m_DownState, m_UPState, Firstpoint) into corner points and advances MaskcalibrationState, and
 * MaskdoCalibration moves target3 to the next corner and publishes the corners into Global at
 * state 5.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using System.Management;

namespace SPdriver
{
	public partial class SP3 : Form
	{
		/// <summary>
		/// Loops forever on its own thread, issuing one overlapped ReadFile per pass and waiting up
		/// to 1000 ms on a manual-reset event; the same InputReportBuffer is reused every pass, so
		/// ShowData receives the same array each time.
		/// </summary>
		private void ReadDataThread()
		{
			int Result;
			var NumberOfBytesRead = 0;
			var HIDOverlapped = new Win32Api.OVERLAPPED();
			//We will need to read asynchronously from the device.
			var EventObject = Win32Api.CreateEvent(IntPtr.Zero, true, false, string.Empty);
			HIDOverlapped.EventHandle = EventObject;
	
			HIDOverlapped.Offset = 0;
			HIDOverlapped.OffsetHigh = 0;	
			// Sized from the device's input report length, so each ReadFile asks for exactly one
			// report.
			var InputReportBuffer = new Byte[OpenCapabilities.InputReportByteLength];
			while ((true))
			{
				//Retrieve an Input report from the device.
				Win32Api.ReadFile(OpenHIDHandle, InputReportBuffer, (OpenCapabilities.InputReportByteLength), out NumberOfBytesRead, ref HIDOverlapped);
				Result = Win32Api.WaitForSingleObject(EventObject, 1000);
				// A return of 0 means the event was signaled, so the read completed within the
				// timeout; any other result falls through to CancelIo.
				if(Result == 0)
				{
					if (ShowData != null)
					{
						try
						{
							// Invoke runs the handler synchronously on the UI thread, so the
							// buffer is not overwritten by the next ReadFile until the handler
							// returns; exceptions from the handler or a closed form are ignored
							// and the loop keeps going.
							this.Invoke(ShowData, new Object[] { InputReportBuffer });
						}
						catch  {  }
					}
				}
				// A read still pending after the wait is cancelled, as the next ReadFile reuses its
				// buffer and OVERLAPPED.
				if (Result != 0)
				{
					Win32Api.CancelIo(OpenHIDHandle);
				}
				// Without this reset the manual-reset event would stay signaled, and the next wait
				// would return 0 immediately.
				Win32Api.ResetEvent(EventObject);
			}
		}
		/// <summary>
		/// Handler that receives each input report; while it is null, completed reports are
		/// dropped.
		/// </summary>
		public HIDProcDelegate ShowData;

		/// <summary>
		/// Adds or removes an "iProjector Driver" value under the current user's Run key to match
		/// the StartUp checkbox, but only if the driver executable exists in the current working
		/// directory.
		/// </summary>
		private void StartUp_Click(object sender, EventArgs e)
		{
			String path = Directory.GetCurrentDirectory();
			path += "\\iProjector Driver.exe";
			bool isDriverExe = System.IO.File.Exists(path);
			if (!isDriverExe) {
				MessageBox.Show("Could not found iProjector Driver!");
				return;
			}
			Microsoft.Win32.RegistryKey RK = Microsoft.Win32.Registry.CurrentUser;
			Microsoft.Win32.RegistryKey RKrun = RK.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true);
			if (StartUp.Checked) {
				// Adding is refused when a value already exists, so an existing path is never
				// overwritten.
				if (RKrun.GetValue("iProjector Driver") == null)	{
					RKrun.SetValue("iProjector Driver", Application.ExecutablePath, Microsoft.Win32.RegistryValueKind.ExpandString);
					StartUp.Checked = true;
				} else {
					MessageBox.Show("The entry already exists");
				}
			} else {
				if (RKrun.GetValue("iProjector Driver") != null) {
					RKrun.DeleteValue("iProjector Driver");
				}
				StartUp.Checked = false;
			}
			RKrun.Close();
		}

		/// <summary>
		/// Starts LightPenIII.exe from the current working directory, using that directory as its
		/// working directory, or shows a message if the file is absent.
		/// </summary>
		private void ExecuteLightPenIII_Click(object sender, EventArgs e)
		{
			string path = Directory.GetCurrentDirectory();
			path += "\\LightPenIII.exe";
			bool isDriverExe = File.Exists(path);
			if (isDriverExe)
			{
				ProcessStartInfo start = new ProcessStartInfo();
				start.WorkingDirectory = Directory.GetCurrentDirectory();
				start.FileName = "LightPenIII.exe";
				Process.Start(start);
			}
			else
			{
				MessageBox.Show("Could Not found LightPenIII ");
			}
		}

		private void Calibration_Click(object sender, EventArgs e)
		{
			Menu_CalibrationManual_Click(sender, e);
		}

		/// <summary>
		/// Hit-tests a point against path2; the doubles are truncated to int first, so 10.9 is
		/// tested as 10.
		/// </summary>
		public bool checkPointInMaskArea(double xpoint, double ypoint)
		{
			Point p = new Point((int)xpoint, (int)ypoint);
			if (path2.IsVisible(p))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Fills pts3 with a fixed quadrilateral and appends it to path2; each call adds another
		/// figure to the same path.
		/// </summary>
		public void AddcheckPointMaskArea()
		{
			pts3[0].X = 0;
			pts3[0].Y = 1920;
			pts3[1].X = 0;
			pts3[1].Y = 0;
			pts3[2].X = 3008;
			pts3[2].Y = 1000;
			pts3[3].X = 2300;
			pts3[3].Y = 1920;
			path2.AddPolygon(pts3);
		}

		public bool checkPointInArea(double xpoint, double ypoint)
		{
			Point p = new Point((int)xpoint, (int)ypoint);
			if (path1.IsVisible(p) == true)
			{
				return true;
			}
			else
			{
				return true;
			}
		}
		/// <summary>
		/// Appends a fixed 3008 by 1920 rectangle from the origin to path1.
		/// </summary>
		public void AddcheckPointArea()
		{
			pts1[0].X = 0;
			pts1[0].Y = 0;
			pts1[1].X = 3008;
			pts1[1].Y = 0;
			pts1[2].X = 3008;
			pts1[2].Y = 1920;
			pts1[3].X = 0;
			pts1[3].Y = 1920;
			path1.AddPolygon(pts1);
		}
		/// <summary>
		/// Accepts p as a new center only if it keeps at least keyValue distance from every stored
		/// point; an empty list always accepts. For example, with a center at (100,100) and p at
		/// (150,150) the distance is about 70.7, so a keyValue of 80 rejects it.
		/// </summary>
		private bool check_CenterPoints_Diatance(Point p)
		{
			bool isDiatance = true;
			if (centerPoint.Count >= 1)//集合中有点存在
			{
				double distance;
				for (int i = 0; i < centerPoint.Count; i++)
				{
					distance =  Math.Sqrt(Math.Pow(p.X - centerPoint[i].X, 2) + Math.Pow(p.Y - centerPoint[i].Y, 2));//计算距离
					if (distance < keyValue)//点与点之间的距离
					{
						isDiatance = false;
						break;
					}
					
					// With exactly one stored point, p is also rejected when its Y is within 100
					// of that point; this check only runs on the first pass because the list has
					// one entry.
					if (centerPoint.Count == 1) {
						if (Math.Abs(p.Y - centerPoint[0].Y) <=  100){
							isDiatance = false;
							break;
						}
					}
					// With three stored points, p is also rejected unless it lies left of the
					// third point.
					if(centerPoint.Count == 3) {
						if (p.X >=centerPoint[2].X) {
							isDiatance = false;
							break;
						}
					}
				}
			}
			return isDiatance;
		}
		
		/// <summary>
		/// Called after MaskcalibrationState advances; it moves target3 to the next corner and, at
		/// state 5, publishes the four corners. It does nothing while no mask calibration form
		/// exists.
		/// </summary>
		public void MaskdoCalibration()
		{
			if (MaskCalibrationForm == null) return;
				
			switch (MaskcalibrationState)
			{
				case 1:
					Masktarget_Click();
					break;
				case 2:
					// Each corner is inset by calibrationMargin3 of the screen size and centered
					// by subtracting half the target size; MaskCeiling swaps the corner, here
					// right-top instead of left-bottom. For example, width 1920, margin 0.05 and a
					// 64-pixel target give x = 96 - 32 = 64.
					if (MaskCeiling) {
						target3.Location = new System.Drawing.Point((int)(screenWidth - (int)(screenWidth * calibrationMargin3) - target3.Width / 2)
						                                        , (int)(screenHeight * calibrationMargin3) - target3.Height / 2);
					} else {
						target3.Location = new System.Drawing.Point((int)(screenWidth * calibrationMargin3)  - target3.Width / 2
						                                            , (int)screenHeight - (int)(screenHeight * calibrationMargin3) - target3.Height / 2);
					}
					Masktarget_Click();
					break;
				case 3:
					if (MaskCeiling) {
						target3.Location = new System.Drawing.Point((int)(screenWidth * calibrationMargin3) - target3.Width / 2
						                                            , (int)screenHeight - (int)(screenHeight * calibrationMargin3) - target3.Height / 2);
					} else {
						target3.Location = new System.Drawing.Point((int)(screenWidth - (int)(screenWidth * calibrationMargin3) - target3.Width / 2)
						                                            , (int)(screenHeight * calibrationMargin3) - target3.Height / 2);
					}
					Masktarget_Click();
					break;
				case 4:
					if (MaskCeiling) {
						target3.Location = new System.Drawing.Point((int)(screenWidth * calibrationMargin3) -target3.Width / 2
						                                            , (int)(screenHeight * calibrationMargin3) - target3.Height / 2);
					} else {
						target3.Location = new System.Drawing.Point((int)(screenWidth - (int)(screenWidth * calibrationMargin3) - target3.Width / 2)
						                                            , (int)screenHeight - (int)(screenHeight * calibrationMargin3) - target3.Height / 2);
					}
					Masktarget_Click();
					break;
				case 5:
					// Switches to the automatic refinement steps handled in MaskcalibrationStatus
					// case 5 before the manual form is closed.
					MaskAutoState = true;
					MaskCalibration = false;
					// Corners are published in index order 0 to 3, even though the manual steps
					// capture them in order 0, 3, 1, 2.
					Global.MaskP1.X = Convert.ToInt32(MaskdstX[0]);
					Global.MaskP1.Y = Convert.ToInt32(MaskdstY[0]);
					
					Global.MaskP2.X = Convert.ToInt32(MaskdstX[1]);
					Global.MaskP2.Y = Convert.ToInt32(MaskdstY[1]);
					
					Global.MaskP3.X = Convert.ToInt32(MaskdstX[2]);
					Global.MaskP3.Y = Convert.ToInt32(MaskdstY[2]);
					
					Global.MaskP4.X = Convert.ToInt32(MaskdstX[3]);
					Global.MaskP4.Y = Convert.ToInt32(MaskdstY[3]);
					
					
					UpdateMask();
					UpdateMaskBufferData();
					ReLoadPreMaskData();
					DrawCalibrationPoint();
					Cursor.Show();
					cursorControl = true;// 允许鼠标重绘
					IntoCalibration = false;
					StartHID();
					// Close comes before Dispose, and the auto-mask handler is only called after
					// the form is gone.
					MaskCalibrationForm.Close();
					MaskCalibrationForm.Dispose();
					autoMaskToolStripMenuItem_Click(null,null);
				break;
			}
		}
		
		/// <summary>
		/// Copies four corners typed into fullpreviewDialog into Global, mirrors them into this
		/// form's text boxes, redraws and writes to flash. Convert.ToInt32 throws on non-numeric
		/// text, which stops the sequence before any flash write.
		/// </summary>
		public void FinalMask()
		{
					Global.MaskP1.X = Convert.ToInt32(fullpreviewDialog.textBoxPX1.Text);
					Global.MaskP1.Y = Convert.ToInt32(fullpreviewDialog.textBoxPY1.Text);
					
					Global.MaskP2.X = Convert.ToInt32(fullpreviewDialog.textBoxPX2.Text);
					Global.MaskP2.Y = Convert.ToInt32(fullpreviewDialog.textBoxPY2.Text);
					
					Global.MaskP3.X = Convert.ToInt32(fullpreviewDialog.textBoxPX3.Text);
					Global.MaskP3.Y = Convert.ToInt32(fullpreviewDialog.textBoxPY3.Text);
					
					Global.MaskP4.X = Convert.ToInt32(fullpreviewDialog.textBoxPX4.Text);
					Global.MaskP4.Y = Convert.ToInt32(fullpreviewDialog.textBoxPY4.Text);
					
					textBoxP1X.Text = Global.MaskP1.X.ToString();
					textBoxP1Y.Text = Global.MaskP1.Y.ToString();
						
					textBoxP2X.Text = Global.MaskP2.X.ToString();
					textBoxP2Y.Text = Global.MaskP2.Y.ToString();
						
					textBoxP3X.Text = Global.MaskP3.X.ToString();
					textBoxP3Y.Text = Global.MaskP3.Y.ToString();
					
					textBoxP4X.Text = Global.MaskP4.X.ToString();
					textBoxP4Y.Text = Global.MaskP4.Y.ToString();
					
					UpdateMask();
					DrawCalibrationPoint();
					btn_writeFlash_Click(null,null);
		}
		/// <summary>
		/// Records the screen position for the current calibration target, or at state 5 computes
		/// the warp. Callers set calibrationState first, so dstX/dstY index calibrationState - 1.
		/// </summary>
		public void doCalibration()
		{
			if (CalibrationForm == null)
				return;
			
			float posX = 0;
			float posY = 0;
			switch (calibrationState)
			{
				case 1:
					// With width 1920 and margin 0.1 the target sits at x = 192. Cases 1, 3 and 4
					// truncate the inset to int, while case 2 keeps the fractional product.
					posX = (int)(screenWidth * calibrationMargin);
					posY = (int)(screenHeight * calibrationMargin);

					target_Click();
					
					dstX[calibrationState - 1] = posX;
					dstY[calibrationState - 1] = posY;
					break;
				case 2:
					posX = screenWidth - screenWidth * calibrationMargin;
					posY = (int)(screenHeight * calibrationMargin);

					target_Click();

					dstX[calibrationState-1] = posX;
					dstY[calibrationState-1] = posY;
					break;
				case 3:
					posX = (int)(screenWidth * calibrationMargin);
					posY = screenHeight - (int)(screenHeight * calibrationMargin);

					target_Click();
										
					dstX[calibrationState-1] = posX;
					dstY[calibrationState - 1] = posY;
					break;
				case 4:
					posX = screenWidth - (int)(screenWidth * calibrationMargin);
					posY = screenHeight - (int)(screenHeight * calibrationMargin);

					target_Click();

					dstX[calibrationState-1] = posX;
					dstY[calibrationState - 1] = posY;
					break;
				case 5:
					// The comparison is equivalent to srcY[0] > srcY[2]: for example 400 >
					// (400+100)/2 = 250 sets the flag.
					if (srcY[0]>(srcY[0]+srcY[2])/2)
					{
						frontceilingflag = true;
					}else
					{
						frontceilingflag = false;
					}

					// The message goes to a window titled "LightPenIII" if one exists, otherwise
					// to this application's own window, and is skipped in module calibration.
					IntPtr hwnd = Win32Api.FindWindow(null, "LightPenIII");
					if (hwnd == IntPtr.Zero)
					{
						hwnd = Win32Api.FindWindow(null, AppName);
					}
					if (!ModuleCalibration)
					{
						const uint WM_CALIBATIONFLITIER = 0x8017;
						IntPtr hwnd1 = Win32Api.SendMessage(hwnd, WM_CALIBATIONFLITIER, IntPtr.Zero, IntPtr.Zero);
					}
					
					// Both the destination (screen) and source (captured) corners must be set
					// before computeWarp, in matching corner order.
					warper.setDestination(dstX[0], dstY[0],
										  dstX[1], dstY[1],
										  dstX[2], dstY[2],
								 		  dstX[3], dstY[3]);
										  
					warper.setSource(srcX[0], srcY[0],
									 srcX[1], srcY[1],
									 srcX[2], srcY[2],
									 srcX[3], srcY[3]);
					
					warper.computeWarp();
					
					CalibrationForm.Close();
					CalibrationForm.Dispose();

					// Runs after the form is disposed, so the gain grid comes from the final
					// captured points.
					SetDigitalGain(srcX, srcY);
					Cursor.Show();
					
					saveCalibrationData();
					
					DrawCalibrationPoint();
					UpdateTrackingUtilization();
					cursorControl = true;// 允许鼠标重绘
					IntoCalibration = false;
					StartHID();
					
					break;
			}

		}

		/// <summary>
		/// Builds a 6-boundary grid in each axis from captured corners 0 and 3 and loads it via
		/// UpdateDigitalGain. It is skipped entirely unless corner 0 is at or above-left of corner
		/// 3.
		/// </summary>
		private void SetDigitalGain(float[] possrcX, float[] possrcY)
		{
			
			if (possrcX[0] <= possrcX[3] && possrcY[0] <= possrcY[3])
			{
				//3*3的区域是人为设定随机的，
				//3*3区域不一定和红外照亮区域一致。
				int AWBXstart = 0;
				// X boundaries lie at 17, 48, 69 and 88 percent of the corner span past srcX[0],
				// then are divided by 4. For srcX[0]=400 and srcX[3]=2400 they become 185, 340,
				// 445 and 540, with fixed ends 0 and 752.
				int AWBXend1 = ((int)possrcX[0] + Math.Abs((int)possrcX[3] - (int)possrcX[0]) * 17 / 100) / 4;
				int AWBXend2 = ((int)possrcX[0] + Math.Abs((int)possrcX[3] - (int)possrcX[0]) * (17 + 31) / 100) / 4;
				int AWBXend3 = ((int)possrcX[0] + Math.Abs((int)possrcX[3] - (int)possrcX[0]) * (17 + 31 + 21) / 100) / 4;
				int AWBXend4 = ((int)possrcX[0] + Math.Abs((int)possrcX[3] - (int)possrcX[0]) * (17 + 31 + 21 + 19) / 100) / 4;
				int AWBXend5 = 752;
			    
				int AWBYstart = 0;
				// Y boundaries are srcY[0] itself, then 43, 71 and 87 percent of the span, again
				// divided by 4, with fixed ends 0 and 480.
				int AWBYend1 = (int)(possrcY[0]) / 4;
			    int AWBYend2 = ((int)possrcY[0] + Math.Abs((int)possrcY[3] - (int)possrcY[0]) * 43 / 100) / 4;
			    int AWBYend3 = ((int)possrcY[0] + Math.Abs((int)possrcY[3] - (int)possrcY[0]) * 71 / 100) / 4;
			    int AWBYend4 = ((int)possrcY[0] + Math.Abs((int)possrcY[3] - (int)possrcY[0]) * (71 + 16) / 100) / 4;
			    int AWBYend5 = 480;

				//加载自动影像增益调整的增益表
				Global.RegionGridX[0] = AWBXstart;
				Global.RegionGridX[1] = AWBXend1;
				Global.RegionGridX[2] = AWBXend2;
				Global.RegionGridX[3] = AWBXend3;
				Global.RegionGridX[4] = AWBXend4;
				Global.RegionGridX[5] = AWBXend5;
			    
				Global.RegionGridY[0] = AWBYstart;
				Global.RegionGridY[1] = AWBYend1;
				Global.RegionGridY[2] = AWBYend2;
				Global.RegionGridY[3] = AWBYend3;
			    Global.RegionGridY[4] = AWBYend4;
			    Global.RegionGridY[5] = AWBYend5;
				UpdateDigitalGain(1);
			}
		}

		/// <summary>
		/// Stores the latest sensor point (x, y) for the current state and advances only when the
		/// point has moved far enough from the previous corner. A rejected sample stays in the
		/// array and is overwritten by the next one.
		/// </summary>
		private void calibrationstate()
		{
			switch (calibrationState)
			{
				case 1:
					// While RedoCaliflag is set, the first corner is ignored completely and
					// nothing is stored.
					if(RedoCaliflag  != true)
					{
						srcX[calibrationState-1] = x;
						srcY[calibrationState-1] = y;
						calibrationState = 2;
						
						doCalibration();

						if(checkBox4.Checked)
						{
							System.Media.SoundPlayer player;
							player = new System.Media.SoundPlayer(@"c:\Windows\Media\chimes.wav");
							player.Play();
						}
					}
					break;
				case 2:
					srcX[calibrationState-1] = x;
					srcY[calibrationState-1] = y;
					// Corner 2 must differ from corner 1 by more than 50 in X; for example
					// srcX[0]=300 and x=320 differ by 20, so the state stays 2.
					if (Math.Abs(srcX[calibrationState-2]-srcX[calibrationState-1]) > 50)
					{

						if(checkBox4.Checked)
						{
							System.Media.SoundPlayer player;
							player = new System.Media.SoundPlayer(@"c:\Windows\Media\chimes.wav");
							player.Play();
						}
						
						calibrationState = 3;
						doCalibration();
					}
					break;
				case 3:
					srcX[calibrationState-1] = x;
					srcY[calibrationState-1] = y;
					// Corner 3 is checked against corner 2 in Y rather than X.
					if (Math.Abs(srcY[calibrationState-2]-srcY[calibrationState-1]) > 50)
					{

						if(checkBox4.Checked)
						{
							System.Media.SoundPlayer player;
							player = new System.Media.SoundPlayer(@"c:\Windows\Media\chimes.wav");
							player.Play();
						}

						calibrationState = 4;
						doCalibration();
					}
					break;

				case 4:
					srcX[calibrationState-1] = x;
					srcY[calibrationState-1] = y;
					if (Math.Abs(srcX[calibrationState-2]-srcX[calibrationState-1]) > 50)
					{

						if(checkBox4.Checked)
						{
							System.Media.SoundPlayer player;
							player = new System.Media.SoundPlayer(@"c:\Windows\Media\chimes.wav");
							player.Play();
						}

						calibrationState = 5;
						doCalibration();
					}
					break;

			}
		}
		
		/// <summary>
		/// Turns press and release events into mask corners, then redraws. During a press, a
		/// shifted corner is written to MaskdstX/Y and the raw point to PreMaskdstX/Y, and the
		/// first press point is latched once through Firstpoint. On release (m_UPState set,
		/// m_DownState cleared), the corner is finalized, its slope stored, and the state advanced.
		/// </summary>
		private void MaskcalibrationStatus(int x, int y)
		{
			int Masknhancevalue1 = 40;
			int Masknhancevalue2 = 60;
			int Masknhancevalue4 = 60;
			int adjustvalue = 5;
			
			var BlueAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			// The target3 resource image is shown while a press is accepted, and the target image
			// after each release.
			Stream BlueBulb = BlueAssembly.GetManifestResourceStream("SPdriver.Res.target3.png");
			Stream RedBulb = BlueAssembly.GetManifestResourceStream("SPdriver.Res.target.png");
			Bitmap target_img;
		
			switch (MaskcalibrationState)
			{
				case 1:
					if (m_DownState)
					{
		// The corner is shifted 40 up and left of the pen: a press at (500,300) gives (460,260),
		// and on release it becomes (495,300) from the raw point minus adjustvalue.
		MaskdstX[0] = x - Masknhancevalue1;
			MaskdstY[0] = y - Masknhancevalue1;
			
			if ( Firstpoint != true) {
				FirstMaskdstX[0] = x;
				FirstMaskdstY[0] = y;
				Firstpoint = true;
			}
			PreMaskdstX[0] = x;
			PreMaskdstY[0] = y;
			MaskCalibrationForm.textBox1.Text  = x.ToString() + "--" + y.ToString();
			
			m_UPState = true;
			PreMaskP1 = new Point((int)MaskdstX[0], (int)MaskdstY[0]);
			UpdatePreMask();
			target_img = new Bitmap(BlueBulb);
			ShowImage(target, target_img);
					}
					
					if (m_UPState && !m_DownState)
					{
			FinalMaskdstX[0] = PreMaskdstX[0];
			FinalMaskdstY[0] = PreMaskdstY[0];
			// Absolute slope between the first and last raw press positions of this stroke.
			MaskM[0] = Math.Abs((FinalMaskdstY[0] - FirstMaskdstY[0])/(FinalMaskdstX[0] - FirstMaskdstX[0]));
			Firstpoint = false;
		
			PreMaskP1 = new Point((int)MaskdstX[0] - Masknhancevalue4 + 20, (int)MaskdstY[0]);
			UpdatePreMask();
			
			MaskdstX[0] = PreMaskdstX[0] - adjustvalue;
			MaskdstY[0] = PreMaskdstY[0];
			
				// The state is advanced before MaskdoCalibration, because that method positions
				// target3 according to the new state.
				MaskcalibrationState = 2;
				MaskdoCalibration();
				m_DownState = false;
				m_UPState = false;
				
				target_img = new Bitmap(RedBulb);
				ShowImage(target, target_img);
					}
					break;
				case 2:
					
					if (m_DownState)
					{
		// The second step fills corner index 3, not 1, matching where MaskdoCalibration state 2
		// placed the target.
		MaskdstX[3] = x - Masknhancevalue2 ;
			MaskdstY[3] = y + Masknhancevalue2 ;
			
			if ( Firstpoint != true) {
				FirstMaskdstX[3] = x;
				FirstMaskdstY[3] = y;
				Firstpoint = true;
			}
			PreMaskdstX[3] = x;
			PreMaskdstY[3] = y;
			
			// The release is only armed after the press moves more than a fifth of screenHeight
			// (216 for 1080) from corner 0's final Y; otherwise a release does nothing.
			if(Math.Abs(PreMaskdstY[3] - FinalMaskdstY[0]) > (screenHeight / 5))
			{
				m_UPState = true;
				PreMaskP4 = new Point((int)MaskdstX[3], (int)MaskdstY[3]);
				UpdatePreMask();
				target_img = new Bitmap(BlueBulb);
				ShowImage(target, target_img);
			}
					}
				
					if (m_UPState && !m_DownState)
					{
			FinalMaskdstX[3] = PreMaskdstX[3];
			FinalMaskdstY[3] = PreMaskdstY[3];
			MaskM[3] = Math.Abs((FinalMaskdstY[3] - FirstMaskdstY[3]) /(FinalMaskdstX[3] - FirstMaskdstX[3]));
			Firstpoint = false;
		
			MaskdstX[3] = MaskdstX[3] - 10 ;
			MaskdstY[3] = MaskdstY[3] ;
			
			PreMaskP4 = new Point((int)MaskdstX[3], (int)MaskdstY[3]);
			UpdatePreMask();
			
			MaskdstX[3] = PreMaskdstX[3] - adjustvalue*2;
			MaskdstY[3] = PreMaskdstY[3] + adjustvalue*2 ;
			
				MaskcalibrationState = 3;
				MaskdoCalibration();
				m_DownState = false;
				m_UPState = false;
				
				target_img = new Bitmap(RedBulb);
				ShowImage(target, target_img);
					}
					break;
				case 3:
					if (m_DownState)
					{
			MaskdstX[1] = x + Masknhancevalue2 + 20;
			MaskdstY[1] = y - Masknhancevalue2 ;
			
			if ( Firstpoint != true) {
				FirstMaskdstX[1] = x;
				FirstMaskdstY[1] = y;
				Firstpoint = true;
			}
			
			PreMaskdstX[1] = x;
			PreMaskdstY[1] = y;
			MaskCalibrationForm.textBox1.Text  = x.ToString() + "--" + y.ToString();
			// Armed only after moving more than a fifth of screenWidth away from the adjusted
			// corner 3 X.
			if(Math.Abs(PreMaskdstX[1] - MaskdstX[3]) > (screenWidth / 5))
			{
				m_UPState = true;
				PreMaskP2 = new Point((int)MaskdstX[1], (int)MaskdstY[1]);
				UpdatePreMask();
				
				target_img = new Bitmap(BlueBulb);
				ShowImage(target, target_img);
			}
					} 
				
					if (m_UPState && !m_DownState)
					{
			FinalMaskdstX[1] = PreMaskdstX[1];
			FinalMaskdstY[1] = PreMaskdstY[1];
			MaskM[1] = Math.Abs((FinalMaskdstY[1] - FirstMaskdstY[1]) /(FinalMaskdstX[1] - FirstMaskdstX[1]));
			Firstpoint = false;
				
			PreMaskP2 = new Point((int)MaskdstX[1] + Masknhancevalue4, (int)MaskdstY[1]);
			UpdatePreMask();
			MaskdstX[1] = PreMaskdstX[1] + adjustvalue;
				MaskdstY[1] = PreMaskdstY[1];
				
				MaskcalibrationState = 4;
				MaskdoCalibration();
				m_DownState = false;
				m_UPState = false;
				
				target_img = new Bitmap(RedBulb);
				ShowImage(target, target_img);
					}
					break;
				case 4:
					if (m_DownState)
					{
			MaskdstX[2] = x + Masknhancevalue2+5;
			MaskdstY[2] = y + Masknhancevalue2+5;
			
			if ( Firstpoint != true ) {
				FirstMaskdstX[2] = x;
				FirstMaskdstY[2] = y;
				Firstpoint = true;
			}
			PreMaskdstX[2] = x;
			PreMaskdstY[2] = y;
			MaskCalibrationForm.textBox1.Text  = x.ToString() + "--" + y.ToString() + "MASK" + MaskdstX[2].ToString() + "--" + MaskdstY[2].ToString();
			// Armed only after moving more than a fifth of screenHeight away from the adjusted
			// corner 1 Y.
			if(Math.Abs(PreMaskdstY[2] - MaskdstY[1]) > (screenHeight / 5))
			{
				m_UPState = true;
				PreMaskP3 = new Point((int)MaskdstX[2], (int)MaskdstY[2]);
				UpdatePreMask();
				
				target_img = new Bitmap(BlueBulb);
				ShowImage(target, target_img);
			}
					}
					
					if (m_UPState && !m_DownState)
					{
			FinalMaskdstX[2] = PreMaskdstX[2];
			FinalMaskdstY[2] = PreMaskdstY[2];
			MaskM[2] = Math.Abs((FinalMaskdstY[2] - FirstMaskdstY[2]) /(FinalMaskdstX[2] - FirstMaskdstX[2]));
			Firstpoint = false;
			
			MaskdstX[2] = PreMaskdstX[2] + adjustvalue*2;
			MaskdstY[2] = PreMaskdstY[2] + adjustvalue*2;
			
				MaskcalibrationState = 5;
				MaskdoCalibration();
				m_DownState = false;
				m_UPState = false;
				target_img = new Bitmap(RedBulb);
				ShowImage(target, target_img);
					}
				break;
				case 5:
					// Automatic refinement entered from MaskdoCalibration state 5. Each step stops
					// mask_timer and accepts one sample only while delayflag is set, then clears
					// the flag and starts maskdelay_timer, so one point is taken per timer cycle.
					if (MaskAutoState)
					{
					switch (MaskAutoStep)
					{
						case 1:
					mask_timer.Stop();
					
					if (delayflag)
					{
						delayflag = false;
						MaskdstX[0] = x - adjustvalue*2;
						MaskdstY[0] = y + 2;
						MaskP1 = new Point((int)MaskdstX[0], (int)MaskdstY[0]);
						// The preview corner is the midpoint of MaskPP1 and the manual raw point;
						// for example (100,80) and (120,90) give (110,85).
						PreMaskP1 = new Point((int)(MaskPP1.X + PreMaskdstX[0])/2, (int)(MaskPP1.Y + PreMaskdstY[0])/2);
						UpdatePreMask();
						maskdelay_timer.Start();
					}
					
							break;
						
						case 2:
					mask_timer.Stop();
					
					if( delayflag)
					{
						delayflag = false;
						MaskdstX[1] = x - adjustvalue*2;
						MaskdstY[1] = y + adjustvalue * 2;
						MaskP2 = new Point((int)MaskdstX[1], (int)MaskdstY[1]);
						PreMaskP2 = new Point((int)(MaskPP2.X + PreMaskdstX[1])/2, (int)(MaskPP2.Y + PreMaskdstY[1])/2);
						UpdatePreMask();
						maskdelay_timer.Start();
					}
					
							break;
						
						case 3:
					mask_timer.Stop();
					
					if (delayflag)
					{
						delayflag = false;
						MaskdstX[2] = x - adjustvalue;
						MaskdstY[2] = y + adjustvalue;
						MaskP3 = new Point((int)MaskdstX[2], (int)MaskdstY[2]);
						PreMaskP3 = new Point((int)(MaskPP3.X + PreMaskdstX[2])/2, (int)(MaskPP3.Y + PreMaskdstY[2])/2);
						UpdatePreMask();
						maskdelay_timer.Start();
					}
					
							break;
						
						case 4:
					mask_timer.Stop();
					
					if (delayflag)
					{
						delayflag = false;
						MaskdstX[3] = x - adjustvalue*2;
						MaskdstY[3] = y - adjustvalue ;
						MaskP4 = new Point((int)MaskdstX[3], (int)MaskdstY[3]);
						PreMaskP4 = new Point((int)(MaskPP4.X + PreMaskdstX[3])/2, (int)(MaskPP4.Y + PreMaskdstY[3])/2);
						UpdatePreMask();
						maskdelay_timer.Start();
					}
					
							break;
						
						// The last step applies the mask, saves the calibration data and resumes
						// HID input, and leaves auto mode.
						case 5:
							mask_timer.Stop();
							UpdateMask();
							UpdateMaskBufferData();
							ReLoadPreMaskData();
							cursorControl = true;// 允许鼠标重绘
							IntoCalibration = false;
							MaskAutoState = false;
							MaskCalibration = false;
							DrawCalibrationPoint();
							saveCalibrationData();
							Cursor.Show();
							StartHID();

							break;
						default :
							break;

					}
					}
					
					break;
			}
			// Runs on every call, whatever the state, so the drawn point follows each sample.
			DrawMaskCalibrationPoint(x, y);
		}
	}
}
