/*
 * Runs the WinForms message loop with DlgMain as the main form, then saves the settings after that
 * form has closed.
 */
using System;
using System.Windows.Forms;

using gridmodule_configtool.GUI;

namespace gridmodule_configtool
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DlgMain());

            Utilities.Settings.Instance.Save();
        }
    }
}
