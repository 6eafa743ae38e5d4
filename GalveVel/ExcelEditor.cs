using System;
using System.Windows.Forms;
using MSExcel = Microsoft.Office.Interop.Excel;


namespace GalveVel
{
    /// <summary>
    /// Třída zajišťuje práci s aplikací Microsoft Excel.
    /// </summary>
    public class ExcelEditor
    {
        MSExcel.ApplicationClass excelApplication;
        string fileNamePath;
        string printerName;


        /// <summary>
        /// Třída zajišťuje práci s aplikací Microsoft Excel.
        /// </summary>
        public ExcelEditor()
        {
            excelApplication = new MSExcel.ApplicationClass();
        }


        /// <summary>
        /// Třída zajišťuje práci s aplikací Microsoft Excel.
        /// </summary>
        /// <param name="fileNamePath">Cesta k souboru.</param>
        public ExcelEditor(string fileNamePath)
        {
            excelApplication = new MSExcel.ApplicationClass();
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
            MSExcel.Workbook documentWorkbook = null;

            object missingType = Type.Missing;
            // Passed as the third argument of Workbooks.Open, which is ReadOnly, so the workbook
            // opens read-only and the source file is not changed.
            object readOnly = true;


            // With every PrintOut argument missing, the whole workbook goes to Excel's active
            // printer, which Print2PDF has made PDFCreator.
            try
            {
                // Otevře dokument a zároveň změní aktivní dokument na tento dokument.
                documentWorkbook = excelApplication.Workbooks.Open(fileNamePath, missingType, readOnly,
                            missingType, missingType, missingType, missingType, missingType, missingType, missingType,
                            missingType, missingType, missingType, missingType, missingType);

                // Tiskne aktivní dokument.
                if (documentWorkbook != null)
                    documentWorkbook.PrintOut(missingType, missingType, missingType, missingType,
                                    missingType, missingType, missingType, missingType);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba při tisku dokumentu.\n\n" + ex.Message, ex);
            }
            finally
            {
                if (excelApplication != null)
                {
                    // Quitting in finally closes this editor's Excel instance even when opening or
                    // printing throws.
                    excelApplication.Quit();
                    // Once cleared, the editor serves no further PrintDocument call.
                    excelApplication = null;
                }
            }
        }

    }
}
