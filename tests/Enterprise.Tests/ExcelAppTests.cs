/*
 * Builds workbooks through ExcelApp, saves them and reads the saved XML Spreadsheet 2003 back with
 * the Xls helpers. The helpers find cells by their ss:Index and follow a cell's StyleID into the
 * Styles section to read font, alignment, interior, number format and border attributes. Page
 * setup is read from the excel namespace elements. The tests check values and their types, styles,
 * merges, row heights and column widths, page setup, sheet order, and the column-letter and range
 * helpers.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Alrelix.Lib.Microsoft.Office;
using Xunit;

namespace Enterprise.Tests
{
    // Reads back an XML Spreadsheet 2003 workbook as the Excel stand-in saves it (every row and cell
    // with its ss:Index).
    static class Xls
    {
        /// <summary>
        /// Ss holds cells, rows and styles; X holds the excel namespace elements such as Layout,
        /// PageMargins and FitToPage.
        /// </summary>
        public static readonly XNamespace Ss = "urn:schemas-microsoft-com:office:spreadsheet", X = "urn:schemas-microsoft-com:office:excel";

        public static XElement[] Sheets(string path) => XDocument.Load(path).Root.Elements(Ss + "Worksheet").ToArray();

        /// <summary>
        /// Single throws when the row is absent; a missing cell, such as one covered by a merge,
        /// gives null.
        /// </summary>
        public static XElement Cell(XElement sheet, int row, int col) =>
            sheet.Descendants(Ss + "Row").Single(r => (int)r.Attribute(Ss + "Index") == row)
                .Elements(Ss + "Cell").SingleOrDefault(c => (int)c.Attribute(Ss + "Index") == col);

        public static string Value(XElement sheet, int row, int col) => (string)Cell(sheet, row, col)?.Element(Ss + "Data");

        // An attribute of a part (Font, Alignment, Interior, NumberFormat, Border[@Position]) of a cell's style.
        public static string Style(XElement sheet, int row, int col, string part, string attribute)
        {
            // Unlike Value, this dereferences the cell directly, so asking for a style of a
            // missing cell throws.
            string id = (string)Cell(sheet, row, col).Attribute(Ss + "StyleID");
            var style = sheet.Document.Root.Element(Ss + "Styles").Elements().Single(s => (string)s.Attribute(Ss + "ID") == id);
            // "Border:" is seven characters, so "Border:Bottom" selects the Border whose Position
            // is "Bottom".
            var element = part.StartsWith("Border:")
                ? style.Descendants(Ss + "Border").SingleOrDefault(b => (string)b.Attribute(Ss + "Position") == part.Substring(7))
                : style.Element(Ss + part);
            return (string)element?.Attribute(Ss + attribute);
        }

        public static string Page(XElement sheet, string element, string attribute) =>
            (string)sheet.Descendants(X + element).SingleOrDefault()?.Attribute(X + attribute);
    }

    public class ExcelAppTests
    {
        static string Temp() => Path.Combine(Path.GetTempPath(), "excelapp-" + Guid.NewGuid().ToString("N") + ".xls");

        [Fact]
        public void StyledSheetIsSavedAsXmlSpreadsheet()
        {
            string path = Temp();
            var app = new ExcelApp(false);
            app.Open(null);
            app.SheetAdd("Data");
            // Range(1, 1, 2, 2) gives "A1:B2", so the 2 × 2 array fills A1 to B2.
            app.CellAdd(app.Range(1, 1, 2, 2), new[,] { { "Název", "Cena" }, { "Kniha", "1234" } });
            app.CellAdd(3, 1, "Součet celkem");
            app.Format("B2", "#,##0.00");
            app.Font("A1:B1", "Arial", "14", "true", "false", "true");
            app.Align("A1:B1", "center", "top", "true");
            app.Color("A1:B1", "255", "65535");
            app.Border("A2:B2");
            app.Border("A3", "bottom", "Continuous", "Thick", "16711680");
            app.Merge("A3:B3");
            app.AutoFit("A1");
            app.RowHeight("A1:B1", "30");
            app.ColumnWidth("B1", "20");
            app.PageSetupOrientation("Landscape");
            app.PageSetupMargin("2", "2", "1", "1", "0", "x");
            app.PageSetupCenter("true", "false");
            app.PageSetupFit("1", "2");
            app.Save(path);
            app.Quit();

            try
            {
                var sheets = Xls.Sheets(path);
                // The added sheet comes before the default Sheet1.
                Assert.Equal(new[] { "Data", "Sheet1" }, sheets.Select(s => (string)s.Attribute(Xls.Ss + "Name")));
                var s1 = sheets[0];
                Assert.Equal("Název", Xls.Value(s1, 1, 1));
                Assert.Equal("Kniha", Xls.Value(s1, 2, 1));
                // The text "1234" is stored as a Number cell.
                Assert.Equal("Number", (string)Xls.Cell(s1, 2, 2).Element(Xls.Ss + "Data").Attribute(Xls.Ss + "Type"));
                Assert.Equal("1234", Xls.Value(s1, 2, 2));
                Assert.Equal("#,##0.00", Xls.Style(s1, 2, 2, "NumberFormat", "Format"));
                // Merging A3:B3 spans one extra column, and B3 is no longer written.
                Assert.Equal("1", (string)Xls.Cell(s1, 3, 1).Attribute(Xls.Ss + "MergeAcross"));
                Assert.Null(Xls.Cell(s1, 3, 2));

                // The flags "true", "false", "true" give Bold 1, no Italic and Single underline;
                // font colour 255 is red 255 in Excel's value R + 256·G + 65536·B, so #FF0000.
                Assert.Equal(new[] { "Arial", "14", "1", null, "Single", "#FF0000" },
                    new[] { "FontName", "Size", "Bold", "Italic", "Underline", "Color" }.Select(a => Xls.Style(s1, 1, 2, "Font", a)));
                Assert.Equal(new[] { "Center", "Top", "1" },
                    new[] { "Horizontal", "Vertical", "WrapText" }.Select(a => Xls.Style(s1, 1, 1, "Alignment", a)));
                // Interior 65535 is R 255 + G 255 × 256, giving #FFFF00.
                Assert.Equal("#FFFF00", Xls.Style(s1, 1, 1, "Interior", "Color"));
                // Border with only a range puts a weight-1 border on all four sides.
                foreach (var side in new[] { "Left", "Top", "Right", "Bottom" })
                    Assert.Equal("1", Xls.Style(s1, 2, 2, "Border:" + side, "Weight"));
                Assert.Equal("3", Xls.Style(s1, 3, 1, "Border:Bottom", "Weight"));
                // "Thick" gives weight 3, and 16711680 is B 255 × 65536, giving #0000FF; only the
                // bottom side is set.
                Assert.Equal("#0000FF", Xls.Style(s1, 3, 1, "Border:Bottom", "Color"));
                Assert.Null(Xls.Style(s1, 3, 1, "Border:Top", "Weight"));

                Assert.Equal("30", (string)s1.Descendants(Xls.Ss + "Row").First().Attribute(Xls.Ss + "Height"));
                var widths = s1.Descendants(Xls.Ss + "Column").ToDictionary(c => (int)c.Attribute(Xls.Ss + "Index"), c => (double)c.Attribute(Xls.Ss + "Width"));
                Assert.True(widths[1] > widths[2] / 2 && widths[1] < widths[2], "A fits its longest text, B is 20 characters");

                Assert.Equal("Landscape", Xls.Page(s1, "Layout", "Orientation"));
                Assert.Equal("1", Xls.Page(s1, "Layout", "CenterHorizontal"));
                Assert.Null(Xls.Page(s1, "Layout", "CenterVertical"));
                // Margins are given in centimetres and saved in inches: 2 / 2.54 = 0.7874 and 1 /
                // 2.54 = 0.3937.
                Assert.Equal("0.7874", Xls.Page(s1, "PageMargins", "Left"));
                Assert.Equal("0.3937", Xls.Page(s1, "PageMargins", "Bottom"));
                Assert.Equal("0", Xls.Page(s1, "Header", "Margin"));
                // The footer value "x" does not come through as given; the saved margin is 0.3.
                Assert.Equal("0.3", Xls.Page(s1, "Footer", "Margin"));
                Assert.NotNull(s1.Descendants(Xls.X + "FitToPage").SingleOrDefault());
                // PageSetupFit("1", "2") turns on FitToPage and saves a fit height of 2 pages.
                Assert.Equal("2", (string)s1.Descendants(Xls.X + "FitHeight").Single());
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void FormatOnANumberAndOnARangeKeepsEachValue()
        {
            string path = Temp();
            var app = new ExcelApp(false);
            app.Open(null);
            app.SheetAdd("Data");
            app.CellAdd(app.Range(1, 1, 1, 2), new[,] { { "1234", "5" } });
            app.Format("A1:B1", "#,##0.00");
            // The later format on A1 replaces only A1's format, B1 keeps the range format, and
            // neither call changes the stored values.
            app.Format("A1", "0.0");
            app.Save(path);
            app.Quit();
            try
            {
                var s1 = Xls.Sheets(path)[0];
                Assert.Equal(new[] { "1234", "5" }, new[] { Xls.Value(s1, 1, 1), Xls.Value(s1, 1, 2) });
                Assert.Equal(new[] { "0.0", "#,##0.00" }, new[] { Xls.Style(s1, 1, 1, "NumberFormat", "Format"), Xls.Style(s1, 1, 2, "NumberFormat", "Format") });
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void SheetAddGoesBeforeTheLastAddedAndSheetDeleteCountsFromOne()
        {
            string path = Temp();
            var app = new ExcelApp(false);
            app.Open(null);
            app.SheetAdd("A");
            app.SheetAdd(null);
            app.SheetAdd("C");
            // Each sheet goes before the one added last: A, then List (the null name) before A,
            // then C before List gives C, List, A, Sheet1, and deleting sheet 3 removes A.
            app.SheetDelete(3);
            app.Save(path);
            app.Quit();
            try { Assert.Equal(new[] { "C", "List", "Sheet1" }, Xls.Sheets(path).Select(s => (string)s.Attribute(Xls.Ss + "Name"))); }
            finally { File.Delete(path); }
        }

        [Theory]
        [InlineData(28, "AB")]
        [InlineData(52, "AZ")]
        [InlineData(703, "-")]
        public void ColumnToString(int column, string letters)
        {
            Assert.Equal(letters, new ExcelApp(false).ColumnToString(column));
        }

        [Fact]
        public void RangeJoinsTwoCorners()
        {
            // Row 2, column 1 is A2 and row 5, column 28 is AB5.
            Assert.Equal("A2:AB5", new ExcelApp(false).Range(2, 1, 5, 28));
        }
    }
}
