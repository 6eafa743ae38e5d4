/*
 * Writes a text file in the Data merge format to a temporary file, opens it with Data and walks it
 * record by record. Each record is read with ReadBlock, which makes its numbered items available
 * by GetDataItem or GetItem; inside a record NextTable enters a table, whose cells are read by
 * column number.
 */
using System.IO;
using System.Text;
using Alrelix.Lib.Merge;
using Xunit;

namespace Enterprise.Tests
{
    public class DataTests
    {
        static Data Open(string text)
        {
            string file = Path.GetTempFileName();
            // Encoding.Default is used so that the Czech letters come back unchanged when Data
            // reads the file.
            File.WriteAllText(file, text, Encoding.Default);
            var data = new Data();
            data.Open(file);
            return data;
        }

        [Fact]
        public void ReadsRecordsItemsAndTables()
        {
            // Numbered lines are items, '|' becomes a line break, a line starting with '\' adds
            // the text after the backslash to the item before it, and '#' lines and lines without
            // a number give no item. TABLE opens a table with the column numbers on its first
            // line, END closes it and "--" separates records.
            var data = Open("1 first line is skipped\n" +
                "1 Jan Novák\n" +
                "2 Praha|Česko\n" +
                "\\ a dál\n" +
                "# 3 comment\n" +
                "bez čísla\n" +
                "TABLE\n7|9|\na|b\nc\nEND\n" +
                "--\n" +
                "1 Druhý\n");

            Assert.True(data.ReadBlock());
            Assert.Equal("Jan Novák", data.GetItem(1, false));
            Assert.Equal("Praha\nČesko a dál", data.GetDataItem(2));
            Assert.Null(data.GetDataItem(3));

            Assert.True(data.NextTable(7));
            // With the table already entered by NextTable(7), a call for column 9 of the same
            // table returns false.
            Assert.False(data.NextTable(9));
            Assert.Equal(2, data.GetTableRows());
            Assert.Equal("a", data.GetItem(7, true));
            Assert.Equal("b", data.GetTableItem(9));
            // A second read of column 7 gives the next row's "c", and the short row "c" has no
            // value for column 9.
            Assert.Equal("c", data.GetTableItem(7));
            Assert.Null(data.GetTableItem(9));

            Assert.True(data.ReadBlock());
            Assert.Equal("Druhý", data.GetDataItem(1));
            Assert.Null(data.GetDataItem(2));
            // A third ReadBlock returns false because the file holds only two records.
            Assert.False(data.ReadBlock());
            data.Close();
        }
    }
}
