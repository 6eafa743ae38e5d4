/*
 * Reads the process arguments into static fields, which the getters then expose. Read must run
 * first, or the getters return null or false. Message shows the usage text in a dialog.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace LorbeLix {
	/// Command line options.
	internal class CommandLine {
		static private string source;
		public static string GetSource { get { return source; } }
		
		static private string target;
		public static string GetTarget { get { return target; } }

		static private string output;
		public static string GetOutput { get { return output; } }
		
		static private Boolean sign = false;
		public static Boolean GetSign { get { return sign; } }

		static private Boolean verify = false;
		public static Boolean GetVerify { get { return verify; } }

		static private Boolean extract = false;
		public static Boolean GetExtract { get { return extract; } }

		//Zobraziti napovedu.
		public static void Message() {
			string hlaseni = "Použití:\nLorbeLix /source <vstup> /target <výstup> /sign /verify /output <soubor>";

			MessageBox.Show(hlaseni, "Nápověda", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		//Cteni parametru z prikazove radky.
		public static Boolean Read() 
		{
			// Starts true, so a run with no arguments returns true with every value unset.
			bool noerr = true;
	       	                            
		    //Načte parametry z příkazové řádky.
		    string[] args = Environment.GetCommandLineArgs();

		    //Zpracuje příkazovou řádku.
		    for (int i = 1; i != args.Length; i = i + 1) {
		        // Index 0 is the program path, so the loop starts at 1. Matching is exact and
		        // case-sensitive, so /Source falls to the default case.
		        switch (args[i]) {
		            //Zobrazení HELPu.
		            case "/?" :
		                noerr = false;
	                break;
		            //Vstupní klíč.
		            case "/source" :
		                // The value is the next argument, and i moves past it so it is not read as
		                // a switch. With /source a.xml, source becomes a.xml and parsing resumes
		                // after it. A repeated switch keeps its last value.
		                if (i + 1 < args.Length)
		                    source = args[i = i + 1];
		                else
		                    noerr = false;
		            break;
		            //Výstupní klíč.
		            case "/target" :
		                if (i + 1 < args.Length)
		                    target = args[i = i + 1];
		                else
		                    noerr = false;
		            break;
		            //Výstupní argument.
		            case "/output" :
		                if (i + 1 < args.Length)
		                    output = args[i = i + 1];
		                else
		                    noerr = false;
		            break;
		            //Klíč pro podepsání xml.
		            case "/sign" :
		                sign = true;
		            break;
		            //Klíč pro verifikaci xml.
		            case "/verify" :
		                verify = true;
		            break;
		            //Klíč pro extrahování obsahu pdf souboru z opdf.
		            case "/extract" :
		                extract = true;
		            break;		
		            //Výchozí stav.
		            default :
		                // An unknown token, including a stray value, sets the result to false, but
		                // the remaining arguments are still parsed.
		                noerr = false;
		            break;
		        }   
		    }

			return noerr;
		}
	}
}
