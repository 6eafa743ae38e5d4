/*
 * Drives one Excel instance through COM interop. The constructor starts it, and Open creates or
 * loads a workbook. SheetAdd adds a sheet and makes it the target of every later cell, style and
 * page call. Save, then Quit, writes the file and closes Excel. Ranges are A1-style strings that
 * Range and ColumnToString build from 1-based row and column numbers. Settings arrive as text;
 * each style method applies only the values it recognises and leaves the rest of the range as it
 * was.
 */
using System;
using System.IO;
using System.Reflection;
using Excel = Microsoft.Office.Interop.Excel;

//*******************************************************************
//
// Knihovna metod pro aplikaci Excel
//
//*******************************************************************

namespace SyroTix
{
    public class ExcelApp
    {
        /// <summary>
        /// Column letters are indexed from 0, so column n uses ALPHABET[n - 1].
        /// </summary>
        private const string ALPHABET = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        
        private Excel.Application excelApplication = null;
        /// <summary>
        /// Open sets the workbook and SheetAdd sets the sheet; the cell, style and page methods
        /// dereference excelWorkSheet, so SheetAdd must run before them.
        /// </summary>
        private Excel.Workbook excelWorkBook = null;
        private Excel.Worksheet excelWorkSheet = null;

        private object oMissing = Missing.Value;


        #region Constructors
        /// <summary>
        /// Class Constructor
        /// </summary>
        public ExcelApp(bool visible)
        {
            // Creates a new Excel automation instance; passing false for visible keeps its window
            // hidden while the report is built.
            excelApplication = new Excel.ApplicationClass();
            excelApplication.Visible = visible;
        }
        #endregion


        #region Class methods

