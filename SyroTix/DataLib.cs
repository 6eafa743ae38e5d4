/*
 * Holds a report template as plain structs of strings. Styles are made of format, alignment,
 * colour, font and border parts. Tables are made of a page setup plus title, header and body
 * sections, each a list of rows of cell texts with their own attributes. The Init methods return
 * parts whose fields are all null, which the ExcelApp style and page methods read as a setting to
 * leave unchanged. Values stay as text until ExcelApp parses or compares them, so flags such as
 * bold take effect only when they are exactly "true".
 */
using System.Collections.Generic;

//*******************************************************************
//
// Knihovna struktur pro ukládání šablony a dat
//
//*******************************************************************

namespace SyroTix
{
    public static class DataLib
    {        
        // styly
        public struct StyleAtt
        {
            public string name;
            public string style;
        }

        public struct AlignAtt
        {
            public string horizontal;
            public string vertical;
            public string wrap;
        }

        public struct ColorAtt
        {
            public string foreground;
            public string background;
        }

        public struct FontAtt
        {
            public string name;
            public string size;
            public string bold;
            public string italic;
            public string underline;
        }

        /// <summary>
        /// ExcelApp acts on line only for "Continuous", and on size only for "Hairline", "Medium",
        /// "Thick" or "Thin"; any other value leaves that edge's line or weight as it was.
        /// </summary>
        public struct BorderAtt
        {
            public string line;
            public string size;
            public string color;
        }

        /// <summary>
        /// ExcelReport.InsertStyle sends the left, right, top and bottom parts to ExcelApp.Border
        /// one edge at a time.
        /// </summary>
        public struct Border
        {
            public BorderAtt borderAtt;
            public BorderAtt borderAttLeft;
            public BorderAtt borderAttRight;
            public BorderAtt borderAttTop;
            public BorderAtt borderAttBottom;
        }

        public struct Style
        {
            public StyleAtt styleAtt;
            public string format;
            public AlignAtt alignAtt;
            public ColorAtt colorAtt;
            public FontAtt fontAtt;
            public Border border;
        }

        // tabulky
        public struct TableAtt
        {
            /// <summary>
            /// style is the key passed to Data's style lookups through InsertStyle; null or empty
            /// applies no style.
            /// </summary>
            public string style;
            /// <summary>
            /// height sets the row height when read from a row's attributes, and width sets the
            /// column width when read from a cell's attributes, each only when non-empty.
            /// </summary>
            public string height;
            public string width;
            /// <summary>
            /// Exactly "true" merges the cell with the one to its left in StyleMerge; vmerge does
            /// the same with the cell above.
            /// </summary>
            public string hmerge;
            public string vmerge;
            /// <summary>
            /// title is read from the table's own attributes as the worksheet name, and "List" is
            /// used when it is null.
            /// </summary>
            public string title;
        }

        public struct Page
        {
            /// <summary>
            /// Only "Landscape" or "Portrait" change the sheet. The margins are centimetres held as
            /// text, and the fitToPages fields are whole page counts.
            /// </summary>
            public string orientation;
            public string leftMargin;
            public string rightMargin;
            public string topMargin;
            public string bottomMargin;
            public string headerMargin;
            public string footerMargin;
            public string centerHorizontally;
            public string centerVertically;
            public string fitToPagesWide;
            public string fitToPagesTall;
        }

        public struct Column
        {
            public TableAtt att;
            public string text;
        }

        /// <summary>
        /// ExcelReport reads Count on every row and column list, and a new struct leaves each list
        /// null, so whatever fills a Table must set every list, even to an empty one.
        /// </summary>
        public struct Row
        {
            public TableAtt att;
            public List<Column> column;
        }

        public struct Title
        {            
            public TableAtt att;
            public List<Row> row;
        }

        public struct Header
        {
            public TableAtt att;
            public List<Row> row;
        }

        public struct Rows
        {
            public TableAtt att;
            public List<Row> row;
        }

        /// <summary>
        /// Tells GetTableAtt and the ExcelReport styling methods which section a section-local row
        /// index belongs to; on the sheet the title rows come first, then the header rows, then the
        /// body rows.
        /// </summary>
        public enum TableSection
        {
            Title = 0, Header = 1, Rows = 2
        }

        /// <summary>
        /// Table is a struct, so copying a Table copies the List references, and both copies share
        /// the same rows.
        /// </summary>
        public struct Table
        {
            public TableAtt att;
            public Page page;
            public Title title;
            public Header header;
            public Rows rows;
        }

        // inicializace

        public static StyleAtt InitStyleAtt()
        {
            StyleAtt s = new StyleAtt();

            s.name = null;
            s.style = null;

            return s;
        }

        public static ColorAtt InitColorAtt()
        {
            ColorAtt c = new ColorAtt();

            c.background = null;
            c.foreground = null;

            return c;
        }

        public static AlignAtt InitAlignAtt()
        {
            AlignAtt a = new AlignAtt();

            a.horizontal = null;
            a.vertical = null;
            a.wrap = null;

            return a;
        }

        public static FontAtt InitFontAtt()
        {
            FontAtt a = new FontAtt();

            a.name = null;
            a.size = null;
            a.bold = null;
            a.italic = null;
            a.underline = null;

            return a;
        }

        public static BorderAtt InitBorderAtt()
        {
            BorderAtt b = new BorderAtt();

            b.line = null;
            b.size = null;
            b.color = null;

            return b;
        }

        public static Page InitPage()
        {
            Page p = new Page();

            p.orientation = null;
            p.leftMargin = null;
            p.rightMargin = null;
            p.topMargin = null;
            p.bottomMargin = null;
            p.headerMargin = null;
            p.footerMargin = null;
            p.centerHorizontally = null;
            p.centerVertically = null;
            p.fitToPagesWide = null;
            p.fitToPagesTall = null;

            return p;
        }

        public static TableAtt InitTableAtt()
        {
            TableAtt a = new TableAtt();

            a.style = null;
            a.height = null;
            a.width = null;
            a.hmerge = null;
            a.vmerge = null;
            a.title = null;
            
            return a;
        }
    }
}
