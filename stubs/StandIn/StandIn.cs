// Stands in for the programs the driver talks to, which are not here: the whiteboard (window
// "Dual Pen White Board"), LightPenIII (window "LightPenIII") and the RM whiteboard's automation
// program (LightboxEducation.Easiteach.Automation.exe). Built as LightPenIII.exe beside the
// driver. With no argument it is LightPenIII, with the argument "Dual Pen White Board" the
// whiteboard: a window of that title that lists the messages other programs send it and whose
// buttons send the whiteboard's messages to the driver. With other arguments it is the
// automation program: it writes them as a line to its output and to automation.txt beside it,
// and ends.
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SPdriver
{
    class StandIn : Form
    {
        const int WM_CLOSE = 0x0010, WM_COPYDATA = 0x004A, WM_APP = 0x8000;

        readonly ListBox list = new ListBox();

        [STAThread]
        static void Main(string[] args)
        {
            string title = args.Length == 0 ? "LightPenIII" : args[0];
            if (title != "LightPenIII" && title != "Dual Pen White Board")
            {
                string line = string.Join(" ", args);
                Console.WriteLine(line);
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "automation.txt"), line + Environment.NewLine);
                return;
            }
            XWindows.Listen();
            Application.Run(new StandIn(title));
        }

        StandIn(string title)
        {
            Text = title;
            Size = new Size(420, 300);
            list.Dock = DockStyle.Fill;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.AutoSize = true;
            // The whiteboard's messages to the driver's main window.
            AddButton(buttons, "0x8011 mouse", 0x8011);
            AddButton(buttons, "0x8012 points", 0x8012);
            AddButton(buttons, "0x8001 end driver", 0x8001);
            Controls.Add(list);
            Controls.Add(buttons);
        }

        void AddButton(Control panel, string text, int msg)
        {
            Button button = new Button();
            button.Text = text;
            button.AutoSize = true;
            button.Click += (s, e) => XWindows.Post(XWindows.Find("SPdriver settings"), msg, IntPtr.Zero, IntPtr.Zero);
            panel.Controls.Add(button);
        }

        #region Messages
        /// <summary>
        /// Lists, in the window and as a line of output, the messages programs send: WM_CLOSE,
        /// WM_COPYDATA with its text, and their own from WM_APP up (Mono's own below it are
        /// left out). WM_CLOSE then closes it.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_CLOSE || m.Msg == WM_COPYDATA || m.Msg >= WM_APP)
            {
                string line = string.Format("0x{0:X4} wParam 0x{1:X} lParam 0x{2:X}", m.Msg, (long)m.WParam, (long)m.LParam);
                if (m.Msg == WM_COPYDATA)
                {
                    COPYDATASTRUCT data = (COPYDATASTRUCT)Marshal.PtrToStructure(m.LParam, typeof(COPYDATASTRUCT));
                    line += " " + Marshal.PtrToStringAnsi(data.lpData, data.cbData);
                }
                Console.WriteLine(line);
                // Also to the file named by SPDRIVER_STANDIN_LOG, for a test that does not start
                // this program itself and so cannot read its output.
                string log = Environment.GetEnvironmentVariable("SPDRIVER_STANDIN_LOG");
                if (log != null)
                {
                    File.AppendAllText(log, line + Environment.NewLine);
                }
                list.Items.Add(line);
                list.TopIndex = list.Items.Count - 1;
            }
            base.WndProc(ref m);
        }
        #endregion
    }
}