        /// <summary>
        /// Open a workbook by this way:
        /// ExcelApp myexcel = new ExcelApp(false);
        /// myexcel.Open("c:\sample.xls");
        /// 
        /// If there is no specified path:
        /// the method creates a new file
        /// </summary>
        /// <param name="fileName"></param>
        public void Open(string fileName)
        {
            if ((fileName != null) && (fileName.Length > 0))
            {
                excelWorkBook = excelApplication.Workbooks.Open(fileName, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            }
            else
            {
                // Add with Missing.Value creates a new workbook that holds Excel's default blank
                // sheets.
                excelWorkBook = excelApplication.Workbooks.Add(Missing.Value);
            }
        }

        /// <summary>
        /// Save the currently opened Workbook to the specified file, otherwise save it in place
        /// </summary>
        /// <param name="fileName"></param>
        public void Save(string fileName)
        {
            if (fileName != null && fileName.Length > 0)
            {
                // File.Delete does nothing when the file is absent, so SaveAs always writes to a
                // path where no file exists. A locked file makes File.Delete throw before anything
                // is saved.
                File.Delete(fileName);
                excelWorkBook.SaveAs(fileName, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Excel.XlSaveAsAccessMode.xlNoChange, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            }
            else
            {
                // With no name, the workbook is saved to the file it was opened from.
                excelWorkBook.Save();
            }
        }


        #region SHEETS
        /// <summary>
        /// Delete the worksheet by specifying its index
        /// </summary>
        /// <param name="index"></param>
        public void SheetDelete(int index)
        {
            ((Excel.Worksheet)excelWorkBook.Sheets[index]).Delete();
        }

        /// <summary>
        /// Add a worksheet in the current WorkBook
        /// </summary>
        /// <param name="name"></param>
        public void SheetAdd(string name)
        {
            // Excel refuses a sheet name that is already in the workbook. Two tables with the same
            // title, or two with no title (both "List"), make the second Name assignment throw.
            if (name == null) name = "List";

            // Add with no Before or After places the sheet before the active one and makes it
            // active; excelWorkSheet then points at it for all later calls.
            excelWorkSheet = (Excel.Worksheet)excelWorkBook.Worksheets.Add(Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            excelWorkSheet.Name = name;
        }

        /// <summary>
        /// Activate a worksheet by its number in the excel
        /// </summary>
        public void SheetActivate(int index)
        {
            ((Excel.Worksheet)excelWorkBook.Sheets[index]).Activate();
        }
        #endregion
        #region CELLS

        /// <summary>
        /// Add a cell value
        /// </summary>
        public void CellAdd(int row, int col, string str)
        {
            // row and col are 1-based Excel indices.
            excelWorkSheet.Cells[row, col] = str;
        }

        public void CellAdd(string range, string[,] pole)
        {
            // Excel fills the range from the array's top-left corner, so an array larger than the
            // range, as FillData passes, is cut to the size of the range.
            excelWorkSheet.Range[range, System.Reflection.Missing.Value].Value2 = pole;
        }

        public void RowHeight(string range, string height)
        {
            excelWorkSheet.Range[range, System.Reflection.Missing.Value].RowHeight = height;
        }

        public void ColumnWidth(string range, string width)
        {
            excelWorkSheet.Range[range, System.Reflection.Missing.Value].ColumnWidth = width;
        }

        public void Merge(string range)
        {
            excelWorkSheet.Range[range, System.Reflection.Missing.Value].Merge(Missing.Value);
        }

        public void AutoFit(string range)
        {
            // Widens every column that the range touches to fit its contents, not only the cells
            // inside the range.
            excelWorkSheet.Range[range, System.Reflection.Missing.Value].EntireColumn.AutoFit();
        }
        #endregion


        #region STYLE

        /// <summary>
        /// Turns the value into a decimal before setting NumberFormat, so the format applies to a
        /// number and not to text. An empty cell becomes 0, and non-numeric text makes the
        /// conversion throw. In a range of several cells each number held as text becomes a
        /// number, and the other cells keep their values.
        /// </summary>
        public void Format(string range, string format)
        {
            if (format != null)
            {
                decimal temp = 0;

                // Value2 returns a 2-D object array for a multi-cell range and a single value
                // otherwise; numbers come back as double and text as string.
                object formatCell = excelWorkSheet.Range[range, System.Reflection.Missing.Value].Value2;
                object[,] cells = formatCell as object[,];
                if (cells != null)
                {
                    for (int row = cells.GetLowerBound(0); row <= cells.GetUpperBound(0); row++)
                    {
                        for (int col = cells.GetLowerBound(1); col <= cells.GetUpperBound(1); col++)
                        {
                            // TryParse uses the current culture, so "1,5" counts as a number only
                            // where the comma is the decimal separator.
                            if ((cells[row, col] is string) && decimal.TryParse((string)cells[row, col], out temp))
                            {
                                cells[row, col] = temp;
                            }
                        }
                    }
                }
                else if (formatCell != null)
                {
                    // For a single cell, a double read back from Excel converts directly, and a
                    // string goes through the same current-culture parsing.
                    temp = Convert.ToDecimal(formatCell);
                }
                // Writes back the converted array for a multi-cell range and the single decimal
                // otherwise, and does so before NumberFormat is set, so the format meets numbers.
                excelWorkSheet.Range[range, System.Reflection.Missing.Value].Value2 = cells ?? (object)temp;

                excelWorkSheet.Range[range, System.Reflection.Missing.Value].NumberFormat = format;
            }
        }

        public void Font(string range, string name, string size, string bold, string italic, string underline)
        {
            Excel.Range rx = excelWorkSheet.Range[range, System.Reflection.Missing.Value];

            // Name and size are applied only when non-empty. The three flags are turned on only by
            // exactly "true", and no value turns them off, so a row style's bold survives a cell
            // style that leaves bold out.
            if ((name != null) && (name.Length > 0))
            {
                rx.Font.Name = name;
            }

            if ((size != null) && (size.Length > 0))
            {
                rx.Font.Size = size;
            }

            if (bold == "true")
            {
                rx.Font.Bold = true;
            }

            if (italic == "true")
            {
                rx.Font.Italic = true;
            }

            if (underline == "true")
            {
                rx.Font.Underline = Excel.XlUnderlineStyle.xlUnderlineStyleSingle;
            }
        }

        public void Align(string range, string horizontal, string vertical, string wrap)
        {
            if (horizontal != null)
            {
                Excel.Range rx = excelWorkSheet.Range[range, System.Reflection.Missing.Value];

                // Any text other than left, center or right aligns left. Wrap is read only inside
                // this branch, so it takes effect only when horizontal is given.
                switch (horizontal)
                {
                    case "left": rx.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft; break;
                    case "center": rx.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter; break;
                    case "right": rx.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight; break;
                    default: rx.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft; break;
                }

                if (wrap == "true")
                {
                    rx.WrapText = true;
                }
            }

            if (vertical != null)
            {
                // Only top and center are matched as written; every other value ends in bottom
                // alignment.
                switch (vertical)
                {
                    case "top": excelWorkSheet.Range[range, System.Reflection.Missing.Value].VerticalAlignment = Excel.XlVAlign.xlVAlignTop; break;
                    case "center": excelWorkSheet.Range[range, System.Reflection.Missing.Value].VerticalAlignment = Excel.XlVAlign.xlVAlignCenter; break;
                    case "botttom": excelWorkSheet.Range[range, System.Reflection.Missing.Value].VerticalAlignment = Excel.XlVAlign.xlVAlignBottom; break;
                    default: excelWorkSheet.Range[range, System.Reflection.Missing.Value].VerticalAlignment = Excel.XlVAlign.xlVAlignBottom; break;
                }
            }
        }

        public void Color(string range, string foreground, string background)
        {
            Excel.Range rx = excelWorkSheet.Range[range, System.Reflection.Missing.Value];

            // An empty or null value leaves that colour unchanged; otherwise the text is handed to
            // Excel as it is.
            if ((background != null) && (background.Length > 0))
            {
                rx.Interior.Color = background;
            }

            if ((foreground != null) && (foreground.Length > 0))
            {
                rx.Font.Color = foreground;
            }
        }

        public void Border(string range)
        {
            Excel.Range rx = excelWorkSheet.Range[range, System.Reflection.Missing.Value];

            // Sets a thin continuous line on every border of the range at once.
            rx.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
            rx.Borders.Weight = Excel.XlBorderWeight.xlThin;
        }

        public void Border(string range, string position, string line, string size, string color)
        {
            Excel.Range rx = excelWorkSheet.Range[range, System.Reflection.Missing.Value];

            Excel.XlBordersIndex index;
            // A null or unrecognised position falls back to the left edge.
            switch (position)
            {
                case "left": index = Excel.XlBordersIndex.xlEdgeLeft; break;
                case "right": index = Excel.XlBordersIndex.xlEdgeRight; break;
                case "top": index = Excel.XlBordersIndex.xlEdgeTop; break;
                case "bottom": index = Excel.XlBordersIndex.xlEdgeBottom; break;
                default: index = Excel.XlBordersIndex.xlEdgeLeft; break;
            }

            // SET LINE
            object lineStyle;
            switch (line)
            {
                case "Continuous": lineStyle = (Excel.XlLineStyle.xlContinuous); break;
                // Here and for weight below, null marks a value that is not applied, so an unknown
                // line or size name leaves the edge's current setting.
                default: lineStyle = null; break;
            }

            // SET SIZE
            object weight;
            switch (size)
            {
                case "Hairline": weight = (Excel.XlBorderWeight.xlHairline); break;
                case "Medium": weight = (Excel.XlBorderWeight.xlMedium); break;
                case "Thick": weight = (Excel.XlBorderWeight.xlThick); break;
                case "Thin": weight = (Excel.XlBorderWeight.xlThin); break;
                default: weight = null; break;
            }

            if (lineStyle != null)
            {
                rx.Borders[index].LineStyle = (Excel.XlLineStyle)lineStyle;
            }

            if (weight != null)
            {
                rx.Borders[index].Weight = (Excel.XlBorderWeight)weight;
            }

            if ((color != null) && (color.Length > 0))
            {
                rx.Borders[index].Color = color;
            }
        }

        public void Quit()
        {
            // ExcelReport.Save calls this right after Save, so the workbook is closed only after
            // its changes are written.
            excelWorkBook.Close(Missing.Value, Missing.Value, Missing.Value);
            excelApplication.Quit();
        }

        public string Range(int row1, int col1, int row2, int col2)
        {
            // Example: Range(1, 1, 7, 3) gives "A1:C7".
            return (ColumnToString(col1) + (row1).ToString() + ":" + ColumnToString(col2) + (row2).ToString());
        }

        public string ColumnToString(int column)
        {
            string str = null;

            // Columns above 26 take two letters: the loop counts whole blocks of 26 into temp and
            // leaves column in 1..26. Column 28 gives temp 1 and column 2, so "AB"; column 52
            // gives temp 1 and column 26, so "AZ"; column 702 gives "ZZ".
            if (column > 26)
            {
                int temp = 0;

                for (; column > 26; column -= 26)
                {
                    temp++;
                }

                // From column 703 on, temp reaches 27 and "-" is returned, as it is below for any
                // column under 1, so the address Range builds then contains "-".
                if (temp > ALPHABET.Length)
                {
                    return ("-");
                }
                else
                {
                    str = ALPHABET.Substring(temp - 1, 1) + ALPHABET.Substring(column - 1, 1);
                }
            }
            else if (column < 1)
            {
                str = ("-");
            }
            else
            {
                str = ALPHABET.Substring(column - 1, 1);
            }

            return str;
        }

        public void PageSetup(DataLib.Page page)
        {
            double leftMargin;
            double rightMargin;
            double topMargin;
            double bottomMargin;
            double headerMargin;
            double footerMargin;
            int fitToPagesWide;
            int fitToPagesTall;

            // Orientation changes only for exactly "Landscape" or "Portrait"; any other value,
            // null included, leaves it.
            switch (page.orientation)
            {
                case "Landscape": excelWorkSheet.PageSetup.Orientation = Excel.XlPageOrientation.xlLandscape; break;
                case "Portrait": excelWorkSheet.PageSetup.Orientation = Excel.XlPageOrientation.xlPortrait; break;
            }

            // Each margin is parsed as centimetres with the current culture and converted to
            // points. A null or unparsable value throws inside its own try, so only that margin is
            // skipped and the others still apply. For example, "2" becomes CentimetersToPoints(2),
            // about 56.7 points.
            try
            {
                leftMargin = double.Parse(page.leftMargin);
                excelWorkSheet.PageSetup.LeftMargin = excelApplication.CentimetersToPoints(leftMargin);
            }
            catch { };

            try
            {
                rightMargin = double.Parse(page.rightMargin);
                excelWorkSheet.PageSetup.RightMargin = excelApplication.CentimetersToPoints(rightMargin);
            }
            catch { };

            try
            {
                topMargin = double.Parse(page.topMargin);
                excelWorkSheet.PageSetup.TopMargin = excelApplication.CentimetersToPoints(topMargin);
            }
            catch { };

            try
            {
                bottomMargin = double.Parse(page.bottomMargin);
                excelWorkSheet.PageSetup.BottomMargin = excelApplication.CentimetersToPoints(bottomMargin);
            }
            catch { };

            try
            {
                headerMargin = double.Parse(page.headerMargin);
                excelWorkSheet.PageSetup.HeaderMargin = excelApplication.CentimetersToPoints(headerMargin);
            }
            catch { };

            try
            {
                footerMargin = double.Parse(page.footerMargin);
                excelWorkSheet.PageSetup.FooterMargin = excelApplication.CentimetersToPoints(footerMargin);
            }
            catch { };

            // Only exactly "true" or "false" change centring; anything else leaves it.
            switch (page.centerHorizontally)
            {
                case "true": excelWorkSheet.PageSetup.CenterHorizontally = true; break;
                case "false": excelWorkSheet.PageSetup.CenterHorizontally = false; break;
            }

            switch (page.centerVertically)
            {
                case "true": excelWorkSheet.PageSetup.CenterVertically = true; break;
                case "false": excelWorkSheet.PageSetup.CenterVertically = false; break;
            }

            try
            {
                fitToPagesWide = int.Parse(page.fitToPagesWide);
                // Zoom must be false for Excel to use the FitToPages values. It is cleared only
                // when the count parses, so an empty fitToPagesWide keeps the sheet's zoom.
                excelWorkSheet.PageSetup.Zoom = false;
                excelWorkSheet.PageSetup.FitToPagesWide = fitToPagesWide;
            }
            catch { };

            try
            {
                fitToPagesTall = int.Parse(page.fitToPagesTall);
                excelWorkSheet.PageSetup.Zoom = false;
                excelWorkSheet.PageSetup.FitToPagesTall = fitToPagesTall;
            }
            catch { };
        }
        #endregion


        #endregion
    }
}
