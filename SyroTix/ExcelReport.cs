/*
 * Turns the tables read from one XML template into worksheets of a hidden Excel workbook. The
 * constructor loads the template into data and opens a blank workbook. Fill handles each table in
 * turn: it writes the texts to a new sheet, merges flagged cells, applies row and cell styles and
 * sets up the page, all through the shared table field and the sheet that SheetAdd made current.
 * Save writes the file and ends Excel, so it is the last call. Section rows are local indices, and
 * the styling methods add the title and header row counts to reach sheet rows.
 */
using System;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

//*******************************************************************
//
// Export šablony do Excelu
//
//*******************************************************************

namespace SyroTix
{
    public class ExcelReport
    {
        Data data;

        /// <summary>
        /// The table being processed; Fill sets it before calling the per-table methods, which all
        /// read it.
        /// </summary>
        DataLib.Table table;

        ExcelApp excelApp;

        #region --- Konstruktor

        public ExcelReport(string xmlFileName)
        {
            data = new Data();
            data.Read(xmlFileName);

            excelApp = new ExcelApp(false);
            excelApp.Open(null);
        }
        #endregion

        #region --- Metody

        public void Fill()
        {
            // Walks the tables from last to first: each new sheet lands before the active one and
            // becomes active, so the sheets end up in table order.
            for (int count = data.GetTables.Count - 1; count >= 0; count--)
            {
                table = data.GetTable(count);

                // FillData must run first, because it adds the sheet that FillMerge, FillStyle and
                // PageSetup then write to.
                FillData();
                FillMerge(count);
                FillStyle(count);

                PageSetup();
            }
        }

        private void PageSetup()
        {
            excelApp.PageSetup(table.page);
        }

        /// <summary>
        /// naplní daty do pole, které se nakonec přenese do tabulky funkcí CellAdd
        /// </summary>
        private void FillData()
        {
            string[,] pole = new string[10000, 100]; //maximální rozsah tabulky je 10000 řádků a stovka sloupců
            // ukazatel counts the sheet rows already filled, so each section starts below the one
            // before it.
            int row = 0; int col = 0; int ukazatel = 0;
            // The widest row gives the number of columns written.
            int maxCol = 0;
            
            for (row = 0; row < table.title.row.Count; row++)
            {
                for (col = 0; col < table.title.row[row].column.Count; col++)
                {
                    pole[ukazatel + row, col] = table.title.row[row].column[col].text;
                }
                // After the inner loop, col equals the row's cell count, so maxCol ends as the
                // width of the widest row. Example: a 1-row title of 1 cell, a 1-row header of 3
                // cells and 5 body rows of 3 cells give ukazatel 7 and the range A1:C7.
                maxCol = Math.Max(maxCol, col);
            }
            ukazatel = ukazatel + row;

            for (row = 0; row < table.header.row.Count; row++)
            {
                for (col = 0; col < table.header.row[row].column.Count; col++)
                {
                    pole[ukazatel + row, col] = table.header.row[row].column[col].text;
                }
                maxCol = Math.Max(maxCol, col);
            }
            ukazatel = ukazatel + row;

            for (row = 0; row < table.rows.row.Count; row++)
            {
                for (col = 0; col < table.rows.row[row].column.Count; col++)
                {
                    pole[ukazatel + row, col] = table.rows.row[row].column[col].text;
                }
                maxCol = Math.Max(maxCol, col);
            }
            ukazatel = ukazatel + row;
            
            excelApp.SheetAdd(table.att.title);
            // Only the top-left block of pole, ukazatel rows by maxCol columns, reaches the sheet;
            // unset entries are null and leave their cells empty.
            excelApp.CellAdd(excelApp.Range(1, 1, ukazatel, maxCol), pole);
        }

