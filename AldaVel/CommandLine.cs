/*
 * Parses the process command line into six static strings, each set by a switch followed by its
 * value, and exposes them through read-only properties. Call Read before the getters; any switch
 * not given leaves an empty string. A false result means help was shown or a token was not
 * understood, but values already parsed stay set.
 */
using System;
using System.Windows.Forms;

namespace AldaVel
{
    class CommandLine
    {
        /// <summary>
        /// These are static, so a second Read only overwrites the switches it finds again.
        /// </summary>
        static string katastr = "", parcela = "", podlomeni = "", typ = "", druh = "", puvod = "";

        public static string GetKatastr { get { return katastr; } }
        public static string GetParcela { get { return parcela; } }
        public static string GetPodlomeni { get { return podlomeni; } }
        public static string GetTyp { get { return typ; } }
        public static string GetDruh { get { return druh; } }
        public static string GetPuvod { get { return puvod; } }

        static public void Message()
        {
            MessageBox.Show("Použití:\nDorveFen /katastr <číslo katastru> /parcela <číslo parcely> /podlomeni <podlomení čísla parcely> /typ <typ parcely> /druh <druh parcely> /puvod <původ parcely>", "Nápověda", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        static public bool Read()
        {
            // Starts true so that running with no arguments reports success, because args then
            // holds only the program path and the loop body never runs.
            bool ok = true;
            string[] args = Environment.GetCommandLineArgs();
            for (int i = 1; i != args.Length; i++)
            {
                // Any token other than "/?" in last position has no value after it, so parsing
                // stops here. This also keeps args[++i] below from reading past the end.
                if (args[i] != "/?" && i + 1 == args.Length)
                {
                    ok = false;
                    break;
                }

                switch (args[i])
                {
                    case "/?":
                        Message();
                        // Help counts as failure, but the loop goes on over later tokens.
                        ok = false;
                        break;

                    case "/katastr":
                        // The pre-increment consumes the value token. For example, with /katastr
                        // 12 /typ 3, this reads 12 and then the loop checks /typ.
                        katastr = args[++i];
                        break;

                    case "/parcela":
                        parcela = args[++i];
                        break;

                    case "/podlomeni":
                        podlomeni = args[++i];
                        break;

                    case "/typ":
                        typ = args[++i];
                        break;

                    case "/druh":
                        druh = args[++i];
                        break;

                    case "/puvod":
                        puvod = args[++i];
                        break;

                    default:
                        // An unknown token marks failure without stopping the loop, so the next
                        // token is treated as a switch.
                        ok = false;
                        break;
                }
            }

            return ok;
        }
    }
}
