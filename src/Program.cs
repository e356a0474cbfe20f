using System;
using System.Windows.Forms;

namespace RUNEDITS_NET
{
    static class Program
    {
        /// <summary>
        /// The program's start: it runs the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
