/*
 * Drives WordApp through the calls WordMerge makes: open a text file, select its first section,
 * find markers by pattern, replace or delete them, repeat a table row and insert files and
 * pictures. It then saves as text or PDF and compares the result. Each instance owns a temp folder
 * that the constructor creates and Dispose deletes. Saved also quits WordApp. Printing joins the
 * Programs collection, so its PRINTER change never overlaps another test.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using Alrelix.Lib.Microsoft.Office;
using Xunit;

namespace Enterprise.Tests
{
    // WordApp on the Word stand-in, called as WordMerge calls it.
    public class WordAppTests : IDisposable
    {
        /// <summary>
        /// Every search and offset below is scoped to the section made current by NextSection.
        /// </summary>
        const WordApp.DocumentRange Body = WordApp.DocumentRange.Section;
        /// <summary>
        /// Matches a bracketed run of capitals and digits, such as [A1], [2] or [P], and also an
        /// empty [].
        /// </summary>
        const string Marker = @"\[[A-Z0-9]*\]";
        readonly string dir = Path.Combine(Path.GetTempPath(), "wordapp-" + Guid.NewGuid().ToString("N"));

        public WordAppTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// Because this method is named File, System.IO.File has to be written in full inside the
        /// class.
        /// </summary>
        string File(string name, string text)
        {
            string path = Path.Combine(dir, name);
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Sections are listed and the first one is selected before any Find, the order WordMerge
        /// uses.
        /// </summary>
        WordApp Open(string text)
        {
            var word = new WordApp(false);
            word.Open(File("doc.txt", text));
            word.InitSectionList();
            word.NextSection();
            return word;
        }

        string Saved(WordApp word)
        {
            string path = Path.Combine(dir, "saved.txt");
            word.Save(path);
            word.Quit();
            // Line endings are normalized so the expected strings can use \n, whatever the save
            // wrote.
            return System.IO.File.ReadAllText(path).Replace("\r\n", "\n");
        }

        [Fact]
        public void FindsMergeMarkersAndReplacesThem()
        {
            var word = Open("Dear [A1] and [2]\n");
            Assert.Equal("[A1]", word.Find(Body, Marker));
            // Replace(text) acts on the match Find just returned. An empty text deletes the match
            // and leaves the space before it, giving "and \n".
            word.Replace("Jan");
            Assert.Equal("[2]", word.Find(Body, Marker));
            word.Replace("");
            Assert.Null(word.Find(Body, Marker));
            Assert.Equal("Dear Jan and \n", Saved(word));
        }

        [Fact]
        public void OffsetsAsWordMergeUsesThemForBraces()
        {
            var word = Open("[D1] {gone} {kept}\n");
            word.Find(Body, Marker);
            // Offsets count characters from the section start: [D1] is at 0, the space at 4 and
            // the first { at 5.
            Assert.Equal(0, word.Find(Body, "[D1]", 0));
            Assert.Equal(" ", word.GetString(Body, 4, 1));
            Assert.Equal("{", word.GetString(Body, 5, 1));
            // Searching from 6, the next { is 12 (from {kept}) and the next } is 10 (closing
            // {gone}). From 13 there is no further {, and the } is at 17.
            Assert.Equal(12, word.Find(Body, "{", 6));
            Assert.Equal(10, word.Find(Body, "}", 6));
            Assert.Equal(-1, word.Find(Body, "{", 13));
            Assert.Equal(17, word.Find(Body, "}", 13));
            // Deletes go from the highest offset down so lower offsets and the found [D1] stay
            // valid. Removing 12..17, then 10, then 5, then the marker turns "[D1] {gone}
            // {kept}\n" into " gone \n".
            word.Replace(Body, "", 12, 6);
            word.Replace(Body, "", 10, 1);
            word.Replace(Body, "", 5, 1);
            word.Replace("");
            Assert.Equal(" gone \n", Saved(word));
        }

        [Fact]
        public void WildcardReplaceDropsCommentLines()
        {
            var word = Open("a\n#one\nb\n#two\n");
            // The pattern is # followed by anything up to a paragraph end, so each # line goes
            // together with its line end.
            word.Replace("#*" + "\r", "");
            Assert.Equal("a\nb\n", Saved(word));
        }

        [Fact]
        public void TableRepeatsTheMarkerRow()
        {
            var word = Open("head\n[T1]\t[T2]\nfoot\n");
            word.Find(Body, Marker);
            // Table(3) turns the line holding the found marker into three copies of it, the
            // original included.
            word.Table(3);
            Assert.Equal("head\n[T1]\t[T2]\n[T1]\t[T2]\n[T1]\t[T2]\nfoot\n", Saved(word));
        }

        [Fact]
        public void InsertFileAtEndAppendsTheFile()
        {
            var word = Open("one\n");
            // With true the file is appended at the document end, and its [1] stays as plain text.
            word.InsertFile(File("two.txt", "two [1]\n"), true);
            Assert.Equal("one\ntwo [1]\n", Saved(word));
        }

        [Fact]
        public void PdfHoldsTextPageBreakAndPictures()
        {
            string png = Path.Combine(dir, "dot.png");
            using (var bmp = new Bitmap(8, 8))
                bmp.Save(png, ImageFormat.Png);
            // Each Find moves to the next marker. [1] becomes Jan, [P] is where NewPage breaks the
            // page, [X1] gets the PNG through InsertImageFile and [F1] through InsertFile with
            // false. The result is two pages and two Do operators.
            var word = Open("Dear [1]\n[P]\n[X1] [F1]\n");
            word.Find(Body, Marker);
            word.Replace("Jan");
            word.Find(Body, Marker);
            word.NewPage();
            word.Find(Body, Marker);
            word.InsertImageFile(png);
            word.Find(Body, Marker);
            word.InsertFile(png, false);
            string pdf = Path.Combine(dir, "doc.pdf");
            word.Save(pdf);
            word.Quit();
            Assert.Equal(2, Pdf.Pages(pdf));
            string content = Pdf.Content(pdf);
            Assert.Contains("(Dear Jan)", content);
            Assert.Equal(2, Regex.Matches(content, @" Do\b").Count);
        }

        [Fact]
        public void UpperCaseExtensionChoosesTheFormat()
        {
            var word = Open("Dear Jan\n");
            // The extension in capitals must still select PDF output, as reading the file as a PDF
            // shows.
            string pdf = Path.Combine(dir, "doc.PDF");
            word.Save(pdf);
            word.Quit();
            Assert.Contains("(Dear Jan)", Pdf.Content(pdf));
        }

        [Fact]
        public void QuitAfterAFailedOpenStillQuits()
        {
            var word = new WordApp(false);
            // Open of a missing file throws FileNotFoundException, and Quit afterwards must still
            // succeed.
            Assert.Throws<FileNotFoundException>(() => word.Open(Path.Combine(dir, "missing.txt")));
            word.Quit();
        }

        // PRINTER is process-wide, so this runs apart from the other tests.
        [Collection("Programs")]
        public class Printing
        {
            [Fact]
            public void PrintDocumentSpoolsOneJob()
            {
                // A unique printer name gives a spool folder of its own, so exactly one file can
                // be expected in it.
                string printer = "wordapp-" + Guid.NewGuid().ToString("N");
                string spool = Path.Combine(Path.GetTempPath(), "spool", printer);
                Environment.SetEnvironmentVariable("PRINTER", printer);
                try
                {
                    // The outer class's helpers are used through a hand-made instance, which is
                    // disposed before the spool check.
                    var tests = new WordAppTests();
                    var word = tests.Open("printed\n");
                    word.PrintDocument();
                    word.Quit();
                    tests.Dispose();
                    Assert.Contains("(printed)", Pdf.Content(Assert.Single(Directory.GetFiles(spool))));
                }
                finally
                {
                    // PRINTER is cleared and the spool folder removed even when an assertion
                    // fails.
                    Environment.SetEnvironmentVariable("PRINTER", null);
                    if (Directory.Exists(spool)) Directory.Delete(spool, true);
                }
            }
        }
    }
}
