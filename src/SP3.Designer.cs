namespace SPdriver
{
    partial class SP3
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The tray icon and its menu, the hidden settings window (Ctrl+Q) and the designer timers.
        /// numeric_threshold/numeric_exposure ValueChanged, notifyIcon1.MouseDown and
        /// notifyIcon1.ContextMenuStrip are set in the constructor, not here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.Menu_Calibration = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_CalibrationAuto = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_CalibrationManual = new System.Windows.Forms.ToolStripMenuItem();
            this.deviceCalibrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_CalibrationFront = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_Module = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_ImageCalibration = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_Mask_Calibration = new System.Windows.Forms.ToolStripMenuItem();
            this.autoMaskToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.manualMaskToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_Threshold_Adjust = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_LaserBeam_Adjust = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_Preview = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_Tooling = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_PreviewTooling = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_DeviceSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.mouseModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.touchDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deviceCheckToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_TouchFunction = new System.Windows.Forms.ToolStripMenuItem();
            this.TouchFunctionONMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TouchFunctionOFFMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_Installation = new System.Windows.Forms.ToolStripMenuItem();
            this.InstallationONMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.InstallationOFFMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_Default = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_SystemSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuInstallation = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuTouchArea = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuAAuto = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuAManual = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuCalibration = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuCAuto = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuCManual = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuThreshold = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuLaserBeam = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuDefault = new System.Windows.Forms.ToolStripMenuItem();
            this.RMHotKeySettingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RMKotKeyONToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.Menu_About = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_Exit = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBoxDevice = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.VID_List = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.PID_List = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SN_List = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.DeviceType_List = new System.Windows.Forms.ComboBox();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.groupBoxSensor = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.numeric_threshold = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.numeric_exposure = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.numeric_AGain = new System.Windows.Forms.NumericUpDown();
            this.Gainlabel = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.numeric_smoothing = new System.Windows.Forms.NumericUpDown();
            this.groupBoxMount = new System.Windows.Forms.GroupBox();
            this.radioFront = new System.Windows.Forms.RadioButton();
            this.radioCeiling = new System.Windows.Forms.RadioButton();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.checkBoxMask = new System.Windows.Forms.CheckBox();
            this.groupBoxCalibration = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.Pt1_list = new System.Windows.Forms.Label();
            this.Pt2_list = new System.Windows.Forms.Label();
            this.Pt3_list = new System.Windows.Forms.Label();
            this.Pt4_list = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBoxMask = new System.Windows.Forms.GroupBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.textBoxP1X = new System.Windows.Forms.TextBox();
            this.textBoxP1Y = new System.Windows.Forms.TextBox();
            this.labelM1 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.textBoxP2X = new System.Windows.Forms.TextBox();
            this.textBoxP2Y = new System.Windows.Forms.TextBox();
            this.labelM2 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.textBoxP3X = new System.Windows.Forms.TextBox();
            this.textBoxP3Y = new System.Windows.Forms.TextBox();
            this.labelM3 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.textBoxP4X = new System.Windows.Forms.TextBox();
            this.textBoxP4Y = new System.Windows.Forms.TextBox();
            this.labelM4 = new System.Windows.Forms.Label();
            this.button11 = new System.Windows.Forms.Button();
            this.groupBoxDebug = new System.Windows.Forms.GroupBox();
            this.snapcheckBox = new System.Windows.Forms.CheckBox();
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.RangecheckBox = new System.Windows.Forms.CheckBox();
            this.StartUp = new System.Windows.Forms.CheckBox();
            this.listBox2 = new System.Windows.Forms.ListBox();
            this.groupBoxActions = new System.Windows.Forms.GroupBox();
            this.btn_writeFlash = new System.Windows.Forms.Button();
            this.btn_reload = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.btn_info = new System.Windows.Forms.Button();
            this.btn_syncenable = new System.Windows.Forms.Button();
            this.btn_syncdisable = new System.Windows.Forms.Button();
            this.ExecuteLightPenIII = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button7 = new System.Windows.Forms.Button();
            this.button8 = new System.Windows.Forms.Button();
            this.button9 = new System.Windows.Forms.Button();
            this.button10 = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.click_timer = new System.Windows.Forms.Timer(this.components);
            this.mask_timer = new System.Windows.Forms.Timer(this.components);
            this.maskdelay_timer = new System.Windows.Forms.Timer(this.components);
            this.XP_RKey_timer = new System.Windows.Forms.Timer(this.components);
            this.checktimer = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStrip1.SuspendLayout();
            this.groupBoxDevice.SuspendLayout();
            this.groupBoxSensor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_threshold)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_exposure)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_AGain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_smoothing)).BeginInit();
            this.groupBoxMount.SuspendLayout();
            this.groupBoxCalibration.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBoxMask.SuspendLayout();
            this.groupBoxDebug.SuspendLayout();
            this.groupBoxActions.SuspendLayout();
            this.SuspendLayout();
            //
            // notifyIcon1
            //
            // Starts with the disconnected icon; StartHID and WndProc switch it later.
            this.notifyIcon1.Icon = new System.Drawing.Icon(typeof(SP3), "Disconnect.ico");
            this.notifyIcon1.Text = "iProjector Driver";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseClick);
            //
            // contextMenuStrip1
            //
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Menu_Calibration,
            this.Menu_ImageCalibration,
            this.Menu_Mask_Calibration,
            this.autoMaskToolStripMenuItem,
            this.manualMaskToolStripMenuItem,
            this.Menu_Threshold_Adjust,
            this.Menu_LaserBeam_Adjust,
            this.Menu_Preview,
            this.Menu_Tooling,
            this.Menu_PreviewTooling,
            this.Menu_DeviceSetting,
            this.Menu_TouchFunction,
            this.Menu_Installation,
            this.Menu_Default,
            this.Menu_SystemSetting,
            this.RMHotKeySettingToolStripMenuItem,
            this.RMKotKeyONToolStripMenuItem,
            this.toolStripSeparator1,
            this.Menu_About,
            this.Menu_Exit});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.MouseLeave += new System.EventHandler(this.contextMenuStrip1_MouseLeave);
            //
            // Menu_Calibration
            //
            this.Menu_Calibration.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Menu_CalibrationAuto,
            this.Menu_CalibrationManual,
            this.deviceCalibrationToolStripMenuItem,
            this.Menu_CalibrationFront,
            this.Menu_Module});
            this.Menu_Calibration.Name = "Menu_Calibration";
            this.Menu_Calibration.Text = "Calibration";
            //
            // Menu_CalibrationAuto
            //
            this.Menu_CalibrationAuto.Name = "Menu_CalibrationAuto";
            this.Menu_CalibrationAuto.Text = "Auto";
            this.Menu_CalibrationAuto.Click += new System.EventHandler(this.Menu_CalibrationAuto_Click);
            //
            // Menu_CalibrationManual
            //
            this.Menu_CalibrationManual.Name = "Menu_CalibrationManual";
            this.Menu_CalibrationManual.Text = "Manual";
            this.Menu_CalibrationManual.Click += new System.EventHandler(this.Menu_CalibrationManual_Click);
            //
            // deviceCalibrationToolStripMenuItem
            //
            this.deviceCalibrationToolStripMenuItem.Name = "deviceCalibrationToolStripMenuItem";
            this.deviceCalibrationToolStripMenuItem.Text = "Device Calibration";
            this.deviceCalibrationToolStripMenuItem.Click += new System.EventHandler(this.deviceCalibrationToolStripMenuItem_Click);
            //
            // Menu_CalibrationFront
            //
            // Its handler is empty, so the item stays hidden.
            this.Menu_CalibrationFront.Name = "Menu_CalibrationFront";
            this.Menu_CalibrationFront.Text = "Front";
            this.Menu_CalibrationFront.Visible = false;
            this.Menu_CalibrationFront.Click += new System.EventHandler(this.Menu_CalibrationFront_Click);
            //
            // Menu_Module
            //
            // Its handler is empty, so the item stays hidden.
            this.Menu_Module.Name = "Menu_Module";
            this.Menu_Module.Text = "Module";
            this.Menu_Module.Visible = false;
            this.Menu_Module.Click += new System.EventHandler(this.Menu_Module_Click);
            //
            // Menu_ImageCalibration
            //
            this.Menu_ImageCalibration.Name = "Menu_ImageCalibration";
            this.Menu_ImageCalibration.Text = "Auto Calibration";
            this.Menu_ImageCalibration.Click += new System.EventHandler(this.Menu_ImageCalibration_Click);
            //
            // Menu_Mask_Calibration
            //
            // Runs the auto mask outside installation mode; in installation mode the Auto/Manual
            // items below it are shown instead.
            this.Menu_Mask_Calibration.Name = "Menu_Mask_Calibration";
            this.Menu_Mask_Calibration.Text = "Touch Area";
            this.Menu_Mask_Calibration.Click += new System.EventHandler(this.Menu_Mask_Calibration_Click);
            //
            // autoMaskToolStripMenuItem
            //
            this.autoMaskToolStripMenuItem.Name = "autoMaskToolStripMenuItem";
            this.autoMaskToolStripMenuItem.Text = "Auto";
            this.autoMaskToolStripMenuItem.Visible = false;
            this.autoMaskToolStripMenuItem.Click += new System.EventHandler(this.autoMaskToolStripMenuItem_Click);
            //
            // manualMaskToolStripMenuItem
            //
            this.manualMaskToolStripMenuItem.Name = "manualMaskToolStripMenuItem";
            this.manualMaskToolStripMenuItem.Text = "Manual";
            this.manualMaskToolStripMenuItem.Visible = false;
            this.manualMaskToolStripMenuItem.Click += new System.EventHandler(this.manualMaskToolStripMenuItem_Click);
            //
            // Menu_Threshold_Adjust
            //
            this.Menu_Threshold_Adjust.Name = "Menu_Threshold_Adjust";
            this.Menu_Threshold_Adjust.Text = "Sensitivity";
            this.Menu_Threshold_Adjust.Click += new System.EventHandler(this.Menu_Threshold_Adjust_Click);
            //
            // Menu_LaserBeam_Adjust
            //
            this.Menu_LaserBeam_Adjust.Name = "Menu_LaserBeam_Adjust";
            this.Menu_LaserBeam_Adjust.Text = "Laser Beam Adjustment";
            this.Menu_LaserBeam_Adjust.Visible = false;
            this.Menu_LaserBeam_Adjust.Click += new System.EventHandler(this.Menu_LaserBeam_Adjust_Click);
            //
            // Menu_Preview
            //
            this.Menu_Preview.Name = "Menu_Preview";
            this.Menu_Preview.Text = "Preview";
            this.Menu_Preview.Click += new System.EventHandler(this.PreviewWindow_Click);
            //
            // Menu_Tooling
            //
            this.Menu_Tooling.Name = "Menu_Tooling";
            this.Menu_Tooling.Text = "Tooling";
            this.Menu_Tooling.Click += new System.EventHandler(this.Menu_Tooling_Click);
            //
            // Menu_PreviewTooling
            //
            this.Menu_PreviewTooling.Name = "Menu_PreviewTooling";
            this.Menu_PreviewTooling.Text = "Preview Tooling";
            this.Menu_PreviewTooling.Click += new System.EventHandler(this.Menu_PreviewTooling_Click);
            //
            // Menu_DeviceSetting
            //
            this.Menu_DeviceSetting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mouseModeToolStripMenuItem,
            this.touchDeviceToolStripMenuItem,
            this.deviceCheckToolStripMenuItem});
            this.Menu_DeviceSetting.Name = "Menu_DeviceSetting";
            this.Menu_DeviceSetting.Text = "Mode";
            //
            // mouseModeToolStripMenuItem
            //
            this.mouseModeToolStripMenuItem.Checked = true;
            this.mouseModeToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mouseModeToolStripMenuItem.Name = "mouseModeToolStripMenuItem";
            this.mouseModeToolStripMenuItem.Text = "Mouse";
            this.mouseModeToolStripMenuItem.Click += new System.EventHandler(this.mouseModeToolStripMenuItem_Click);
            //
            // touchDeviceToolStripMenuItem
            //
            this.touchDeviceToolStripMenuItem.Name = "touchDeviceToolStripMenuItem";
            this.touchDeviceToolStripMenuItem.Text = "Touch";
            this.touchDeviceToolStripMenuItem.Click += new System.EventHandler(this.touchDeviceToolStripMenuItem_Click);
            //
            // deviceCheckToolStripMenuItem
            //
            this.deviceCheckToolStripMenuItem.Name = "deviceCheckToolStripMenuItem";
            this.deviceCheckToolStripMenuItem.Text = "Device Check";
            this.deviceCheckToolStripMenuItem.Click += new System.EventHandler(this.deviceCheckToolStripMenuItem_Click);
            //
            // Menu_TouchFunction
            //
            this.Menu_TouchFunction.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TouchFunctionONMenuItem,
            this.TouchFunctionOFFMenuItem});
            this.Menu_TouchFunction.Name = "Menu_TouchFunction";
            this.Menu_TouchFunction.Text = "Touch Function              On";
            this.Menu_TouchFunction.Click += new System.EventHandler(this.Menu_TouchFunction_Click);
            //
            // TouchFunctionONMenuItem
            //
            this.TouchFunctionONMenuItem.Name = "TouchFunctionONMenuItem";
            this.TouchFunctionONMenuItem.Text = "ON";
            this.TouchFunctionONMenuItem.Click += new System.EventHandler(this.TouchFunctionONMenuItem_Click);
            //
            // TouchFunctionOFFMenuItem
            //
            this.TouchFunctionOFFMenuItem.Name = "TouchFunctionOFFMenuItem";
            this.TouchFunctionOFFMenuItem.Text = "OFF";
            this.TouchFunctionOFFMenuItem.Click += new System.EventHandler(this.TouchFunctionOFFMenuItem_Click);
            //
            // Menu_Installation
            //
            this.Menu_Installation.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.InstallationONMenuItem,
            this.InstallationOFFMenuItem});
            this.Menu_Installation.Name = "Menu_Installation";
            this.Menu_Installation.Text = "Installation";
            //
            // InstallationONMenuItem
            //
            this.InstallationONMenuItem.Name = "InstallationONMenuItem";
            this.InstallationONMenuItem.Text = "ON";
            this.InstallationONMenuItem.Click += new System.EventHandler(this.InstallationONMenuItem_Click);
            //
            // InstallationOFFMenuItem
            //
            // Installation (engineering) mode starts off.
            this.InstallationOFFMenuItem.Checked = true;
            this.InstallationOFFMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.InstallationOFFMenuItem.Name = "InstallationOFFMenuItem";
            this.InstallationOFFMenuItem.Text = "OFF";
            this.InstallationOFFMenuItem.Click += new System.EventHandler(this.InstallationOFFMenuItem_Click);
            //
            // Menu_Default
            //
            this.Menu_Default.Name = "Menu_Default";
            this.Menu_Default.Text = "Default";
            this.Menu_Default.Visible = false;
            this.Menu_Default.Click += new System.EventHandler(this.Menu_Default_Click);
            //
            // Menu_SystemSetting
            //
            this.Menu_SystemSetting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuInstallation,
            this.toolStripMenuTouchArea,
            this.toolStripMenuAAuto,
            this.toolStripMenuAManual,
            this.toolStripMenuCalibration,
            this.toolStripMenuThreshold,
            this.toolStripMenuLaserBeam,
            this.toolStripMenuDefault});
            this.Menu_SystemSetting.Name = "Menu_SystemSetting";
            this.Menu_SystemSetting.Text = "System Setting";
            //
            // toolStripMenuInstallation
            //
            this.toolStripMenuInstallation.Name = "toolStripMenuInstallation";
            this.toolStripMenuInstallation.Text = "Installation                 Off";
            this.toolStripMenuInstallation.Click += new System.EventHandler(this.toolStripMenuInstallation_Click);
            //
            // toolStripMenuTouchArea
            //
            // Runs the auto mask outside installation mode; in installation mode the Auto/Manual
            // items below it are shown instead.
            this.toolStripMenuTouchArea.Name = "toolStripMenuTouchArea";
            this.toolStripMenuTouchArea.Text = "Touch Area";
            this.toolStripMenuTouchArea.Click += new System.EventHandler(this.toolStripMenuTouchArea_Click);
            //
            // toolStripMenuAAuto
            //
            this.toolStripMenuAAuto.Name = "toolStripMenuAAuto";
            this.toolStripMenuAAuto.Text = "Auto";
            this.toolStripMenuAAuto.Visible = false;
            this.toolStripMenuAAuto.Click += new System.EventHandler(this.toolStripMenuAAuto_Click);
            //
            // toolStripMenuAManual
            //
            this.toolStripMenuAManual.Name = "toolStripMenuAManual";
            this.toolStripMenuAManual.Text = "Manual";
            this.toolStripMenuAManual.Visible = false;
            this.toolStripMenuAManual.Click += new System.EventHandler(this.toolStripMenuAManual_Click);
            //
            // toolStripMenuCalibration
            //
            this.toolStripMenuCalibration.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuCAuto,
            this.toolStripMenuCManual});
            this.toolStripMenuCalibration.Name = "toolStripMenuCalibration";
            this.toolStripMenuCalibration.Text = "Calibration";
            //
            // toolStripMenuCAuto
            //
            this.toolStripMenuCAuto.Name = "toolStripMenuCAuto";
            this.toolStripMenuCAuto.Text = "Auto";
            this.toolStripMenuCAuto.Click += new System.EventHandler(this.toolStripMenuCAuto_Click);
            //
            // toolStripMenuCManual
            //
            this.toolStripMenuCManual.Name = "toolStripMenuCManual";
            this.toolStripMenuCManual.Text = "Manual";
            this.toolStripMenuCManual.Click += new System.EventHandler(this.toolStripMenuCManual_Click);
            //
            // toolStripMenuThreshold
            //
            this.toolStripMenuThreshold.Name = "toolStripMenuThreshold";
            this.toolStripMenuThreshold.Text = "Sensitivity";
            this.toolStripMenuThreshold.Click += new System.EventHandler(this.toolStripMenuThreshold_Click);
            //
            // toolStripMenuLaserBeam
            //
            this.toolStripMenuLaserBeam.Name = "toolStripMenuLaserBeam";
            this.toolStripMenuLaserBeam.Text = "Laser Beam Adjustment";
            this.toolStripMenuLaserBeam.Visible = false;
            this.toolStripMenuLaserBeam.Click += new System.EventHandler(this.toolStripMenuLaserBeam_Click);
            //
            // toolStripMenuDefault
            //
            this.toolStripMenuDefault.Name = "toolStripMenuDefault";
            this.toolStripMenuDefault.Text = "Default";
            this.toolStripMenuDefault.Visible = false;
            this.toolStripMenuDefault.Click += new System.EventHandler(this.toolStripMenuDefault_Click);
            //
            // RMHotKeySettingToolStripMenuItem
            //
            this.RMHotKeySettingToolStripMenuItem.Name = "RMHotKeySettingToolStripMenuItem";
            this.RMHotKeySettingToolStripMenuItem.Text = "RM Hotkeys Setting";
            this.RMHotKeySettingToolStripMenuItem.Click += new System.EventHandler(this.RMHotKeySettingToolStripMenuItem_Click);
            //
            // RMKotKeyONToolStripMenuItem
            //
            this.RMKotKeyONToolStripMenuItem.Name = "RMKotKeyONToolStripMenuItem";
            this.RMKotKeyONToolStripMenuItem.Text = "RM Hotkey          Off";
            this.RMKotKeyONToolStripMenuItem.Click += new System.EventHandler(this.RMKotKeyONToolStripMenuItem_Click);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            //
            // Menu_About
            //
            this.Menu_About.Name = "Menu_About";
            this.Menu_About.Text = "About";
            this.Menu_About.Click += new System.EventHandler(this.About_Click);
            //
            // Menu_Exit
            //
            this.Menu_Exit.Name = "Menu_Exit";
            this.Menu_Exit.Text = "Exit";
            this.Menu_Exit.Click += new System.EventHandler(this.Exit_Click);
            //
            // groupBoxDevice
            //
            this.groupBoxDevice.Controls.Add(this.label1);
            this.groupBoxDevice.Controls.Add(this.VID_List);
            this.groupBoxDevice.Controls.Add(this.label2);
            this.groupBoxDevice.Controls.Add(this.PID_List);
            this.groupBoxDevice.Controls.Add(this.label3);
            this.groupBoxDevice.Controls.Add(this.SN_List);
            this.groupBoxDevice.Controls.Add(this.label4);
            this.groupBoxDevice.Controls.Add(this.DeviceType_List);
            this.groupBoxDevice.Controls.Add(this.listBox1);
            this.groupBoxDevice.Location = new System.Drawing.Point(10, 10);
            this.groupBoxDevice.Name = "groupBoxDevice";
            this.groupBoxDevice.Size = new System.Drawing.Size(430, 250);
            this.groupBoxDevice.TabIndex = 0;
            this.groupBoxDevice.TabStop = false;
            this.groupBoxDevice.Text = "Device";
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(28, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "VID:";
            //
            // VID_List
            //
            this.VID_List.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.VID_List.Location = new System.Drawing.Point(70, 19);
            this.VID_List.Name = "VID_List";
            this.VID_List.Size = new System.Drawing.Size(120, 21);
            this.VID_List.TabIndex = 1;
            this.VID_List.SelectedIndexChanged += new System.EventHandler(this.Change_VID);
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(220, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(28, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "PID:";
            //
            // PID_List
            //
            this.PID_List.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PID_List.Location = new System.Drawing.Point(280, 19);
            this.PID_List.Name = "PID_List";
            this.PID_List.Size = new System.Drawing.Size(120, 21);
            this.PID_List.TabIndex = 3;
            this.PID_List.SelectedIndexChanged += new System.EventHandler(this.Change_PID);
            //
            // label3
            //
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 49);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(45, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Version:";
            //
            // SN_List
            //
            this.SN_List.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SN_List.Location = new System.Drawing.Point(70, 46);
            this.SN_List.Name = "SN_List";
            this.SN_List.Size = new System.Drawing.Size(120, 21);
            this.SN_List.TabIndex = 5;
            this.SN_List.SelectedIndexChanged += new System.EventHandler(this.change_SN);
            //
            // label4
            //
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 76);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(41, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Usage:";
            //
            // DeviceType_List
            //
            this.DeviceType_List.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DeviceType_List.Location = new System.Drawing.Point(70, 73);
            this.DeviceType_List.Name = "DeviceType_List";
            this.DeviceType_List.Size = new System.Drawing.Size(330, 21);
            this.DeviceType_List.TabIndex = 7;
            this.DeviceType_List.SelectedIndexChanged += new System.EventHandler(this.Change_Description);
            //
            // listBox1
            //
            this.listBox1.HorizontalScrollbar = true;
            this.listBox1.Location = new System.Drawing.Point(10, 103);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(410, 134);
            this.listBox1.TabIndex = 8;
            //
            // groupBoxSensor
            //
            this.groupBoxSensor.Controls.Add(this.label5);
            this.groupBoxSensor.Controls.Add(this.numeric_threshold);
            this.groupBoxSensor.Controls.Add(this.label6);
            this.groupBoxSensor.Controls.Add(this.numeric_exposure);
            this.groupBoxSensor.Controls.Add(this.label7);
            this.groupBoxSensor.Controls.Add(this.numeric_AGain);
            this.groupBoxSensor.Controls.Add(this.Gainlabel);
            this.groupBoxSensor.Controls.Add(this.label8);
            this.groupBoxSensor.Controls.Add(this.numeric_smoothing);
            this.groupBoxSensor.Controls.Add(this.groupBoxMount);
            this.groupBoxSensor.Controls.Add(this.checkBox1);
            this.groupBoxSensor.Controls.Add(this.checkBox2);
            this.groupBoxSensor.Controls.Add(this.checkBox3);
            this.groupBoxSensor.Controls.Add(this.checkBoxMask);
            this.groupBoxSensor.Location = new System.Drawing.Point(450, 10);
            this.groupBoxSensor.Name = "groupBoxSensor";
            this.groupBoxSensor.Size = new System.Drawing.Size(440, 250);
            this.groupBoxSensor.TabIndex = 1;
            this.groupBoxSensor.TabStop = false;
            this.groupBoxSensor.Text = "Sensor";
            //
            // label5
            //
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 22);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(57, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Threshold:";
            //
            // numeric_threshold
            //
            this.numeric_threshold.Location = new System.Drawing.Point(100, 19);
            this.numeric_threshold.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numeric_threshold.Name = "numeric_threshold";
            this.numeric_threshold.Size = new System.Drawing.Size(80, 20);
            this.numeric_threshold.TabIndex = 1;
            this.numeric_threshold.Value = new decimal(new int[] { 46, 0, 0, 0 });
            //
            // label6
            //
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(10, 49);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(54, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "Exposure:";
            //
            // numeric_exposure
            //
            this.numeric_exposure.Location = new System.Drawing.Point(100, 46);
            this.numeric_exposure.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numeric_exposure.Name = "numeric_exposure";
            this.numeric_exposure.Size = new System.Drawing.Size(80, 20);
            this.numeric_exposure.TabIndex = 3;
            this.numeric_exposure.Value = new decimal(new int[] { 32, 0, 0, 0 });
            //
            // label7
            //
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(10, 76);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(65, 13);
            this.label7.TabIndex = 4;
            this.label7.Text = "Analog gain:";
            //
            // numeric_AGain
            //
            this.numeric_AGain.Location = new System.Drawing.Point(100, 73);
            this.numeric_AGain.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numeric_AGain.Name = "numeric_AGain";
            this.numeric_AGain.Size = new System.Drawing.Size(80, 20);
            this.numeric_AGain.TabIndex = 5;
            this.numeric_AGain.Value = new decimal(new int[] { 32, 0, 0, 0 });
            this.numeric_AGain.ValueChanged += new System.EventHandler(this.numeric_AGain_ValueChanged);
            //
            // Gainlabel
            //
            this.Gainlabel.AutoSize = true;
            this.Gainlabel.Location = new System.Drawing.Point(186, 76);
            this.Gainlabel.Name = "Gainlabel";
            this.Gainlabel.Size = new System.Drawing.Size(40, 13);
            this.Gainlabel.TabIndex = 6;
            this.Gainlabel.Text = "2.00 X";
            //
            // label8
            //
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(10, 103);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(60, 13);
            this.label8.TabIndex = 7;
            this.label8.Text = "Smoothing:";
            //
            // numeric_smoothing
            //
            this.numeric_smoothing.Location = new System.Drawing.Point(100, 100);
            this.numeric_smoothing.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numeric_smoothing.Name = "numeric_smoothing";
            this.numeric_smoothing.Size = new System.Drawing.Size(80, 20);
            this.numeric_smoothing.TabIndex = 8;
            this.numeric_smoothing.Value = new decimal(new int[] { 4, 0, 0, 0 });
            this.numeric_smoothing.ValueChanged += new System.EventHandler(this.numeric_smoothing_ValueChanged);
            //
            // groupBoxMount
            //
            this.groupBoxMount.Controls.Add(this.radioFront);
            this.groupBoxMount.Controls.Add(this.radioCeiling);
            this.groupBoxMount.Location = new System.Drawing.Point(10, 135);
            this.groupBoxMount.Name = "groupBoxMount";
            this.groupBoxMount.Size = new System.Drawing.Size(170, 75);
            this.groupBoxMount.TabIndex = 9;
            this.groupBoxMount.TabStop = false;
            this.groupBoxMount.Text = "Mounting";
            //
            // radioFront
            //
            this.radioFront.AutoSize = true;
            this.radioFront.Checked = true;
            this.radioFront.Location = new System.Drawing.Point(10, 20);
            this.radioFront.Name = "radioFront";
            this.radioFront.Size = new System.Drawing.Size(49, 17);
            this.radioFront.TabIndex = 0;
            this.radioFront.TabStop = true;
            this.radioFront.Text = "Front";
            this.radioFront.UseVisualStyleBackColor = true;
            this.radioFront.CheckedChanged += new System.EventHandler(this.radioFront_CheckedChanged);
            //
            // radioCeiling
            //
            this.radioCeiling.AutoSize = true;
            this.radioCeiling.Location = new System.Drawing.Point(10, 45);
            this.radioCeiling.Name = "radioCeiling";
            this.radioCeiling.Size = new System.Drawing.Size(56, 17);
            this.radioCeiling.TabIndex = 1;
            this.radioCeiling.Text = "Ceiling";
            this.radioCeiling.UseVisualStyleBackColor = true;
            this.radioCeiling.CheckedChanged += new System.EventHandler(this.radioCeiling_CheckedChanged);
            //
            // checkBox1
            //
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.Location = new System.Drawing.Point(220, 21);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(150, 17);
            this.checkBox1.TabIndex = 10;
            this.checkBox1.Text = "Keep calibration on top";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            //
            // checkBox2
            //
            // Mask enable flag sent with every mask update, so it starts on.
            this.checkBox2.AutoSize = true;
            this.checkBox2.Checked = true;
            this.checkBox2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox2.Location = new System.Drawing.Point(220, 46);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(95, 17);
            this.checkBox2.TabIndex = 11;
            this.checkBox2.Text = "Mask enabled";
            this.checkBox2.UseVisualStyleBackColor = true;
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            //
            // checkBox3
            //
            this.checkBox3.AutoSize = true;
            this.checkBox3.Location = new System.Drawing.Point(220, 71);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(150, 17);
            this.checkBox3.TabIndex = 12;
            this.checkBox3.Text = "Photo (RGB) calibration";
            this.checkBox3.UseVisualStyleBackColor = true;
            this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
            //
            // checkBoxMask
            //
            this.checkBoxMask.AutoSize = true;
            this.checkBoxMask.Location = new System.Drawing.Point(220, 96);
            this.checkBoxMask.Name = "checkBoxMask";
            this.checkBoxMask.Size = new System.Drawing.Size(80, 17);
            this.checkBoxMask.TabIndex = 13;
            this.checkBoxMask.Text = "Point mask";
            this.checkBoxMask.UseVisualStyleBackColor = true;
            this.checkBoxMask.CheckedChanged += new System.EventHandler(this.checkBoxMask_CheckedChanged);
            //
            // groupBoxCalibration
            //
            this.groupBoxCalibration.Controls.Add(this.label9);
            this.groupBoxCalibration.Controls.Add(this.label17);
            this.groupBoxCalibration.Controls.Add(this.label10);
            this.groupBoxCalibration.Controls.Add(this.label18);
            this.groupBoxCalibration.Controls.Add(this.label11);
            this.groupBoxCalibration.Controls.Add(this.Pt1_list);
            this.groupBoxCalibration.Controls.Add(this.Pt2_list);
            this.groupBoxCalibration.Controls.Add(this.Pt3_list);
            this.groupBoxCalibration.Controls.Add(this.Pt4_list);
            this.groupBoxCalibration.Controls.Add(this.pictureBox1);
            this.groupBoxCalibration.Location = new System.Drawing.Point(10, 270);
            this.groupBoxCalibration.Name = "groupBoxCalibration";
            this.groupBoxCalibration.Size = new System.Drawing.Size(430, 330);
            this.groupBoxCalibration.TabIndex = 2;
            this.groupBoxCalibration.TabStop = false;
            this.groupBoxCalibration.Text = "Calibration";
            //
            // label9
            //
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(10, 22);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(41, 13);
            this.label9.TabIndex = 0;
            this.label9.Text = "Aspect:";
            //
            // label17
            //
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(80, 22);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(10, 13);
            this.label17.TabIndex = 1;
            this.label17.Text = "-";
            //
            // label10
            //
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(200, 22);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(60, 13);
            this.label10.TabIndex = 2;
            this.label10.Text = "Resolution:";
            //
            // label18
            //
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(270, 22);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(10, 13);
            this.label18.TabIndex = 3;
            this.label18.Text = "-";
            //
            // label11
            //
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(10, 47);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(46, 13);
            this.label11.TabIndex = 4;
            this.label11.Text = "Corners:";
            //
            // Pt1_list
            //
            this.Pt1_list.AutoSize = true;
            this.Pt1_list.Location = new System.Drawing.Point(80, 47);
            this.Pt1_list.Name = "Pt1_list";
            this.Pt1_list.Size = new System.Drawing.Size(10, 13);
            this.Pt1_list.TabIndex = 5;
            this.Pt1_list.Text = "-";
            //
            // Pt2_list
            //
            this.Pt2_list.AutoSize = true;
            this.Pt2_list.Location = new System.Drawing.Point(165, 47);
            this.Pt2_list.Name = "Pt2_list";
            this.Pt2_list.Size = new System.Drawing.Size(10, 13);
            this.Pt2_list.TabIndex = 6;
            this.Pt2_list.Text = "-";
            //
            // Pt3_list
            //
            this.Pt3_list.AutoSize = true;
            this.Pt3_list.Location = new System.Drawing.Point(250, 47);
            this.Pt3_list.Name = "Pt3_list";
            this.Pt3_list.Size = new System.Drawing.Size(10, 13);
            this.Pt3_list.TabIndex = 7;
            this.Pt3_list.Text = "-";
            //
            // Pt4_list
            //
            this.Pt4_list.AutoSize = true;
            this.Pt4_list.Location = new System.Drawing.Point(335, 47);
            this.Pt4_list.Name = "Pt4_list";
            this.Pt4_list.Size = new System.Drawing.Size(10, 13);
            this.Pt4_list.TabIndex = 8;
            this.Pt4_list.Text = "-";
            //
            // pictureBox1
            //
            // Shows the 752x480 calibration drawing at half size.
            this.pictureBox1.BackColor = System.Drawing.Color.Black;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Location = new System.Drawing.Point(10, 72);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(378, 242);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 9;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            //
            // groupBoxMask
            //
            this.groupBoxMask.Controls.Add(this.label16);
            this.groupBoxMask.Controls.Add(this.label12);
            this.groupBoxMask.Controls.Add(this.textBoxP1X);
            this.groupBoxMask.Controls.Add(this.textBoxP1Y);
            this.groupBoxMask.Controls.Add(this.labelM1);
            this.groupBoxMask.Controls.Add(this.label13);
            this.groupBoxMask.Controls.Add(this.textBoxP2X);
            this.groupBoxMask.Controls.Add(this.textBoxP2Y);
            this.groupBoxMask.Controls.Add(this.labelM2);
            this.groupBoxMask.Controls.Add(this.label14);
            this.groupBoxMask.Controls.Add(this.textBoxP3X);
            this.groupBoxMask.Controls.Add(this.textBoxP3Y);
            this.groupBoxMask.Controls.Add(this.labelM3);
            this.groupBoxMask.Controls.Add(this.label15);
            this.groupBoxMask.Controls.Add(this.textBoxP4X);
            this.groupBoxMask.Controls.Add(this.textBoxP4Y);
            this.groupBoxMask.Controls.Add(this.labelM4);
            this.groupBoxMask.Controls.Add(this.button11);
            this.groupBoxMask.Location = new System.Drawing.Point(450, 270);
            this.groupBoxMask.Name = "groupBoxMask";
            this.groupBoxMask.Size = new System.Drawing.Size(440, 160);
            this.groupBoxMask.TabIndex = 3;
            this.groupBoxMask.TabStop = false;
            this.groupBoxMask.Text = "Mask";
            //
            // label16
            //
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(40, 18);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(180, 13);
            this.label16.TabIndex = 0;
            this.label16.Text = "X                    Y                    Device";
            //
            // label12
            //
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(10, 39);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(20, 13);
            this.label12.TabIndex = 1;
            this.label12.Text = "P1";
            //
            // textBoxP1X
            //
            this.textBoxP1X.Location = new System.Drawing.Point(40, 36);
            this.textBoxP1X.Name = "textBoxP1X";
            this.textBoxP1X.Size = new System.Drawing.Size(60, 20);
            this.textBoxP1X.TabIndex = 2;
            this.textBoxP1X.Text = "0";
            //
            // textBoxP1Y
            //
            this.textBoxP1Y.Location = new System.Drawing.Point(110, 36);
            this.textBoxP1Y.Name = "textBoxP1Y";
            this.textBoxP1Y.Size = new System.Drawing.Size(60, 20);
            this.textBoxP1Y.TabIndex = 3;
            this.textBoxP1Y.Text = "0";
            //
            // labelM1
            //
            this.labelM1.AutoSize = true;
            this.labelM1.Location = new System.Drawing.Point(180, 39);
            this.labelM1.Name = "labelM1";
            this.labelM1.Size = new System.Drawing.Size(10, 13);
            this.labelM1.TabIndex = 4;
            this.labelM1.Text = "-";
            //
            // label13
            //
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(10, 66);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(20, 13);
            this.label13.TabIndex = 5;
            this.label13.Text = "P2";
            //
            // textBoxP2X
            //
            this.textBoxP2X.Location = new System.Drawing.Point(40, 63);
            this.textBoxP2X.Name = "textBoxP2X";
            this.textBoxP2X.Size = new System.Drawing.Size(60, 20);
            this.textBoxP2X.TabIndex = 6;
            this.textBoxP2X.Text = "0";
            //
            // textBoxP2Y
            //
            this.textBoxP2Y.Location = new System.Drawing.Point(110, 63);
            this.textBoxP2Y.Name = "textBoxP2Y";
            this.textBoxP2Y.Size = new System.Drawing.Size(60, 20);
            this.textBoxP2Y.TabIndex = 7;
            this.textBoxP2Y.Text = "0";
            //
            // labelM2
            //
            this.labelM2.AutoSize = true;
            this.labelM2.Location = new System.Drawing.Point(180, 66);
            this.labelM2.Name = "labelM2";
            this.labelM2.Size = new System.Drawing.Size(10, 13);
            this.labelM2.TabIndex = 8;
            this.labelM2.Text = "-";
            //
            // label14
            //
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(10, 93);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(20, 13);
            this.label14.TabIndex = 9;
            this.label14.Text = "P3";
            //
            // textBoxP3X
            //
            this.textBoxP3X.Location = new System.Drawing.Point(40, 90);
            this.textBoxP3X.Name = "textBoxP3X";
            this.textBoxP3X.Size = new System.Drawing.Size(60, 20);
            this.textBoxP3X.TabIndex = 10;
            this.textBoxP3X.Text = "0";
            //
            // textBoxP3Y
            //
            this.textBoxP3Y.Location = new System.Drawing.Point(110, 90);
            this.textBoxP3Y.Name = "textBoxP3Y";
            this.textBoxP3Y.Size = new System.Drawing.Size(60, 20);
            this.textBoxP3Y.TabIndex = 11;
            this.textBoxP3Y.Text = "0";
            //
            // labelM3
            //
            this.labelM3.AutoSize = true;
            this.labelM3.Location = new System.Drawing.Point(180, 93);
            this.labelM3.Name = "labelM3";
            this.labelM3.Size = new System.Drawing.Size(10, 13);
            this.labelM3.TabIndex = 12;
            this.labelM3.Text = "-";
            //
            // label15
            //
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(10, 120);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(20, 13);
            this.label15.TabIndex = 13;
            this.label15.Text = "P4";
            //
            // textBoxP4X
            //
            this.textBoxP4X.Location = new System.Drawing.Point(40, 117);
            this.textBoxP4X.Name = "textBoxP4X";
            this.textBoxP4X.Size = new System.Drawing.Size(60, 20);
            this.textBoxP4X.TabIndex = 14;
            this.textBoxP4X.Text = "0";
            //
            // textBoxP4Y
            //
            this.textBoxP4Y.Location = new System.Drawing.Point(110, 117);
            this.textBoxP4Y.Name = "textBoxP4Y";
            this.textBoxP4Y.Size = new System.Drawing.Size(60, 20);
            this.textBoxP4Y.TabIndex = 15;
            this.textBoxP4Y.Text = "0";
            //
            // labelM4
            //
            this.labelM4.AutoSize = true;
            this.labelM4.Location = new System.Drawing.Point(180, 120);
            this.labelM4.Name = "labelM4";
            this.labelM4.Size = new System.Drawing.Size(10, 13);
            this.labelM4.TabIndex = 16;
            this.labelM4.Text = "-";
            //
            // button11
            //
            // Second handler of the button3 pair: applies the typed mask corners.
            this.button11.Location = new System.Drawing.Point(320, 34);
            this.button11.Name = "button11";
            this.button11.Size = new System.Drawing.Size(100, 25);
            this.button11.TabIndex = 17;
            this.button11.Text = "Apply mask";
            this.button11.UseVisualStyleBackColor = true;
            this.button11.Click += new System.EventHandler(this.button3_Click_1);
            //
            // groupBoxDebug
            //
            this.groupBoxDebug.Controls.Add(this.snapcheckBox);
            this.groupBoxDebug.Controls.Add(this.checkBox4);
            this.groupBoxDebug.Controls.Add(this.RangecheckBox);
            this.groupBoxDebug.Controls.Add(this.StartUp);
            this.groupBoxDebug.Controls.Add(this.listBox2);
            this.groupBoxDebug.Location = new System.Drawing.Point(450, 440);
            this.groupBoxDebug.Name = "groupBoxDebug";
            this.groupBoxDebug.Size = new System.Drawing.Size(440, 160);
            this.groupBoxDebug.TabIndex = 4;
            this.groupBoxDebug.TabStop = false;
            this.groupBoxDebug.Text = "Options";
            //
            // snapcheckBox
            //
            this.snapcheckBox.AutoSize = true;
            this.snapcheckBox.Location = new System.Drawing.Point(10, 21);
            this.snapcheckBox.Name = "snapcheckBox";
            this.snapcheckBox.Size = new System.Drawing.Size(100, 17);
            this.snapcheckBox.TabIndex = 0;
            this.snapcheckBox.Text = "Save snapshots";
            this.snapcheckBox.UseVisualStyleBackColor = true;
            //
            // checkBox4
            //
            this.checkBox4.AutoSize = true;
            this.checkBox4.Location = new System.Drawing.Point(10, 46);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new System.Drawing.Size(120, 17);
            this.checkBox4.TabIndex = 1;
            this.checkBox4.Text = "Chime on each corner";
            this.checkBox4.UseVisualStyleBackColor = true;
            //
            // RangecheckBox
            //
            this.RangecheckBox.AutoSize = true;
            this.RangecheckBox.Location = new System.Drawing.Point(10, 71);
            this.RangecheckBox.Name = "RangecheckBox";
            this.RangecheckBox.Size = new System.Drawing.Size(130, 17);
            this.RangecheckBox.TabIndex = 2;
            this.RangecheckBox.Text = "Show range in preview";
            this.RangecheckBox.UseVisualStyleBackColor = true;
            this.RangecheckBox.CheckedChanged += new System.EventHandler(this.RangecheckBox_CheckedChanged);
            //
            // StartUp
            //
            this.StartUp.AutoSize = true;
            this.StartUp.Location = new System.Drawing.Point(10, 96);
            this.StartUp.Name = "StartUp";
            this.StartUp.Size = new System.Drawing.Size(100, 17);
            this.StartUp.TabIndex = 3;
            this.StartUp.Text = "Start at log-on";
            this.StartUp.UseVisualStyleBackColor = true;
            this.StartUp.Click += new System.EventHandler(this.StartUp_Click);
            //
            // listBox2
            //
            this.listBox2.Location = new System.Drawing.Point(170, 19);
            this.listBox2.Name = "listBox2";
            this.listBox2.Size = new System.Drawing.Size(260, 134);
            this.listBox2.TabIndex = 4;
            this.listBox2.SelectedIndexChanged += new System.EventHandler(this.listBox2_SelectedIndexChanged);
            //
            // groupBoxActions
            //
            this.groupBoxActions.Controls.Add(this.btn_writeFlash);
            this.groupBoxActions.Controls.Add(this.btn_reload);
            this.groupBoxActions.Controls.Add(this.button5);
            this.groupBoxActions.Controls.Add(this.button6);
            this.groupBoxActions.Controls.Add(this.btn_info);
            this.groupBoxActions.Controls.Add(this.btn_syncenable);
            this.groupBoxActions.Controls.Add(this.btn_syncdisable);
            this.groupBoxActions.Controls.Add(this.ExecuteLightPenIII);
            this.groupBoxActions.Controls.Add(this.button1);
            this.groupBoxActions.Controls.Add(this.button2);
            this.groupBoxActions.Controls.Add(this.button3);
            this.groupBoxActions.Controls.Add(this.button4);
            this.groupBoxActions.Controls.Add(this.button7);
            this.groupBoxActions.Controls.Add(this.button8);
            this.groupBoxActions.Controls.Add(this.button9);
            this.groupBoxActions.Controls.Add(this.button10);
            this.groupBoxActions.Location = new System.Drawing.Point(10, 610);
            this.groupBoxActions.Name = "groupBoxActions";
            this.groupBoxActions.Size = new System.Drawing.Size(880, 85);
            this.groupBoxActions.TabIndex = 5;
            this.groupBoxActions.TabStop = false;
            this.groupBoxActions.Text = "Actions";
            //
            // btn_writeFlash
            //
            this.btn_writeFlash.Location = new System.Drawing.Point(10, 20);
            this.btn_writeFlash.Name = "btn_writeFlash";
            this.btn_writeFlash.Size = new System.Drawing.Size(100, 25);
            this.btn_writeFlash.TabIndex = 0;
            this.btn_writeFlash.Text = "Write flash";
            this.btn_writeFlash.UseVisualStyleBackColor = true;
            this.btn_writeFlash.Click += new System.EventHandler(this.btn_writeFlash_Click);
            //
            // btn_reload
            //
            this.btn_reload.Location = new System.Drawing.Point(118, 20);
            this.btn_reload.Name = "btn_reload";
            this.btn_reload.Size = new System.Drawing.Size(100, 25);
            this.btn_reload.TabIndex = 1;
            this.btn_reload.Text = "Reload";
            this.btn_reload.UseVisualStyleBackColor = true;
            this.btn_reload.Click += new System.EventHandler(this.btn_reload_Click);
            //
            // button5
            //
            this.button5.Location = new System.Drawing.Point(226, 20);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(100, 25);
            this.button5.TabIndex = 2;
            this.button5.Text = "Default flash";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            //
            // button6
            //
            this.button6.Location = new System.Drawing.Point(334, 20);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(100, 25);
            this.button6.TabIndex = 3;
            this.button6.Text = "Erase flash";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new System.EventHandler(this.button6_Click);
            //
            // btn_info
            //
            this.btn_info.Location = new System.Drawing.Point(442, 20);
            this.btn_info.Name = "btn_info";
            this.btn_info.Size = new System.Drawing.Size(100, 25);
            this.btn_info.TabIndex = 4;
            this.btn_info.Text = "FW version";
            this.btn_info.UseVisualStyleBackColor = true;
            this.btn_info.Click += new System.EventHandler(this.btn_info_Click);
            //
            // btn_syncenable
            //
            this.btn_syncenable.Location = new System.Drawing.Point(550, 20);
            this.btn_syncenable.Name = "btn_syncenable";
            this.btn_syncenable.Size = new System.Drawing.Size(100, 25);
            this.btn_syncenable.TabIndex = 5;
            this.btn_syncenable.Text = "Sync on";
            this.btn_syncenable.UseVisualStyleBackColor = true;
            this.btn_syncenable.Click += new System.EventHandler(this.btn_syncenable_Click);
            //
            // btn_syncdisable
            //
            this.btn_syncdisable.Location = new System.Drawing.Point(658, 20);
            this.btn_syncdisable.Name = "btn_syncdisable";
            this.btn_syncdisable.Size = new System.Drawing.Size(100, 25);
            this.btn_syncdisable.TabIndex = 6;
            this.btn_syncdisable.Text = "Sync off";
            this.btn_syncdisable.UseVisualStyleBackColor = true;
            this.btn_syncdisable.Click += new System.EventHandler(this.btn_syncdisable_Click);
            //
            // ExecuteLightPenIII
            //
            this.ExecuteLightPenIII.Location = new System.Drawing.Point(766, 20);
            this.ExecuteLightPenIII.Name = "ExecuteLightPenIII";
            this.ExecuteLightPenIII.Size = new System.Drawing.Size(100, 25);
            this.ExecuteLightPenIII.TabIndex = 7;
            this.ExecuteLightPenIII.Text = "Run LightPenIII";
            this.ExecuteLightPenIII.UseVisualStyleBackColor = true;
            this.ExecuteLightPenIII.Click += new System.EventHandler(this.ExecuteLightPenIII_Click);
            //
            // button1
            //
            this.button1.Location = new System.Drawing.Point(10, 52);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(100, 25);
            this.button1.TabIndex = 8;
            this.button1.Text = "Full preview";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            //
            // button2
            //
            this.button2.Location = new System.Drawing.Point(118, 52);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(100, 25);
            this.button2.TabIndex = 9;
            this.button2.Text = "Preview";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            //
            // button3
            //
            this.button3.Location = new System.Drawing.Point(226, 52);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(100, 25);
            this.button3.TabIndex = 10;
            this.button3.Text = "Device calibration";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            //
            // button4
            //
            this.button4.Location = new System.Drawing.Point(334, 52);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(100, 25);
            this.button4.TabIndex = 11;
            this.button4.Text = "Save picture";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            //
            // button7
            //
            this.button7.Location = new System.Drawing.Point(442, 52);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(100, 25);
            this.button7.TabIndex = 12;
            this.button7.Text = "Manual mask";
            this.button7.UseVisualStyleBackColor = true;
            this.button7.Click += new System.EventHandler(this.button7_Click);
            //
            // button8
            //
            this.button8.Location = new System.Drawing.Point(550, 52);
            this.button8.Name = "button8";
            this.button8.Size = new System.Drawing.Size(100, 25);
            this.button8.TabIndex = 13;
            this.button8.Text = "Laser adjust";
            this.button8.UseVisualStyleBackColor = true;
            this.button8.Click += new System.EventHandler(this.button8_Click);
            //
            // button9
            //
            this.button9.Location = new System.Drawing.Point(658, 52);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(100, 25);
            this.button9.TabIndex = 14;
            this.button9.Text = "Clear list";
            this.button9.UseVisualStyleBackColor = true;
            this.button9.Click += new System.EventHandler(this.button9_Click);
            //
            // button10
            //
            this.button10.Location = new System.Drawing.Point(766, 52);
            this.button10.Name = "button10";
            this.button10.Size = new System.Drawing.Size(100, 25);
            this.button10.TabIndex = 15;
            this.button10.Text = "Replug hint";
            this.button10.UseVisualStyleBackColor = true;
            this.button10.Click += new System.EventHandler(this.button10_Click);
            //
            // click_timer
            //
            // One-shot right click after a long press.
            this.click_timer.Interval = 100;
            this.click_timer.Tick += new System.EventHandler(this.click_timer_Tick);
            //
            // mask_timer
            //
            // Steps the current auto-mask corner outward.
            this.mask_timer.Interval = 100;
            this.mask_timer.Tick += new System.EventHandler(this.mask_timer_Tick);
            //
            // maskdelay_timer
            //
            // One-shot pause before the next auto-mask corner.
            this.maskdelay_timer.Interval = 1000;
            this.maskdelay_timer.Tick += new System.EventHandler(this.maskdelay_timer_Tick);
            //
            // XP_RKey_timer
            //
            this.XP_RKey_timer.Interval = 1000;
            this.XP_RKey_timer.Tick += new System.EventHandler(this.XP_RKey_timer_Tick);
            //
            // checktimer
            //
            this.checktimer.Interval = 1000;
            this.checktimer.Tick += new System.EventHandler(this.checktimer_Tick);
            //
            // SP3
            //
            // The window is hidden on load and toggled with Ctrl+Q.
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 705);
            this.Controls.Add(this.groupBoxDevice);
            this.Controls.Add(this.groupBoxSensor);
            this.Controls.Add(this.groupBoxCalibration);
            this.Controls.Add(this.groupBoxMask);
            this.Controls.Add(this.groupBoxDebug);
            this.Controls.Add(this.groupBoxActions);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "SP3";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SPdriver settings";
            // On Shown rather than Load: a Hide() during Load does not keep the window hidden.
            this.Shown += new System.EventHandler(this.SPdriver_Load);
            this.VisibleChanged += new System.EventHandler(this.SP3_VisibleChanged);
            this.contextMenuStrip1.ResumeLayout(false);
            this.groupBoxDevice.ResumeLayout(false);
            this.groupBoxDevice.PerformLayout();
            this.groupBoxSensor.ResumeLayout(false);
            this.groupBoxSensor.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_threshold)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_exposure)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_AGain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numeric_smoothing)).EndInit();
            this.groupBoxMount.ResumeLayout(false);
            this.groupBoxMount.PerformLayout();
            this.groupBoxCalibration.ResumeLayout(false);
            this.groupBoxCalibration.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBoxMask.ResumeLayout(false);
            this.groupBoxMask.PerformLayout();
            this.groupBoxDebug.ResumeLayout(false);
            this.groupBoxDebug.PerformLayout();
            this.groupBoxActions.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Tray icon and menu
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem Menu_Calibration;
        private System.Windows.Forms.ToolStripMenuItem Menu_CalibrationAuto;
        private System.Windows.Forms.ToolStripMenuItem Menu_CalibrationManual;
        private System.Windows.Forms.ToolStripMenuItem deviceCalibrationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem Menu_CalibrationFront;
        private System.Windows.Forms.ToolStripMenuItem Menu_Module;
        private System.Windows.Forms.ToolStripMenuItem Menu_ImageCalibration;
        private System.Windows.Forms.ToolStripMenuItem Menu_Mask_Calibration;
        private System.Windows.Forms.ToolStripMenuItem autoMaskToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem manualMaskToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem Menu_Threshold_Adjust;
        private System.Windows.Forms.ToolStripMenuItem Menu_LaserBeam_Adjust;
        private System.Windows.Forms.ToolStripMenuItem Menu_Preview;
        private System.Windows.Forms.ToolStripMenuItem Menu_Tooling;
        private System.Windows.Forms.ToolStripMenuItem Menu_PreviewTooling;
        private System.Windows.Forms.ToolStripMenuItem Menu_DeviceSetting;
        private System.Windows.Forms.ToolStripMenuItem mouseModeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem touchDeviceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deviceCheckToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem Menu_TouchFunction;
        private System.Windows.Forms.ToolStripMenuItem TouchFunctionONMenuItem;
        private System.Windows.Forms.ToolStripMenuItem TouchFunctionOFFMenuItem;
        private System.Windows.Forms.ToolStripMenuItem Menu_Installation;
        private System.Windows.Forms.ToolStripMenuItem InstallationONMenuItem;
        private System.Windows.Forms.ToolStripMenuItem InstallationOFFMenuItem;
        private System.Windows.Forms.ToolStripMenuItem Menu_Default;
        private System.Windows.Forms.ToolStripMenuItem Menu_SystemSetting;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuInstallation;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuTouchArea;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuAAuto;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuAManual;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuCalibration;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuCAuto;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuCManual;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuThreshold;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuLaserBeam;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuDefault;
        private System.Windows.Forms.ToolStripMenuItem RMHotKeySettingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem RMKotKeyONToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem Menu_About;
        private System.Windows.Forms.ToolStripMenuItem Menu_Exit;
        #endregion

        #region Main window controls
        private System.Windows.Forms.GroupBox groupBoxDevice;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox VID_List;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox PID_List;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox SN_List;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox DeviceType_List;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.GroupBox groupBoxSensor;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown numeric_threshold;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown numeric_exposure;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown numeric_AGain;
        private System.Windows.Forms.Label Gainlabel;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown numeric_smoothing;
        private System.Windows.Forms.GroupBox groupBoxMount;
        private System.Windows.Forms.RadioButton radioFront;
        private System.Windows.Forms.RadioButton radioCeiling;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.CheckBox checkBoxMask;
        private System.Windows.Forms.GroupBox groupBoxCalibration;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label Pt1_list;
        private System.Windows.Forms.Label Pt2_list;
        private System.Windows.Forms.Label Pt3_list;
        private System.Windows.Forms.Label Pt4_list;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.GroupBox groupBoxMask;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox textBoxP1X;
        private System.Windows.Forms.TextBox textBoxP1Y;
        private System.Windows.Forms.Label labelM1;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox textBoxP2X;
        private System.Windows.Forms.TextBox textBoxP2Y;
        private System.Windows.Forms.Label labelM2;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox textBoxP3X;
        private System.Windows.Forms.TextBox textBoxP3Y;
        private System.Windows.Forms.Label labelM3;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox textBoxP4X;
        private System.Windows.Forms.TextBox textBoxP4Y;
        private System.Windows.Forms.Label labelM4;
        private System.Windows.Forms.Button button11;
        private System.Windows.Forms.GroupBox groupBoxDebug;
        private System.Windows.Forms.CheckBox snapcheckBox;
        private System.Windows.Forms.CheckBox checkBox4;
        private System.Windows.Forms.CheckBox RangecheckBox;
        private System.Windows.Forms.CheckBox StartUp;
        private System.Windows.Forms.ListBox listBox2;
        private System.Windows.Forms.GroupBox groupBoxActions;
        private System.Windows.Forms.Button btn_writeFlash;
        private System.Windows.Forms.Button btn_reload;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.Button btn_info;
        private System.Windows.Forms.Button btn_syncenable;
        private System.Windows.Forms.Button btn_syncdisable;
        private System.Windows.Forms.Button ExecuteLightPenIII;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button7;
        private System.Windows.Forms.Button button8;
        private System.Windows.Forms.Button button9;
        private System.Windows.Forms.Button button10;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        #endregion

        #region Designer timers
        private System.Windows.Forms.Timer click_timer;
        private System.Windows.Forms.Timer mask_timer;
        private System.Windows.Forms.Timer maskdelay_timer;
        private System.Windows.Forms.Timer XP_RKey_timer;
        private System.Windows.Forms.Timer checktimer;
        #endregion
    }
}