        private void FillMerge(int index)
        {
            int row = 0; int col = 0;

            for (row = 0; row < table.title.row.Count; row++)
            {
                for (col = 0; col < table.title.row[row].column.Count; col++)
                {
                    // StyleMerge runs once for each cell of each section, with that section's
                    // local row index.
                    StyleMerge(index, row, col, DataLib.TableSection.Title);
                }
            }

            for (row = 0; row < table.header.row.Count; row++)
            {
                for (col = 0; col < table.header.row[row].column.Count; col++)
                {
                    StyleMerge(index, row, col, DataLib.TableSection.Header);
                }
            }

            for (row = 0; row < table.rows.row.Count; row++)
            {
                for (col = 0; col < table.rows.row[row].column.Count; col++)
                {
                    StyleMerge(index, row, col, DataLib.TableSection.Rows);
                }
            }

            // This autofits the columns spanned by the first body row; a table with no body rows
            // is left as it is.
            if (table.rows.row.Count > 0)
            {
                excelApp.AutoFit(excelApp.Range(1, 1, 1, table.rows.row[0].column.Count));
            }
        }

        private void FillStyle(int index)
        {
            int row = 0; int col = 0;

            for (row = 0; row < table.title.row.Count; row++)
            {
                // Row styles go on before the cell styles of that row, so where both set a value
                // the cell style wins.
                StyleRow(index, row, DataLib.TableSection.Title);

                for (col = 0; col < table.title.row[row].column.Count; col++)
                {
                    StyleCell(index, row, col, DataLib.TableSection.Title);
                }
            }

            for (row = 0; row < table.header.row.Count; row++)
            {
                StyleRow(index, row, DataLib.TableSection.Header);

                for (col = 0; col < table.header.row[row].column.Count; col++)
                {
                    StyleCell(index, row, col, DataLib.TableSection.Header);
                }
            }

            for (row = 0; row < table.rows.row.Count; row++)
            {
                StyleRow(index, row, DataLib.TableSection.Rows);

                for (col = 0; col < table.rows.row[row].column.Count; col++)
                {
                    StyleCell(index, row, col, DataLib.TableSection.Rows);
                }
            }
        }

        // formátování řádků
        private void StyleRow(int index, int row, DataLib.TableSection section)
        {
            // tempRow keeps the section-local index for reading the column count, while row is
            // shifted to the sheet row.
            int tempRow = row;
            int countCol = 0;
            DataLib.TableAtt att = data.GetTableAtt(index, row, section);

            if (section == DataLib.TableSection.Title)
            {
                countCol = table.title.row[tempRow].column.Count;
            }
            else if (section == DataLib.TableSection.Header)
            {
                countCol = table.header.row[tempRow].column.Count;
                row = row + table.title.row.Count;
            }
            else if (section == DataLib.TableSection.Rows)
            {                
                countCol = table.rows.row[tempRow].column.Count;
                // Example: with 1 title row and 2 header rows, body row 0 becomes sheet row 3,
                // which the + 1 below writes to Excel as row 4.
                row = row + table.title.row.Count + table.header.row.Count;
            }
            
            if ((att.height != null) && (att.height.Length > 0))
            {
                excelApp.RowHeight(excelApp.Range(row + 1, 1, row + 1, countCol), att.height);
            }

            // The row style covers columns 1 to this row's own cell count, not the width of the
            // table's widest row.
            InsertStyle(row + 1, 1, row + 1, countCol, att.style);
        }

        // sloučení buněk
        private void StyleMerge(int index, int row, int col, DataLib.TableSection section)
        {
            DataLib.TableAtt att = data.GetTableAtt(index, row, col, section);

            if (section == DataLib.TableSection.Header)
            {
                row = row + table.title.row.Count;
            }
            else if (section == DataLib.TableSection.Rows)
            {
                row = row + table.title.row.Count + table.header.row.Count;
            }

            // col is 0-based, so col is the 1-based column to the left and col + 1 is this cell.
            // hmerge joins the cell with its left neighbour, and vmerge below joins it with the
            // cell above. Example: body cell (0, 2) under one title row and one header row merges
            // horizontally as B3:C3 and vertically as C2:C3.
            if (att.hmerge == "true")
            {
                excelApp.Merge(excelApp.Range(row + 1, col, row + 1, col + 1));
            }

            if (att.vmerge == "true")
            {
                excelApp.Merge(excelApp.Range(row, col + 1, row + 1, col + 1));
            }
        }

