// Stand-in for the PDFCreator virtual PDF printer (its COM automation object), which cannot run
// here. It is the printer named "PDFCreator": the office stand-ins print a job (already a PDF)
// into its spool folder, <temp>/spool/PDFCreator, and while it is not stopped it saves each
// waiting job by its autosave options and raises eReady. The default printer is the PRINTER
// environment variable, which the office stand-ins print to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PDFCreator
{
	public delegate void eReadyEventHandler();

	public class clsPDFCreator
	{
		private readonly string spool = Path.Combine(Path.GetTempPath(), "spool", "PDFCreator");
		private readonly Dictionary<string, object> options = new Dictionary<string, object>();
		private readonly Timer timer = new Timer { Interval = 100 };
		private bool stopped = true;

		public event eReadyEventHandler eReady;

		public clsPDFCreator()
		{
			Directory.CreateDirectory(spool);
			timer.Tick += (sender, e) => TakeJobs();
		}

		public void set_cOption(string name, object value)
		{
			options[name] = value;
		}

		public string cDefaultPrinter
		{
			get { return Environment.GetEnvironmentVariable("PRINTER") ?? ""; }
			set { Environment.SetEnvironmentVariable("PRINTER", value); }
		}

		public bool cPrinterStop
		{
			get { return stopped; }
			set
			{
				stopped = value;
				timer.Enabled = !value;
			}
		}

		public int cCountOfPrintjobs
		{
			get { return Jobs().Length; }
		}

		public void cClearCache()
		{
			foreach (string job in Jobs())
				File.Delete(job);
		}

		public void cClose()
		{
			stopped = true;
		}

		private string[] Jobs()
		{
			string[] jobs = Directory.GetFiles(spool, "*.pdf");
			Array.Sort(jobs, StringComparer.Ordinal);
			return jobs;
		}

		private bool Option(string name)
		{
			object value;
			return options.TryGetValue(name, out value) && Convert.ToInt32(value) == 1;
		}

		private void TakeJobs()
		{
			if (stopped)
			{
				timer.Enabled = false;
				return;
			}
			if (!Option("UseAutosave") || !Option("UseAutosaveDirectory"))
				return;
			foreach (string job in Jobs())
			{
				string target = Path.Combine((string)options["AutosaveDirectory"], options["AutosaveFilename"] + ".pdf");
				if (File.Exists(target))
					File.Delete(target);
				File.Move(job, target);
				eReady?.Invoke();
				if (stopped)
					break;
			}
		}
	}
}
