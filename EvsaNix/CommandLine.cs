namespace EvsaNix
{
	using System;


	/// <summary>
	/// CommandLine Parser for EvsaNix
	/// </summary>
	class CommandLine
	{
		private static string target;

		public static string GetTarget   { get { return target; } }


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

					case "/target":
						// A trailing switch with no value makes the result false.
						if (x + 1 < args.Length)
							target = args[++x];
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
