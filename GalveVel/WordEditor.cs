using System;
using System.Windows.Forms;
using MSWord = Microsoft.Office.Interop.Word;


namespace GalveVel
{
    /// <summary>
    /// Třída zajišťuje práci s aplikací Microsoft Word.
    /// </summary>
    public class WordEditor
    {
        MSWord.ApplicationClass wordApplication;
        string fileNamePath;
        string printerName;


        /// <summary>
        /// Třída zajišťuje práci s aplikací Microsoft Word.
        /// </summary>
        public WordEditor()
        {
            wordApplication = new MSWord.ApplicationClass();
        }


        /// <summary>
        /// Třída zajišťuje práci s aplikací Microsoft Word.
        /// </summary>
        /// <param name="fileNamePath">Cesta k souboru.</param>
        public WordEditor(string fileNamePath)
        {
            wordApplication = new MSWord.ApplicationClass();
            this.fileNamePath = fileNamePath;
        }


        /// <summary>
        /// Nastaví cestu k souboru.
        /// </summary>
        public string SetFileNamePath
        {
            set { fileNamePath = value; }
        }


        /// <summary>
        /// Nastaví název tiskárny.
        /// </summary>
        public string SetPrinterName
        {
            set { printerName = value; }
        }


        /// <summary>
        /// Tisk aktivního dokumentu.
        /// </summary>
        public void PrintDocument()
        {
            MSWord.Document wordDocument = null;

            // Interop parameters are passed by ref as object, so the path is held in an object
            // variable.
            object fileName = fileNamePath;
            object missingType = Type.Missing;
            // First PrintOutOld argument, Background: off, so the call returns only when the job is
            // spooled and Word is not quit while it is still printing.
            object background = false;
            // Used as the third OpenOld argument, ReadOnly, so the document opens writable. As the
            // second PrintOutOld argument, Append, it keeps output from being appended to an
            // existing file. As the first Quit argument, SaveChanges, Word quits without a prompt.
            object falseValue = false;


            try
            {
                // Otevře dokument a zároveň změní aktivní dokument na tento dokument.
                wordDocument = wordApplication.Documents.OpenOld(ref fileName,
                            ref missingType, ref falseValue, ref missingType,                                               
                            ref missingType, ref missingType, ref missingType, ref missingType,
                            ref missingType, ref missingType);

                // Tiskne aktivní dokument.
                if (wordDocument != null)
                    wordDocument.PrintOutOld(ref background, ref falseValue, ref missingType, ref missingType,
                                                     ref missingType, ref missingType, ref missingType, ref missingType,
                                                     ref missingType, ref missingType, ref missingType, ref missingType,
                                                     ref missingType, ref missingType);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba při tisku dokumentu.\n\n" + ex.Message, ex);
            }
            finally
            {
                try
                {
                    if (wordDocument != null)
                        wordDocument.Save();
                }
                finally
                {
                    if (wordApplication != null)
                    {
                        // Quitting in finally ends this editor's Word instance even after an error,
                        // also one in Save. Clearing the field makes the editor single-use.
                        wordApplication.Quit(ref falseValue, ref missingType, ref missingType);
                        wordApplication = null;
                    }
                }
            }
        }

    }
}
