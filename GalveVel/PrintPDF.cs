using System;
using System.Windows.Forms;
using System.IO;
using PDFCreator;
using System.Threading;
using System.Diagnostics;


namespace GalveVel
{

    /// <summary>
    /// Třída zajišťuje tisk v PDF.
    /// </summary>
    public class PrintPDF
    {
        /// <summary>
        /// In seconds: 120 × 1000 gives the 120000 ms timer interval.
        /// </summary>
        private const int maxTime = 120;


        private clsPDFCreator creator;
        private System.Windows.Forms.Timer timer1;

        private bool readyState = true;


        public PrintPDF()
        {
            creator = new clsPDFCreator();
            creator.eReady += Creator_eReady;
            timer1 = new System.Windows.Forms.Timer();
            timer1.Tick += timer1_Tick;
        }


        /// <summary>
        /// Funkce převede soubory na PDF.
        /// Funkce zvládá soubor : .doc, .docx, .txt, .rtf, .xls, .xlsx.
        /// Podporována je včechna nastavení kromě nastavení adresy a jména souboru na straně klienta.
        /// </summary>
        /// <param name="fileNamePathIn">Název a cesta ke konvertovanému souboru.</param>
        /// <param name="fileNamePathOut">Jméno a cesta výstupního PDF souboru.</param>
        public void Print2PDF(string fileNamePathIn, string fileNamePathOut)
        {
            string tempPrinterName = null;

            try
            {
                // Kontrola zda existuje vstupní soubor.
                if (!File.Exists(fileNamePathIn))
                    throw new Exception("Soubor '" + fileNamePathIn + "' nebyl nalezen.");

                // Kontrola a případné smazání výstupního souboru.
                if (File.Exists(fileNamePathOut))
                    File.Delete(fileNamePathOut);    // Delete the Exisiting PDFs in the Folder before Converting          

                // Autosave takes the folder and the name separately, without extension:
                // C:\out\report.pdf gives folder C:\out and name report.
                string folder = Path.GetDirectoryName(fileNamePathOut);
                string fileName = Path.GetFileNameWithoutExtension(fileNamePathOut);


                creator.cClearCache();

                // Autosave is ON
                creator.set_cOption("UseAutosave", 1);

                // Autosave should use a pre-defined directory
                creator.set_cOption("UseAutosaveDirectory", 1);

                creator.set_cOption("AutosaveDirectory", folder);

                // Save in PDF-Format
                creator.set_cOption("AutosaveFormat", 9);

                creator.set_cOption("AutosaveFilename", fileName);


                // Set the appropriate printer name
                tempPrinterName = creator.cDefaultPrinter;
                // Office programs print to the default printer, so PDFCreator is made the default
                // here. Finally restores the saved printer only if it was read.
                creator.cDefaultPrinter = "PDFCreator";



                // Routing uses only the extension, compared ignoring case, so .DOCX also goes to
                // Word. File content is not checked.
                if (Path.GetExtension(fileNamePathIn).Equals(".rtf", StringComparison.CurrentCultureIgnoreCase)
                    || Path.GetExtension(fileNamePathIn).Equals(".txt", StringComparison.CurrentCultureIgnoreCase)
                    || Path.GetExtension(fileNamePathIn).Equals(".doc", StringComparison.CurrentCultureIgnoreCase)
                    || Path.GetExtension(fileNamePathIn).Equals(".docx", StringComparison.CurrentCultureIgnoreCase))
                {
                    WordEditor wordEditor = new WordEditor(fileNamePathIn);
                    wordEditor.PrintDocument();
                }
                else if (Path.GetExtension(fileNamePathIn).Equals(".xls", StringComparison.CurrentCultureIgnoreCase)
                    || Path.GetExtension(fileNamePathIn).Equals(".xlsx", StringComparison.CurrentCultureIgnoreCase))
                {
                    ExcelEditor excelEditor = new ExcelEditor(fileNamePathIn);
                    excelEditor.PrintDocument();
                }
                else
                    throw new Exception($"Převod tohoto typu dokumentu není podporován." + 
                        $"\n\n{fileNamePathIn}");



                // Cleared only after the office program has printed. Creator_eReady sets it back
                // to true.
                readyState = false;

                // Pokud by se mezi dokament nevytvořil PDF souboru přeruší se po 120 sekundách.
                creator.cPrinterStop = false;
                timer1.Interval = 1000 * maxTime;
                timer1.Enabled = true;
                // DoEvents keeps the UI thread pumping messages so the ready event and timer tick
                // can arrive. The loop ends when Creator_eReady sets readyState or the timer
                // disables itself after maxTime.
                while ((readyState==false) && (timer1.Enabled))
                    System.Windows.Forms.Application.DoEvents();
                timer1.Enabled = false;
                if (readyState==false)
                    MessageBox.Show("Při převodu do pdf souboru vypršel časový limit.", "Chyba", 
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);


                // Once the PDF is ready this waits until PDFCreator reports an empty job queue.
                // After a timeout the job may never leave the queue, so it is not waited for.
                while (readyState && creator.cCountOfPrintjobs != 0)
                    System.Windows.Forms.Application.DoEvents();


                creator.cPrinterStop = true;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                if (tempPrinterName != null)
                    creator.cDefaultPrinter = tempPrinterName;


                CreatorClose();
            }
        }



        /// <summary>
        /// Zavře tisk souboru do PDF.
        /// </summary>
        private void CreatorClose()
        {
            try
            {
                Thread thread = new Thread(CloseCreator);
                thread.Start();

                int i = 0;
                while (thread.ThreadState == System.Threading.ThreadState.Running)
                {
                    Thread.Sleep(new TimeSpan(0, 0, 1));
                    i++;

                    // Pokud se nepodaří zavřít vypíná se.
                    if (i > 5)
                    {
                        // After six one-second sleeps, every process named PDFCreator is killed,
                        // including ones this program did not start.
                        Process[] procs = Process.GetProcessesByName("PDFCreator");
                        foreach (Process p in procs)
                            p.Kill();
                        break;
                    }
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }



        void Creator_eReady()
        {
            creator.cPrinterStop = true;
            readyState = true;
        }


        /// <summary>
        /// Disabling on the first tick makes the timer one-shot, and the wait loop reads Enabled to
        /// detect the timeout.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Enabled = false;
        }


        private void CloseCreator()
        {
            try
            {
                creator.cClose();
            }
            catch
            {
            }
        }

    }
}
