/*
 * Reads the /source, /target and /format switches from the process command line into static
 * fields, which the three getters expose, and Message shows a usage box. Read must run before the
 * getters, which return null for any switch not given.
 */
using System;
using System.Windows.Forms;

//*******************************************************************
//
// Čtení parametrů konzolové aplikace
//
//*******************************************************************

namespace SyroTix
{
    class CommandLine
    {
        static string source;
        public static string GetSource
        {
            get { return source; }
        }

        static string target;
        public static string GetTarget
        {
            get { return target; }
        }

        static string format;
        public static string GetFormat
        {
            get { return format; }
        }

        public static void Message()
        {
            MessageBox.Show("Použití:\nSyroTix /source <vstup> /target <výstup> /format <formát>", "Nápověda", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Returns false when there is no argument, or when any argument is "/?", an unknown switch
        /// or a switch given as the last argument with no value after it.
        /// </summary>
        public static bool Read()
        {
            string[] data = Environment.GetCommandLineArgs();
            bool read = data.Length > 1;

            // Starts at 1 because element 0 of GetCommandLineArgs is the program itself. A switch
            // takes the next argument through ++count, and a repeated switch overwrites the
            // earlier value.
            for (int count = 1; count != data.Length; count++)
            {
                switch (data[count])
                {
                    case ("/?"): read = false; break;
                    case ("/source"): if (count + 1 < data.Length) source = data[++count]; else read = false; break;
                    case ("/target"): if (count + 1 < data.Length) target = data[++count]; else read = false; break;
                    case ("/format"): if (count + 1 < data.Length) format = data[++count]; else read = false; break;
                    default: read = false; break;
                }
            }   
            
            // True does not mean all three switches were given: the arguments /source a.xml alone
            // leave read true, with target and format null.
            return read;
        }
    }
}
