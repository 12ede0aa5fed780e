// Stands in for the USB HID camera (VID 0x1C4D, PID 0x0302) and its HID driver stack: one HID
// interface, handles, per-handle reply queues, the input (pen) report stream, 64 KB of flash kept
// in <sim>/flash.bin, the sensor registers, and what the camera sees: the X screen through a fixed
// perspective with the IR shutter open, dark with a bright pen spot with it closed; while its
// mask is enabled, no pen point outside the mask is reported. The pen (and plugging) is driven
// by lines appended to <sim>/pen. <sim> is $SPDRIVER_SIM, default "sim" beside the executable.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace SPdriver
{
    internal static class SimCamera
    {
        #region Device identity and optics
        private const string DevicePath = @"\\?\hid#vid_1c4d&pid_0302&mi_01#7&1a2b3c4d&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}";
        private static readonly Guid HidGuid = new Guid("4d1e55b2-f16f-11cf-88cb-001111000030");
        private const ushort VendorID = 0x1C4D;
        private const ushort ProductID = 0x0302;
        private const ushort VersionNumber = 0x0100;
        private const int ReportLength = 65;
        // Bytes [5..11] of the firmware version reply.
        private static readonly byte[] Firmware = { 1, 0, 0, 1, 0, 1, 0x49 };
        private const int FrameWidth = 752;
        private const int FrameHeight = 480;
        // Grey level where nothing lit is seen, and the pen spot's radius in frame pixels.
        private const byte Dark = 8;
        private const float SpotRadius = 4;
        // The single pen's contact ID.
        private const byte PenId = 1;
        #endregion

        #region State (everything behind Sync)
        private class Device
        {
            public readonly Queue<byte[]> Replies = new Queue<byte[]>();
            // A requested tile, sent lazily as 69 reports.
            public byte[] Tile;
            public byte TileType;
            public int TileNext;
        }

        private static readonly object Sync = new object();
        private static int nextHandle = 0x100;
        private static readonly Dictionary<int, Device> devices = new Dictionary<int, Device>();
        // Device info set handle -> number of interfaces it found.
        private static readonly Dictionary<int, int> infoSets = new Dictionary<int, int>();
        private static readonly Dictionary<int, ManualResetEvent> events = new Dictionary<int, ManualResetEvent>();
        private static bool present;
        private static readonly byte[] flash = new byte[0x10000];
        // Last write to each register: 0x03xx by [2] of a group 3 write, 0x04xx by [3] of a 04 01 xx write.
        private static readonly Dictionary<int, byte[]> registers = new Dictionary<int, byte[]>();
        private static bool imageMode;
        // Input (pen) report stream and the reader's pending overlapped read.
        private static readonly Queue<byte[]> input = new Queue<byte[]>();
        private static int inputCapacity = 64;
        private static byte[] pendingBuffer;
        private static ManualResetEvent pendingEvent;
        private static bool penDown;
        // The pen's position in the frame (pixels of the 752x480 frame).
        private static PointF pen;
        // Tip state of the first contact of the last touch output report.
        private static bool touchPressed;
        // What the camera saw with the IR shutter open, and when.
        private static byte[] view;
        private static DateTime viewTime;
        private static readonly Rectangle screen;
        private static readonly Warper toCamera = new Warper();
        private static readonly Warper toScreen = new Warper();
        private static readonly string folder;
        // Read position in the pen file (pen thread only).
        private static long penPos;
        #endregion

        static SimCamera()
        {
            folder = Environment.GetEnvironmentVariable("SPDRIVER_SIM");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sim");
            }
            Directory.CreateDirectory(folder);
            string flashFile = Path.Combine(folder, "flash.bin");
            byte[] old = File.Exists(flashFile) ? File.ReadAllBytes(flashFile) : new byte[0];
            for (int i = 0; i < flash.Length; i++)
            {
                flash[i] = i < old.Length ? old[i] : (byte)0xFF;
            }
            string penFile = Path.Combine(folder, "pen");
            penPos = File.Exists(penFile) ? new FileInfo(penFile).Length : 0;
            // A camera unplugged stays away across the program's restarts until it is plugged.
            present = !File.Exists(Path.Combine(folder, "unplugged"));

            // The screen's corners seen in the frame (top-left, top-right, bottom-left,
            // bottom-right): tilted and foreshortened, inside the factory mask and the touch area
            // that SP3 checks pen points against (AddcheckPointMaskArea), and small enough that
            // each calibration mark fits the box SP3 searches around it (findCenterPoint_v2).
            screen = Screen.PrimaryScreen.Bounds;
            toCamera.setSource(0, 0, screen.Width, 0, 0, screen.Height, screen.Width, screen.Height);
            toCamera.setDestination(186, 148, 530, 245, 140, 348, 491, 403);
            toCamera.computeWarp();
            toScreen.setSource(186, 148, 530, 245, 140, 348, 491, 403);
            toScreen.setDestination(0, 0, screen.Width, 0, 0, screen.Height, screen.Width, screen.Height);
            toScreen.computeWarp();

            Thread penThread = new Thread(PenLoop);
            penThread.IsBackground = true;
            penThread.Start();
        }

        /// <summary>
        /// True while the camera is plugged in.
        /// </summary>
        internal static bool Present
        {
            get
            {
                lock (Sync)
                {
                    return present;
                }
            }
        }

        #region Enumeration and handles
        internal static IntPtr OpenInfoSet(Guid classGuid)
        {
            lock (Sync)
            {
                int h = nextHandle++;
                infoSets[h] = present && classGuid == HidGuid ? 1 : 0;
                return (IntPtr)h;
            }
        }

        internal static bool EnumInterface(IntPtr set, Guid classGuid, int index, ref Win32Api.SP_DEVICE_INTERFACE_DATA data)
        {
            lock (Sync)
            {
                int count;
                if (!infoSets.TryGetValue(set.ToInt32(), out count) || classGuid != HidGuid || index < 0 || index >= count)
                {
                    return false;
                }
                data.InterfaceClassGuid = classGuid;
                data.Flags = 1;
                data.Reserved = (IntPtr)index;
                return true;
            }
        }

        internal static string InterfacePath(IntPtr set, Win32Api.SP_DEVICE_INTERFACE_DATA data)
        {
            lock (Sync)
            {
                int count;
                if (!infoSets.TryGetValue(set.ToInt32(), out count) || data.Reserved.ToInt32() >= count)
                {
                    return null;
                }
                return DevicePath;
            }
        }

        internal static IntPtr Open(string path)
        {
            lock (Sync)
            {
                if (!present || !string.Equals(path, DevicePath, StringComparison.OrdinalIgnoreCase))
                {
                    return (IntPtr)Win32Api.INVALID_HANDLE_VALUE;
                }
                int h = nextHandle++;
                devices[h] = new Device();
                return (IntPtr)h;
            }
        }

        internal static bool IsOpen(IntPtr h)
        {
            lock (Sync)
            {
                return devices.ContainsKey(h.ToInt32());
            }
        }

        internal static bool CloseHandle(IntPtr h)
        {
            lock (Sync)
            {
                int k = h.ToInt32();
                ManualResetEvent e;
                if (events.TryGetValue(k, out e))
                {
                    events.Remove(k);
                    e.Close();
                    return true;
                }
                return devices.Remove(k) || infoSets.Remove(k);
            }
        }

        internal static bool GetAttributes(IntPtr h, out Win32Api.HIDD_ATTRIBUTES attributes)
        {
            attributes = new Win32Api.HIDD_ATTRIBUTES();
            if (!IsOpen(h))
            {
                return false;
            }
            attributes.VendorID = VendorID;
            attributes.ProductID = ProductID;
            attributes.VersionNumber = VersionNumber;
            return true;
        }

        internal static bool GetCaps(IntPtr preparsedData, out Win32Api.HidCaps caps)
        {
            caps = new Win32Api.HidCaps();
            if (!IsOpen(preparsedData))
            {
                return false;
            }
            // One vendor-defined collection with 65-byte input and output reports.
            caps.UsagePage = 0xFF00;
            caps.Usage = 0x0001;
            caps.InputReportByteLength = ReportLength;
            caps.OutputReportByteLength = ReportLength;
            caps.NumberLinkCollectionNodes = 1;
            caps.NumberInputValueCaps = 1;
            caps.NumberInputDataIndices = 1;
            caps.NumberOutputValueCaps = 1;
            caps.NumberOutputDataIndices = 1;
            return true;
        }

        internal static bool SetNumInputBuffers(IntPtr h, int number)
        {
            lock (Sync)
            {
                if (!devices.ContainsKey(h.ToInt32()))
                {
                    return false;
                }
                inputCapacity = number;
                return true;
            }
        }

        internal static bool FlushQueue(IntPtr h)
        {
            lock (Sync)
            {
                Device d;
                if (!devices.TryGetValue(h.ToInt32(), out d))
                {
                    return false;
                }
                Discard(d);
                return true;
            }
        }
        #endregion

        #region Events
        internal static IntPtr CreateEvent(bool initialState)
        {
            lock (Sync)
            {
                int h = nextHandle++;
                events[h] = new ManualResetEvent(initialState);
                return (IntPtr)h;
            }
        }

        internal static int Wait(IntPtr h, int milliseconds)
        {
            ManualResetEvent e;
            lock (Sync)
            {
                if (!events.TryGetValue(h.ToInt32(), out e))
                {
                    return -1;
                }
            }
            return e.WaitOne(milliseconds) ? 0 : 0x102;
        }

        internal static bool ResetEvent(IntPtr h)
        {
            lock (Sync)
            {
                ManualResetEvent e;
                return events.TryGetValue(h.ToInt32(), out e) && e.Reset();
            }
        }

        /// <summary>
        /// Drops the pending overlapped read, so its buffer gets no later report.
        /// </summary>
        internal static bool CancelRead(IntPtr h)
        {
            lock (Sync)
            {
                bool pending = devices.ContainsKey(h.ToInt32()) && pendingBuffer != null;
                pendingBuffer = null;
                return pending;
            }
        }
        #endregion

        #region WriteFile: output reports
        internal static bool Write(IntPtr h, byte[] buffer, uint length, out uint written)
        {
            written = 0;
            List<INPUT> pointer = new List<INPUT>();
            lock (Sync)
            {
                Device d;
                if (!devices.TryGetValue(h.ToInt32(), out d) || length != ReportLength || buffer.Length < ReportLength)
                {
                    return false;
                }
                byte[] r = (byte[])buffer.Clone();
                written = length;
                switch (r[1])
                {
                    case 0x01:
                        TouchOutput(r, pointer);
                        break;
                    case 0x02:
                        FlashCommand(d, r);
                        break;
                    case 0x03:
                        if ((r[2] & 0x0F) == 0x01)
                        {
                            registers[0x0300 | r[2]] = r;
                        }
                        else if ((r[2] & 0x0F) == 0x00)
                        {
                            // Register read: the value bytes of the last write to it.
                            Array.Copy(Register(0x0300 | r[2] | 0x01), 3, NewReply(d, r), 3, ReportLength - 3);
                        }
                        break;
                    case 0x04:
                        Group4Command(d, r);
                        break;
                }
            }
            if (pointer.Count > 0)
            {
                Win32Api.SendInput((uint)pointer.Count, pointer.ToArray(), Marshal.SizeOf(typeof(INPUT)));
            }
            return true;
        }

        /// <summary>
        /// Flash read, write, erase and back-to-point-mode. A write stores 32 bytes.
        /// </summary>
        private static void FlashCommand(Device d, byte[] r)
        {
            int address = r[3] | r[4] << 8;
            switch (r[2])
            {
                case 0x00:
                    Array.Copy(flash, address, NewReply(d, r), 5, Math.Min(60, flash.Length - address));
                    break;
                case 0x01:
                    Array.Copy(r, 5, flash, address, Math.Min(32, flash.Length - address));
                    File.WriteAllBytes(Path.Combine(folder, "flash.bin"), flash);
                    NewReply(d, r);
                    break;
                case 0x02:
                    for (int i = address & 0xF000; i < (address & 0xF000) + 0x1000; i++)
                    {
                        flash[i] = 0xFF;
                    }
                    File.WriteAllBytes(Path.Combine(folder, "flash.bin"), flash);
                    // Status 0: erased.
                    NewReply(d, r)[2] = 0;
                    break;
                case 0xFF:
                    imageMode = false;
                    registers.Remove(0x03F1);
                    break;
            }
        }

        /// <summary>
        /// Image tiles, stop preview, firmware version, laser sync, threshold and mask.
        /// </summary>
        private static void Group4Command(Device d, byte[] r)
        {
            if (r[3] == 0x02 && (r[2] == 0x01 || r[2] == 0x11 || r[2] == 0x31))
            {
                imageMode = true;
                int scale = r[2] == 0x01 ? 1 : r[2] == 0x11 ? 2 : 4;
                byte[] tile = TilePixels(r[5] | r[6] << 8, r[7] | r[8] << 8, scale);
                Discard(d);
                d.Tile = tile;
                d.TileType = r[2];
                d.TileNext = 0;
                Monitor.PulseAll(Sync);
            }
            else if (r[2] == 0x00 && r[3] == 0x02)
            {
                imageMode = false;
            }
            else if (r[2] == 0x00 && r[3] == 0x00)
            {
                Array.Copy(Firmware, 0, NewReply(d, r), 5, Firmware.Length);
            }
            else if (r[2] == 0x00 && (r[3] == 0x04 || r[3] == 0x10))
            {
                Array.Copy(Register(0x0400 | r[3]), 4, NewReply(d, r), 4, ReportLength - 4);
            }
            else if (r[2] == 0x01)
            {
                // 04 01 01 laser sync (touch on/off), 04 01 04 mask, 04 01 10 threshold.
                registers[0x0400 | r[3]] = r;
            }
        }

        /// <summary>
        /// A new reply-producing request drops the handle's unread replies.
        /// </summary>
        private static void Discard(Device d)
        {
            d.Replies.Clear();
            d.Tile = null;
        }

        /// <summary>
        /// A reply echoing [1..4] of the request.
        /// </summary>
        private static byte[] NewReply(Device d, byte[] request)
        {
            Discard(d);
            byte[] reply = new byte[ReportLength];
            Array.Copy(request, 1, reply, 1, 4);
            d.Replies.Enqueue(reply);
            Monitor.PulseAll(Sync);
            return reply;
        }

        private static byte[] Register(int key)
        {
            byte[] value;
            return registers.TryGetValue(key, out value) ? value : new byte[ReportLength];
        }

        /// <summary>
        /// The touch output report: its first contact drives the X pointer like a touch screen,
        /// with X and Y scaled to 0..32768 over the screen.
        /// </summary>
        private static void TouchOutput(byte[] r, List<INPUT> pointer)
        {
            bool tip = r[4] > 0 && r[6] != 0;
            if (r[4] > 0 && (tip || touchPressed))
            {
                pointer.Add(Mouse(0x8001, Math.Min(65535, (r[7] | r[8] << 8) * 2), Math.Min(65535, (r[9] | r[10] << 8) * 2)));
            }
            if (tip != touchPressed)
            {
                pointer.Add(Mouse(tip ? 0x0002u : 0x0004u, 0, 0));
                touchPressed = tip;
            }
        }

        private static INPUT Mouse(uint flags, int dx, int dy)
        {
            INPUT i = new INPUT();
            i.type = (int)Win32Api.InputType.INPUT_MOUSE;
            i.mi.dx = dx;
            i.mi.dy = dy;
            i.mi.dwFlags = flags;
            return i;
        }
        #endregion

        #region ReadFile: replies and input reports
        internal static bool Read(IntPtr h, byte[] buffer, int length, out int read, IntPtr eventHandle)
        {
            read = 0;
            lock (Sync)
            {
                Device d;
                if (!devices.TryGetValue(h.ToInt32(), out d) || length < ReportLength || buffer.Length < length)
                {
                    return false;
                }
                if (eventHandle != IntPtr.Zero)
                {
                    // Overlapped read of the input stream: done now, or pending until a report comes.
                    ManualResetEvent e;
                    if (!events.TryGetValue(eventHandle.ToInt32(), out e))
                    {
                        return false;
                    }
                    if (input.Count > 0)
                    {
                        Array.Copy(input.Dequeue(), buffer, ReportLength);
                        read = ReportLength;
                        e.Set();
                        return true;
                    }
                    pendingBuffer = buffer;
                    pendingEvent = e;
                    return false;
                }
                // Synchronous read of this handle's replies, waiting up to 1.5 s.
                DateTime deadline = DateTime.UtcNow.AddMilliseconds(1500);
                while (true)
                {
                    byte[] reply = NextReply(d);
                    if (reply != null)
                    {
                        Array.Copy(reply, buffer, ReportLength);
                        read = ReportLength;
                        return true;
                    }
                    int left = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0 || !devices.ContainsKey(h.ToInt32()))
                    {
                        return false;
                    }
                    Monitor.Wait(Sync, left);
                }
            }
        }

        private static byte[] NextReply(Device d)
        {
            if (d.Replies.Count > 0)
            {
                return d.Replies.Dequeue();
            }
            if (d.Tile == null)
            {
                return null;
            }
            // Tile report k: [4] = k, 60 pixels in [5..64]; report 68 carries the last 16.
            byte[] r = new byte[ReportLength];
            r[1] = 0x04;
            r[2] = d.TileType;
            r[3] = 0x02;
            r[4] = (byte)d.TileNext;
            Array.Copy(d.Tile, 60 * d.TileNext, r, 5, d.TileNext < 68 ? 60 : 16);
            d.TileNext++;
            if (d.TileNext == 69)
            {
                d.Tile = null;
            }
            return r;
        }

        /// <summary>
        /// Sends one pen report to the reader: [4] contacts, then ID, state, X, Y (LE16, 3008x1920).
        /// </summary>
        private static void SendPenReport(bool contact, byte state)
        {
            if (!present || imageMode || Register(0x0401)[4] == 0 || Register(0x03F1)[3] != 0)
            {
                return;
            }
            byte[] r = new byte[ReportLength];
            r[1] = 0x01;
            r[2] = 0x02;
            if (contact)
            {
                int x = Math.Max(0, Math.Min(3007, (int)(pen.X * 4)));
                int y = Math.Max(0, Math.Min(1919, (int)(pen.Y * 4)));
                if (Masked(x, y))
                {
                    return;
                }
                r[4] = 1;
                r[5] = PenId;
                r[6] = state;
                r[7] = (byte)(x & 0xFF);
                r[8] = (byte)(x >> 8);
                r[9] = (byte)(y & 0xFF);
                r[10] = (byte)(y >> 8);
            }
            if (pendingBuffer != null)
            {
                Array.Copy(r, pendingBuffer, ReportLength);
                pendingBuffer = null;
                pendingEvent.Set();
            }
            else
            {
                input.Enqueue(r);
                while (input.Count > inputCapacity)
                {
                    input.Dequeue();
                }
            }
        }

        /// <summary>
        /// The camera's own mask (04 01 04): while its [4] is set, a point outside the
        /// quadrilateral P1..P4 in [5..20] (X, Y LE16, camera coordinates) is not reported.
        /// </summary>
        private static bool Masked(int x, int y)
        {
            byte[] m = Register(0x0404);
            if (m[4] == 0)
            {
                return false;
            }
            PointF[] corners = new PointF[4];
            for (int i = 0; i < 4; i++)
            {
                corners[i] = new PointF(m[5 + 4 * i] | m[6 + 4 * i] << 8, m[7 + 4 * i] | m[8 + 4 * i] << 8);
            }
            using (GraphicsPath area = new GraphicsPath())
            {
                area.AddPolygon(corners);
                return !area.IsVisible(x, y);
            }
        }
        #endregion

        #region What the camera sees
        /// <summary>
        /// A 64x64 tile of the frame from (x, y), every scale-th pixel; 0 outside the frame.
        /// </summary>
        private static byte[] TilePixels(int x, int y, int scale)
        {
            bool irOpen = Register(0x03E1)[3] != 0;
            if (irOpen && (view == null || (x == 0 && y == 0) || (DateTime.UtcNow - viewTime).TotalMilliseconds > 1000))
            {
                view = Look();
                viewTime = DateTime.UtcNow;
            }
            byte[] tile = new byte[64 * 64];
            for (int ty = 0; ty < 64; ty++)
            {
                for (int tx = 0; tx < 64; tx++)
                {
                    int fx = x + scale * tx;
                    int fy = y + scale * ty;
                    if (fx >= FrameWidth || fy >= FrameHeight)
                    {
                        continue;
                    }
                    if (irOpen)
                    {
                        tile[ty * 64 + tx] = view[fy * FrameWidth + fx];
                    }
                    else
                    {
                        // IR only: dark, with the pen's spot while it touches.
                        float dx = fx + 0.5f - pen.X, dy = fy + 0.5f - pen.Y;
                        tile[ty * 64 + tx] = penDown && dx * dx + dy * dy <= SpotRadius * SpotRadius ? (byte)255 : Dark;
                    }
                }
            }
            return tile;
        }

        /// <summary>
        /// The visible-light frame: the screen as drawn now, through the camera's perspective.
        /// </summary>
        private static byte[] Look()
        {
            // Pending repaints of the program's own windows are drawn first, as a display would
            // have shown them by now (the capture loops run on the UI thread without pumping).
            Form[] forms = new Form[Application.OpenForms.Count];
            ((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
            foreach (Form f in forms)
            {
                if (!f.InvokeRequired)
                {
                    f.Refresh();
                }
            }
            int w = screen.Width, hgt = screen.Height;
            byte[] grey = new byte[w * hgt];
            using (Bitmap b = new Bitmap(w, hgt, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.CopyFromScreen(screen.Left, screen.Top, 0, 0, screen.Size);
                }
                BitmapData data = b.LockBits(new Rectangle(0, 0, w, hgt), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                byte[] px = new byte[data.Stride * hgt];
                Marshal.Copy(data.Scan0, px, 0, px.Length);
                for (int y = 0; y < hgt; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        int i = y * data.Stride + 4 * x;
                        grey[y * w + x] = (byte)((px[i + 2] * 299 + px[i + 1] * 587 + px[i] * 114) / 1000);
                    }
                }
                b.UnlockBits(data);
            }
            byte[] frame = new byte[FrameWidth * FrameHeight];
            for (int fy = 0; fy < FrameHeight; fy++)
            {
                for (int fx = 0; fx < FrameWidth; fx++)
                {
                    float px = 0, py = 0;
                    toScreen.warp(fx + 0.5f, fy + 0.5f, ref px, ref py);
                    int sx = (int)Math.Floor(px), sy = (int)Math.Floor(py);
                    frame[fy * FrameWidth + fx] = sx >= 0 && sy >= 0 && sx < w && sy < hgt ? grey[sy * w + sx] : Dark;
                }
            }
            return frame;
        }
        #endregion

        #region Pen file
        /// <summary>
        /// Every 15 ms: applies new pen-file lines, and repeats the pen report while it is down.
        /// </summary>
        private static void PenLoop()
        {
            while (true)
            {
                Thread.Sleep(15);
                int changes = 0;
                List<string> lines = ReadPenLines();
                lock (Sync)
                {
                    bool sent = false;
                    foreach (string line in lines)
                    {
                        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                        float x, y;
                        if (w.Length == 3 && (w[0] == "down" || w[0] == "move")
                            && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                            && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                        {
                            penDown |= w[0] == "down";
                            float cx = 0, cy = 0;
                            toCamera.warp(x - screen.Left, y - screen.Top, ref cx, ref cy);
                            pen = new PointF(cx, cy);
                            if (penDown)
                            {
                                SendPenReport(true, 1);
                                sent = true;
                            }
                        }
                        else if (w.Length == 1 && w[0] == "up" && penDown)
                        {
                            penDown = false;
                            SendPenReport(true, 0);
                            SendPenReport(false, 0);
                            sent = true;
                        }
                        else if (w.Length == 1 && w[0] == "unplug" && present)
                        {
                            // Old handles die, and the reader's pending read is dropped.
                            present = false;
                            File.WriteAllText(Path.Combine(folder, "unplugged"), "");
                            devices.Clear();
                            input.Clear();
                            pendingBuffer = null;
                            Monitor.PulseAll(Sync);
                            changes++;
                        }
                        else if (w.Length == 1 && w[0] == "plug" && !present)
                        {
                            // A fresh power-up: registers at 0, point mode.
                            present = true;
                            File.Delete(Path.Combine(folder, "unplugged"));
                            registers.Clear();
                            imageMode = false;
                            view = null;
                            changes++;
                        }
                    }
                    if (penDown && !sent)
                    {
                        SendPenReport(true, 1);
                    }
                }
                for (int i = 0; i < changes; i++)
                {
                    // WM_DEVICECHANGE with DBT_DEVNODES_CHANGED.
                    Win32Api.DeliverMessage(IntPtr.Zero, 0x0219, (IntPtr)7, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Complete lines appended to the pen file since the last call.
        /// </summary>
        private static List<string> ReadPenLines()
        {
            List<string> lines = new List<string>();
            string path = Path.Combine(folder, "pen");
            if (!File.Exists(path))
            {
                return lines;
            }
            try
            {
                using (FileStream f = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    if (f.Length < penPos)
                    {
                        // The file was truncated or replaced: read it from the start.
                        penPos = 0;
                    }
                    f.Position = penPos;
                    byte[] b = new byte[f.Length - penPos];
                    int n = 0, got;
                    while (n < b.Length && (got = f.Read(b, n, b.Length - n)) > 0)
                    {
                        n += got;
                    }
                    int end = n > 0 ? Array.LastIndexOf(b, (byte)'\n', n - 1) : -1;
                    if (end >= 0)
                    {
                        penPos += end + 1;
                        lines.AddRange(Encoding.UTF8.GetString(b, 0, end).Split('\n'));
                    }
                }
            }
            catch (IOException)
            {
            }
            return lines;
        }
        #endregion
    }
}
