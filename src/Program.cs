using System;
using System.Windows.Forms;

namespace Memoscatter
{
    static class Program
    {
        /// <summary>
        /// The program's entry point: runs the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
