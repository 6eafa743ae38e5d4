/*
 * Exports a text file to a new temp PDF through QuasaTia's PrintPDF and checks its line survives,
 * with [P] and # kept as written.
 */
using System;
using System.IO;
using Xunit;

namespace Enterprise.Tests
{
    public class QuasaTiaTests
    {
        [Fact]
        public void Export2PdfHoldsText()
        {
            Environment.SetEnvironmentVariable("UNO_PATH", "office/program");
            string pdf = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            new QuasaTia.PrintPDF().Export2PDF(Programs.Data("writer-doc.txt"), pdf);
            Assert.Contains("Strana [P] dva #poznamka", Pdf.Content(pdf));
        }
    }
}
