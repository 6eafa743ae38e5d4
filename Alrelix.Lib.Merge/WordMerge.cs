using System;
using System.IO;

using Alrelix.Lib.Microsoft.Office;
using Alrelix.Lib.Drawing;

namespace Alrelix.Lib.Merge
{
	/// <summary>
	/// Fills a template once per data record, appending a fresh copy of the template for every
	/// record after the first, then tidies and saves through the Word automation wrapper.
	/// </summary>
	public class WordMerge
	{
		// data
		private Data data;

		// word processor
		private WordApp word;
		private string fileTemplate;

		// pictures
		private string dirName;
		private Alrelix.Lib.Drawing.BarCode.Code barCodeType;
		public Alrelix.Lib.Drawing.BarCode.Code BarCodeType
		{
			get { return barCodeType; }
			set { barCodeType = value; }
		}


		/// <summary>
		/// Constructor
		/// </summary>
		public WordMerge()
		{
			data = new Data();
			word = new WordApp(false);
		}


		/// <summary>
		/// Divide the document to the individual sheets.
		/// </summary>
		public void Merge()
		{
			// create temporary file
			string fileNameTmp = Path.GetTempFileName();
			// The untouched template is copied before any marker is replaced, so each later record
			// starts from the original markers rather than already filled text.
			File.Copy(fileTemplate, fileNameTmp, true);

			try
			{
				// properties
				bool isInsert = false;

				// Each call loads one record, which ends at a "--" line or at end of file; the loop
				// stops when a record has neither plain items nor tables.
				while (data.ReadBlock())
				{
					// insert page if not the first time
					if (isInsert)
					{
						// The first record fills the opened document itself, and only later records
						// append another copy of the template.
						word.InsertFile(fileNameTmp, true);
					}
					else
					{
						isInsert = true;
					}

					// sections
					word.InitSectionList();
					while (word.NextSection())
					{
						MergeBlock(WordApp.DocumentRange.Section);
					}

					// header and footer
					word.InitHeaderFooterList();
					while (word.NextHeaderFooter())
					{
						MergeBlock(WordApp.DocumentRange.HeaderFooter);
					}

					// shapes
					word.InitShapeList();
					while (word.NextShape())
					{
						MergeBlock(WordApp.DocumentRange.Shape);
					}
				}

				// document modification
				DocumentModify();
			}
			finally
			{
				// delete temporary file
				File.Delete(fileNameTmp);
			}
		}

		/// <summary>
		/// Open word-processor document and data.
		/// </summary>
		public void Open(string fileName, string fileNameData, string dirName, bool isVisible)
		{
			// data
			data.Open(fileNameData);

			// word-processor
			word.Open(fileName);
			word.SetVisible(isVisible);
            this.fileTemplate = fileName;
			this.dirName = dirName;
		}

		/// <summary>
		/// Save word-processor document.
		/// </summary>
		public void Save(string fileName)
		{
			word.Save(fileName);
		}

		/// <summary>
		/// Close.
		/// </summary>
		public void Close()
		{
			// data
			data.Close();

			// word-processor
			word.Quit();
		}

