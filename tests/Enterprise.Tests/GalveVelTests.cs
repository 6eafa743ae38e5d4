/*
 * Runs PrintPDF.Print2PDF on a plain text file and on a workbook built and saved through ExcelApp,
 * then reads each PDF back through Pdf.Content to check that the input's text reached it. Temp
 * places every file in its own new folder. The text case also checks that PRINTER, set before the
 * call, still holds the same value after it.
 */
using System;
using System.IO;
using Alrelix.Lib.Microsoft.Office;
using GalveVel;
using Xunit;

namespace Enterprise.Tests
{
    [Collection("Programs")]
    public class GalveVelTests
    {
        /// <summary>
        /// A new GUID-named folder per call means inputs and outputs never collide, and no earlier
        /// run's file is found by mistake.
        /// </summary>
        static string Temp(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "galvevel-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        [Fact]
        public void TextDocumentBecomesNamedPdfReplacingOldOne()
        {
            string input = Temp("dopis.txt");
            File.WriteAllText(input, "Dobry den\nSecond line");
            string output = Temp("dopis.pdf");
            // The stale "old" output must be overwritten, or reading it back as a PDF below fails.
            File.WriteAllText(output, "old");
            string before = Environment.GetEnvironmentVariable("PRINTER");
            Environment.SetEnvironmentVariable("PRINTER", "Laser");

            new PrintPDF().Print2PDF(input, output);

            // Strings written with Tj appear in parentheses in the page content, so the first line
            // shows up as "(Dobry den)".
            Assert.Contains("(Dobry den)", Pdf.Content(output));
            Assert.Equal("Laser", Environment.GetEnvironmentVariable("PRINTER"));
            Environment.SetEnvironmentVariable("PRINTER", before);
        }

        [Fact]
        public void WorkbookBecomesPdfWithCellValues()
        {
            string input = Temp("tabulka.xls");
            var excel = new ExcelApp(false);
            excel.Open(null);
            excel.SheetAdd("Data");
            excel.CellAdd(1, 1, "Mnozstvi");
            excel.CellAdd(2, 1, "42");
            excel.Save(input);
            excel.Quit();
            string output = Temp("tabulka.pdf");

            new PrintPDF().Print2PDF(input, output);

            string content = Pdf.Content(output);
            Assert.Contains("Mnozstvi", content);
            Assert.Contains("42", content);
        }
    }
}
