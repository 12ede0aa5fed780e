/*
 * Holds the SP3 form's handlers for menus, dialogs and tray items, plus a 20-point hotkey setup
 * and lookup for a touch-driven whiteboard program. The setup handler opens a borderless 640×480
 * window and sets KeyState. RMHotKeystate then records one touched point per step: ten in a left
 * column and ten in a right column. It writes all twenty to HotKeys.ini and restarts the
 * application. At run time, RMcheckHotKeyPointInArea maps a touch to the first of twenty matching
 * regions. It either sends a key sequence or starts an external automation executable, whose
 * folder comes from the App Paths registry key.
 */
#region Using Declarations

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
#endregion

namespace SPdriver
{
    #region Class Declarations
    public partial class SP3 : Form
    {
        #region Variable Part.

        /// <summary>
        /// Static zero window handle, kept alongside the form's other static state.
        /// </summary>
        private static IntPtr HWND_TOP = IntPtr.Zero;
        /// <summary>
        /// Scratch 5×5 table with the same shape as Global.RegionGain.
        /// </summary>
        public static int[,] RegionGainTemp = new int[5, 5];
        #endregion

        /// <summary>
        /// Closing the threshold dialog re-enables the tray menu first, then closes and disposes
        /// the dialog. Only after that does it run the write-flash handler, with null sender and
        /// args.
        /// </summary>
        private void btn_Threshold_Exit_Click(object sender, System.EventArgs e)
        {
            notifyIcon1.ContextMenuStrip.Enabled = true;
            thresholdDialog.Close();
            thresholdDialog.Dispose();
            btn_writeFlash_Click(null, null);
        }

