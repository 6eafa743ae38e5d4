using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Enterprise.Tests
{
    [Collection("Programs")]
    public class MergeTests
    {
        static string Merge(string part, string exe, string target)
        {
            Environment.SetEnvironmentVariable("UNO_PATH", Path.GetTempPath());
            string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "-" + target);
            Assert.Equal(0, Programs.Run(part, exe, "/source \"" + Programs.Data("merge-data.txt") +
                "\" /template \"" + Programs.Data("merge-template.txt") + "\" /target \"" + output +
                "\" /dir \"" + Path.Combine(Programs.Root, "tests", "data") + "\"", 60000));
            return output;
        }

        [Theory]
        [InlineData("AlrelixWordMerge", "AlrelixWordMerge.exe", "merged.txt")]
        [InlineData("ZaldaNia", "ZaldaNia.exe", "merged.rtf")]
        public void FillsEveryRecordOfTheTemplate(string part, string exe, string target)
        {
            string text = File.ReadAllText(Merge(part, exe, target));

            Assert.Contains("Jméno: Jan Novák", text);
            Assert.Contains("Jméno: Petr Svoboda", text);
            Assert.Equal(new[] { "rohlík\t2", "chléb\t1", "mléko\t3" },
                Regex.Split(text, "[\r\n\f]+").Where(l => l.Contains("\t")).ToArray());
            Assert.Contains("Poznámka: doručit ráno", text);       // [D3] with a value keeps its block
            Assert.Single(Regex.Matches(text, "Poznámka"));         // and drops it without one
            Assert.DoesNotContain("Bez telefonu", text);
            Assert.Single(Regex.Matches(text, "Vip"));              // [I5] is 1 only in the first record
            Assert.DoesNotContain("interní", text);                  // "#" lines are removed
            Assert.DoesNotContain("[", text);
            Assert.Equal(2, text.Count(c => c == '\f'));             // [P] in each record
        }

        [Theory]
        [InlineData("AlrelixWordMerge", "AlrelixWordMerge.exe")]
        [InlineData("ZaldaNia", "ZaldaNia.exe")]
        public void PdfHoldsPicturesAndBarcode(string part, string exe)
        {
            string pdf = Merge(part, exe, "merged.pdf");

            Assert.True(Pdf.Pages(pdf) >= 2);                       // a page a record
            // The [F6] picture and the [X8] barcode of the first record; the second has neither.
            Assert.Equal(2, Regex.Matches(Pdf.Content(pdf), @"/img\d+ Do").Count);
        }

        [Fact]
        public void ZaldaNiaSwitchWithoutValueShowsTheHelp()
        {
            // The help waits for its OK until the run is stopped (-1).
            Assert.Equal(-1, Programs.Run("ZaldaNia", "ZaldaNia.exe", "/source x /dir", 15000));
        }
    }
}
