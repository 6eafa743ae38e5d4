/*
 * Drives an Excel instance through COM interop: the constructor starts the application, Open loads
 * a file or adds a blank workbook, and SheetAdd adds a worksheet that becomes the target of all
 * cell, formatting and page-setup calls. Those calls take A1-style range strings, which Range and
 * ColumnToString build from row and column numbers. Options mostly arrive as strings, and an
 * unrecognised value either leaves a setting unchanged or falls back to a fixed default. Save
 * writes the workbook, and Quit closes it unsaved and ends the application, so Quit belongs last.
 */
using System;
using System.IO;
using System.Reflection;

namespace Alrelix.Lib.Microsoft.Office
{
    public class ExcelApp
    {
        /// <summary>
        /// Created by the constructor and ended by Quit.
        /// </summary>
        global::Microsoft.Office.Interop.Excel.Application excelApplication;
        /// <summary>
        /// Set by Open. Save, SheetAdd, SheetDelete and SheetActivate all go through it, so Open
        /// has to run before them.
        /// </summary>
        global::Microsoft.Office.Interop.Excel.Workbook excelWorkBook;
        /// <summary>
        /// Only SheetAdd assigns this, so the range and page-setup methods need a SheetAdd call
        /// first. SheetActivate does not change it.
        /// </summary>
        global::Microsoft.Office.Interop.Excel.Worksheet excelWorkSheet;
        /// <summary>
        /// Letters indexed from zero, so column n maps to position n - 1.
        /// </summary>
        private const string ALPHABET = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        object oMissing = System.Type.Missing;
        
        public ExcelApp(bool visible)
        {
            // Starts a new Excel process through COM, which stays alive until Quit ends it.
            excelApplication = new global::Microsoft.Office.Interop.Excel.ApplicationClass();
            excelApplication.Visible = visible;
        }
        
