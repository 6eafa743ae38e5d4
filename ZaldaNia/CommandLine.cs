namespace ZaldaNia
{
	using System;
	using System.Windows.Forms;


	/// <summary>
	/// CommandLine Parser for Alrelix.Open Office Merge Programm
	/// </summary>
	class CommandLine
	{
		private static string source;
		private static string target;
		private static string template;
		private static string dir;

		public static string GetDir   { get { return dir; } }
		public static string GetSource   { get { return source; } }
		public static string GetTarget   { get { return target; } }
		public static string GetTemplate { get { return template; } }

		/// <summary>
		/// Message for Helps
		/// </summary>
		public static void Message()
		{
			MessageBox.Show(
			"Použití:\n" +

			"AlrelixWorddMerge /source <vstup> /target <výstup> /template <vzor> /dir <adresář>"

			, "Nápověda"
			,  MessageBoxButtons.OK
			,  MessageBoxIcon.Asterisk);
		}


		/// <summary>
		/// Parser
		/// </summary>
		public static bool Read()
		{
			bool ok = true;
			string[] args = Environment.GetCommandLineArgs();

 			// Index 0 of GetCommandLineArgs is the program path, so parsing starts at 1.
 			for (int x=1; x != args.Length; x++)
			{
				switch (args[x])
				{
					case "/?"	:
						ok = false;
						break;

					case "/dir"	:
						 // The switch takes the next argument as its value and skips it; a
						 // trailing switch with no value makes the result false.
						 if (x + 1 < args.Length)
							 dir = args[++x];
						 else
							 ok = false;
						break;

					case "/source":
						 if (x + 1 < args.Length)
							 source = args[++x];
						 else
							 ok = false;
						break;

					case "/target":
						 if (x + 1 < args.Length)
							 target =  args[++x];
						 else
							 ok = false;
						break;

					case "/template":
						 if (x + 1 < args.Length)
							 template =  args[++x];
						 else
							 ok = false;
						break;

					// An unknown argument makes the result false but parsing continues.
					default:
						ok = false;
						break;
				}

			}

			return ok;
		}
	}
}
