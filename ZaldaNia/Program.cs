/*
 * Checks the command line and shows CommandLine.Message if it is invalid. Otherwise it runs a
 * WriterMerge through Open, Merge, Save to the target and Close, in that order, and shows any
 * exception's message in an error box.
 */
namespace ZaldaNia
{
	using System;
	using System.Windows.Forms;
	using Alrelix.Lib.Merge;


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
				WriterMerge merge = new WriterMerge();
				merge.Open(CommandLine.GetTemplate, CommandLine.GetSource, CommandLine.GetDir, false);
				merge.Merge();
				merge.Save(CommandLine.GetTarget);
				merge.Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
