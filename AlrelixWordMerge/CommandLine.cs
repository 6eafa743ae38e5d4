/*
 * Parses the process command line into four static string settings (source, target, template and
 * directory), exposed through read-only properties, and shows a usage message box. Read walks the
 * arguments after the executable path and pairs each recognised switch with the argument that
 * follows it. Call Read before using the properties, because they stay null until it sets them.
 */
using System;
using System.Windows.Forms;

namespace AlrelixWordMerge
{
    class CommandLine
    {
        /// <summary>
        /// Each field stays null if its switch is absent, and a repeated switch keeps its last
        /// value.
        /// </summary>
        static string dir;
        static string source;
        static string target;
        static string template;

        public static string GetDir
        {
            get { return dir; }
        }

        public static string GetSource
        {
            get { return source; }
        }

        public static string GetTarget
        {
            get { return target; }
        }

        public static string GetTemplate
        {
            get { return template; }
        }

        public static void Message()
        {
            MessageBox.Show("Použití:\n" +
                        "AlrelixWorddMerge /source <vstup> /target <výstup> /template <vzor> /dir <adresář>",
                        "Nápověda",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
        }

        public static bool Read()
        {
            bool ok = true;

            string[] args = Environment.GetCommandLineArgs();

            // Index 0 is the program path, so parsing starts at 1.
            for (int i = 1; i != args.Length; i++)
            {
                // Switch matching is exact and case-sensitive, so "/DIR" falls to default.
                switch (args[i])
                {
                    case "/?":
                        ok = false;
                        break;
                    case "/dir":
                        // The ++i consumes the value so the loop skips it, and a switch given as
                        // the last argument fails instead of indexing past the end.
                        if (i + 1 < args.Length)
                            dir = args[++i];
                        else
                            ok = false;
                        break;
                    case "/source":
                        if (i + 1 < args.Length)
                            source = args[++i];
                        else
                            ok = false;
                        break;
                    case "/target":
                        if (i + 1 < args.Length)
                            target = args[++i];
                        else
                            ok = false;
                        break;
                    case "/template":
                        if (i + 1 < args.Length)
                            template = args[++i];
                        else
                            ok = false;
                        break;
                    // Unknown tokens, including stray values, clear ok, but parsing continues, so
                    // later switches are still stored.
                    default:
                        ok = false;
                        break;

                }
            }

            return ok;
        }
    }
}
