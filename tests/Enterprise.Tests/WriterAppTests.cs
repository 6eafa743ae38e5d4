/*
 * Each test runs a WriterApp against its own temporary copy of a small text document. It finds a
 * marker by regular expression, edits at or around the match, saves in some format, and checks the
 * saved text, PDF content or page count. Each editing call comes after a Find, and the offsets
 * passed to GetString and Replace count from the start of that match.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Alrelix.Lib.Open.Office;
using Xunit;
using Range = Alrelix.Lib.Open.Office.WriterApp.DocumentRange;

namespace Enterprise.Tests
{
    public class WriterAppTests
    {
        // writer-doc.txt: "Dopis pro [1] a {vlozka} zde", a table row "[T11]\t[T12]", "Strana [P] dva #poznamka".
        readonly string doc = Temp(".txt");
        readonly WriterApp w;

        public WriterAppTests()
        {
            // Set before the WriterApp is created, so the office program directory is known when
            // the app starts.
            Environment.SetEnvironmentVariable("UNO_PATH", "office/program");
            File.Copy(Programs.Data("writer-doc.txt"), doc);
            w = new WriterApp(false);
            w.Open(doc);
        }

        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes, so each call names a new file in the
        /// temp folder.
        /// </summary>
        static string Temp(string ext) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);

        /// <summary>
        /// A trailing newline in the saved text becomes a final empty element, which is why the
        /// expected arrays end with "".
        /// </summary>
        string[] Saved()
        {
            string txt = Temp(".txt");
            w.Save(txt);
            return File.ReadAllText(txt).Split('\n');
        }

        [Theory]
        [InlineData(".rtf")]
        [InlineData(".doc")]
        [InlineData(".pdf")]
        public void MarkerReplacedAndSaved(string ext)
        {
            // The pattern matches any bracketed run of capitals and digits; "[1]" comes first in
            // the text, before "[T11]" and "[P]".
            Assert.Equal("[1]", w.Find(Range.Section, @"\[[A-Z0-9]*\]"));
            w.Replace("Novak");
            string file = Temp(ext);
            w.Save(file);
            Assert.Contains("Dopis pro Novak a {vlozka} zde", ext == ".pdf" ? Pdf.Content(file) : File.ReadAllText(file));
        }

        [Fact]
        public void OffsetsCountFromFoundRange()
        {
            w.Find(Range.Section, @"\[1\]");
            // Counting from the "[" of "[1]", the characters are "[", "1", "]", space, "a", space,
            // so "{" sits at 6, and the 8 characters from there are "{vlozka}".
            Assert.Equal(6, w.Find(Range.Section, "{", 0));
            Assert.Equal("{vlozka}", w.GetString(Range.Section, 6, 8));
            w.Replace(Range.Section, "", 6, 8);
            Assert.Equal("Dopis pro [1] a  zde", Saved()[0]);
            // A span running past the end of the text gives null, and text that is not found gives
            // -1.
            Assert.Null(w.GetString(Range.Section, 0, 500));
            Assert.Equal(-1, w.Find(Range.Section, "chybi", 0));
        }

        [Fact]
        public void TableGetsThreeMarkerRows()
        {
            w.Find(Range.Section, @"\[T11\]");
            w.Table(3);
            Assert.Equal(new[] { "Dopis pro [1] a {vlozka} zde", "[T11]\t[T12]", "[T11]\t[T12]", "[T11]\t[T12]", "Strana [P] dva #poznamka", "" }, Saved());
        }

        [Theory]
        [InlineData("[T11]\t[T12]\nmezi\nA\tB", "[T11]\t[T12]\n[T11]\t[T12]\nmezi\nA\tB\n")]  // not the last table
        [InlineData("Zbozi\tCena\n[T11]\t[T12]", "Zbozi\tCena\n[T11]\t[T12]\n[T11]\t[T12]\n")]  // below a header row
        [InlineData("[T11]\t[T12]\nCelkem\t[13]", "[T11]\t[T12]\n[T11]\t[T12]\nCelkem\t[13]\n")] // above another row
        public void TableCopiesOnlyTheMatchedRow(string text, string expected)
        {
            // The fixture is overwritten and reopened, so each case puts a different row or table
            // around the row holding "[T11]".
            File.WriteAllText(doc, text);
            w.Open(doc);
            w.Find(Range.Section, @"\[T11\]");
            w.Table(2);
            Assert.Equal(expected, string.Join("\n", Saved()));
        }

        [Fact]
        public void NewPageStartsSecondPage()
        {
            w.Find(Range.Section, @"\[P\]");
            w.NewPage();
            string pdf = Temp(".pdf");
            w.Save(pdf);
            Assert.Equal(2, Pdf.Pages(pdf));
        }

        [Theory]
        [InlineData(true, "Dopis pro [1] a {vlozka} zde", "Strana [P] dva #poznamkaVlozeno")]
        [InlineData(false, "Dopis pro Vlozeno a {vlozka} zde", "Strana [P] dva #poznamka")]
        public void InsertFile(bool konec, string first, string last)
        {
            w.Find(Range.Section, @"\[1\]");
            // With konec true the inserted text lands after the last paragraph; with false it
            // takes the place of "[1]".
            w.InsertFile(Programs.Data("writer-insert.txt"), konec);
            Assert.Equal(new[] { first, "[T11]\t[T12]", last, "" }, Saved());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PictureReplacesMarker(bool imageFile)
        {
            string png = Temp(".png");
            using (var bmp = new Bitmap(20, 10))
                bmp.Save(png, ImageFormat.Png);
            w.Find(Range.Section, @"\[1\]");
            if (imageFile) w.InsertImageFile(png); else w.InsertFile(png, false);
            string pdf = Temp(".pdf");
            w.Save(pdf);
            string content = Pdf.Content(pdf);
            Assert.Contains(" Do", content);
            Assert.DoesNotContain("[1]", content);
        }

        [Fact]
        public void ReplaceAllAndSaveBack()
        {
            // "#.*$" removes "#poznamka" up to the end of its line and leaves the space before it.
            w.Replace(@"#.*$", "");
            w.Save();
            Assert.Equal("Strana [P] dva ", File.ReadAllText(doc).Split('\n')[2]);
            Assert.Equal(28 + 1 + 11 + 1 + 15, w.GetWordCount());
        }
    }
}
