/*
 * Loads tables and named styles from an XML file into memory and then answers lookups on them.
 * Read walks the document once with a forward-only reader and remembers the name of the last
 * opened element. Start tags copy the attributes just read into the pieces being built, text nodes
 * fill cell text or a style's format, and end tags assemble rows, sections, tables and styles.
 * Tables collect in a list in document order, and styles in a dictionary keyed by their name
 * attribute. The getters index into these results, so Read must run first.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace SyroTix
{
    public class Data
    {
        #region Variables

        /// <summary>
        /// Used only during Read; the using block disposes it when the walk ends.
        /// </summary>
        private XmlTextReader reader;

        /// <summary>
        /// Table being assembled: its att is set at the table start tag, and its sections and page
        /// are attached at the end tag just before it is appended to tables.
        /// </summary>
        private DataLib.Table table;

        /// <summary>
        /// Both collections are replaced by each call to Read, so a second call discards the first
        /// file's results.
        /// </summary>
        private Dictionary<String, DataLib.Style> styles;
        private List<DataLib.Table> tables;

        #endregion

        #region Methods

        #region Read

        /// <summary>
        /// Elements must nest as table, then title/header/rows, then row, then column. A row is
        /// added to the list opened by its enclosing section, and a column to the list opened by
        /// its row, so a row or column outside them hits a null list and throws
        /// NullReferenceException.
        /// </summary>
        public void Read(string fileName)
        {
            // Text nodes and end tags leave this unchanged, so text is routed by the element most
            // recently opened.
            String name = null;

            #region Initializations

            styles = new Dictionary<string, DataLib.Style>();

            // Working attribute sets for the style being read; attribute parsing writes into them,
            // and the style's child start tags copy them into style.
            DataLib.StyleAtt sa = DataLib.InitStyleAtt();
            DataLib.ColorAtt ca = DataLib.InitColorAtt();
            DataLib.AlignAtt aa = DataLib.InitAlignAtt();
            DataLib.FontAtt fa = DataLib.InitFontAtt();
            DataLib.BorderAtt ba = DataLib.InitBorderAtt();

            // These locals are assigned field by field without new, so they are value types:
            // assigning or adding one to a list stores a copy, which is why later steps write them
            // back explicitly.
            DataLib.Border border;
            border.borderAtt = ba;
            border.borderAttBottom = ba;
            border.borderAttLeft = ba;
            border.borderAttRight = ba;
            border.borderAttTop = ba;

            DataLib.Style style;
            style.styleAtt = sa;
            style.format = null;
            style.alignAtt = aa;
            style.colorAtt = ca;
            style.fontAtt = fa;
            style.border = border;

            tables = new List<DataLib.Table>();

            List<DataLib.Row> rows = null;
            List<DataLib.Column> columns = null;

            DataLib.TableAtt att = DataLib.InitTableAtt();

            DataLib.Page page = DataLib.InitPage();

            DataLib.Column column;
            column.text = null;
            column.att = att;

            DataLib.Row r;
            r.att = att;
            r.column = null;

            DataLib.Rows rs;
            rs.att = att;
            rs.row = null;

            DataLib.Header h;
            h.att = att;
            h.row = null;

            DataLib.Title t;
            t.att = att;
            t.row = null;

            // Fills every field but page, which is attached at each table end tag.
            table.att = att;
            table.title = t;
            table.header = h;
            table.rows = rs;


            #endregion

            // Create & parse the XmlTextReader
            reader = new XmlTextReader(fileName);
            // DTDs and external entities are left unresolved, so nothing beyond fileName is
            // fetched.
            reader.XmlResolver = null;
            // The reader is closed when the walk ends, also when it throws.
            using (reader)
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        name = reader.Name;

                        // Rebuilt from defaults for every element, so table attributes never carry
                        // over from a parent or sibling.
                        att = DataLib.InitTableAtt();
                        while (reader.MoveToNextAttribute())
                        {
                            // Page settings are read only from elements named page, margin, center
                            // and fit, and are kept as the raw attribute strings.
                            if (name == "page")
                            {
                                if (reader.Name == "orientation")
                                    page.orientation = reader.Value;
                            }

                            if (name == "margin")
                            {
                                if (reader.Name == "left")
                                    page.leftMargin = reader.Value;
                                else if (reader.Name == "right")
                                    page.rightMargin = reader.Value;
                                else if (reader.Name == "top")
                                    page.topMargin = reader.Value;
                                else if (reader.Name == "bottom")
                                    page.bottomMargin = reader.Value;
                                else if (reader.Name == "header")
                                    page.headerMargin = reader.Value;
                                else if (reader.Name == "footer")
                                    page.footerMargin = reader.Value;
                            }

                            if (name == "center")
                            {
                                if (reader.Name == "horizontally")
                                    page.centerHorizontally = reader.Value;
                                else if (reader.Name == "vertically")
                                    page.centerVertically = reader.Value;
                            }

                            if (name == "fit")
                            {
                                if (reader.Name == "wide")
                                    page.fitToPagesWide = reader.Value;
                                else if (reader.Name == "tall")
                                    page.fitToPagesTall = reader.Value;
                            }

                            // Table attributes are taken from any element; on a style element an
                            // attribute named style lands in both att.style and sa.style.
                            if (reader.Name == "hmerge")
                                att.hmerge = reader.Value;
                            else if (reader.Name == "vmerge")
                                att.vmerge = reader.Value;
                            else if (reader.Name == "height")
                                att.height = reader.Value;
                            else if (reader.Name == "width")
                                att.width = reader.Value;
                            else if (reader.Name == "style")
                                att.style = reader.Value;
                            else if (reader.Name == "title")
                                att.title = reader.Value;
                            else if (reader.Name == "name" && name == "style")
                                sa.name = reader.Value;

                            if (reader.Name == "style" && name == "style")
                                sa.style = reader.Value;

                            // Limited to the font element because keys such as name and size also
                            // appear on other elements.
                            if (name == "font")
                            {
                                if (reader.Name == "name")
                                    fa.name = reader.Value;
                                else if (reader.Name == "size")
                                    fa.size = reader.Value;
                                else if (reader.Name == "bold")
                                    fa.bold = reader.Value;
                                else if (reader.Name == "italic")
                                    fa.italic = reader.Value;
                                else if (reader.Name == "underline")
                                    fa.underline = reader.Value;
                            }

                            // Align and color attributes are accepted on every element and pile up
                            // in aa and ca until a style ends; they reach the style only through a
                            // later align or color start tag.
                            if (reader.Name == "horizontal")
                                aa.horizontal = reader.Value;
                            else if (reader.Name == "vertical")
                                aa.vertical = reader.Value;
                            else if (reader.Name == "wrap")
                                aa.wrap = reader.Value;

                            if (reader.Name == "foreground")
                                ca.foreground = reader.Value;
                            else if (reader.Name == "background")
                                ca.background = reader.Value;

                            // The same line, size and color keys serve the whole border and each
                            // side, told apart by the element name.
                            if (name == "border" || name == "left" || name == "right" || name == "top" || name == "bottom")
                            {
                                if (reader.Name == "line")
                                    ba.line = reader.Value;
                                else if (reader.Name == "size")
                                    ba.size = reader.Value;
                                else if (reader.Name == "color")
                                    ba.color = reader.Value;
                            }
                        }

                        // Runs after all of this element's attributes have been read, so each case
                        // sees them in att and the working sets.
                        switch (name)
                        {
                            case "table":
                                table.att = att;

                                // Reset so one table's page settings do not carry into the next;
                                // page elements therefore take effect only after the table start
                                // tag.
                                page = DataLib.InitPage();
                                // A section left out stays empty, not the previous table's.
                                t.row = new List<DataLib.Row>();
                                h.row = new List<DataLib.Row>();
                                rs.row = new List<DataLib.Row>();
                                break;

                            case "titles": break;
                            case "title":
                                t.att = att;

                                // Each section gets a fresh list of rows, which its end tag hands
                                // over to the section.
                                rows = new List<DataLib.Row>();
                                break;

                            case "headers": break;
                            case "header":
                                h.att = att;

                                rows = new List<DataLib.Row>();
                                break;

                            case "rows":
                                rs.att = att;

                                rows = new List<DataLib.Row>();
                                break;
                            case "row":
                                r.att = att;

                                // A new list per row, so each row keeps its own cells.
                                columns = new List<DataLib.Column>();
                                break;

                            case "column":
                                column.text = null;
                                column.att = att;
                                // For example, given <column style="s1">A</column>, the copy added
                                // here has text null and style "s1"; the text node then sets
                                // column.text to "A", and the column end tag overwrites this last
                                // slot with that updated copy.
                                columns.Add(column);
                                break;

                            case "styles": break;
                            case "style":
                                // sa already holds the name and style attributes read from this
                                // same tag.
                                style.styleAtt = sa;
                                break;
                            case "format": break;
                            case "align":
                                style.alignAtt = aa;
                                break;
                            case "color":
                                style.colorAtt = ca;
                                break;
                            case "font":
                                style.fontAtt = fa;
                                break;
                            case "border":
                                // Sets all four sides at once; side elements that follow replace
                                // single sides.
                                style.border.borderAtt = ba;
                                style.border.borderAttLeft = ba;
                                style.border.borderAttRight = ba;
                                style.border.borderAttTop = ba;
                                style.border.borderAttBottom = ba;
                                break;
                            case "left":
                                style.border.borderAttLeft = ba;
                                // Reset so the next side element starts from defaults rather than
                                // this side's values.
                                ba = DataLib.InitBorderAtt();
                                break;
                            case "right":
                                style.border.borderAttRight = ba;
                                ba = DataLib.InitBorderAtt();
                                break;
                            case "top":
                                style.border.borderAttTop = ba;
                                ba = DataLib.InitBorderAtt();
                                break;
                            case "bottom":
                                style.border.borderAttBottom = ba;
                                ba = DataLib.InitBorderAtt();
                                break;
                        }
                        break;
                    case XmlNodeType.Text:
                        // Text is kept only for column and format; text inside any other element
                        // is ignored.
                        if (name == "column")
                            column.text = reader.Value;
                        else if (name == "format")
                            style.format = reader.Value;

                        break;
                    case XmlNodeType.EndElement:
                        string n = reader.Name;
                        // Closing the root leaves nothing to finish.
                        if (n == "tables")
                            ;
                        else if (n == "table")
                        {
                            // t, h and rs are reused across tables, yet each table keeps its own
                            // rows, because the table start tag gives each section a new list.
                            table.title = t;
                            table.page = page;
                            table.header = h;
                            table.rows = rs;

                            tables.Add(table);
                        }
                        else if (n == "title") { t.row = rows; }
                        else if (n == "header") { h.row = rows; }
                        else if (n == "rows") { rs.row = rows; }
                        else if (n == "row")
                        {
                            // Attaches the cell list to the row and adds a copy of the row to the
                            // current section's list. Rows, sections, tables and styles are
                            // completed only at end tags, so one written as an empty element such
                            // as <row/> is never stored.
                            r.column = columns;

                            rows.Add(r);
                        }
                        else if (n == "column") { columns[columns.Count - 1] = column; }
                        else if (n == "styles") { ; }
                        else if (n == "style")
                        {
                            // Keyed by styleAtt.name; a repeated name makes Dictionary.Add throw
                            // ArgumentException, and a missing name throws ArgumentNullException.
                            styles.Add(style.styleAtt.name, style);

                            // All parts but sa go back to defaults so the next style starts clean;
                            // sa is not reset, and the next style tag writes its own attributes
                            // over it.
                            fa = DataLib.InitFontAtt();
                            aa = DataLib.InitAlignAtt();
                            ca = DataLib.InitColorAtt();
                            ba = DataLib.InitBorderAtt();

                            border.borderAtt = ba;
                            border.borderAttBottom = ba;
                            border.borderAttLeft = ba;
                            border.borderAttRight = ba;
                            border.borderAttTop = ba;

                            style.styleAtt = sa;
                            style.alignAtt = aa;
                            style.colorAtt = ca;
                            style.fontAtt = fa;
                            style.border = border;
                            style.format = null;
                        }

                        break;
                    // Attributes were consumed above with MoveToNextAttribute, so Read never stops
                    // on one here.
                    case XmlNodeType.Attribute:
                        break;
                }
            }
        }

        #endregion

        #region Getters

        #region All

        /// <summary>
        /// Returns the list itself, not a copy; it is null until Read has run.
        /// </summary>
        public List<DataLib.Table> GetTables { get { return tables; } }
        /// <summary>
        /// An index outside the list throws ArgumentOutOfRangeException.
        /// </summary>
        public DataLib.Table GetTable(int index)
        {
            return tables[index];
        }

        #region TableAtt

        /// <summary>
        /// Attributes of a whole row: index picks the table, and row picks the row within the
        /// chosen section. A section value not handled by the switch returns default attributes.
        /// </summary>
        public DataLib.TableAtt GetTableAtt(int index, int row, DataLib.TableSection section)
        {
            DataLib.TableAtt att = DataLib.InitTableAtt();
            switch (section)
            {
                case DataLib.TableSection.Title:
                    att = tables[index].title.row[row].att;
                    break;
                case DataLib.TableSection.Header:
                    att = tables[index].header.row[row].att;
                    break;
                case DataLib.TableSection.Rows:
                    att = tables[index].rows.row[row].att;
                    break;
            }
            return att;
        }
        /// <summary>
        /// Same as the row overload, one level deeper: col picks the cell within the row.
        /// </summary>
        public DataLib.TableAtt GetTableAtt(int index, int row, int col, DataLib.TableSection section)
        {
            DataLib.TableAtt att = DataLib.InitTableAtt();
            switch (section)
            {
                case DataLib.TableSection.Title:
                    att = tables[index].title.row[row].column[col].att;
                    break;
                case DataLib.TableSection.Header:
                    att = tables[index].header.row[row].column[col].att;
                    break;
                case DataLib.TableSection.Rows:
                    att = tables[index].rows.row[row].column[col].att;
                    break;
            }

            return att;
        }

        #endregion

        /// <summary>
        /// An unknown name throws KeyNotFoundException, as do the style accessors below.
        /// </summary>
        public DataLib.Style GetStyle(String name)
        {
            return styles[name];
        }

        #region Style

        /// <summary>
        /// Each of these returns one part of the named style as stored when its end tag was read.
        /// </summary>
        public DataLib.AlignAtt GetStyleAlignAtt(String name)
        {
            return styles[name].alignAtt;
        }

        public String GetStyleFormat(String name)
        {
            return styles[name].format;
        }

        public DataLib.ColorAtt GetStyleColorAtt(String name)
        {
            return styles[name].colorAtt;
        }

        public DataLib.FontAtt GetStyleFontAtt(String name)
        {
            return styles[name].fontAtt;
        }

        public DataLib.Border GetStyleBorder(String name)
        {
            return styles[name].border;
        }

        #endregion

        #endregion

        #endregion
        #endregion
    }
}
