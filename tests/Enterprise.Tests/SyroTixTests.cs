/*
 * Checks SyroTix at two levels. Data.Read parses a template's styles, tables, rows and page
 * settings into objects. ExcelReport, or the built SyroTix.exe, turns such a template into a
 * workbook, which Xls reads back as XML sheet elements. Report wraps a table fragment in a minimal
 * template with one number-format style, then runs Fill and then Save, and deletes both files
 * whatever happens. The short tests at the end pin edge cases of that fill: missing title or
 * header, rows narrower than earlier ones, tables without body rows, and row styles that carry a
 * number format.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SyroTix;
using Xunit;

namespace Enterprise.Tests
{
    [Collection("Programs")]
    public class SyroTixTests
    {
        /// <summary>
        /// The template is shared by several tests; ReadLeavesTheTemplateClosed checks that reading
        /// it leaves no handle open.
        /// </summary>
        static readonly string Template = Programs.Data("syrotix-template.xml");

        // Makes the workbook of a template with these tables and the style "cena" (a number
        // format) as the program does, and reads its sheets back.
        static XElement[] Report(string tables)
        {
            // GetTempFileName creates the empty source file; the target name is derived from it,
            // so finally can delete both.
            string source = Path.GetTempFileName(), target = source + ".xls";
            File.WriteAllText(source, "<report><styles><style name=\"cena\"><format>#,##0.00</format></style></styles><tables>" + tables + "</tables></report>");
            try
            {
                // Fill must run before Save. The sheets come back as in-memory elements, so
                // deleting the file in finally is harmless.
                var report = new ExcelReport(source);
                report.Fill();
                report.Save(target);
                return Xls.Sheets(target);
            }
            finally { File.Delete(source); File.Delete(target); }
        }

        [Fact]
        public void DataReadsStylesTablesAndPages()
        {
            var data = new Data();
            data.Read(Template);

            // Style attributes come back as the strings written in the template, with null for any
            // attribute the style leaves out, such as underline here.
            var font = data.GetStyleFontAtt("nadpis");
            Assert.Equal(("Arial", "14", "true", "true", (string)null), (font.name, font.size, font.bold, font.italic, font.underline));
            var align = data.GetStyleAlignAtt("hlavicka");
            Assert.Equal(("center", (string)null, "true"), (align.horizontal, align.vertical, align.wrap));
            var color = data.GetStyleColorAtt("nadpis");
            // Colours are decimal numbers with blue in the high byte. 8388608 is 0x800000, which
            // the workbook shows as #000080. The border colour 255 is 0x0000FF and becomes
            // #FF0000.
            Assert.Equal(("16777215", "8388608"), (color.foreground, color.background));
            Assert.Equal("#,##0.00", data.GetStyleFormat("cena"));
            // A style without a format gives null, not an empty string.
            Assert.Null(data.GetStyleFormat("nadpis"));
            Assert.Null(data.GetStyleFontAtt("cena").bold);
            var border = data.GetStyleBorder("cena");
            Assert.Equal(("Continuous", "Thin", (string)null), (border.borderAttLeft.line, border.borderAttLeft.size, border.borderAttLeft.color));
            Assert.Equal(("Continuous", "Thick", "255"), (border.borderAttBottom.line, border.borderAttBottom.size, border.borderAttBottom.color));

            var table = data.GetTable(0);
            Assert.Equal(2, data.GetTables.Count);
            Assert.Equal("Knihy", table.att.title);
            Assert.Equal("30", table.title.row[0].att.height);
            // A merge keeps the covered columns as entries with null text, and the last one
            // carries hmerge. The workbook writes the same three title cells as one cell with
            // MergeAcross 2.
            Assert.Equal(new[] { "Seznam knih", null, null }, table.title.row[0].column.Select(c => c.text));
            Assert.Equal("true", table.title.row[0].column[2].att.hmerge);
            Assert.Equal("hlavicka", table.header.row[0].att.style);
            Assert.Equal(new[] { "Autor", "Název", "Cena" }, table.header.row[0].column.Select(c => c.text));
            Assert.Equal(new[] { "Karel Čapek", "R.U.R.", "250" }, table.rows.row[0].column.Select(c => c.text));
            Assert.Equal("30", table.rows.row[0].column[1].att.width);
            Assert.Equal("cena", table.rows.row[1].column[2].att.style);
            // vmerge on the second body row's first column merges it into the row above. In the
            // workbook this appears as MergeDown 1 on row 3, with no cell at row 4, column 1.
            Assert.Equal("true", table.rows.row[1].column[0].att.vmerge);

            var page = table.page;
            Assert.Equal(("Landscape", "2", "1", "0", "true", "false", "1"),
                (page.orientation, page.leftMargin, page.topMargin, page.headerMargin, page.centerHorizontally, page.centerVertically, page.fitToPagesWide));
            var page2 = data.GetTable(1).page;
            // Attributes the second table leaves out come back null; they are not taken over from
            // the first table.
            Assert.Equal(("Portrait", "1", (string)null, (string)null), (page2.orientation, page2.leftMargin, page2.rightMargin, page2.fitToPagesWide));
        }

        [Fact]
        public void ProgramWritesWorkbookFromTemplate()
        {
            string target = Path.Combine(Path.GetTempPath(), "syrotix-" + Guid.NewGuid().ToString("N") + ".xls");
            try
            {
                // Exit code 0 means the program finished on its own; a window left waiting would
                // give -1 from Programs.Run.
                Assert.Equal(0, Programs.Run("SyroTix", "SyroTix.exe", "/source \"" + Template + "\" /target \"" + target + "\"", 60000));
                var sheets = Xls.Sheets(target);
                // Sheet names follow the tables' title attributes in order; only the first two
                // sheets are checked.
                Assert.Equal(new[] { "Knihy", "Časopisy" }, sheets.Take(2).Select(s => (string)s.Attribute(Xls.Ss + "Name")));
                var s1 = sheets[0];
                // Xls.Value takes row then column, both 1-based: row 1 is the title, row 2 the
                // header, and rows 3 on the body.
                Assert.Equal(new[] { "Seznam knih", "Název", "Karel Čapek", "Krakatit", "250" },
                    new[] { Xls.Value(s1, 1, 1), Xls.Value(s1, 2, 2), Xls.Value(s1, 3, 1), Xls.Value(s1, 4, 2), Xls.Value(s1, 3, 3) });
                Assert.Equal("Vesmír", Xls.Value(sheets[1], 3, 1));

                Assert.Equal("2", (string)Xls.Cell(s1, 1, 1).Attribute(Xls.Ss + "MergeAcross"));
                Assert.Equal("1", (string)Xls.Cell(s1, 3, 1).Attribute(Xls.Ss + "MergeDown"));
                Assert.Null(Xls.Cell(s1, 1, 2));
                Assert.Null(Xls.Cell(s1, 4, 1));

                // Bold true is written as "1", and the decimal colours become hex.
                Assert.Equal(new[] { "Arial", "14", "1", "#FFFFFF" }, new[] { "FontName", "Size", "Bold", "Color" }.Select(a => Xls.Style(s1, 1, 1, "Font", a)));
                Assert.Equal("#000080", Xls.Style(s1, 1, 1, "Interior", "Color"));
                Assert.Equal("Center", Xls.Style(s1, 1, 1, "Alignment", "Vertical"));
                // The header row's style outlines its three cells and no more.
                Assert.Equal("#000000", Xls.Style(s1, 2, 1, "Border:Left", "Color"));
                Assert.Equal("1", Xls.Style(s1, 2, 3, "Border:Right", "Weight"));
                Assert.Null(Xls.Style(s1, 2, 2, "Border:Right", "Weight"));
                Assert.Equal("1", Xls.Style(s1, 2, 2, "Alignment", "WrapText"));
                Assert.Null(Xls.Cell(s1, 2, 4));
                // The body value 250 is stored as a Number cell, not text.
                Assert.Equal("Number", (string)Xls.Cell(s1, 3, 3).Element(Xls.Ss + "Data").Attribute(Xls.Ss + "Type"));
                // The cena style brings its format, right alignment and bottom border to row 4,
                // column 3; the Thick border becomes weight 3.
                Assert.Equal("#,##0.00", Xls.Style(s1, 4, 3, "NumberFormat", "Format"));
                Assert.Equal("Right", Xls.Style(s1, 4, 3, "Alignment", "Horizontal"));
                Assert.Equal(("3", "#FF0000"), (Xls.Style(s1, 4, 3, "Border:Bottom", "Weight"), Xls.Style(s1, 4, 3, "Border:Bottom", "Color")));
                Assert.Null(Xls.Cell(s1, 3, 2).Attribute(Xls.Ss + "StyleID"));
                // The first Row element carries the title row's height of 30.
                Assert.Equal("30", (string)s1.Descendants(Xls.Ss + "Row").First().Attribute(Xls.Ss + "Height"));

                // Margins given as 2 and 1 come out as 0.7874 and 0.3937, since 2 / 2.54 = 0.7874
                // and 1 / 2.54 = 0.3937.
                Assert.Equal(("Landscape", "1", "0.7874", "0.3937", "0"), (Xls.Page(s1, "Layout", "Orientation"), Xls.Page(s1, "Layout", "CenterHorizontal"),
                    Xls.Page(s1, "PageMargins", "Left"), Xls.Page(s1, "PageMargins", "Top"), Xls.Page(s1, "Header", "Margin")));
                // Exactly one FitWidth and one FitHeight element must exist, both 1.
                Assert.Equal(new[] { "1", "1" }, new[] { "FitWidth", "FitHeight" }.Select(e => (string)s1.Descendants(Xls.X + e).Single()));
                // Portrait writes no Orientation attribute. With fitToPagesWide unset, the second
                // sheet gets no FitToPage.
                Assert.Null(Xls.Page(sheets[1], "Layout", "Orientation"));
                Assert.Equal("0.3937", Xls.Page(sheets[1], "PageMargins", "Left"));
                Assert.Empty(sheets[1].Descendants(Xls.X + "FitToPage"));
            }
            finally { File.Delete(target); }
        }

        [Fact]
        public void ReadLeavesTheTemplateClosed()
        {
            // Read must release its file handle before returning, or the exclusive open below
            // throws.
            new Data().Read(Template);
            // Mono, as Windows, opens no file for sole use while another handle holds it.
            File.Open(Template, FileMode.Open, FileAccess.Read, FileShare.None).Dispose();
        }

        [Fact]
        public void SwitchWithoutValueShowsTheHelp()
        {
            // The help waits for its OK until the run is stopped (-1).
            Assert.Equal(-1, Programs.Run("SyroTix", "SyroTix.exe", "/source", 15000));
        }

        [Fact]
        public void TableWithoutTitleAndHeaderTakesNoneFromTheTableBefore()
        {
            // Table B has no title or header element, so its first body value must land in row 1
            // of its own sheet.
            var sheets = Report("<table title=\"A\"><title><row><column>Nadpis</column></row></title><header></header><rows><row><column>a</column></row></rows></table>"
                + "<table title=\"B\"><rows><row><column>b</column></row></rows></table>");
            Assert.Equal("b", Xls.Value(sheets[1], 1, 1));
        }

        [Fact]
        public void NarrowLastRowKeepsTheWiderRowsValues()
        {
            // The second row has one column; B1 from the wider first row must still read "b".
            var sheet = Report("<table title=\"A\"><title></title><header></header><rows><row><column>a</column><column>b</column></row><row><column>c</column></row></rows></table>")[0];
            Assert.Equal("b", Xls.Value(sheet, 1, 2));
        }

        [Fact]
        public void TableWithoutBodyRowsIsWritten()
        {
            // An empty rows element still lets the header be written to row 1 and the workbook be
            // saved.
            var sheet = Report("<table title=\"A\"><title></title><header><row><column>Autor</column></row></header><rows></rows></table>")[0];
            Assert.Equal("Autor", Xls.Value(sheet, 1, 1));
        }

        [Fact]
        public void RowStyleWithFormatMakesNumbersOfItsCellsAndKeepsText()
        {
            // The row's style formats A1:B1, then the cell's style B1 again, which then holds a number.
            var sheet = Report("<table title=\"A\"><title></title><header></header><rows><row style=\"cena\"><column>Celkem</column><column style=\"cena\">310</column></row></rows></table>")[0];
            Assert.Equal(new[] { "Celkem", "310" }, new[] { Xls.Value(sheet, 1, 1), Xls.Value(sheet, 1, 2) });
            Assert.Equal("Number", (string)Xls.Cell(sheet, 1, 2).Element(Xls.Ss + "Data").Attribute(Xls.Ss + "Type"));
            Assert.Equal("#,##0.00", Xls.Style(sheet, 1, 2, "NumberFormat", "Format"));
        }
    }
}
