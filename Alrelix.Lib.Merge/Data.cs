/*
 * Reads a line-based data file one block at a time and serves its values by number. Open skips the
 * first line, and each ReadBlock call collects numbered values and TABLE…END sections until a "--"
 * line or the end of the file. NextTable picks the table whose header holds a key, and
 * GetTableItem then walks its rows. Call Open, then ReadBlock once per block, then Close.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;


namespace Alrelix.Lib.Merge
{
	public class Data
	{
		StreamReader reader;

		// methods

		public void Open(string fileName)
		{
			reader = new StreamReader(fileName, Encoding.Default);
			// The first line of the file is read and discarded, so it is never treated as data.
			reader.ReadLine();
		}

		/// <summary>
		/// Maps a row number to its text, where each '|' has been turned into a newline.
		/// </summary>
		private Dictionary<int, string> block = new Dictionary<int, string>();
		private int currentRow;
		/// <summary>
		/// Holds the first table key read since NextTable, or -1; reading that key again moves to
		/// the next row.
		/// </summary>
		private int prevItem;
		/// <summary>
		/// tablesHeader and tablesData are parallel lists, so index i in both comes from the same
		/// TABLE section.
		/// </summary>
		private List<Dictionary<int, int>> tablesHeader = new List<Dictionary<int, int>>();
		private List<Dictionary<int, List<string>>> tablesData = new List<Dictionary<int, List<string>>>();
		private int tableNum;

		public bool ReadBlock()
		{
			// column of the table header
			int headerColumn;

			// line
			string s;

			// at the moment is reading table
			bool isTableNow = false;

			// flag is to make initialization of the headers
			bool isTableInitialized = false;

			// row of the data table
			int rowTable = 0;

			// row of the data 
			int rowData = -1;

			// current tableNum
			tableNum = -1;

			// current table header
			Dictionary<int, int> tableHeader = null;

			// current table data
			Dictionary<int, List<string>> tableData = null;

			block.Clear();
			tablesHeader.Clear();
			tablesData.Clear();
			while ((s = reader.ReadLine()) != null)
			{
				s = s.Trim();

				if (s.StartsWith("TABLE"))
				{
					// start flags
					isTableNow = true;
					isTableInitialized = false;
					rowTable = 0;

					// data / add new pair
					tableHeader = new Dictionary<int, int>();
					tableData = new Dictionary<int, List<string>>();
				}
				else
				{
					// The END line only closes the table: isTableNow becomes false before the row
					// check, so END is never stored as a row.
					if (s.StartsWith("END"))
					{
						// save pair
						tablesHeader.Add(tableHeader);
						tablesData.Add(tableData);

						// end flags
						isTableNow = false;
					}
					if (isTableNow)
					{
						string[] words = s.Split('|');

						if (!isTableInitialized)
						{
							// table header
							for (headerColumn = 0; headerColumn < words.Length; headerColumn++)
							{
								if (words[headerColumn].Length == 0)
									break;
								// The first line after TABLE is the header, mapping key to column:
								// "5|7|" gives {5:0, 7:1}, and the first empty cell stops it. A
								// header cell that is not a number throws.
								tableHeader.Add(int.Parse(words[headerColumn]), headerColumn);
							}
							isTableInitialized = true;
						}
						else
						{
							// table row
							List<String> row = new List<string>();
							for (int col = 0; col < words.Length; col++)
							{
								row.Add(words[col]);
							}
							tableData.Add(rowTable++, row);
						}
					}
					else if (s.StartsWith("--"))
					{
						break;
					}
					else if (s.Length > 0 && !s.StartsWith("#"))
					{
						s = s.Replace("|", "\n");
						// A line starting with a backslash is appended to the value of the most
						// recent row number.
						if (s.StartsWith("\\"))
						{
							string value = s.Substring(1, s.Length - 1);
							block[rowData] = block[rowData] + value;
						}
						else
						{
							// "12 Smith" stores "Smith" under 12; a bad number or a repeated row
							// number is silently skipped.
							int i = s.IndexOf(' ');
							if ((i != -1) && (i < s.Length))
							{
								// line number of data
								try
								{
									rowData = int.Parse(s.Substring(0, i));
									string value = s.Substring(i + 1, s.Length - i - 1).Trim();
									block.Add(rowData, value);
								}
								catch
								{
								}
							}
						}
					}
				}
			}

			// False only when the block had neither values nor tables, which is how callers detect
			// the end of the file.
			if ((block.Count == 0) && (tablesData.Count == 0))
			{
				return false;
			}

			return true;
		}

		public bool NextTable(int num)
		{
			bool isNext = false;
			int tableNumTmp = -1;
			for (int i = 0; i < tablesHeader.Count; i++)
			{
				if (tablesHeader[i].ContainsKey(num))
				{
					tableNumTmp = i;
					break;
				}
			}

			// Returns true only when the table changes. If key 5 is in table 0, the first call
			// moves from -1 to 0 and returns true, and a repeat call returns false.
			if (tableNumTmp != tableNum)
			{
				tableNum = tableNumTmp;
				prevItem = -1;
				currentRow = 0;
				isNext = true;
			}

			return isNext;
		}

		public int GetTableRows()
		{
			return tablesData[tableNum].Count;
		}

		public string GetTableItem(int num)
		{
			string returnValue = null;

			if (tableNum >= 0)
			{
				if ((tablesData[tableNum].Count > 0) && (tablesHeader[tableNum].ContainsKey(num)))
				{
					// With keys 5 then 7 per row, the first 5 sets prevItem, and each later 5
					// moves on one row.
					if (num == prevItem)
					{
						currentRow++;
					}

					// get column from the header of the table
					int indexHeaderTable = tablesHeader[tableNum][num];

					// get row from the table
					List<String> row = new List<string>();
					row = tablesData[tableNum][currentRow];

					// get value of the cell from the data of the table
					if (indexHeaderTable < row.Count)
					{
						returnValue = row[indexHeaderTable];
					}

					// signal of the filled part
					if (prevItem < 0)
					{
						prevItem = num;
					}
				}
			}

			return returnValue;
		}

		public string GetDataItem(int num)
		{
			string returnValue = null;
			if (block.ContainsKey(num))
			{
				returnValue = block[num];
			}

			return returnValue;
		}

		public string GetItem(int num, bool isTable)
		{
			if (isTable)
			{
				return (GetTableItem(num));
			}

			return GetDataItem(num);
		}

		public void Close()
		{
			reader.Close();
		}
	}
}
