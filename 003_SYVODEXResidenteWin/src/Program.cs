/*
 * Entry point: turns on visual styles and runs the message loop with the splash window as its main
 * form.
 */
using System;
using System.Windows.Forms;

namespace SYVODEX.Residente.Win
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmSplash());
        }
    }
}
