using System;
using System.Windows.Forms;

//*******************************************************************
//
// Čtení parametrů konzolové aplikace
//
//*******************************************************************

namespace SyroTix
{
    /// <summary>
    /// Static holder of the /source, /target and /format values taken from the process arguments.
    /// </summary>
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
        /// Returns the result for the last argument only: a trailing "/?" or an unknown switch
        /// makes it false even when earlier values were read. A switch given as the last argument,
        /// with no value after it, throws IndexOutOfRangeException.
        /// </summary>
        public static bool Read()
        {
            bool read = false;
            string[] data = Environment.GetCommandLineArgs();

            // Index 0 is the program path.
            for (int count = 1; count != data.Length; count++)
            {
                switch (data[count])
                {
                    case ("/?"): read = false; break;
                    case ("/source"): source = data[++count]; read = true; break;
                    case ("/target"): target = data[++count]; read = true; break;
                    case ("/format"): format = data[++count]; read = true; break;
                    default: read = false; break;
                }
            }   
            
            return read;
        }
    }
}
