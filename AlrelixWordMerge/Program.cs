/*
 * Command-line entry point. When CommandLine.Read returns false, it shows CommandLine.Message and
 * exits. Otherwise a WordMerge is given the template, source and folder from the command line, and
 * Open, Merge, Save to the target and Close run in that order.
 */
using System;
using System.Windows.Forms;
using Alrelix.Lib.Merge;

namespace AlrelixWordMerge
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            if (!CommandLine.Read())
            {
                CommandLine.Message();
                return;
            }
            try
            {
                WordMerge merge = new WordMerge();
                merge.Open(CommandLine.GetTemplate, CommandLine.GetSource, CommandLine.GetDir, false);
                merge.Merge();
                merge.Save(CommandLine.GetTarget);
                merge.Close();
            }
            catch (Exception ex)
            {
                // An exception from any step skips the steps after it, and its message is shown in
                // an error box.
                MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