        public void Open(string fileName)
        {
            // A non-empty name opens that file, while null or empty adds a new blank workbook
            // instead.
            if (fileName != null && fileName.Length > 0)
            {
                excelWorkBook = excelApplication.Workbooks.Open(fileName,
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            }
            else
            {
                excelWorkBook = excelApplication.Workbooks.Add(Missing.Value);
            }
        }

        public void Save(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                // Removes any existing file at the path before SaveAs writes the workbook there in
                // the xlWorkbookNormal format. File.Delete does nothing when no file exists.
                File.Delete(fileName);

                this.excelWorkBook.SaveAs(fileName, global::Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal,
                     Missing.Value, Missing.Value, Missing.Value, Missing.Value, global::Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            }
            else
            {
                // Without a name, the workbook is saved where it already lives.
                this.excelWorkBook.Save();
            }
        }

        /// <summary>
        /// The index is into the workbook's Sheets collection, which Excel numbers from 1.
        /// </summary>
        public void SheetDelete(int index)
        {
            ((global::Microsoft.Office.Interop.Excel.Worksheet)(excelWorkBook.Sheets[index])).Delete();
        }        

        public void SheetAdd(string name)
        {
            // A null name falls back to a fixed default, but an empty string is passed through as
            // it is.
            if (name == null)
                name = "List"; 

            // With every argument missing, Excel puts the new sheet in its default place. The
            // sheet is then kept as the target of every later range call.
            excelWorkSheet = (global::Microsoft.Office.Interop.Excel.Worksheet)excelWorkBook.Worksheets.Add(Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            excelWorkSheet.Name = name;
        }

        /// <summary>
        /// Activating changes which sheet Excel shows but not excelWorkSheet, so later calls still
        /// act on the sheet added last.
        /// </summary>
        public void SheetActivate(int index)
        {
            ((global::Microsoft.Office.Interop.Excel._Worksheet)excelWorkBook.Sheets[index]).Activate();
        }

        public void CellAdd(int row, int col, string str)
        {
            // Row and column are 1-based, so (1, 2) writes cell B1.
            excelWorkSheet.Cells[row, col] = str;
        }

        public void CellAdd(string range, string[,] pole)
        {
            // Writes the whole two-dimensional array in one call. A range of two rows and three
            // columns, such as "A1:C2", lines up with a string[2,3] array.
            excelWorkSheet.get_Range(range, Missing.Value).Value2 = pole;
        }

        public void RowHeight(string range, string height)
        {
            // The height is handed over as text for Excel to convert. Row height is measured in
            // points.
            excelWorkSheet.get_Range(range, Missing.Value).RowHeight = height;
        }

        public void ColumnWidth(string range, string width)
        {
            // The width is handed over as text, in Excel's column-width units.
            excelWorkSheet.get_Range(range, Missing.Value).ColumnWidth = width;
        }

        public void Merge(string range)
        {
            // Merges the range into one cell, and Excel keeps only the top-left value.
            excelWorkSheet.get_Range(range, Missing.Value).Merge(Missing.Value);
        }

        public void AutoFit(string range)
        {
            // Fits the widths of the whole columns the range touches, not just the given cells.
            excelWorkSheet.get_Range(range, Missing.Value).EntireColumn.AutoFit(); 
        }

        /// <summary>
        /// The cell's current value is converted to a decimal and written back as a number, so the
        /// format applies to a numeric value. An empty cell becomes 0. In a range of several cells
        /// each number held as text becomes a number, and the other cells keep their values.
        /// </summary>
        public void Format(string range, string format)
        {
            // A null format leaves both the values and the number format untouched.
            if (format != null)
            {
                decimal value = 0;
                // A single cell gives its value (text, a number or null), a range of several cells
                // an array of them.
                object val = excelWorkSheet.get_Range(range, Missing.Value).Value2;
                // cells stays null for a single cell, which later selects the scalar write-back.
                object[,] cells = val as object[,];
                if (cells != null)
                {
                    for (int row = cells.GetLowerBound(0); row <= cells.GetUpperBound(0); row++)
                    {
                        for (int col = cells.GetLowerBound(1); col <= cells.GetUpperBound(1); col++)
                        {
                            // Cells that Excel already holds as numbers come back as double and
                            // are left alone, as is text that does not parse.
                            if (cells[row, col] is string && decimal.TryParse((string)cells[row, col], out value))
                            {
                                cells[row, col] = value;
                            }
                        }
                    }
                }
                else if (val != null)
                {
                    // Text that is not a number makes Convert.ToDecimal throw, so a single text
                    // cell ends the method before any format is set.
                    value = Convert.ToDecimal(val);
                }

                // A single cell holding "12.5" gets the number 12.5 back. For a range, the edited
                // array goes back in one assignment.
                excelWorkSheet.get_Range(range, Missing.Value).Value2 = cells ?? (object)value;
                excelWorkSheet.get_Range(range, Missing.Value).NumberFormat = format;
            }
        }
        
        public void Font(string range, string name, string size, string bold, string italic, string underline)
        {
            global::Microsoft.Office.Interop.Excel.Range r = excelWorkSheet.get_Range(range, Missing.Value);
            
            // An empty or null name or size leaves that setting unchanged.
            if (name != null && name.Length > 0)
            {
                r.Font.Name = name;
            }
            if (size != null && size.Length > 0)
            {
                r.Font.Size = size;
            }
            // Bold, italic and underline only turn on for the exact string "true". Any other value
            // leaves the current style as it is and never turns it off.
            if (bold == "true")
            {
                r.Font.Bold = true;
            }
            if (italic == "true")
            {
                r.Font.Italic = true;
            }
            if (underline == "true")
            {
                r.Font.Underline = global::Microsoft.Office.Interop.Excel.XlUnderlineStyle.xlUnderlineStyleSingle;
            }
        }

        public void Align(string range, string horizontal, string vertical, string wrap)
        {
            global::Microsoft.Office.Interop.Excel.Range r;
            global::Microsoft.Office.Interop.Excel.XlHAlign xlHAlign;
            global::Microsoft.Office.Interop.Excel.XlVAlign xlVAlign;

            // Horizontal alignment is applied only when horizontal is given, and an unknown value
            // falls back to left.
            if (horizontal != null)
            {
                r = excelWorkSheet.get_Range(range, Missing.Value);
                
                switch (horizontal)
                {
                    case "left":
                        xlHAlign = global::Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
                        break;
                    case "center":
                        xlHAlign = global::Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                        break;
                    case "right":
                        xlHAlign = global::Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
                        break;
                    default:
                        xlHAlign = global::Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
                        break;
                }
                r.HorizontalAlignment = xlHAlign;

                // Wrapping is set only inside this branch, so wrap is ignored when horizontal is
                // null.
                if (wrap == "true")
                {
                    r.WrapText = true;
                }
            }

            // Vertical alignment is handled on its own. Top and center are recognised, and every
            // other value gives bottom alignment.
            if (vertical != null)
            {
                switch (vertical)
                {
                    case "top":
                        xlVAlign = global::Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignTop;
                        break;
                    case "center":
                        xlVAlign = global::Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter;
                        break;
                    case "botttom":
                        xlVAlign = global::Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignBottom;
                        break;
                    default:
                        xlVAlign = global::Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignBottom;
                        break;
                }
                excelWorkSheet.get_Range(range, Missing.Value).VerticalAlignment = xlVAlign;
            }
        }

        public void Color(string range, string foreground, string background)
        {         
            global::Microsoft.Office.Interop.Excel.Range r = excelWorkSheet.get_Range(range, Missing.Value);

            // Colour strings are passed to Excel as they are. The background sets the cell fill
            // and the foreground sets the font colour, and an empty or null value leaves that one
            // unchanged.
            if (background != null && background.Length > 0)
            {
                r.Interior.Color = background;
            }
            if (foreground != null && foreground.Length > 0)
            {
                r.Font.Color = foreground;
            }
        }

        public void Border(string range)
        {
            global::Microsoft.Office.Interop.Excel.Range r = excelWorkSheet.get_Range(range, Missing.Value);

            // Sets the line style and weight on the range's whole Borders collection rather than
            // on a single edge.
            r.Borders.LineStyle = global::Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            r.Borders.Weight = global::Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
        }

        public void Border(string range, string position, string line, string size, string color)
        {
            global::Microsoft.Office.Interop.Excel.Range r = excelWorkSheet.get_Range(range, Missing.Value);

            global::Microsoft.Office.Interop.Excel.XlBordersIndex edge;
            object lineStyle, weight;
            
            // Unknown positions fall back to the left edge.
            switch (position)
            {
                case "left":
                    edge = global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft;
                    break;
                case "right":
                    edge = global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight;
                    break;
                case "top":
                    edge = global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop;
                    break;
                case "bottom":
                    edge = global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom;
                    break;
                default:
                    edge = global::Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft;
                    break;
            }

            // Only "Continuous" is recognised. For any other line or size, null marks that
            // property as not to be changed.
            switch (line)
            {
                case "Continuous":
                    lineStyle = global::Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                    break;
                default:
                    lineStyle = null;
                    break;
            }

            switch (size)
            {
                case "Hairline":
                    weight = global::Microsoft.Office.Interop.Excel.XlBorderWeight.xlHairline;
                    break;
                case "Medium":
                    weight = global::Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
                    break;
                case "Thick":
                    weight = global::Microsoft.Office.Interop.Excel.XlBorderWeight.xlThick;
                    break;
                case "Thin":
                    weight = global::Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
                    break;
                default:
                    weight = null;
                    break;
            }

            // Style, weight and colour are each applied on their own, so one call can change just
            // the colour of an edge.
            if (lineStyle != null)
            {
                r.Borders[edge].LineStyle = (global::Microsoft.Office.Interop.Excel.XlLineStyle)lineStyle;
            }
            if (weight != null)
            {
                r.Borders[edge].Weight = (global::Microsoft.Office.Interop.Excel.XlBorderWeight)weight;
            }
            if (color != null && color.Length > 0)
            {
                r.Borders[edge].Color = color;
            }
        }

        /// <summary>
        /// Closes the workbook without saving (so without a save prompt), then quits the
        /// application. Either step is skipped if its object is null.
        /// </summary>
        public void Quit()
        { 
            if (excelWorkBook != null)
            {
                excelWorkBook.Close(false, Missing.Value, Missing.Value);
            }
            if (excelApplication != null)
            {
                excelApplication.Quit();
            }
        }

        public string Range(int row1, int col1, int row2, int col2)
        {
            // Builds an A1-style address, so (1, 1, 3, 2) gives "A1:B3". A column outside
            // ColumnToString's range puts "-" into the address.
            return this.ColumnToString(col1) + row1 + ":" + this.ColumnToString(col2) + row2;
        }

        public void PageSetupOrientation(string orientation)
        {
            // Only the exact words Landscape and Portrait change the orientation. Anything else
            // leaves it as it is.
            switch (orientation)
            {
                case "Landscape":
                    this.excelWorkSheet.PageSetup.Orientation = global::Microsoft.Office.Interop.Excel.XlPageOrientation.xlLandscape;
                    break;
                case "Portrait":
                    this.excelWorkSheet.PageSetup.Orientation = global::Microsoft.Office.Interop.Excel.XlPageOrientation.xlPortrait;
                    break;
            }
        }

        public void PageSetupMargin(string leftMargin, string rightMargin, string topMargin, string bottomMargin, string headerMargin, string footerMargin)
        {
            // Each margin is given in centimetres and converted to points, so "2" becomes about
            // 56.7 points. Parsing uses the current culture, and each margin has its own try, so a
            // null or unparsable value leaves only that margin unchanged.
            try
            {
                double left = double.Parse(leftMargin);
                excelWorkSheet.PageSetup.LeftMargin = excelApplication.CentimetersToPoints(left);
            }
            catch
            {
                ;
            }

            try
            {
                double right = double.Parse(rightMargin);
                excelWorkSheet.PageSetup.RightMargin = excelApplication.CentimetersToPoints(right);
            }
            catch
            {
                ;
            }

            try
            {
                double top = double.Parse(topMargin);
                excelWorkSheet.PageSetup.TopMargin = excelApplication.CentimetersToPoints(top);
            }
            catch
            {
                ;
            }

            try
            {
                double bottom = double.Parse(bottomMargin);
                excelWorkSheet.PageSetup.BottomMargin = excelApplication.CentimetersToPoints(bottom);
            }
            catch
            {
                ;
            }

            try
            {
                double header = double.Parse(headerMargin);
                excelWorkSheet.PageSetup.HeaderMargin = excelApplication.CentimetersToPoints(header);
            }
            catch
            {
                ;
            }

            try
            {
                double footer = double.Parse(footerMargin);
                excelWorkSheet.PageSetup.FooterMargin = excelApplication.CentimetersToPoints(footer);
            }
            catch
            {
                ;
            }
        }

        public void PageSetupCenter(string centerHorizontally, string centerVertically)
        {
            // Only "true" or "false" change a centring setting. Any other value leaves it
            // untouched.
            switch (centerHorizontally)
            {
                case "true":
                    excelWorkSheet.PageSetup.CenterHorizontally = true;
                    break;
                case "false":
                    excelWorkSheet.PageSetup.CenterHorizontally = false;
                    break;
            }

            switch (centerVertically)
            {
                case "true":
                    excelWorkSheet.PageSetup.CenterVertically = true;
                    break;
                case "false":
                    excelWorkSheet.PageSetup.CenterVertically = false;
                    break;
            }
        }

        public void PageSetupFit(string fitToPagesWide, string fitToPagesTall)
        {
            try
            {
                int number = int.Parse(fitToPagesWide);
                // Excel honours the fit-to-pages counts only when Zoom is false. Zoom is switched
                // off only after the count has parsed, so an invalid value changes nothing.
                excelWorkSheet.PageSetup.Zoom = false;
                excelWorkSheet.PageSetup.FitToPagesWide = number;
            }
            catch
            {
                ;
            }

            // The tall count is handled separately, so one dimension can be set without the other.
            try
            {
                int number = int.Parse(fitToPagesTall);
                excelWorkSheet.PageSetup.Zoom = false;
                excelWorkSheet.PageSetup.FitToPagesTall = number;
            }
            catch
            {
                ;
            }
        }


        #region Metody
        public string ColumnToString(int column)
        {
            string returnValue;

            // Columns above 26 become two letters, and the loop counts whole blocks of 26. For
            // example, 28 leaves remainder 1 and column 2, which gives "AB", and 53 gives "BA".
            if (column > 26)
            {
                int remainder = 0;
                while (column > 26)
                {
                    remainder++;
                    column = column - 26;
                }

                // Two letters reach only column 702, which gives "ZZ". Column 703 and above
                // produce 27 or more blocks and return "-", as does any column below 1.
                if (remainder > 26)
                {
                    returnValue = "-";
                }
                else
                {
                    returnValue = ALPHABET.Substring(remainder - 1, 1) + ALPHABET.Substring(column - 1, 1);
                }
            }
            else if (column < 1)
            {
                returnValue = "-";
            }
            else
            {
                returnValue = ALPHABET.Substring(column - 1, 1);
            }

            return returnValue;
        }
        #endregion
    }
}