        // formátování buněk
        private void StyleCell(int index, int row, int col, DataLib.TableSection section)
        {
            int vztah1 = 0;
            int vztah2 = 0;
            int tempRow = row;
            DataLib.TableAtt att = data.GetTableAtt(index, row, col, section);

            if (section == DataLib.TableSection.Header)
            {
                row = row + table.title.row.Count;
            }
            else if (section == DataLib.TableSection.Rows)
            {
                row = row + table.title.row.Count + table.header.row.Count;
            }

            // vztah2 counts this cell and the unbroken run of hmerge cells to its left, so the
            // style covers the whole merged block, including the unflagged cell that starts it.
            // Example: with cells 1 and 2 flagged and cell 0 not, col 2 gives vztah2 = 2, and the
            // style spans columns 1 to 3, A to C.
            if (att.hmerge == "true")
            {
                for (int count = col; count >= 0; count--)
                {
                    DataLib.TableAtt att2 = data.GetTableAtt(index, tempRow, count, section);
                    
                    if (att2.hmerge != "true")
                    {
                        break;
                    }

                    vztah2++;
                }
            }

            // vztah1 counts upwards in the same way, but only within this section, since it reads
            // section-local rows.
            if (att.vmerge == "true")
            {
                for (int count = tempRow; count >= 0; count--)
                {
                    if (data.GetTableAtt(index, count, col, section).vmerge != "true")
                    {
                        break;
                    }

                    vztah1++;
                }
            }
            
            // width is applied to this cell's column alone.
            if ((att.width != null) && (att.width.Length > 0))
            {
                excelApp.ColumnWidth(excelApp.Range(row + 1, col + 1, row + 1, col + 1), att.width);
            }

            InsertStyle(row + 1 - vztah1, col + 1 - vztah2, row + 1, col + 1, att.style);
        }

        /// <summary>
        /// Uloží soubor
        /// </summary>
        public void Save(string fileName)
        {
            // Quit follows the save, so no other method of this object can be used after this
            // call.
            excelApp.Save(fileName);
            excelApp.Quit();
        }

        /// <summary>
        /// přednastavené styly buněk se dodají do excelu
        /// </summary>
        private void InsertStyle(int row1, int col1, int row2, int col2, string style)
        {
            string range = excelApp.Range(row1, col1, row2, col2);

            if ((style != null) && (style.Length > 0))
            {
                // Format runs before the other settings; a null format leaves the cell values
                // alone.
                excelApp.Format(range, data.GetStyleFormat(style));

                DataLib.FontAtt fontAtt = data.GetStyleFontAtt(style);
                excelApp.Font(range, fontAtt.name, fontAtt.size, fontAtt.bold, fontAtt.italic, fontAtt.underline);

                DataLib.AlignAtt alignAtt = data.GetStyleAlignAtt(style);
                excelApp.Align(range, alignAtt.horizontal, alignAtt.vertical, alignAtt.wrap);

                DataLib.ColorAtt colorAtt = data.GetStyleColorAtt(style);
                excelApp.Color(range, colorAtt.foreground, colorAtt.background);

                DataLib.Border border = data.GetStyleBorder(style);
                // Each edge is set separately, and an edge with no recognised line, size or colour
                // stays as it is.
                excelApp.Border(range, "left", border.borderAttLeft.line, border.borderAttLeft.size, border.borderAttLeft.color);
                excelApp.Border(range, "right", border.borderAttRight.line, border.borderAttRight.size, border.borderAttRight.color);
                excelApp.Border(range, "top", border.borderAttTop.line, border.borderAttTop.size, border.borderAttTop.color);
                excelApp.Border(range, "bottom", border.borderAttBottom.line, border.borderAttBottom.size, border.borderAttBottom.color);
            }
        }

        #endregion
    }
}
