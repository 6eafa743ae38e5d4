/*
 * Checks TableCell's conversion between cell names and 1-based column and row numbers in both
 * directions. Columns run A=1 through Z=26 and then AA=27, so AB is 1×26+2=28 and ZZ is
 * 26×26+26=702. Column 0 and column 703 both give "-".
 */
using Alrelix.Lib.Utils;
using Xunit;

namespace Enterprise.Tests
{
    public class TableCellTests
    {
        [Theory]
        [InlineData("C7", 3, 7)]
        [InlineData("AB12", 28, 12)]
        [InlineData("ZZ3", 702, 3)]
        public void ReadsColumnAndRow(string cell, int col, int row)
        {
            Assert.Equal(col, TableCell.GetColumn(cell));
            Assert.Equal(row, TableCell.GetRow(cell));
            Assert.Equal(cell, TableCell.GetCell(col, row));
        }

        [Theory]
        [InlineData(1, "A")]
        [InlineData(26, "Z")]
        [InlineData(28, "AB")]
        [InlineData(52, "AZ")]
        [InlineData(702, "ZZ")]
        [InlineData(703, "-")]
        [InlineData(0, "-")]
        public void ColumnToString(int column, string letters)
        {
            Assert.Equal(letters, TableCell.ColumnToString(column));
        }
    }
}
