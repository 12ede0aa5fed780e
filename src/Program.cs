using System;
using System.Threading;
using System.Windows.Forms;

namespace SPdriver
{
    static class Program
    {
        /// <summary>
        /// The single-instance guard, held while the program runs and closed before every restart
        /// so that the new instance can take it.
        /// </summary>
        public static Mutex Run;

        [STAThread]
        static void Main()
        {
            bool first;
            Run = new Mutex(true, "SPdriver", out first);
            if (!first)
            {
                // Another instance is running.
                return;
            }
            Application.Run(new SP3());
        }
    }
}
