using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SPdriver.Tests
{
    /// <summary>
    /// Starts the program once for the whole run, through its own entry point on a UI thread of
    /// its own, over a simulated camera whose flash the program itself wrote (data/flash.bin: the
    /// factory defaults and a manual calibration at 1280x800). Tests reach SP3's members by name
    /// on the UI thread and feed the camera through its pen file.
    /// </summary>
    internal static class Driver
    {
        private const BindingFlags Member = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        private static SP3 form;
        private static string pen;

        public static SP3 Form
        {
            get
            {
                lock (typeof(Driver))
                {
                    if (form == null)
                    {
                        Start();
                    }
                    return form;
                }
            }
        }

        private static void Start()
        {
            string sim = Path.Combine(Path.GetTempPath(), "spdriver-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sim);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "flash.bin"), Path.Combine(sim, "flash.bin"));
            pen = Path.Combine(sim, "pen");
            File.WriteAllText(pen, "");
            Environment.SetEnvironmentVariable("SPDRIVER_SIM", sim);
            // A missing HotKeys.ini makes the program create it and restart itself.
            string hotkeys = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "iProjector Driver");
            Directory.CreateDirectory(hotkeys);
            if (!File.Exists(Path.Combine(hotkeys, "HotKeys.ini")))
            {
                File.WriteAllText(Path.Combine(hotkeys, "HotKeys.ini"), "");
            }

            Assembly program = typeof(SP3).Assembly;
            Thread ui = new Thread(() => program.EntryPoint.Invoke(null, null));
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // The main window, by its title.
            Assert.True(WaitFor(() => (form = Control.FromHandle(Win32Api.FindWindow(null, "SPdriver settings")) as SP3) != null, 10000));
            Assert.True(WaitFor(() => Get<bool>("b_IsDeviceOn"), 20000), "the program did not find the camera");
        }

        public static T Get<T>(string name)
        {
            return (T)OnUi(() =>
            {
                FieldInfo field = typeof(SP3).GetField(name, Member);
                return field != null ? field.GetValue(form) : typeof(SP3).GetProperty(name, Member).GetValue(form);
            });
        }

        public static void Set(string name, object value)
        {
            OnUi(() => { typeof(SP3).GetField(name, Member).SetValue(form, value); return null; });
        }

        /// <summary>
        /// Runs a method of SP3 on the UI thread. Modal boxes it opens run their own loop, so it is
        /// started without waiting.
        /// </summary>
        public static void Call(string name, params object[] args)
        {
            form.BeginInvoke((MethodInvoker)(() => typeof(SP3).GetMethod(name, Member).Invoke(form, args)));
        }

        public static object OnUi(Func<object> f)
        {
            return form.Invoke(f);
        }

        /// <summary>
        /// Appends a line to the camera's pen file, then gives the reader time to act on it.
        /// </summary>
        public static void Pen(string line, int settleMs = 300)
        {
            File.AppendAllText(pen, line + "\n");
            Thread.Sleep(settleMs);
        }

        /// <summary>
        /// Answers the open message box with the given title, as its user would.
        /// </summary>
        public static bool Answer(string title, DialogResult answer, int ms = 10000)
        {
            return WaitFor(() => (bool)OnUi(() =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.Text == title && f.Visible)
                    {
                        f.DialogResult = answer;
                        return true;
                    }
                }
                return false;
            }), ms);
        }

        /// <summary>
        /// Runs a method of SP3 on the UI thread and waits for it.
        /// </summary>
        public static object Run(string name, params object[] args)
        {
            return OnUi(() => typeof(SP3).GetMethod(name, Member).Invoke(form, args));
        }

        /// <summary>
        /// The simulated camera's flash as it is now.
        /// </summary>
        public static byte[] Flash()
        {
            return File.ReadAllBytes(Path.Combine(Environment.GetEnvironmentVariable("SPDRIVER_SIM"), "flash.bin"));
        }

        public static Point Pointer()
        {
            return (Point)OnUi(() => Cursor.Position);
        }

        /// <summary>
        /// Touches a screen point with the pen and lifts it again; returns the pointer while down.
        /// </summary>
        public static Point Tap(int x, int y)
        {
            Pen("down " + x + " " + y);
            Point down = Pointer();
            Pen("up");
            return down;
        }

        public static void AssertNear(Point expected, Point? actual, int pixels)
        {
            Assert.True(actual.HasValue && Math.Abs(expected.X - actual.Value.X) <= pixels && Math.Abs(expected.Y - actual.Value.Y) <= pixels,
                "expected about " + expected + ", got " + actual);
        }

        public static bool WaitFor(Func<bool> condition, int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(50);
            }
            return condition();
        }
    }
}