		/// <summary>
		/// Method provides merging of the block of the documents.
		/// </summary>
		/// <param name="documentRange"></param>
		private void MergeBlock(WordApp.DocumentRange documentRange)
		{
			string findItem = null;

			try
			{
				// Find returns the next marker still in the range, so every branch must replace or
				// remove the marker it found, or the loop finds it again and never ends.
				while (true)
				{
					// substitution of the number in []
					findItem = word.Find(documentRange, @"\[[A-Z0-9]*\]");

					if (findItem == null)
					{
						break;
					}

					bool isTable;
					// For "[T5]" this gives sNum "T5" and aOp "T"; for "[TD3]" it gives "TD3".
					string sNum = findItem.Substring(1, findItem.Length - 2);
					string aOp = sNum.Substring(0, 1);
					int iNum = 0;
					string itemV = null;
					if (aOp.Equals("T"))
					{
						isTable = true;
						try
						{
							iNum = int.Parse(sNum.Substring(1));
						}
						catch
						{
							// A table marker with an operator after the T, such as "TD3", fails
							// the first parse and takes its number from the third character on.
							iNum = int.Parse(sNum.Substring(2));
						}

						// NextTable is true only when the number belongs to a different table than
						// the previous one, so the first marker of a table inserts its rows and
						// later markers fall through as table cell values.
						if (data.NextTable(iNum))
						{
							word.Table(data.GetTableRows());
							continue;
						}
						else
						{
							// With the T removed, "T5" becomes "5" and "TD3" becomes "D3", so the
							// switch below handles the marker like a plain one but reads the cell
							// from the table.
							sNum = sNum.Substring(1);
							aOp = sNum.Substring(0, 1);
						}
					}
					else
					{
						isTable = false;
					}

					switch (aOp)
					{
						// escape characters
						case "+":
						case "-":
						case "B":
						case "C":
						case "E":
						case "L":
						case "S":
						case "R":
							// These markers only carry a meaning elsewhere and are removed from
							// the text without a value.
							word.Replace("");
							break;
						// delete descriptions
						case "D":
						// delete if item on the position iNum is "1"
						case "I":
							iNum = int.Parse(sNum.Substring(1));

							// get item
							itemV = data.GetItem(iNum, isTable);

							// bool to determine if the text needs to be deleted
							bool isDelete = false;

							// word processor location of the command "[D*]" or "[I*]"
							int foundFirstIndex = word.Find(documentRange, findItem, 0) + findItem.Length - 1;

							// [I*] == 1 OR [D*] not empty so the text should be deleted
							if (aOp == "I" && itemV == "1")
							{
								isDelete = true;
							}
							if (aOp == "D" && itemV != null && itemV.Length > 0)
							{
								isDelete = true;
							}

							// find the paragraph braces
							int beginIndex, endIndex, beginIndexSecond, endIndexSecond;
							beginIndex = endIndex = beginIndexSecond = endIndexSecond = -1;
							
							int i = foundFirstIndex;
							while(true) {
								// Spaces between the marker and an opening "{" are skipped, so
								// "[D3]   {text}" still counts as a block.
								if (word.GetString(documentRange, i + 1, 1) != " ")
									break;
								else
									i++;
							}
							if (word.GetString(documentRange, i + 1, 1) == "{")
							{
								beginIndex = i + 1;

								// find the specific "}" if there is an embedded "{"
								endIndex = beginIndex + 1;
								while (true)
								{
									// When a "{" lies between the current position and the next
									// "}", that "}" closes the nested pair and the search moves
									// on; for "{a{b}c}" the search passes the inner "}" and stops
									// on the outer one.
									int indexFoundNestedBracket = word.Find(documentRange, "{", endIndex);
									endIndex = word.Find(documentRange, "}", endIndex);
									if (indexFoundNestedBracket == -1 || indexFoundNestedBracket > endIndex || indexFoundNestedBracket == beginIndex)
										break;

									endIndex++;
								}

								i = endIndex;
								while (true)
								{
									if (word.GetString(documentRange, i + 1, 1) != " ")
										break;
									else
										i++;
								}

								// there is a second bracket in the "[D*] {} {}" format
								if (word.GetString(documentRange, i + 1, 1) == "{")
								{
									beginIndexSecond = i + 1;

									// find the specific "}" if there is an embedded "{"
									endIndexSecond = beginIndexSecond + 1;
									while (true)
									{
										int indexFoundNestedBracket = word.Find(documentRange, "{", endIndexSecond);
										endIndexSecond = word.Find(documentRange, "}", endIndexSecond);
										if (indexFoundNestedBracket == -1 || indexFoundNestedBracket > endIndexSecond || indexFoundNestedBracket == beginIndexSecond)
											break;

										endIndexSecond++;
									}
								}

								if (isDelete)
								{
									// delete the second bracked "{}" if present
									if (beginIndexSecond != -1 && endIndexSecond != -1)
									{
										// The second block lies after the first, so removing it
										// first leaves the first block's indexes valid.
										word.Replace(documentRange, "", beginIndexSecond, endIndexSecond - beginIndexSecond + 1);
									}

									// delete the closing "}" first so as not to disrupt placement of the next brackets for deletion
									word.Replace(documentRange, "", endIndex, 1);

									// delete the first or only bracket "{}" if present
									word.Replace(documentRange, "", beginIndex, 1);
								}
								else
								{
									// remove the second brackets "{}" if present, keeping the information between them
									if (beginIndexSecond != -1 && endIndexSecond != -1)
									{
										word.Replace(documentRange, "", endIndexSecond, 1);
										word.Replace(documentRange, "", beginIndexSecond, 1);
									}

									// delete the first or only bracket "{}" together with the information between them
									if (beginIndex != -1 && endIndex != -1)
									{
										word.Replace(documentRange, "", beginIndex, endIndex - beginIndex + 1);
									}
								}
							}

							// The marker itself is removed last, after the brace edits around it.
							word.Replace("");
							break;
						case "P":
							word.NewPage();
							break;
						case "F":
							iNum = int.Parse(sNum.Substring(1));

							// get item
							itemV = data.GetItem(iNum, isTable);

							string filePicture = null;
							if (dirName != null && itemV != null)
							{
								// Only the file name part of the value is used, so any directory
								// in the data is ignored and the picture is always taken from
								// dirName.
								filePicture = Path.Combine(dirName, Path.GetFileName(itemV));
							}

							if ((filePicture != null) && File.Exists(filePicture))
							{
								word.InsertFile(filePicture, false);
							}
							else
							{
								word.Replace("");
							}
							break;
						case "X":
							iNum = int.Parse(sNum.Substring(1));

							// get item
							itemV = data.GetItem(iNum, isTable);

							if ((itemV != null) && itemV.Length > 0)
							{
								// A value written as "*123*" is drawn as "123".
								if (itemV.StartsWith("*") && itemV.EndsWith("*"))
								{
									itemV = itemV.Substring(1, itemV.Length - 2);
								}

								BarCode(itemV, barCodeType);
							}
							else
							{
								word.Replace("");
							}
							break;
						default:
							iNum = int.Parse(sNum);

							// get item
							itemV = data.GetItem(iNum, isTable);

							if (itemV != null)
							{
								// plug up
								word.Replace(itemV);
							}
							else
							{
								// without plug up
								word.Replace("");
							}
							break;
					}
				}

			}
			catch (Exception ex)
			{
				// The current match is blanked before the error is rethrown, and the message
				// carries the marker that was being handled.
				word.Replace("");

				throw new Exception(
					"Chyba položky " + findItem + "\n\n" +
					ex.Message + "\n\n" +
					ex.StackTrace);
			}
		}
		
		/// <summary>
		/// Provides BarCode attachement.
		/// </summary>
		/// <param name="data">Data</param>
		/// <param name="barCodeType">Barcode type</param>
		private void BarCode(string data, Alrelix.Lib.Drawing.BarCode.Code barCodeType)
		{
			// barcode

			BarCode barCode = new BarCode(data, barCodeType, word.GetFontSize());
			System.Drawing.Bitmap bmp = barCode.Paint();

			try
			{
				if (word.GetOrientation() == WordApp.Orientation.Downward)
				{
					// Text turned a quarter clockwise turns the bitmap 90 degrees; an error while reading
					// the orientation leaves it unturned.
					bmp.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
				}
			}
			catch
			{
			}

			// file

			string fileNameTmp = Path.GetTempFileName();
			bmp.Save(fileNameTmp);
			bmp.Dispose();

			// insert

			word.InsertImageFile(fileNameTmp);

			// delete

			File.Delete(fileNameTmp);
		}
		
		/// <summary>
		/// This method modifies the document to remove empty page and so on.
		/// </summary>
		private void DocumentModify()
		{
			// Remove empty page
			word.Replace(
				"#*" + "\r",
				"");
		}
	}
}