        /// <summary>
        /// Maps slider positions 1 to 10 onto falling threshold values. For example, position 5
        /// sets numeric_threshold to 42. Any other slider value only updates the label and leaves
        /// the numeric threshold as it was.
        /// </summary>
        private void ThresholdtrackBar_ValueChanged(object sender, System.EventArgs e)
        {
            thresholdDialog.label2.Text = thresholdDialog.ThresholdtrackBar.Value.ToString();
            switch (thresholdDialog.ThresholdtrackBar.Value)
            {
                // Higher slider positions give lower thresholds: 1 gives 61 and 10 gives 24. The
                // steps shrink from 5 to 3 along the way.
                case 1:
                    numeric_threshold.Value = 61;
                    break;
                case 2:
                    numeric_threshold.Value = 56;
                    break;
                case 3:
                    numeric_threshold.Value = 51;
                    break;
                case 4:
                    numeric_threshold.Value = 46;
                    break;
                case 5:
                    numeric_threshold.Value = 42;
                    break;
                case 6:
                    numeric_threshold.Value = 38;
                    break;
                case 7:
                    numeric_threshold.Value = 34;
                    break;
                case 8:
                    numeric_threshold.Value = 30;
                    break;
                case 9:
                    numeric_threshold.Value = 27;
                    break;
                case 10:
                    numeric_threshold.Value = 24;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reuses the laser beam adjust handler, passing null sender and args.
        /// </summary>
        private void button8_Click(object sender, System.EventArgs e)
        {
            Menu_LaserBeam_Adjust_Click(null, null);
        }

        private void button7_Click(object sender, System.EventArgs e)
        {
            manualMaskToolStripMenuItem_Click(null, null);
        }

        private void Menu_Default_Click(object sender, System.EventArgs e)
        {
            button5_Click(null, null);
        }

        private void button9_Click(object sender, System.EventArgs e)
        {
            listBox2.Items.Clear();
        }

        private void checkBoxMask_CheckedChanged(object sender, System.EventArgs e)
        {
            
        }

        /// <summary>
        /// Turning installation mode off clears engmode and hides four engineering menu entries.
        /// InstallationONMenuItem_Click sets exactly the opposite state.
        /// </summary>
        private void InstallationOFFMenuItem_Click(object sender, System.EventArgs e)
        {
            InstallationOFFMenuItem.Checked = true;
            InstallationONMenuItem.Checked = false;
            engmode = false;
            
            Menu_LaserBeam_Adjust.Visible = false;
            autoMaskToolStripMenuItem.Visible = false;
            manualMaskToolStripMenuItem.Visible = false;
            Menu_Default.Visible = false;
        }

        private void InstallationONMenuItem_Click(object sender, System.EventArgs e)
        {
            InstallationOFFMenuItem.Checked = false;
            InstallationONMenuItem.Checked = true;
            engmode = true;
            Menu_LaserBeam_Adjust.Visible = true;
            autoMaskToolStripMenuItem.Visible = true;
            manualMaskToolStripMenuItem.Visible = true;
            Menu_Default.Visible = true;
        }

        /// <summary>
        /// Sets both check marks, switches laser sync, and relabels the touch menu to match onoff.
        /// It returns the same value, so callers can store it in LaserONflag in one statement.
        /// </summary>
        private bool TouchFunctionONOFF(bool onoff)
        {
            if(onoff)
            {

                TouchFunctionOFFMenuItem.Checked = false;
                TouchFunctionONMenuItem.Checked = true;
                LaserSyncTrigger(true);
                Menu_TouchFunction.Text = ToucgFunInfo + "          " + MenuON;
            }
            else
            {
                TouchFunctionOFFMenuItem.Checked = true;
                TouchFunctionONMenuItem.Checked = false;
                LaserSyncTrigger(false);
                Menu_TouchFunction.Text = ToucgFunInfo + "          " + MenuOFF;
            }
            return onoff;
        }

        private void TouchFunctionONMenuItem_Click(object sender, System.EventArgs e)
        {
            LaserONflag = TouchFunctionONOFF(true);
        }

        private void TouchFunctionOFFMenuItem_Click(object sender, System.EventArgs e)
        {
            LaserONflag = TouchFunctionONOFF(false);
        }

        /// <summary>
        /// Turning touch off needs confirmation: choosing Cancel in the dialog leaves LaserONflag
        /// and the menus unchanged. Turning touch on happens at once, with no prompt.
        /// </summary>
        private void Menu_TouchFunction_Click(object sender, System.EventArgs e)
        {
            if(LaserONflag)
            {
                DialogResult result1 = MessageBox.Show(TouchOFFInfo, "Info.", MessageBoxButtons.OKCancel);
                if (result1 == DialogResult.OK)
                {
                    TouchFunctionOFFMenuItem.Checked = true;
                    TouchFunctionONMenuItem.Checked = false;
                    LaserONflag = TouchFunctionONOFF(false);
                    Menu_TouchFunction.Text = ToucgFunInfo + "          " + MenuOFF;
                }
            }
            else
            {
                TouchFunctionOFFMenuItem.Checked = false;
                TouchFunctionONMenuItem.Checked = true;
                LaserONflag = TouchFunctionONOFF(true);
                Menu_TouchFunction.Text = ToucgFunInfo + "          " + MenuON;
            }
        }

        /// <summary>
        /// Toggles engmode and shows or hides the tray's laser beam, default and two mask entries
        /// to match. The info box appears only when switching on, after the menu has already
        /// changed.
        /// </summary>
        private void toolStripMenuInstallation_Click(object sender, System.EventArgs e)
        {
            if(engmode)
            {
                engmode = false;
                toolStripMenuLaserBeam.Visible  = false;
                toolStripMenuDefault.Visible = false;
                toolStripMenuInstallation.Text = InstallMode + "          " + MenuOFF;
                toolStripMenuAAuto.Visible = false;
                toolStripMenuAManual.Visible = false;
            }
            else
            {
                engmode = true;
                toolStripMenuLaserBeam.Visible = true;
                toolStripMenuDefault.Visible = true;
                toolStripMenuInstallation.Text = InstallMode + "          " + MenuON;
                toolStripMenuAAuto.Visible = true;
                toolStripMenuAManual.Visible = true;
                MessageBox.Show(InstallInfo, "Info.", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Defaults are restored through button5_Click only after the user confirms with OK.
        /// </summary>
        private void toolStripMenuDefault_Click(object sender, System.EventArgs e)
        {
            DialogResult result1 = MessageBox.Show(DefaultStr, "Info.", MessageBoxButtons.OKCancel);
            if (result1 == DialogResult.OK)
            {
                button5_Click(null, null);
            }
        }

        private void toolStripMenuAAuto_Click(object sender, System.EventArgs e)
        {
            autoMaskToolStripMenuItem_Click(null, null);
        }

        private void toolStripMenuAManual_Click(object sender, System.EventArgs e)
        {
            manualMaskToolStripMenuItem_Click(null, null);
        }

        /// <summary>
        /// The touch area entry runs the auto mask handler only when engmode is off. In engineering
        /// mode the click does nothing.
        /// </summary>
        private void toolStripMenuTouchArea_Click(object sender, System.EventArgs e)
        {
            if (!engmode)
            {
                autoMaskToolStripMenuItem_Click(null, null);
            }
        }

        private void toolStripMenuLaserBeam_Click(object sender, System.EventArgs e)
        {
            Menu_LaserBeam_Adjust_Click(null, null);
        }

        private void toolStripMenuThreshold_Click(object sender, System.EventArgs e)
        {
            Menu_Threshold_Adjust_Click(null, null);
        }

        private void toolStripMenuCManual_Click(object sender, System.EventArgs e)
        {
            Menu_CalibrationManual_Click(null, null);
        }

        private void toolStripMenuCAuto_Click(object sender, System.EventArgs e)
        {
            Menu_CalibrationAuto_Click(null, null);
        }

        /// <summary>
        /// Escape runs the same teardown as cancelBut_Click. The window is closed and disposed, the
        /// flash timer stops, and N returns to 0 so the next session starts at step 1. Cursor
        /// control and HID input are also restored.
        /// </summary>
        private void HotkeyForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch(e.KeyCode)
            {
                case Keys.Escape:
                    HotkeyForm.Close();
                    HotkeyForm.Dispose();
                    flashTimer.Enabled = false;
                    flashTimer.Stop();
                    N = 0;
                    cursorControl = true;
                    IntoCalibration = false;
                    KeyState = false;
                    StartHID();
                    calibrationState = 0;
                    break;
                default:
                    break;
            }
            
        }

        /// <summary>
        /// Called with each touched point during hotkey setup. A point with X or Y equal to 0 is
        /// ignored. While Trigerflag is set, the latest point is buffered. A press that has not yet
        /// been released starts DelayTimer. Once UPflag shows a release, and Delayflag is still
        /// clear, the buffered point is stored as step N. The marker then moves to where the next
        /// step should be touched.
        /// </summary>
        private void RMHotKeystate(System.Drawing.Point hotkeypoint)
        {
            Assembly HotKeyASM = System.Reflection.Assembly.GetExecutingAssembly();
            Assembly HotKeyASM2 = System.Reflection.Assembly.GetExecutingAssembly();

            // Both coordinates must be nonzero. A point such as (0, 120) is skipped entirely, and
            // (0, 0) also marks an empty buffer further down.
            if ((hotkeypoint.X != 0) && (hotkeypoint.Y != 0))
            {
                if (Trigerflag == true)
                {
                    // The buffer keeps being overwritten while the press lasts, so the last
                    // position before release is the one that gets stored.
                    HotKeyBuffer.X = hotkeypoint.X;
                    HotKeyBuffer.Y = hotkeypoint.Y;
                }
                if ((KeyState == true) && (UPflag == false) && (Trigerflag == true))
                {
                    if (DelayTimer.Enabled == false)
                    {
                        DelayTimer.Enabled = true;
                    }
                }
                else if ((KeyState == true) && (UPflag == true) && (Trigerflag == true) && (Delayflag == false))
                {
                    // Setting Delayflag stops this branch from running again while the flag stays
                    // true, so each release records exactly one point.
                    Delayflag = true;
                    // N counts stored points and is capped at 20.
                    if (N != 20) N++;
                    // Steps 1 to 10 use the left column, where the marker centre sits at x = 50
                    // and y = 90 + 33·N. For example, after the third point (N = 3) the marker
                    // centres at y = 189, and the label reads step 4. The label always names the
                    // next step to touch.
                    if (N <= 10)
                    {
                        targetred.Visible = false;
                        targetarrow.Visible = false;
                        targetred.Location = new System.Drawing.Point(50 - targetred.Width / 2, 90 + 33 * N - targetred.Height / 2);
                        DisplayTextB.Text = RM_Step + (N + 1).ToString();
                        DisplayTextB.Location = new System.Drawing.Point(targetred.Location.X + 200, targetred.Location.Y - 20);
                        targetarrow.Location = new System.Drawing.Point(targetred.Location.X + 100, targetred.Location.Y);
                        // After the tenth point, the layout switches to the right column. The
                        // background and arrow image are swapped, the marker is placed at x = 589,
                        // y = 90, and the arrow and label are placed to its left.
                        if(N == 10)
                        {
                            Stream fileStream2 = HotKeyASM.GetManifestResourceStream("SPdriver.Res.Layout2.png");
                            Bitmap imgBg2 = new Bitmap(fileStream2);
                            HotkeyForm.BackgroundImage = imgBg2;
                            targetred.Location = new System.Drawing.Point(589 - targetred.Width / 2, 90 - targetred.Height / 2);
                            DisplayTextB.Text = RM_Step + (N + 1).ToString();
                            DisplayTextB.Location = new System.Drawing.Point(targetred.Location.X - 200, targetred.Location.Y - 20);
                            Stream fileStream3 = HotKeyASM2.GetManifestResourceStream("SPdriver.Res.Arrow2.png");
                            Bitmap imgBg3 = new Bitmap(fileStream3);
                            targetarrow.Height = imgBg3.Size.Height;
                            targetarrow.Width = imgBg3.Size.Width;
                            targetarrow.BackColor = System.Drawing.Color.Transparent;
                            targetarrow.Image = imgBg3;
                            targetarrow.Location = new System.Drawing.Point(targetred.Location.X - 100, targetred.Location.Y);
                        }
                        targetarrow.Visible = true;
                        targetred.Visible = true;
                    }
                    else
                    {
                        // Points 11 to 19 step down the right column at y = 90 + 33·(N − 10). For
                        // example, N = 11 centres the marker at y = 123.
                        targetred.Visible = false;
                        targetarrow.Visible = false;
                        targetred.Location = new System.Drawing.Point(589 - targetred.Width / 2, 90 + 33 * (N - 10) - targetred.Height / 2);
                        DisplayTextB.Text = RM_Step + (N + 1).ToString();
                        DisplayTextB.Location = new System.Drawing.Point(targetred.Location.X - 200, targetred.Location.Y - 20);
                        targetarrow.Location = new System.Drawing.Point(targetred.Location.X - 100, targetred.Location.Y);
                        targetarrow.Visible = true;
                        targetred.Visible = true;
                    }
                    // Plays the Windows chime file from a fixed path as feedback that a point was
                    // taken.
                    System.Media.SoundPlayer my3ds = new System.Media.SoundPlayer(@"c:\Windows\Media\chimes.wav");
                    my3ds.Play();
                    // The point for step N goes into slot N − 1. The first release (N = 1) fills
                    // HotKeypoints[0], so the array needs at least 20 entries.
                    HotKeypoints[N - 1] = HotKeyBuffer;
                    // Clearing the buffer to (0, 0) means a later release without a new touch
                    // stores (0, 0).
                    HotKeyBuffer = new System.Drawing.Point(0, 0);
                    // Once all twenty points are stored, every capture flag is reset and the
                    // points are written to the INI file. After a one-second pause the application
                    // restarts, and the current process is then killed.
                    if (N >= 20)
                    {
                        KeyState = false;
                        DelayTimer.Enabled = false;
                        N = 0;
                        UPflag = false;
                        Trigerflag = false;
                        Delayflag = false;
                        RMwritePositionsToINI(HotKeypoints);
                        System.Threading.Thread.Sleep(1000);
                        Program.Run.Close();
                        notifyIcon1.Visible = false;
                        Application.Restart();

                        System.Diagnostics.Process rmproc;
                        rmproc = System.Diagnostics.Process.GetCurrentProcess();
                        rmproc.Kill();
                    }
                }
            }
        }

        /// <summary>
        /// Writes DefaultON as "1" or "0" in the location section of HotKeys.ini, inside the user's
        /// Documents folder under "iProjector Driver". If the file does not exist, nothing is
        /// written and no file is created.
        /// </summary>
        public void CloseRMHotKeyToINI(bool ONOFF)
        {
            String hotkeypath1 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\iProjector Driver";
            if (File.Exists(hotkeypath1 + "\\HotKeys.ini"))
            {
                using (TINI ini = new TINI(Path.Combine(hotkeypath1, "HotKeys.ini")))
                {
                    if (ONOFF == true)
                    {
                        ini.setKeyValue("location", "DefaultON", "1");
                    }
                    else
                    {
                        ini.setKeyValue("location", "DefaultON", "0");
                    }
                }
            }
        }

        /// <summary>
        /// Writes keys X1..X20 and Y1..Y20 from posxy[0..19], then sets DefaultON to 1. For
        /// example, posxy[0] = (120, 340) becomes X1=120 and Y1=340. posxy needs at least 20
        /// elements. Any exception, including a short array or an I/O error, ends in a message box.
        /// </summary>
        public void RMwritePositionsToINI(System.Drawing.Point[] posxy)
        {
            String hotkeypath1 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\iProjector Driver";
            try
            {
                if (File.Exists(hotkeypath1 + "\\HotKeys.ini"))
                {
                    using (TINI ini = new TINI(Path.Combine(hotkeypath1, "HotKeys.ini")))
                    {
                        for (int i = 0; i < 20; i++)
                        {
                            ini.setKeyValue("location", "X" + (i + 1).ToString(), posxy[i].X.ToString());
                            ini.setKeyValue("location", "Y" + (i + 1).ToString(), posxy[i].Y.ToString());
                        }
                        ini.setKeyValue("location", "DefaultON", "1");
                    }
                }
                else
                {
                    // When the INI file is missing, an empty one is created and the application
                    // restarts straight away. The positions passed in are not written.
                    File.Create(hotkeypath1 + "\\HotKeys.ini").Close();
                    Program.Run.Close();
                    notifyIcon1.Visible = false;
                    Application.Restart();
                    System.Diagnostics.Process rmproc;
                    rmproc = System.Diagnostics.Process.GetCurrentProcess();
                    rmproc.Kill();
                }
            }
            catch (Exception)
            {
                MessageBox.Show("iProjector Driver HotKey Error.");
            }
        }

        /// <summary>
        /// Builds the setup window fully in code: a 640×480 borderless, centred, topmost form
        /// without a taskbar entry. The embedded Layout.png is the background. Besides the target
        /// marker and arrow, it has three labels, and a cancel button at (500, 430). Once shown, it
        /// sets the flags that RMHotKeystate and the rest of the form check.
        /// </summary>
        private void RMHotKeySettingToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            HotkeyForm = new System.Windows.Forms.Form();
            targetred = new System.Windows.Forms.PictureBox();
            targetarrow = new System.Windows.Forms.PictureBox();
            tween1 = new SPdriver.TweenLibrary();
            screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            screenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            HotkeyForm.WindowState = FormWindowState.Normal;
            HotkeyForm.FormBorderStyle = FormBorderStyle.None;
            HotkeyForm.Width = 640;
            HotkeyForm.Height = 480;
            HotkeyForm.StartPosition = FormStartPosition.CenterScreen;
            HotkeyForm.ShowInTaskbar = false;
            Assembly HotKeyASM = System.Reflection.Assembly.GetExecutingAssembly();
            Stream fileStream = HotKeyASM.GetManifestResourceStream("SPdriver.Res.Layout.png");

            Bitmap imgBg = new Bitmap(fileStream);
            HotkeyForm.BackgroundImage = imgBg;
            HotkeyForm.TopMost = true;
            DisplayText = new Label();
            DisplayText.AutoSize = true;
            DisplayText.Font = new System.Drawing.Font("Arial Unicode MS", 12);
            DisplayText.BackColor = System.Drawing.Color.Transparent;
            DisplayText.Text = RM_ESC;
            DisplayTextA = new Label();
            DisplayTextA.AutoSize = true;
            DisplayTextA.ForeColor = System.Drawing.Color.Red;
            // With right-to-left text active, each label is flipped. DisplayText is also
            // right-aligned further down.
            if (RTLactive)
            {
                DisplayTextA.RightToLeft = RightToLeft.Yes;
            }
            DisplayTextA.Font = new System.Drawing.Font("Arial Unicode MS", 18);
            DisplayTextA.BackColor = System.Drawing.Color.Transparent;
            DisplayTextA.Text = RM_Strip;
            DisplayTextB = new Label();
            DisplayTextB.AutoSize = true;
            DisplayTextB.ForeColor = System.Drawing.Color.Red;
            if (RTLactive)
            {
                DisplayTextB.RightToLeft = RightToLeft.Yes;
            }
            DisplayTextB.BackColor = System.Drawing.Color.Transparent;
            DisplayTextB.Font = new System.Drawing.Font("Arial Unicode MS", 18);
            // With N at 0 the label reads step 1, matching the marker position set below.
            DisplayTextB.Text = RM_Step + (N + 1).ToString();
            cancelBut = new System.Windows.Forms.Button();
            cancelBut.Text = LaserexitStr;
            cancelBut.Size = new System.Drawing.Size(100, 30);
            cancelBut.Font = new System.Drawing.Font("Arial Unicode MS", 10);
            cancelBut.Location = new Point(500, 430);
            cancelBut.TabStop = false;
            cancelBut.Click += new EventHandler(cancelBut_Click);

            Assembly HotKeyASM1 = System.Reflection.Assembly.GetExecutingAssembly();
            Stream fileStream1 = HotKeyASM1.GetManifestResourceStream("SPdriver.Res.targetred.png");
            Bitmap returnImg1 = new Bitmap(fileStream1);
            Assembly HotKeyASM3 = System.Reflection.Assembly.GetExecutingAssembly();
            Stream fileStream3 = HotKeyASM3.GetManifestResourceStream("SPdriver.Res.Arrow.png");
            Bitmap imgBg3 = new Bitmap(fileStream3);

            targetred.Height = returnImg1.Size.Height;
            targetred.Width = returnImg1.Size.Width;
            targetred.BackColor = System.Drawing.Color.Transparent;
            targetred.Image = returnImg1;
            // Places the marker centre at (50, 90), the same spot RMHotKeystate computes for N =
            // 0.
            targetred.Location = new System.Drawing.Point(50 - targetred.Width / 2, 90 - targetred.Height / 2);
            targetarrow.Height = imgBg3.Size.Height;
            targetarrow.Width = imgBg3.Size.Width;
            targetarrow.BackColor = System.Drawing.Color.Transparent;
            targetarrow.Image = imgBg3;
            targetarrow.Location = new System.Drawing.Point(targetred.Location.X + 100, targetred.Location.Y);

            if (RTLactive)
            {
                DisplayText.RightToLeft = RightToLeft.Yes;
                DisplayText.TextAlign = ContentAlignment.MiddleRight;
            }

            // DisplayText is placed near the bottom of the window using its current Location. For
            // a height of 480, 480·6/7 − 10 comes to 401 in integer arithmetic.
            DisplayText.Width = DisplayText.Text.Length * DisplayText.Font.Height;
            DisplayText.Location = new System.Drawing.Point(HotkeyForm.Location.X + 100, HotkeyForm.Location.Y + HotkeyForm.Height * 6 / 7 - 10);
            DisplayTextA.Location = new System.Drawing.Point(HotkeyForm.Location.X + 30, 30);
            DisplayTextB.Location = new System.Drawing.Point(targetred.Location.X + 200, targetred.Location.Y - 20);

            HotkeyForm.Controls.Add(targetred);
            HotkeyForm.Controls.Add(targetarrow);
            HotkeyForm.Controls.Add(DisplayText);
            HotkeyForm.Controls.Add(DisplayTextA);
            HotkeyForm.Controls.Add(DisplayTextB);
            HotkeyForm.Controls.Add(cancelBut);
            // Keeps the cancel button above the marker, arrow and labels, which are added to the
            // same form.
            cancelBut.BringToFront();
            HotkeyForm.KeyDown += new KeyEventHandler(HotkeyForm_KeyDown);
            HotkeyForm.Owner = this;
            HotkeyForm.Show();
            // TopMost is set again after Show so the window stays above other windows once it is
            // visible.
            HotkeyForm.TopMost = true;
            flashTimer.Enabled = true;
            flashTimer.Start();
            // The session flags are set only after the window is up. KeyState = true is what lets
            // RMHotKeystate begin recording points.
            IntoCalibration = true;
            cursorControl = false;
            KeyState = true;

        }

        /// <summary>
        /// Cancels setup with the same teardown as the Escape key. Points already stored in
        /// HotKeypoints are not written.
        /// </summary>
        private void cancelBut_Click(object sender, EventArgs e)
        {
            HotkeyForm.Close();
            HotkeyForm.Dispose();
            flashTimer.Enabled = false;
            flashTimer.Stop();
            N = 0;
            cursorControl = true;
            IntoCalibration = false;
            KeyState = false;
            StartHID();
            calibrationState = 0;   
        }

        /// <summary>
        /// Toggles ONOFFRecord between 0 and 1, relabels the menu, and saves the matching DefaultON
        /// value. Any positive ONOFFRecord counts as on.
        /// </summary>
        private void RMKotKeyONToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (ONOFFRecord > 0)
            {
                ONOFFRecord = 0;
                RMKotKeyONToolStripMenuItem.Text = "RM Hotkey          " + MenuOFF;
                CloseRMHotKeyToINI(false);
            }
            else
            {
                ONOFFRecord = 1;
                RMKotKeyONToolStripMenuItem.Text = "RM Hotkey          " + MenuON;
                CloseRMHotKeyToINI(true);
            }

        }

        /// <summary>
        /// Looks for the whiteboard application's entry under
        /// HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths and returns the named value.
        /// The literal string "Null" means the entry or its value was not found, and callers compare
        /// against it.
        /// </summary>
        private string GetRMRegistData(string name)
        {
            RegistryKey local = Registry.LocalMachine;
            RegistryKey runKeyLocal = local.OpenSubKey("SOFTWARE");
            RegistryKey runKeyMS = runKeyLocal.OpenSubKey("Microsoft");
            RegistryKey runKeyWIN = runKeyMS.OpenSubKey("Windows");
            RegistryKey runKeyVersion = runKeyWIN.OpenSubKey("CurrentVersion");
            RegistryKey key2 = runKeyVersion.OpenSubKey("App Paths");
            string[] keyNames = key2.GetSubKeyNames();

            foreach (string n in keyNames)
            {

                // Subkey names are compared by exact, case-sensitive string match.
                if (n == "LightboxEducation.Easiteach.Shell.exe")
                {
                    RegistryKey key3=key2.OpenSubKey("LightboxEducation.Easiteach.Shell.exe");
                    // If the value is missing, GetValue returns the "Null" default, so callers see
                    // the same result as when the key itself is absent.
                    string valueName = key3.GetValue(name, "Null").ToString();
                    local.Close();
                    return valueName;
                }
            }
            local.Close();
            return "Null";

        }

        /// <summary>
        /// Runs the automation executable from the folder stored in the registry Path value,
        /// passing commandline as its arguments, in a minimised window. The folder and file name
        /// are joined with no separator added, so the Path value must end in a backslash. When the
        /// lookup returns "Null", nothing runs.
        /// </summary>
        private void RMfunctionCommand(string commandline)
        {
            RegistryKey local = Registry.LocalMachine;
 
            string rmpath = GetRMRegistData("Path");
            string filename = "LightboxEducation.Easiteach.Automation.exe";
            if (rmpath != "Null")
            {
                System.Diagnostics.ProcessStartInfo rminfo = new System.Diagnostics.ProcessStartInfo(rmpath + filename);
                rminfo.Arguments = commandline;
                rminfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
                System.Diagnostics.Process rmproc = System.Diagnostics.Process.Start(rminfo);
                // WaitForExit(0) returns immediately. The command is not awaited, and Close only
                // releases the handle to the started process.
                rmproc.WaitForExit(0);
                rmproc.Close();
            }
        }

        /// <summary>
        /// Appends one line to TestFile.txt in the startup folder, creating the file if needed. The
        /// writer is disposed after each call.
        /// </summary>
        private void RMStringWrite(string linestring)
        {
            using (StreamWriter mytestFile = new StreamWriter(Application.StartupPath + "\\TestFile.txt", true))
            {
                mytestFile.WriteLine(linestring);
            }
        }


        /// <summary>
        /// Truncates the coordinates to integers, so 12.9 becomes 12. It then tests the twenty
        /// hotkey regions in order, and the first match wins. It performs that region's action and
        /// returns its number (1 to 20), or 255 when no region contains the point.
        /// </summary>
        public int RMcheckHotKeyPointInArea(double xpoint, double ypoint)
        {
            System.Drawing.Point TargetP;
            TargetP = new System.Drawing.Point();
            TargetP.X = (int)xpoint;
            TargetP.Y = (int)ypoint;
            if (hotkeypath.IsVisible(TargetP) == true)
            {
                // Presses two keys and releases them in reverse order. The release calls add flag
                // 0x2 to the 0x1 used for the presses. Region 11 sends the same sequence.
                Win32Api.keybd_event(91, 0x45, 0x1, 0);
                Win32Api.keybd_event(68, 0x45, 0x1, 0);
                Win32Api.keybd_event(68, 0x45, 0x1 | 0x2, 0);
                Win32Api.keybd_event(91, 0x45, 0x1 | 0x2, 0);
                return 1;                
            }
            if (hotkeypath2.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("application new");
                return 2;
            }
            if (hotkeypath3.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("application saveas");
                return 3;
            }
            if (hotkeypath4.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("document undo");
                return 4;
            }
            if (hotkeypath5.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("document redo");
                return 5;
            }
            if (hotkeypath6.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("drawing tool select");
                return 6;
            }
            if (hotkeypath7.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("drawing pen black");
                return 7;
            }
            if (hotkeypath8.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("drawing pen red");
                return 8;
            }
            if (hotkeypath9.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("drawing pen blue"); 
                return 9;
            }
            if (hotkeypath10.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("drawing eraser"); 
                return 10;
            }
            // Regions 11 to 20 repeat the actions of regions 1 to 10 in the same order. This
            // matches the two ten-point columns recorded during setup.
            if (hotkeypath11.IsVisible(TargetP) == true)
            {
                Win32Api.keybd_event(91, 0x45, 0x1, 0);
                Win32Api.keybd_event(68, 0x45, 0x1, 0);
                Win32Api.keybd_event(68, 0x45, 0x1 | 0x2, 0);
                Win32Api.keybd_event(91, 0x45, 0x1 | 0x2, 0);
                return 11;
            }
            if (hotkeypath12.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("application new");
                return 12;
            }
            if (hotkeypath13.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("application saveas");
                return 13;
            }
            if (hotkeypath14.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("document undo");
                return 14;
            }
            if (hotkeypath15.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("document redo");
                return 15;
            }
            if (hotkeypath16.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("drawing tool select");
                return 16;
            }
            if (hotkeypath17.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("drawing pen black");
                return 17;
            }
            if (hotkeypath18.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("drawing pen red");
                return 18;
            }
            if (hotkeypath19.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("drawing pen blue");
                return 19;
            }
            if (hotkeypath20.IsVisible(TargetP) == true)
            {
                RMfunctionCommand("drawing eraser"); 
                return 20;
            }
            return 255;
        }

        #region Laser module


        #region Class Delegates
        /// <summary>
        /// Signature for handlers that receive a raw byte buffer.
        /// </summary>
        public delegate void HIDProcDelegate(byte[] buffer);
        /// <summary>
        /// Static shared state for mask setting, region grid and gain, and text values. Nothing in
        /// it belongs to an instance.
        /// </summary>
        private class Global
        {
            public Global() { }
            public static bool MaskSetingMode = false;
            public static System.Drawing.Point MaskP1, MaskP2, MaskP3, MaskP4;
            public static int[] RegionGridX = new int[6];
            public static int[] RegionGridY = new int[6];
            public static int[,] RegionGain = new int[5, 5];
            public static String fwstring;
            public static String CDFromNew;
            /// <summary>
            /// Built once, when the type is first used, from the current culture name. For example,
            /// "en-US" gives "SPdriver.Res.LangStr.en-US".
            /// </summary>
            public static String Alldetectlanguage = "SPdriver.Res.LangStr." + System.Globalization.CultureInfo.CurrentCulture.Name;
        }
        #endregion
        /// <summary>
        /// Preview modes with explicit byte values. These exact values must be kept wherever they
        /// are used.
        /// </summary>
        enum PreviewType
        {
            StopPreview = 0x00,
            FullPreview = 0x01,
            QuickPreview = 0xb1,
            QuickPreview2 = 0x31,
            QuickPreview3 = 0x11
        }
        #endregion
        
        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// With right-to-left text active, the message is split on ':' and its first four parts are
        /// joined in reverse order. The colons are dropped, so "a:b:c:d" shows as "dcba", and any
        /// parts after the fourth are left out. A message with fewer than four parts is shown
        /// unchanged.
        /// </summary>
        private void button10_Click(object sender, EventArgs e)
        {
            String Msg_MaskShow = Msg_Maskpreviewlong;
            if (RTLactive == true)
            {
                string[] view2 = Msg_Maskpreviewlong.Split(':');
                if (view2.Length >= 4)
                {
                    Msg_MaskShow = view2[3] + view2[2] + view2[1] + view2[0];
                }
            }
            MessageBox.Show(Msg_MaskShow, "Info.");
        }

        #endregion

    }
}
