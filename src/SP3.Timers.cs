/*
 * The partial form class exposes static properties over shared Global values, and its constructor
 * hooks display-change and tray-icon events, creates the polling, flash, auto-calibration and
 * manual-mask timers, and starts only the screen polling timer. The other members run as timer
 * steps: a 500 ms toggle that swaps the target picture between two embedded images, a manual-mask
 * tick that captures mask images with the IR light on and then off before tearing down the
 * calibration form, and delayed helpers that clear a flag, close a message box or trigger a
 * reload. A background capture saves the primary screen as a PNG beside the executable.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Management;
using System.IO;
using Microsoft.Win32;
using System.Reflection;
using System.Net.NetworkInformation;
using System.Drawing.Imaging;
using System.Globalization;
using System.Drawing.Drawing2D;
using System.Net.Sockets;

using  System.Media;




namespace SPdriver
{
    public partial class SP3 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Read-only view of Global.fwstring; there is no setter, so the value can only be changed
        /// through Global.
        /// </summary>
        public static string firmwareValue
        {
            get
            {
                return Global.fwstring;
            }
        }
       
        /// <summary>
        /// Static, so every SP3 instance reads and writes the same Global.Alldetectlanguage value.
        /// </summary>
        public static string AllLanguageSetting
        {
            get
            {
                return Global.Alldetectlanguage;
            }
            set
            {
                Global.Alldetectlanguage = value;
            }
        }
        public static String LoadFromCDROM
        {
            get
            {
                return Global.CDFromNew;
            }
            set
            {
                Global.CDFromNew = value;
            }
        }

        public SP3()
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);//use to listening the display change event
            notifyIcon1.MouseDown += new MouseEventHandler(notifyIcon1_MouseDown);

            // Created with a 2000 ms interval but not enabled here, so it stays idle until
            // something starts it.
            poolingTimer = new System.Windows.Forms.Timer();
            poolingTimer.Tick += new EventHandler(poolingTimer_Tick);
            poolingTimer.Interval = 2000;

            // This is the only timer started in the constructor; setting Enabled and calling Start
            // both switch it on, and it ticks every 2 s on the UI thread.
            ScreenpoolingTimer = new System.Windows.Forms.Timer();
            ScreenpoolingTimer.Tick += new EventHandler(ScreenpoolingTimer_Tick);
            ScreenpoolingTimer.Interval = 2000;
            ScreenpoolingTimer.Enabled = true;
            ScreenpoolingTimer.Start();

            // At 500 ms per tick the target alternates red and black, so one full red-black cycle
            // takes 1 s once the timer is started.
            flashTimer = new System.Windows.Forms.Timer();
            flashTimer.Tick += new EventHandler(flashTimer_Tick);
            flashTimer.Interval = 500;
   
            numeric_threshold.ValueChanged += new EventHandler(numeric_threshold_ValueChanged);
            numeric_exposure.ValueChanged += new EventHandler(numeric_exposure_ValueChanged);

            notifyIcon1.ContextMenuStrip = contextMenuStrip1;

            culture =System.Globalization.CultureInfo.CurrentCulture;
		
			// Built disabled with a 1 s interval; it does nothing until it is enabled.
			AutoCalibrationTimer = new System.Windows.Forms.Timer();
            AutoCalibrationTimer.Tick += new EventHandler(AutoCalibrationTimer_Tick);
            AutoCalibrationTimer.Interval = 1000;
            AutoCalibrationTimer.Enabled =false;

            WindowsHookSample.MouseHook.Enabled = false;//workaround for fishing issue
            
            // Built disabled; its tick handler turns it off on the first tick, so each enable runs
            // the manual-mask sequence once, about 1 s later.
            ManualMaskTimer = new System.Windows.Forms.Timer();

            ManualMaskTimer.Tick += new EventHandler(ManualMaskTimer_Tick);
            ManualMaskTimer.Interval = 1000;
            ManualMaskTimer.Enabled = false;
        }

        private void flashTimer_Tick(object sender, EventArgs e)
		{
            // flashflag holds the image currently shown: false shows red and sets it true, and the
            // next tick shows black and sets it back to false.
            if (!flashflag)
            {
                Assembly asm;
                Stream s;
                Bitmap btmMap;
                asm = Assembly.GetExecutingAssembly();
                s = asm.GetManifestResourceStream("SPdriver.Res.targetred.png");
                btmMap = new Bitmap(s);
                // Each tick decodes a fresh Bitmap from the embedded resource and sizes the
                // targetred control to match that bitmap exactly.
                targetred.Height = btmMap.Size.Height;
                targetred.Width = btmMap.Size.Width;
                targetred.BackColor = Color.Transparent;
                ShowImage(targetred, btmMap);
                flashflag = true;
            }
            else
            {
                Assembly asm;
                Stream s;
                Bitmap btmMap;
                asm = Assembly.GetExecutingAssembly();
                s = asm.GetManifestResourceStream("SPdriver.Res.targetblack.png");
                btmMap = new Bitmap(s);
                targetred.Height = btmMap.Size.Height;
                targetred.Width = btmMap.Size.Width;
                targetred.BackColor = Color.Transparent;
                ShowImage(targetred, btmMap);
                flashflag = false;
            }
               
        }
		
        #region Touch  Mode
        public void SaveScreenSnap(Boolean OnOff)
        {
            // The capture runs on a BackgroundWorker thread, so the UI thread is not blocked while
            // the screen is copied and written to disk.
            System.ComponentModel.BackgroundWorker worker = new BackgroundWorker();

            worker.DoWork += (object sender, DoWorkEventArgs args) =>
            {
                Rectangle bounds = Screen.PrimaryScreen.Bounds;
                
                    // The bitmap matches the primary screen size (1920x1080 gives a 1920x1080 ARGB
                    // bitmap); other monitors are not captured.
                    Bitmap bitmapvar = new Bitmap(bounds.Width, bounds.Height, PixelFormat.Format32bppArgb);
                    using (Graphics g = Graphics.FromImage(bitmapvar))
                    {
                        g.CopyFromScreen(bounds.X, bounds.Y, 0, 0, bounds.Size, CopyPixelOperation.SourceCopy);
                    }
                // true writes ScreenSnap1.PNG and false writes ScreenSnap2.PNG in the startup
                // folder; each call overwrites the earlier file with the same name.
                if (OnOff)
                    bitmapvar.Save(System.Windows.Forms.Application.StartupPath + "\\ScreenSnap1.PNG");
                else
                    bitmapvar.Save(System.Windows.Forms.Application.StartupPath + "\\ScreenSnap2.PNG");
                

                // The bitmap is handed over as the result so the completion handler can dispose
                // it.
                args.Result = bitmapvar;  

            };

             worker.RunWorkerCompleted += (object sender,RunWorkerCompletedEventArgs e) =>
             {
                 // Reading Result after DoWork has thrown raises an exception, so disposal happens
                 // only on success.
                 if (e.Error == null)
                 {
                     ((Bitmap)e.Result).Dispose();
                 }
             };
              worker.RunWorkerAsync();
           
        }
        #endregion

        private void ManualMaskTimer_Tick(object sender, EventArgs e)
        {
          
          
            // Stopped first so the long sequence below cannot be started again by a later tick.
            ManualMaskTimer.Enabled = false;
            ManualMaskTimer.Stop();
            b_IsPreviewOn = true;
            Cursor.Hide();
            IRopen();
            
          

            // In this mode CheckMask limits the dark check to one run, and DarkType keeps the
            // outcome of that first CheckMaskImage call.
            if (fullpreviewDialog.radioButton3.Checked)
            {
                ListForHidDevice(CompareDevice, DeviceType_List.Text,MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);


                if (CheckMask == false)
                {
                    if (CheckMaskImage())
                        DarkType = true;
                    else
                        DarkType = false;
                    CheckMask = true;
                }
                
                
                ImageCalibrationForm.Refresh();
                UpdatePhotoCalibration(true);
                CheckMaskImage();
                // Clears the HID input reports buffered on OpenHIDHandle during the steps above.
                Win32Api.HidD_FlushQueue(OpenHIDHandle);
            }
            else
            {
                ImageCalibrationForm.Refresh();
            }
            
            // The device lookup is repeated before each capture: the ON mask is loaded while the
            // IR is open, and the OFF and ALL masks after IRClose.
            ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
            
            LoadMaskImageON();
            

            // The screen snapshot is taken only in the IR-on phase and is saved as
            // ScreenSnap1.PNG.
            if (snapcheckBox.Checked)
            {
                SaveScreenSnap(true);
            }
            
            IRClose();
            
            ListForHidDevice(CompareDevice, DeviceType_List.Text, MyWin32.GENERIC_WRITE | MyWin32.GENERIC_READ, MyWin32.FILE_SHARE_READ | MyWin32.FILE_SHARE_WRITE, false, false, 1);
            
            LoadMaskImageOFF();
            LoadMaskImageALL();
            
            // From here the calibration state is restored: cursor shown, tray menu re-enabled, and
            // ImageCalibrationForm closed and disposed, so it must be recreated before it is shown
            // again.
            m_ManualMaskImage = true;
            UpdatePhotoCalibration(false);
            ManualMaskState = false;
            
            StopLoadImage();

            Cursor.Show();
            notifyIcon1.ContextMenuStrip.Enabled = true;

            ImageCalibrationForm.Close();
            ImageCalibrationForm.Dispose();
            cursorControl = true;
            IntoCalibration = false;
            
        }
        private void StartLoadPointTimer()
        {
            // A new timer is made on every call; its handler stops it on the first tick, so
            // RedoCaliflag is cleared about 1 s later.
            System.Windows.Forms.Timer StopTimer = new System.Windows.Forms.Timer();
            StopTimer.Interval = 1000;
            StopTimer.Tick += new EventHandler(PointTimer_Tick);
            StopTimer.Start();
        }

        private void PointTimer_Tick(object sender, EventArgs e)
        {
            ((System.Windows.Forms.Timer)sender).Stop();
            RedoCaliflag = false;
        }
       
        private void StartKiller()
        {
            // About 3 s later Timer_Tick stops this timer and runs the reload handler.
            System.Windows.Forms.Timer killTimer = new System.Windows.Forms.Timer();
            killTimer.Interval = 3000;
            killTimer.Tick += new EventHandler(Timer_Tick);
            killTimer.Start();
        }


        private void StartKillMessage()
        {
            // Each tick of this 3 s timer calls KillMessageBox through TimerMSG_Tick.
            System.Windows.Forms.Timer killTimer = new System.Windows.Forms.Timer();
            killTimer.Interval = 3000;
            killTimer.Tick += new EventHandler(TimerMSG_Tick);
            killTimer.Start();
        }

        private void TimerMSG_Tick(object sender, EventArgs e)
        {
            KillMessageBox();
        }


        private void Timer_Tick(object sender, EventArgs e)
        {
            ((System.Windows.Forms.Timer)sender).Stop();
           
            // The reload handler is called directly with null sender and args, so it must not rely
            // on either.
            btn_reload_Click(null, null);
          
        }
        
    }
}
