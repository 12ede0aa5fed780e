/*
 * Finds and opens HID devices for a WinForms form, and redoes calibration when the screen
 * resolution changes. SetupAPI enumeration in ListForHidDevice opens each HID interface and reads
 * its attributes and capabilities. It fills cascading VID, PID, version and device-type selectors,
 * or prints the selected device's capabilities. WndProc reruns that enumeration on device-node
 * changes to enable or disable the menus and tray icon, toggles the window or an engineering menu
 * set on hotkeys, and restores double-click settings before exiting on close messages. A
 * display-settings change starts a one-shot timer that closes any open "Info." box and asks the
 * user to confirm the new resolution. It then rebuilds the warper's source and destination corners
 * and restarts HID input. The fields CompareDevice, OpenHIDHandle, screenWidth, screenHeight and
 * b_IsDeviceOn carry state between these paths, and mask and region settings are exposed as static
 * properties over Global.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using System.Security;
using System.Security.Permissions;
using System.Security.AccessControl;
using System.Drawing.Text;
using System.Management;
using System.Security.Principal;
using System.Runtime.ConstrainedExecution;

namespace SPdriver
{
    public partial class SP3 : Form
    {
        #region Private void GetDeviceCapabilities(IntPtr DeviceHandle, ref Win32Api.HidCaps Capabilities)
        /// <summary>
        /// Reads the top-level HID capabilities (usage page, usage and report lengths) of an open
        /// device handle into Capabilities, which the caller supplies by reference.
        /// </summary>
        private void GetDeviceCapabilities(IntPtr DeviceHandle, ref Win32Api.HidCaps Capabilities)
        {
            IntPtr PreparsedData = System.IntPtr.Zero;
            // The preparsed data is allocated by HidD_GetPreparsedData, read by HidP_GetCaps and
            // then freed here, so the free must stay after the caps call. Return values are not
            // checked, so on failure Capabilities keeps whatever HidP_GetCaps leaves in it.
            Win32Api.HidD_GetPreparsedData(DeviceHandle, ref PreparsedData);
            Win32Api.HidP_GetCaps(PreparsedData, out Capabilities);
            Win32Api.HidD_FreePreparsedData(ref PreparsedData);
        }
        #endregion
        #region private static string GetDevicePath(IntPtr hInfoSet, ref Win32Api.SP_DEVICE_INTERFACE_DATA oInterface)
        //Encapsulates the information for an installed device.
        //Windows allocates a device information set when you call SetupDiGetClassDevs.
        private static string GetDevicePath(IntPtr hInfoSet, ref Win32Api.SP_DEVICE_INTERFACE_DATA oInterface)
        {
            // First call with no buffer and size 0 only asks SetupAPI for the required detail size
            // in nReqSize; it is expected to return false. If it unexpectedly succeeds, the method
            // falls through and returns null.
            int nReqSize = 0;
            if (!Win32Api.SetupDiGetDeviceInterfaceDetail(hInfoSet, ref oInterface, System.IntPtr.Zero, 0, ref nReqSize, System.IntPtr.Zero))
            {
                Win32Api.DeviceInterfaceDetailData oDetail = new Win32Api.DeviceInterfaceDetailData();

                GetOsInfo OSver = new GetOsInfo();
                // The detail structure's size field must hold the native header size for the
                // bitness, not the marshaled structure size: 8 when GetOsInfo reports a 64-bit
                // architecture, otherwise 5.
                if (OSver.getOSArchitectureLegacy() == 64)
                {
                    oDetail.Size = 8;
                }
                else
                {
                    oDetail.Size = 5;
                }

                // Second call passes the size learned above so SetupAPI can fill
                // oDetail.DevicePath; if it fails the method returns null.
                if (Win32Api.SetupDiGetDeviceInterfaceDetail(hInfoSet, ref oInterface, ref oDetail, nReqSize, ref nReqSize, System.IntPtr.Zero))
                {
                    // Only an interface path containing this VID, PID and interface-number pattern
                    // is returned; every other path, matched or not, yields null.
                    if (oDetail.DevicePath.Contains(@"hid#vid_1c4d&pid_0302&mi_01"))
                    {
                        return oDetail.DevicePath;
                    }
                    else if (oDetail.DevicePath.Contains(@"hid#vid_413c&pid_3201&mi_01"))
                    {                    
                        // The message box is shown only when no window titled "Info." already
                        // exists, so repeated enumerations do not stack copies of it.
                        IntPtr hLastFormHandle = FindWindow(null, "Info.");
                        if (hLastFormHandle == IntPtr.Zero)
                        {
                            MessageBox.Show(LoadFromCDROM, "info.");
                        }
                    }
                    // Any path other than the first pattern ends here with null, which
                    // ListForHidDevice still passes on to CreateFile.
                    return null;
                }
            }
            return null;
        }
        #endregion
        #region protected override void WndProc(ref System.Windows.Forms.Message m)
        /// <summary>
        /// Handles device-change, hotkey and shutdown messages after the form's default processing.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Default processing runs first for every message, including the close messages below
            // that then end the process.
            base.WndProc(ref m);

            // WM_DEVICECHANGE: WParam holds the event type. The listed arrival and removal codes
            // and 0x0017 are ignored, and only 0x0007 (device nodes changed) triggers a rescan.
            if (m.Msg == 0x0219)
            {
                IntPtr EventType = m.WParam;
                int intEvent = EventType.ToInt32();

                switch (intEvent)
                {
                    case 0x0017:
                        break;
                    case 0x8000:
                        break;
                    case 0x8001:
                        break;
                    case 0x8002:
                        break;
                    case 0x8003:
                        break;
                    case 0x8004:
                        break;
                    case 0x0007:
                        // Any exception during the rescan falls to the catch below, which hides
                        // the tray icon and reloads.
                        try
                        {
                            VID_List.Items.Clear();
                            VID_List.Text = string.Empty;
                            // This local CompareDevice hides the field of the same name; its
                            // VendorID of 0 makes ShowHIDAttributes add the VID of every device
                            // that opens to VID_List.
                            Win32Api.HIDD_ATTRIBUTES CompareDevice = new Win32Api.HIDD_ATTRIBUTES();
                            CompareDevice.VendorID = 0;
                            ListForHidDevice(CompareDevice, string.Empty, 0, Win32Api.FILE_SHARE_READ | Win32Api.FILE_SHARE_WRITE, false, false, 0);
                            // A non-empty VID_List means at least one device interface opened, so
                            // the device-dependent menus are enabled.
                            if (VID_List.Items.Count > 0)
                            {
                                Menu_DeviceSetting.Enabled = true;
                                mouseModeToolStripMenuItem.Enabled = true;
                                touchDeviceToolStripMenuItem.Enabled = true;
                                Menu_Installation.Enabled = true;
                                Menu_TouchFunction.Enabled = true;
                                Menu_SystemSetting.Enabled = true;

                                // The OS string from the form's OSver field decides the touch
                                // options: on XP or Vista the touch-device item stays disabled.
                                if (OSver.getOSLegacy().ToString() == "XP" || OSver.getOSLegacy().ToString() == "Vista")
                                {
                                    touchDeviceToolStripMenuItem.Enabled = false;
                                }
                                // On "8" the form switches from mouse mode to touch-device mode
                                // and sets TouchDeviceFlag to match the checked item.
                                if (OSver.getOSLegacy().ToString() == "8")
                                {
                                    mouseModeToolStripMenuItem.Checked = false;
                                    touchDeviceToolStripMenuItem.Checked = true;
                                    TouchDeviceFlag = true;
                                }
                                
                                // The reload runs only on the transition from no device to device
                                // present; further node changes while a device is already on leave
                                // the icon and state alone.
                                if (b_IsDeviceOn == false)
                                {
                                    if (notifyIcon1.Icon != null)
                                    {
                                        notifyIcon1.Visible = false;
                                        notifyIcon1.Icon.Dispose();
                                    }

                                    b_IsDeviceOn = true;
                                    btn_reload_Click(null, null);
                                }
                            }
                            else
                            {
                                // No device opened: mark the device off, clear detectFlag and
                                // disable every device-dependent menu.
                                b_IsDeviceOn = false;
                                detectFlag = false;
                                Menu_Calibration.Enabled = Menu_Preview.Enabled = Menu_ImageCalibration.Enabled = Menu_DeviceSetting.Enabled = Menu_Tooling.Enabled = false;
                                mouseModeToolStripMenuItem.Enabled = false;
                                touchDeviceToolStripMenuItem.Enabled = false;
                                Menu_Threshold_Adjust.Enabled = false;
                                Menu_Installation.Enabled = false;
                                Menu_TouchFunction.Enabled = false;
                                Menu_SystemSetting.Enabled = false;
                                listBox1.Items.Clear();
                                // Uses the field CompareDevice, not the local one, in descriptor
                                // mode to refill listBox1 for the previously selected device; it
                                // stays empty if that device is gone.
                                ListForHidDevice(this.CompareDevice, DeviceType_List.Text, 0, Win32Api.FILE_SHARE_READ | Win32Api.FILE_SHARE_WRITE, true, true, 0);
                                if (notifyIcon1.Icon != null) notifyIcon1.Icon.Dispose();
                                // The disconnect icon is loaded from a resource embedded alongside
                                // this form's type.
                                notifyIcon1.Icon = new Icon(this.GetType(), "Disconnect.ico");
                                // A non-zero field VendorID means a device had been selected, so
                                // the read/write thread is stopped if it is running; with none
                                // selected the icon is hidden and the form reloads.
                                if (this.CompareDevice.VendorID != 0)
                                {
                                    if (Read_Write_Thread.IsAlive) Read_Write_Thread.Abort();
                                }
                                else
                                {
                                    if (notifyIcon1.Icon != null)
                                    {
                                        notifyIcon1.Visible = false;
                                        notifyIcon1.Icon.Dispose();
                                    }
                                    btn_reload_Click(null, null);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Recovery for any exception in the rescan: the tray icon is hidden
                            // and disposed before reloading, so a stale icon is not left behind.
                            if (notifyIcon1.Icon != null)
                            {
                                notifyIcon1.Visible = false;
                                notifyIcon1.Icon.Dispose();
                            }
                            btn_reload_Click(null, null);
                        }
                        break;
                    default:
                        break;
                }
            }

            // WM_HOTKEY: WParam carries the registered hotkey id, and hotkeys are ignored while no
            // device is on.
            if (m.Msg == 0x0312)
            {
                if (b_IsDeviceOn)
                {
                    IntPtr hotkey = m.WParam;
                    int intHotkey = hotkey.ToInt32();

                    switch (intHotkey)
                    {
                        // Hotkey 111 toggles the form; the cursor is made visible together with
                        // the window.
                        case 111:

                            if (!this.Visible)
                            {
                                Cursor.Show();
                                Show();
                            }
                            else
                            {
                                Hide();
                            }

                            break;
                        case 112:
                            // Hotkey 112 flips engmode and shows or hides the four engineering
                            // menu items in step with it, so they always match the flag.
                            if (!engmode)
                            {
                                engmode = true;
                                Menu_LaserBeam_Adjust.Visible = true;
                                autoMaskToolStripMenuItem.Visible = true;
                                manualMaskToolStripMenuItem.Visible = true;
                                Menu_Default.Visible = true;
                            }
                            else
                            {
                                engmode = false;
                                Menu_LaserBeam_Adjust.Visible = false;
                                autoMaskToolStripMenuItem.Visible = false;
                                manualMaskToolStripMenuItem.Visible = false;
                                Menu_Default.Visible = false;
                            }

                            break;
                    }
                }
            }

            // Second dispatch on the message id itself, separate from the WParam switches above.
            switch (m.Msg)
            {
                // WM_CLOSE: hide the tray icon, set the double-click rectangle to 4 by 4 pixels
                // and save it to the user profile, unregister both hotkeys, then end the process.
                case Win32Api.WM_CLOSE:
                    notifyIcon1.Visible = false;
                    SystemParametersInfo(SPI.SPI_SETDOUBLECLKHEIGHT, 4, null, SPIF.SPIF_UPDATEINIFILE);
                    SystemParametersInfo(SPI.SPI_SETDOUBLECLKWIDTH, 4, null, SPIF.SPIF_UPDATEINIFILE);
                    HotKey.UnRegKey(this.Handle, (int)HotKeyID.Disable);
                    HotKey.UnRegKey(this.Handle, (int)HotKeyID.OnOff);
                    Environment.Exit(Environment.ExitCode);
                    Application.Exit();
                    return;
                // Application-defined messages 0x8011 and 0x8012 switch MouseorPoint off and on
                // without further processing.
                case 0x8011:
                    MouseorPoint = false;
                    return;
                case 0x8012:
                    MouseorPoint = true;
                    return;
                // Message 0x8001 runs the same shutdown sequence as WM_CLOSE.
                case 0x8001:
                    notifyIcon1.Visible = false;
                    SystemParametersInfo(SPI.SPI_SETDOUBLECLKHEIGHT, 4, null, SPIF.SPIF_UPDATEINIFILE);
                    SystemParametersInfo(SPI.SPI_SETDOUBLECLKWIDTH, 4, null, SPIF.SPIF_UPDATEINIFILE);
                    HotKey.UnRegKey(this.Handle, (int)HotKeyID.Disable);
                    HotKey.UnRegKey(this.Handle, (int)HotKeyID.OnOff);
                    Environment.Exit(Environment.ExitCode);
                    Application.Exit();
                    return;
                // WM_QUERYENDSESSION runs the same shutdown sequence, so the double-click setting
                // is restored and hotkeys are unregistered when Windows logs off or shuts down.
                case 0x0011:
                    notifyIcon1.Visible = false;
                    SystemParametersInfo(SPI.SPI_SETDOUBLECLKHEIGHT, 4, null, SPIF.SPIF_UPDATEINIFILE);
                    SystemParametersInfo(SPI.SPI_SETDOUBLECLKWIDTH, 4, null, SPIF.SPIF_UPDATEINIFILE);
                    HotKey.UnRegKey(this.Handle, (int)HotKeyID.Disable);
                    HotKey.UnRegKey(this.Handle, (int)HotKeyID.OnOff);
                    Environment.Exit(Environment.ExitCode);
                    Application.Exit();
                    return;
            }            
        }
        #endregion
        #region public void ListForHidDevice(Win32Api.HIDD_ATTRIBUTES CompareDevice, string CompareDeviceType, uint nAccess, uint nShareMode, bool ShowDeviceType, bool ShowDescriptor, byte ControlType)
        /// <summary>
        /// Walks every present HID interface, opens it and, by the flags, fills selector lists,
        /// prints the descriptor of the device matching CompareDevice and CompareDeviceType, or
        /// keeps its handle in OpenHIDHandle. nAccess and nShareMode go straight to CreateFile.
        /// </summary>
        public void ListForHidDevice(Win32Api.HIDD_ATTRIBUTES CompareDevice, string CompareDeviceType, uint nAccess, uint nShareMode, bool ShowDeviceType, bool ShowDescriptor, byte ControlType)
        {
            bool ReturnValud;
            bool FoundTargetDevice;
            IntPtr HidHandle;
            Win32Api.HidCaps ReturnCapabilities = new Win32Api.HidCaps();
            Win32Api.HIDD_ATTRIBUTES Attributes = new Win32Api.HIDD_ATTRIBUTES();
            // The standard HID device interface class GUID, used both to build the device set and
            // to enumerate its interfaces.
            Guid gHid = new Guid("{0x4D1E55B2, 0xF16F, 0x11CF, { 0x88, 0xCB, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30}}");
            int nIndex = 0;
            IntPtr hDevInfoSet = new System.IntPtr();
            // Flags 0x12 combine DIGCF_PRESENT and DIGCF_DEVICEINTERFACE, so only currently
            // connected HID interfaces are listed.
            hDevInfoSet = Win32Api.SetupDiGetClassDevs(ref gHid, null, System.IntPtr.Zero, 0x12);
            Win32Api.SP_DEVICE_INTERFACE_DATA oInterface = new Win32Api.SP_DEVICE_INTERFACE_DATA();
            // cbSize must be set before enumeration or SetupDiEnumDeviceInterfaces rejects the
            // structure.
            oInterface.cbSize = Marshal.SizeOf(oInterface);
            nIndex = 0;
            FoundTargetDevice = false;
            do
            {
                // Returns false once nIndex passes the last interface, which ends the do-while
                // loop.
                ReturnValud = Win32Api.SetupDiEnumDeviceInterfaces(hDevInfoSet, System.IntPtr.Zero, ref gHid, nIndex, ref oInterface);
                if (ReturnValud)
                {
                    // GetDevicePath returns null for every interface but one VID/PID pattern, so
                    // only that device is expected to open below.
                    string DevicePath = GetDevicePath(hDevInfoSet, ref oInterface);
                    uint n = 0;
                    // ControlType 0 opens the handle with FILE_FLAG_OVERLAPPED (0x40000000); other
                    // control types open it for synchronous I/O.
                    if(ControlType == 0) n = 0x40000000;
                    HidHandle = Win32Api.CreateFile(DevicePath, nAccess, nShareMode, System.IntPtr.Zero, Win32Api.OPEN_EXISTING, n, System.IntPtr.Zero);
                    // A handle that failed to open is skipped; ReturnValud is still true from the
                    // enumeration, so the loop moves on to the next index.
                    if (HidHandle.ToInt32() != Win32Api.INVALID_HANDLE_VALUE)
                    {
                        // HidD_GetAttributes requires Size to be set on the structure before the
                        // call.
                        Attributes.Size = (ushort)Marshal.SizeOf(Attributes);
                        // ReturnValud is reused here, so a failed attributes read also ends the
                        // enumeration after this device.
                        ReturnValud = Win32Api.HidD_GetAttributes(HidHandle, out Attributes);
                        // ShowHIDAttributes fills the selector lists and returns true only for a
                        // VID and PID match with CompareDevice; it runs even when the attributes
                        // read failed.
                        FoundTargetDevice = ShowHIDAttributes(CompareDevice, Attributes, ShowDeviceType);
                        if (ReturnValud)
                        {
                            if (FoundTargetDevice)
                            {
                                // Asks the HID driver to keep 64 input reports queued for this
                                // handle.
                                Win32Api.HidD_SetNumInputBuffers(HidHandle, 64);
                                GetDeviceCapabilities(HidHandle, ref ReturnCapabilities);
                                // Builds the device-type key, e.g. UsagePage 1 and Usage 2 give
                                // "Usage Page: 0x01 Usage: 0x02(Mosue)". The comparison below
                                // needs this exact text, suffix spelling included.
                                string s = string.Format("Usage Page: 0x{0:x2}", ReturnCapabilities.UsagePage) + " " + string.Format("Usage: 0x{0:x2}", ReturnCapabilities.Usage);
                                if(ReturnCapabilities.UsagePage == 0x1)
                                {
                                    if(ReturnCapabilities.Usage == 0x2)
                                    {
                                        s = s + "(Mosue)";
                                    }
                                    else if (ReturnCapabilities.Usage == 0x6)
                                    {
                                        s = s + "(Keyboard)";
                                    }
                                    else if (ReturnCapabilities.Usage == 0x4)
                                    {
                                        s = s + "(Joystick)";
                                    }
                                }

                                // Device types are listed only in listing mode (no descriptor,
                                // access 0), and only for VID and PID matches.
                                if (ShowDescriptor == false && nAccess == 0)
                                {
                                    DeviceType_List.Items.Add(s);
                                }
                                // A full match needs the same VID and PID and a type string equal
                                // to CompareDeviceType; the version is checked only in the open
                                // branch below.
                                if (Attributes.VendorID == CompareDevice.VendorID && Attributes.ProductID == CompareDevice.ProductID && CompareDeviceType == s )
                                {
                                    if (ShowDescriptor == true)
                                    {
                                        // After printing the descriptor, ReturnValud is set false
                                        // so enumeration stops once this handle is closed.
                                        ShowHIDDescriptrData(HidHandle, ReturnCapabilities);
                                        ReturnValud = false;
                                    }
                                    else if (ShowDescriptor == false)
                                    {
                                        // Opening requires ShowDeviceType false and an equal
                                        // version number as well.
                                        if (ShowDeviceType == false && Attributes.VersionNumber == CompareDevice.VersionNumber)
                                        {
                                            // The matched handle and its capabilities become the
                                            // form's open device.
                                            OpenHIDHandle = HidHandle;
                                            OpenCapabilities = ReturnCapabilities;

                                            switch (ControlType)
                                            {
                                                // For control types 1 to 3 the method returns before
                                                // the CloseHandle below, so the handle kept in
                                                // OpenHIDHandle stays open; the device set is
                                                // destroyed here because the final cleanup is
                                                // skipped.
                                                case 1:
                                                case 2:
                                                case 3:
                                                    Win32Api.SetupDiDestroyDeviceInfoList(hDevInfoSet);
                                                    return;
                                                default :
                                                    break;
                                            }
                                        }
                                    }                                    
                                }
                            }
                        }
                        // Every opened handle not kept by the early return is closed before the
                        // next interface.
                        Win32Api.CloseHandle(HidHandle);
                    }
                }
                nIndex += 1;
            }
            while (ReturnValud == true);
            // Releases the device information set created by SetupDiGetClassDevs.
            Win32Api.SetupDiDestroyDeviceInfoList(hDevInfoSet);
        }
        #endregion
        #region private bool ShowHIDAttributes(Win32Api.HIDD_ATTRIBUTES CompareDevice, Win32Api.HIDD_ATTRIBUTES FindDevice, bool ShowDeviceType)
        /// <summary>
        /// Fills the selector list one level below what CompareDevice fixes. A zero VID fills
        /// VID_List, a zero PID fills PID_List, and a full VID and PID match adds the version to
        /// SN_List. Returns true only for a VID and PID match. Adding only a missing entry keeps
        /// each entry, such as "0x04d2", once per list without dropping the selected one.
        /// </summary>
        private bool ShowHIDAttributes(Win32Api.HIDD_ATTRIBUTES CompareDevice, Win32Api.HIDD_ATTRIBUTES FindDevice, bool ShowDeviceType)
        { 
            if (CompareDevice.VendorID == 0)
            {
                if (!VID_List.Items.Contains(string.Format("0x{0:x4}", FindDevice.VendorID)))
                    VID_List.Items.Add(string.Format("0x{0:x4}", FindDevice.VendorID));
            }
            else if  (CompareDevice.VendorID == FindDevice.VendorID)
            {
                if (CompareDevice.ProductID == 0)
                {
                    if (!PID_List.Items.Contains(string.Format("0x{0:x4}", FindDevice.ProductID)))
                        PID_List.Items.Add(string.Format("0x{0:x4}", FindDevice.ProductID));
                }
                else if (CompareDevice.ProductID == FindDevice.ProductID)
                {
                    // Versions are added only when device types are not being listed; a VID and
                    // PID match still returns true either way.
                    if (ShowDeviceType == false)
                    {
                        if (!SN_List.Items.Contains(string.Format("0x{0:x4}", FindDevice.VersionNumber)))
                            SN_List.Items.Add(string.Format("0x{0:x4}", FindDevice.VersionNumber));
                    }
                    return true; 
                }
            }
            return false;
        }
        #endregion
        #region private void ShowHIDDescriptrData(IntPtr ReturnHIDHandle, Win32Api.HidCaps ReturnCapabilities)
        /// <summary>
        /// Appends the capability counts and report lengths to listBox1 without clearing it; the
        /// callers clear the list first.
        /// </summary>
        private void ShowHIDDescriptrData(IntPtr ReturnHIDHandle, Win32Api.HidCaps ReturnCapabilities)
        {
            listBox1.Items.Add("HID Capabilities:");
            listBox1.Items.Add("  Number of collection nodes:" + ReturnCapabilities.NumberLinkCollectionNodes.ToString());
            listBox1.Items.Add("");
            listBox1.Items.Add("  Input:");
            listBox1.Items.Add("     Input report byte length:" + ReturnCapabilities.InputReportByteLength.ToString());
            listBox1.Items.Add("     Then maximum indices of inpute data :" + ReturnCapabilities.NumberInputDataIndices.ToString());
            listBox1.Items.Add("     The Number of input caps :" + ReturnCapabilities.NumberInputValueCaps.ToString());
            listBox1.Items.Add("");
            listBox1.Items.Add("  Output:");
            listBox1.Items.Add("     Output report byte length:" + ReturnCapabilities.OutputReportByteLength.ToString());
            listBox1.Items.Add("     Then maximum indices of output data :" + ReturnCapabilities.NumberOutputDataIndices.ToString());
            listBox1.Items.Add("     The Number of output caps :" + ReturnCapabilities.NumberOutputValueCaps.ToString());
            listBox1.Items.Add("");
            listBox1.Items.Add("  Feature:");
            listBox1.Items.Add("     Feature report byte length:" + ReturnCapabilities.FeatureReportByteLength.ToString());
            listBox1.Items.Add("     Then maximum indices of feature data :" + ReturnCapabilities.NumberFeatureDataIndices.ToString());
            listBox1.Items.Add("     The Number of feature caps :" + ReturnCapabilities.NumberFeatureValueCaps.ToString());    
        }
        #endregion
        #region private void Change_VID(object sender, EventArgs e)
        /// <summary>
        /// VID selector change: clears the lower lists and rescans with PID and version 0, so
        /// ShowHIDAttributes fills PID_List for the chosen vendor.
        /// </summary>
        private void Change_VID(object sender, EventArgs e)
        {
            PID_List.Items.Clear();
            SN_List.Items.Clear();
            // Parses the hex after the "0x" prefix, e.g. "0x04d2" gives "04d2" and 1234.
            CompareDevice.VendorID = Convert.ToUInt16((VID_List.Text.Substring(2)), 16);
            CompareDevice.ProductID = 0;
            CompareDevice.VersionNumber = 0;
            ListForHidDevice(CompareDevice, DeviceType_List.Text, 0, Win32Api.FILE_SHARE_READ | Win32Api.FILE_SHARE_WRITE, false, false, 0);
            // Setting SelectedIndex raises the PID list's selection-changed event when the index
            // actually changes.
            if (VID_List.Items.Count > 0) PID_List.SelectedIndex = 0;
        }
        #endregion
        #region private void Change_PID(object sender, EventArgs e)
        /// <summary>
        /// PID selector change: rescans with VID and PID set and version 0, so matching devices add
        /// their versions to SN_List and their types to the cleared DeviceType_List.
        /// </summary>
        private void Change_PID(object sender, EventArgs e)
        {
            SN_List.Items.Clear();
            DeviceType_List.Items.Clear();
            CompareDevice.VendorID = Convert.ToUInt16((VID_List.Text.Substring(2)), 16);
            CompareDevice.ProductID = Convert.ToUInt16((PID_List.Text.Substring(2)), 16);
            CompareDevice.VersionNumber = 0;
            ListForHidDevice(CompareDevice, DeviceType_List.Text, 0, Win32Api.FILE_SHARE_READ | Win32Api.FILE_SHARE_WRITE, false, false, 0);
            if (PID_List.Items.Count > 0) SN_List.SelectedIndex = 0;
        }
        #endregion
        #region private void change_SN(object sender, EventArgs e)
        /// <summary>
        /// Version selector change: rescans with VID, PID and version all set. Passing
        /// ShowDeviceType true keeps SN_List unchanged while DeviceType_List is refilled.
        /// </summary>
        private void change_SN(object sender, EventArgs e)
        {
            DeviceType_List.Items.Clear();
            CompareDevice.VendorID = Convert.ToUInt16((VID_List.Text.Substring(2)), 16);
            CompareDevice.ProductID = Convert.ToUInt16((PID_List.Text.Substring(2)), 16);
            CompareDevice.VersionNumber = Convert.ToUInt16((SN_List.Text.Substring(2)), 16);
            ListForHidDevice(CompareDevice, DeviceType_List.Text, 0, Win32Api.FILE_SHARE_READ | Win32Api.FILE_SHARE_WRITE, true, false, 0);
            if (SN_List.Items.Count > 0) DeviceType_List.SelectedIndex = 0;
        }
        #endregion
        #region private void Change_Description(object sender, EventArgs e)
        /// <summary>
        /// Device-type change: clears listBox1 and rescans in descriptor mode, printing the
        /// capabilities of the device whose VID, PID and type string match.
        /// </summary>
        private void Change_Description(object sender, EventArgs e)
        {
            listBox1.Items.Clear();
            ListForHidDevice(CompareDevice, DeviceType_List.Text, 0, Win32Api.FILE_SHARE_READ| Win32Api.FILE_SHARE_WRITE, true, true, 0);
        }
        #endregion
        #region private void ReconvertState(bool StateFlag)
        /// <summary>
        /// Enables or disables the four device selectors together.
        /// </summary>
        private void ReconvertState(bool StateFlag)
        {
            VID_List.Enabled = StateFlag;
            PID_List.Enabled = StateFlag;
            SN_List.Enabled = StateFlag;
            DeviceType_List.Enabled = StateFlag;
        }
        #endregion
        #region private void StartKiller2()
        /// <summary>
        /// Creates a new WinForms timer on each call; Timer2_Tick stops it on its first tick, so
        /// each call yields one tick about 500 ms later on the UI thread.
        /// </summary>
        private void StartKiller2()
        {
            System.Windows.Forms.Timer myTimer = new System.Windows.Forms.Timer();
            myTimer.Interval = 500;
            myTimer.Tick += new EventHandler(Timer2_Tick);
            myTimer.Start();//启动计时器
            myTimer.Enabled = true;//启动计时器
        }
        #endregion
        #region private void Timer2_Tick(object sender, EventArgs e)
        private void Timer2_Tick(object sender, EventArgs e)
        {
            // Looks for an open "Info." window before choosing between asking directly and closing
            // the existing box first.
            IntPtr hLastFormHandle = FindWindow(null, "Info.");
            ((System.Windows.Forms.Timer)sender).Stop();//取消计时器
            ((System.Windows.Forms.Timer)sender).Enabled = false;
            // With no "Info." box and a device on, the resolution prompt is shown now; otherwise
            // KillMessageBox closes the existing box and prompts, or does nothing when the device
            // is off.
            if (hLastFormHandle == IntPtr.Zero && b_IsDeviceOn)
            {
                ScreenChangeResoluion();
            }
            else
                KillMessageBox();
            
        }
        #endregion
        #region private void KillMessageBox()
        /// <summary>
        /// Closes an open "Info." box and prompts again, so only one resolution prompt is on
        /// screen.
        /// </summary>
        private void KillMessageBox()
        {
            IntPtr hLastFormHandle = FindWindow(null, "Info.");

            if (hLastFormHandle != IntPtr.Zero && b_IsDeviceOn)
            {
                int iMsg = Win32Api.WM_CLOSE;
                // Recording the current size here makes the following prompt show the single-size
                // form instead of the old-to-new form.
                screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
                screenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

                // PostMessage queues the close without waiting, and the new prompt is shown right
                // after.
                Win32Api.PostMessage(hLastFormHandle, iMsg, System.IntPtr.Zero, System.IntPtr.Zero);
                ScreenChangeResoluion();
            }
        }
        #endregion
        #region public void ScreenChangeResoluion()
        /// <summary>
        /// Asks the user to confirm the primary screen's resolution, then rebuilds the warp.
        /// Destination corners come from the screen size and calibrationMargin; source corners come
        /// from the table for the aspect ratio. Input restarts on both answers, and OK also opens
        /// image calibration.
        /// </summary>
        public void ScreenChangeResoluion()
        {
            int SP2_screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            int SP2_screenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            string answer2;
            // This value is replaced before use in both branches.
            answer2 = CheckAspectRatio();

            FindWindow(null, "Info.");
            if (b_IsDeviceOn)
                {
                DialogResult dr2;
                // When the stored size equals the current one the box shows one size, e.g.
                // "<1920x1080>"; otherwise it shows the change, e.g. "<1280x1024---->1920x1080>".
                if (screenWidth == SP2_screenWidth && screenHeight == SP2_screenHeight)
                {
                    // With RTLactive the size text moves to its own line under resStr.
                    if (RTLactive)
                    {
                        dr2 = MessageBox.Show(resStr + "\r\n" + "   <" + SP2_screenWidth + "x" + SP2_screenHeight + ">", "Info.", MessageBoxButtons.OKCancel);
                    }
                    else
                    {
                        dr2 = MessageBox.Show(resStr + "   <" + SP2_screenWidth + "x" + SP2_screenHeight + ">", "Info.", MessageBoxButtons.OKCancel);
                    }
                }
                else
                {
                    if(RTLactive)
                    {
                        dr2 = MessageBox.Show(resStr + "\r\n" + "   <" + screenWidth + "x" + screenHeight + "---->" + SP2_screenWidth + "x" + SP2_screenHeight + ">", "Info.", MessageBoxButtons.OKCancel);
                    }
                    else
                    {
                        dr2 = MessageBox.Show(resStr + "   <" + screenWidth + "x" + screenHeight + "---->" + SP2_screenWidth + "x" + SP2_screenHeight + ">", "Info.", MessageBoxButtons.OKCancel);
                    }                    
                }

                {
                    // OK: source corners are chosen by aspect ratio, shown in the four point
                    // labels, and the warp is rebuilt.
                    if (dr2 == DialogResult.OK)
                    {
                        answer2 = CheckAspectRatio();
                        label17.Text = answer2;
                        label18.Text = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width + "x" + System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

                        // Each known ratio string selects its four-corner source table; any other
                        // ratio uses the srcX_else and srcY_else tables.
                        if (answer2 == "4:3")
                        {
                            srcX[0] = srcX_43[0];
                            srcY[0] = srcY_43[0];
                            srcX[1] = srcX_43[1];
                            srcY[1] = srcY_43[1];
                            srcX[2] = srcX_43[2];
                            srcY[2] = srcY_43[2];
                            srcX[3] = srcX_43[3];
                            srcY[3] = srcY_43[3];
                        }
                        else if (answer2 == "16:9")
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
                        else if(answer2 == "16:10")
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
                        else if(answer2 == "5:4")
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
                            srcX[0] = srcX_else[0];
                            srcY[0] = srcY_else[0];
                            srcX[1] = srcX_else[1];
                            srcY[1] = srcY_else[1];
                            srcX[2] = srcX_else[2];
                            srcY[2] = srcY_else[2];
                            srcX[3] = srcX_else[3];
                            srcY[3] = srcY_else[3];
                        }
                        // The point labels show the chosen source corners as "(x,y)".
                        Pt1_list.Text = "(" + srcX[0] + "," + srcY[0] + ")";
                        Pt2_list.Text = "(" + srcX[1] + "," + srcY[1] + ")";
                        Pt3_list.Text = "(" + srcX[2] + "," + srcY[2] + ")";
                        Pt4_list.Text = "(" + srcX[3] + "," + srcY[3] + ")";

                        // The stored size is updated before the destination corners are derived
                        // from it.
                        screenWidth = SP2_screenWidth;
                        screenHeight = SP2_screenHeight;
                        // Destination corners are inset by calibrationMargin on each side, ordered
                        // top-left, top-right, bottom-left, bottom-right; e.g. 1920x1080 with a
                        // margin of 0.1 gives (192,108), (1728,108), (192,972) and (1728,972).
                        dstX[0] = (int)(screenWidth * calibrationMargin);
                        dstY[0] = (int)(screenHeight * calibrationMargin);
                        dstX[1] = screenWidth - screenWidth * calibrationMargin;
                        dstY[1] = (int)(screenHeight * calibrationMargin);
                        dstX[2] = (int)(screenWidth * calibrationMargin);
                        dstY[2] = screenHeight - (int)(screenHeight * calibrationMargin);
                        dstX[3] = screenWidth - (int)(screenWidth * calibrationMargin);
                        dstY[3] = screenHeight - (int)(screenHeight * calibrationMargin);
                        // Destination and source corners must both be set before computeWarp.
                        warper.setDestination(dstX[0], dstY[0], dstX[1], dstY[1], dstX[2], dstY[2], dstX[3], dstY[3]);

                        label17.Text = answer2;
                        label18.Text = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width + "x" + System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

                        if (answer2 == "4:3")
                        {
                            srcX[0] = srcX_43[0];
                            srcY[0] = srcY_43[0];
                            srcX[1] = srcX_43[1];
                            srcY[1] = srcY_43[1];
                            srcX[2] = srcX_43[2];
                            srcY[2] = srcY_43[2];
                            srcX[3] = srcX_43[3];
                            srcY[3] = srcY_43[3];
                        }
                        else if (answer2 == "16:9")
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
                        else if (answer2 == "16:10")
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
                        else if (answer2 == "5:4")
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
                            srcX[0] = srcX_else[0];
                            srcY[0] = srcY_else[0];
                            srcX[1] = srcX_else[1];
                            srcY[1] = srcY_else[1];
                            srcX[2] = srcX_else[2];
                            srcY[2] = srcY_else[2];
                            srcX[3] = srcX_else[3];
                            srcY[3] = srcY_else[3];
                        }

                        // Passes the same four-corner order as the destination, so each source
                        // corner maps onto the matching inset screen corner.
                        warper.setSource(srcX[0], srcY[0], srcX[1], srcY[1], srcX[2], srcY[2], srcX[3], srcY[3]);


                        // The warp is computed only after both corner sets are in place; then
                        // tracking is updated and HID input restarts with cursor control on and
                        // calibration mode off.
                        warper.computeWarp();
                        UpdateTrackingUtilization();
                        cursorControl = true;
                        IntoCalibration = false;
                        StartHID();

                        // Only the OK answer goes on to open image calibration.
                        Menu_ImageCalibration_Click(null, null);
                    }
                    else
                    {
                        // Cancel still adopts the new screen size and rebuilds the same warp, but
                        // leaves the point labels unchanged and skips image calibration.
                        screenWidth = SP2_screenWidth;
                        screenHeight = SP2_screenHeight;
                        {
                            dstX[0] = (int)(screenWidth * calibrationMargin);
                            dstY[0] = (int)(screenHeight * calibrationMargin);
                            dstX[1] = screenWidth - screenWidth * calibrationMargin;
                            dstY[1] = (int)(screenHeight * calibrationMargin);
                            dstX[2] = (int)(screenWidth * calibrationMargin);
                            dstY[2] = screenHeight - (int)(screenHeight * calibrationMargin);
                            dstX[3] = screenWidth - (int)(screenWidth * calibrationMargin);
                            dstY[3] = screenHeight - (int)(screenHeight * calibrationMargin);
                            warper.setDestination(dstX[0], dstY[0], dstX[1], dstY[1], dstX[2], dstY[2], dstX[3], dstY[3]);

                            answer2 = CheckAspectRatio();
                            label17.Text = answer2;
                            label18.Text = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width + "x" + System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

                            if (answer2 == "4:3")
                            {
                                srcX[0] = srcX_43[0];
                                srcY[0] = srcY_43[0];
                                srcX[1] = srcX_43[1];
                                srcY[1] = srcY_43[1];
                                srcX[2] = srcX_43[2];
                                srcY[2] = srcY_43[2];
                                srcX[3] = srcX_43[3];
                                srcY[3] = srcY_43[3];

                            }
                            else if (answer2 == "16:9")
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
                            else if (answer2 == "16:10")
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
                            else if (answer2 == "5:4")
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
                                srcX[0] = srcX_else[0];
                                srcY[0] = srcY_else[0];
                                srcX[1] = srcX_else[1];
                                srcY[1] = srcY_else[1];
                                srcX[2] = srcX_else[2];
                                srcY[2] = srcY_else[2];
                                srcX[3] = srcX_else[3];
                                srcY[3] = srcY_else[3];
                            }
                            warper.setSource(srcX[0], srcY[0], srcX[1], srcY[1], srcX[2], srcY[2], srcX[3], srcY[3]);


                            warper.computeWarp();
                            UpdateTrackingUtilization();
                            cursorControl = true;
                            IntoCalibration = false;
                            StartHID();


                        }
                    }




                }
            }      
        }
        #endregion
        #region private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        /// <summary>
        /// Display changes are handled through the 500 ms one-shot timer rather than at once; each
        /// change starts its own timer.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            StartKiller2();
        }
        #endregion
        #region private void numeric_exposure_ValueChanged(object sender, EventArgs e)
        private void numeric_exposure_ValueChanged(object sender, EventArgs e)
        {
            // Exposure changes are sent to the device only after HID has started.
            if (b_HIDstart == true) UpdateExposure();
        }
        #endregion
        #region private void numeric_threshold_ValueChanged(object sender, EventArgs e)
        private void numeric_threshold_ValueChanged(object sender, EventArgs e)
        {
            // Threshold changes are sent to the device only after HID has started.
            if (b_HIDstart == true) UpdateThreshold();
        }

        /// <summary>
        /// One-shot tick that injects a right-button click: the timer is stopped first, then a down
        /// and an up event are sent in one SendInput call.
        /// </summary>
        private void click_timer_Tick(object sender, EventArgs e)
        {
            click_timer.Stop();
            INPUT[] inputs = new INPUT[2];

            inputs[0].type = (int)Win32Api.InputType.INPUT_MOUSE;
            inputs[0].mi.dx = 0;
            inputs[0].mi.dy = 0;
            inputs[0].mi.mouseData = 0;
            // Flag 0x0008 is right-button down and 0x0010 right-button up; neither sets MOVE or
            // ABSOLUTE, so the click happens at the current cursor position.
            inputs[0].mi.dwFlags = 0x0008;
            inputs[0].mi.time = 0;
            inputs[0].mi.dwExtraInfo = (IntPtr)0;

            inputs[1].type = (int)Win32Api.InputType.INPUT_MOUSE;
            inputs[1].mi.dx = 0;
            inputs[1].mi.dy = 0;
            inputs[1].mi.mouseData = 0;
            inputs[1].mi.dwFlags = 0x0010;
            inputs[1].mi.time = 0;
            inputs[1].mi.dwExtraInfo = (IntPtr)0;

            // SendInput takes the size of one INPUT structure, not of the whole array.
            uint uSent = Win32Api.SendInput(2, inputs, Marshal.SizeOf(inputs[0]));
        }
        #endregion
        private void notifyIcon1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {

        }
        /// <summary>
        /// These static properties read and write Global directly, so every form instance and any
        /// other code using Global see the same mask and region values.
        /// </summary>
        public static bool MaskSetingMode
        {
            get { return Global.MaskSetingMode; }
            set { Global.MaskSetingMode = value; }
        }
        public static Point MaskP1
        {
            get { return Global.MaskP1; }
            set { Global.MaskP1 = value; }
        }
        public static Point MaskP2
        {
            get { return Global.MaskP2; }
            set { Global.MaskP2 = value; }
        }
        public static Point MaskP3
        {
            get { return Global.MaskP3; }
            set { Global.MaskP3 = value; }
        }
        public static Point MaskP4
        {
            get { return Global.MaskP4; }
            set { Global.MaskP4 = value; }
        }

        /// <summary>
        /// Array getters return Global's array itself, so editing an element through them changes
        /// Global's data, while a setter replaces the whole array.
        /// </summary>
        public static int[] RegionGridX
        {
            get { return Global.RegionGridX; }
            set { Global.RegionGridX = value; }
        }
        public static int[] RegionGridY
        {
            get { return Global.RegionGridY; }
            set { Global.RegionGridY = value; }
        }
        public static int[,] RegionGain
        {
            get { return Global.RegionGain; }
            set { Global.RegionGain = value; }
        }
    }
}
