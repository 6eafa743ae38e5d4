using System;
using System.Windows.Forms;

//*******************************************************************
//
// Formulář, který vytvoří sestavu podle příkazové řádky
//
//*******************************************************************

namespace SyroTix
{
    /// <summary>
    /// The form Program runs: on Load it reads the command line, builds the report from /source
    /// into /target (or shows the help), shows an error in a message box and closes.
    /// </summary>
    public class FormReport : Form
    {
        public FormReport()
        {
            this.Load += new EventHandler(FormReport_Load);
        }

        private void FormReport_Load(object sender, EventArgs e)
        {
            if (!CommandLine.Read())
            {
                CommandLine.Message();
            }
            else
            {
                try
                {
                    ExcelReport report = new ExcelReport(CommandLine.GetSource);
                    report.Fill();
                    report.Save(CommandLine.GetTarget);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            this.Close();
        }
    }
}
