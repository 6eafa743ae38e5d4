/*
 * Entry point: turns on visual styles and the default text rendering, which must both happen
 * before the first window is created, then runs FormReport as the main window until it closes;
 * Windows Forms requires the STAThread apartment.
 */
using System;
using System.Windows.Forms;

//*******************************************************************
//
// Main funkce
//
//*******************************************************************

namespace SyroTix
{  
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            
            
            Application.Run(new FormReport());
        }
    }
}
