/*
 * Converts spreadsheet-style cell references like "B12" to and from 1-based column and row
 * numbers, where column A is 1. GetRow and GetColumn read the first digit run and the first
 * non-digit run.
 */
using System;
using System.Text.RegularExpressions;

namespace Alrelix.Lib.Utils
{
    public static class TableCell
    {
        const string ALPHABET = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public static int GetRow(string cell)
        {
            string substring = Regex.Match(cell, @"\d+").Value;
            return int.Parse(substring);
        }

        public static int GetColumn(string cell)
        {
            string substr = Regex.Match(cell, @"\D+").Value;
            int col = 0;
            if (substr.Length == 1)
            {
                col += ALPHABET.IndexOf(substr[0]) + 1;
            }
            else
            {
                // Only two letters are read: "AB" gives 1*26 + 2 = 28, and any third letter is
                // ignored.
                col += (ALPHABET.IndexOf(substr[0]) + 1) * 26 + ALPHABET.IndexOf(substr[1]) + 1;
            }
            return col; 
        }

        public static string GetCell(int col, int row)
        {
            var cell = string.Format("{0}{1}", ColumnToString(col), row);
            return cell;
        }

        public static string ColumnToString(int column)
        {
            if (column > 26)
            {
                var firstLetter = 0;
                // Each pass removes 26 and counts one step of the first letter, so 28 leaves
                // column 2 with firstLetter 1, giving "AB".
                while (column > 26)
                {
                    firstLetter++;
                    column -= 26;
                }

                // Columns past "ZZ" (702) return "-", as do columns below 1.
                if (firstLetter > 26)
                    return "-";
                else
                    return ALPHABET.Substring(firstLetter - 1, 1)+ALPHABET.Substring(column - 1, 1);
            }
            else if (column < 1)
            {
                return "-";
            }
            else
                return ALPHABET.Substring(column - 1, 1);
        }
    }
}
