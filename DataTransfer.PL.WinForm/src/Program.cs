using System;
using System.Windows.Forms;

namespace DataTransfer.PL.WinForm
{
    static class Program
    {
        /// <summary>
        /// Starts the main window; a configuration that cannot be read is shown and ends the
        /// program.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                Application.Run(new MainForm());
            }
            catch (PLException ex)
            {
                MessageBox.Show("Errore!\r\n" + ex.MyMessage + "\r\n" + ex.Message, "ERRORE!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
