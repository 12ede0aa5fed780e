using System;
using System.Windows.Forms;

namespace SPdriver
{
    static class Program
    {
        /// <summary>
        /// The main form; closed before every restart.
        /// </summary>
        public static SP3 Run;

        [STAThread]
        static void Main()
        {
            Run = new SP3();
            Application.Run(Run);
        }
    }
}
