/*
 * Automates a Writer text document over UNO. The constructor bootstraps a component context and
 * creates the desktop loader and a path-to-URL converter. Open loads a file or a new blank
 * document into writerDocument, and Save and Quit write out or dispose it. Most editing calls act
 * on xTextRange, the first match of the last regular-expression Find(section, strFind), so that
 * search must succeed before GetString, the offset-based Find and Replace, Table, InsertImageFile,
 * InsertFile, NewPage or GetFontSize are used. The section, header/footer and shape iteration
 * members keep only one index between calls.
 */
using System;
using System.IO;
using System.Collections.Generic;
using uno;
using uno.util;
using unoidl.com.sun.star.lang;
using unoidl.com.sun.star.beans;
using unoidl.com.sun.star.frame;
using unoidl.com.sun.star.uno;
using unoidl.com.sun.star.ucb;
using unoidl.com.sun.star.util;
using unoidl.com.sun.star.document;
using unoidl.com.sun.star.text;
using unoidl.com.sun.star.container;
using unoidl.com.sun.star.table;

using Alrelix.Lib.Utils;

namespace Alrelix.Lib.Open.Office
{
	public class WriterApp 
	{
		/// <summary>
		/// Returned by GetOrientation, which gives Horizontal in every case.
		/// </summary>
		public enum Orientation 
		{
			Horizontal,
			Downward,
			Upward
		}

		public enum DocumentRange
		{
			Section,
			HeaderFooter,
			Shape
		}

		public WriterApp(bool visible)
		{
			// Gets a component context from an office process, started if needed, whose service
			// manager creates the objects below.
			XComponentContext xComponentContext = Bootstrap.bootstrap();
			XMultiServiceFactory xMultiServiceFactory = 
				(XMultiServiceFactory)xComponentContext.getServiceManager();

			// Turns system paths into file URLs for Open, Save, InsertFile and InsertImageFile.
			urlConverter = (XFileIdentifierConverter)xMultiServiceFactory.
				createInstance("com.sun.star.ucb.FileContentProvider");
			appLoader = (XComponentLoader)xMultiServiceFactory.
				createInstance("com.sun.star.frame.Desktop");
			// Only stored here; Open applies it to each loaded document through SetVisible.
			this.visible = visible;
		}

		private bool visible;
		/// <summary>
		/// Set by Open and used by Save when no file name is given; null after Open(null).
		/// </summary>
		private string fileName;
		private XComponentLoader appLoader;
		/// <summary>
		/// Null until Open and again after Quit; every document-level call goes through it.
		/// </summary>
		private XTextDocument writerDocument;
		private XFileIdentifierConverter urlConverter;
		/// <summary>
		/// Written only by the regular-expression Find; if a later search matches nothing, it keeps
		/// the earlier match.
		/// </summary>
		private XTextRange xTextRange;
		/// <summary>
		/// -1 means NextSection has not yet reported its single section; InitSectionList restores
		/// it.
		/// </summary>
		private int sectionListIndex = -1;

		
		/// <summary>
		/// Scans forward one character at a time, comparing strFind.Length characters read by
		/// GetString from the found range. For example, if the text from there reads "abcde" and
		/// strFind is "cd", offsets 0 and 1 fail and 2 is returned. The scan ends with -1 when
		/// GetString returns null (the window ran past the text) or when any UNO call throws.
		/// </summary>
		public int Find(DocumentRange section, string strFind, int start)
		{
			int findStart = -1;
			try
			{
				while (true)			
				{
					string strText = GetString
						(section, start, strFind.Length);
					if (strText == null)
						break;
					if (strText == strFind)
					{
						findStart = start;
						break;
					}
					start += 1;
				}
			}
			catch 
			{
				findStart = -1;
			}

			return findStart;
		}
		
		/// <summary>
		/// Runs a regular-expression search over the whole document and keeps only the first hit:
		/// it becomes xTextRange and its text is returned. Returns null when nothing matches or the
		/// document does not support XReplaceable.
		/// </summary>
		public string Find(DocumentRange section, string strFind)
		{
			string strFound = null;
			XReplaceable xReplaceable = writerDocument as XReplaceable;
			if (xReplaceable != null) 
			{	
				XReplaceDescriptor xReplaceDescriptor =	xReplaceable.createReplaceDescriptor();
				xReplaceDescriptor.setSearchString(strFind);
				xReplaceDescriptor.setPropertyValue("SearchRegularExpression", new Any(true));
				
				XIndexAccess xFoundIndexAccess = xReplaceable.findAll(xReplaceDescriptor);
				for (int i = 0; i < xFoundIndexAccess.getCount(); ++i) 
				{
					xTextRange = (XTextRange)xFoundIndexAccess.getByIndex(i).Value;
					strFound = xTextRange.getString();
					break;
				}
			}
			return strFound;
		}
		
		/// <summary>
		/// Overwrites the text of the range kept by the last successful regular-expression Find.
		/// </summary>
		public void Replace(string str)
		{
			xTextRange.setString(str);
		}
		
		/// <summary>
		/// Offsets count from the found range in the same way as GetString, so an offset returned
		/// by Find(section, strFind, start) selects the same characters here. For example, start
		/// 40000 becomes one step of 32767 and then 7233.
		/// </summary>
		public void Replace(DocumentRange section, string strReplace, int start, int count)
		{
			XText xCellText = xTextRange.getText();
			XTextCursor xTextCursor = xCellText.createTextCursorByRange(xTextRange);
			// goRight takes a short, so a longer offset is moved in steps of at most 32767. The
			// moves to start do not select; the last goRight extends the selection by count
			// characters.
			for (; start > short.MaxValue; start -= short.MaxValue)
				xTextCursor.goRight(short.MaxValue, false);
			xTextCursor.goRight((short) start, false);
			xTextCursor.goRight((short) count, true);
			xTextCursor.setString(strReplace);
		}

		/// <summary>
		/// Every regular-expression match gets strReplace through setString, so the new text is
		/// inserted as given. xTextRange is left untouched.
		/// </summary>
		public void Replace(string strFind, string strReplace)
		{
			XReplaceable xReplaceable = writerDocument as XReplaceable;
			if (xReplaceable != null) 
			{			
				XReplaceDescriptor xReplaceDescriptor =	xReplaceable.createReplaceDescriptor();
				xReplaceDescriptor.setSearchString(strFind);
				xReplaceDescriptor.setPropertyValue("SearchRegularExpression", new Any(true));
				
				XIndexAccess xFoundIndexAccess = xReplaceable.findAll(xReplaceDescriptor);
				for (int i = 0; i < xFoundIndexAccess.getCount(); ++i) 
				{
					XTextRange xFoundRange = (XTextRange)xFoundIndexAccess.getByIndex(i).Value;
					xFoundRange.setString(strReplace);
				}
			}
		}
		
		/// <summary>
		/// Reads count characters that begin start characters past the found range. For example,
		/// start 70000 moves 32767, then 32767, then 4466 before the selection is made.
		/// </summary>
		public string GetString(DocumentRange section, int start, int count)
		{
			string strValue;
			XText xCellText = xTextRange.getText();
			XTextCursor xTextCursor = xCellText.createTextCursorByRange(xTextRange);
			bool movedToStart = true;
			// goRight takes a short, so a longer offset is moved in steps of at most 32767.
			for (; start > short.MaxValue; start -= short.MaxValue)
				movedToStart = xTextCursor.goRight(short.MaxValue, false) && movedToStart;
			movedToStart = xTextCursor.goRight((short) start, false) && movedToStart;
			bool selected = xTextCursor.goRight((short) count, true);
			// All moves must succeed; a partial selection near the end of the text is reported as
			// null rather than returned in shortened form.
			if ((movedToStart == true) && (selected == true))
			{
				strValue = xTextCursor.getString();
			}
			else
			{
				strValue = null;
			}
			return strValue;
		}
		
		/// <summary>
		/// Looks for a table cell whose whole text equals the found range, then makes tableRows
		/// copies of that row in total. A value of 1 or less inserts nothing.
		/// </summary>
		public void Table(int tableRows)
		{
			XText xCellText = xTextRange.getText();
			XTextCursor xTextCursor = xCellText.createTextCursorByRange(xTextRange);
			bool cellFound = false;

			// Enumerates the paragraphs and tables of the body text; the loop stops once a
			// matching cell has been seen.
			XEnumerationAccess xDocumentEnumAccess = (XEnumerationAccess) 
				writerDocument.getText();
			XEnumeration xEnumeration = xDocumentEnumAccess.createEnumeration();

			XTextTable xTable = null;
			List<string> selCell = new List<string>();
			while (!cellFound && xEnumeration.hasMoreElements())
			{
				Any elementAny = xEnumeration.nextElement();
				XServiceInfo xServiceInfo = (XServiceInfo) elementAny.Value;
				bool bTextTable = xServiceInfo.supportsService
					("com.sun.star.text.TextTable");
				if (bTextTable == true)
				{
					xTable = (XTextTable) elementAny.Value;

					string[] cellNames = xTable.getCellNames();
					// Reset per table so that a partial collection from an earlier table is
					// discarded.
					cellFound = false;
					selCell.Clear ();
					for (int i=0 ; i<cellNames.Length ; i++)
					{
						XCell xCell = xTable.getCellByName(cellNames[i]);
						XText xText = (XText) xCell;
						// Cells are compared with the text of the current found range. From the
						// first matching cell onward, the cell names of that row are collected.
						if (xText.getString() == xTextCursor.getString())
						{
							cellFound = true;
						}
						if (cellFound)
						{
							// Collection begins at the matching cell, so cells to its left in the
							// row are not copied. It stops at the first name whose row differs
							// from the first collected one.
							if (selCell.Count > 0 && TableCell.GetRow(cellNames[i]) != TableCell.GetRow(selCell[0]))
								break;
							selCell.Add(cellNames[i]);
						}
					}
				}

			}
            // The enumeration stops at the table that held the match; selCell holds the cells of
            // the matched row.
            if (cellFound)
            {
                XTableRows xTableRows = xTable.getRows();
                for (int i = 0; i < tableRows - 1; i++)
                {
                    // Every new row goes in right below the matched row (its 1-based number is the
                    // 0-based index after it). The copy loop then reads each selected cell and
                    // writes its text one row lower, which fills the freshly inserted row.
                    xTableRows.insertByIndex(TableCell.GetRow(selCell[0]), 1);
                    for (int j = 0; j < selCell.Count; j++)
                    {
                        XCell xCell = xTable.getCellByName(selCell[j]);
                        string strCell = ((XText)xCell).getString();

                        int column = TableCell.GetColumn(selCell[j]);
                        int row = TableCell.GetRow(selCell[j]);

                        XCell xCellBelow = xTable.getCellByName(TableCell.GetCell(column, row + 1));
                        ((XText)xCellBelow).setString(strCell);
                    }
                }
            }
		}

		public void InsertImageFile(string fileName)
		{
			// The path root is passed as the base for the conversion.
			string strURLFileName = urlConverter.getFileURLFromSystemPath
				(Path.GetPathRoot(fileName), fileName);
		
			XMultiServiceFactory xMultiServiceFactory = 
				(XMultiServiceFactory)writerDocument;
			
			object objInsertGraphic = xMultiServiceFactory.createInstance
				("com.sun.star.text.TextGraphicObject");
			
			XTextContent xTextContentGraph = (XTextContent)objInsertGraphic;
			
			XText xText = xTextRange.getText();
			
			// Absorb is true, so the graphic replaces the found text.
			xText.insertTextContent(xTextRange, xTextContentGraph, true);
			
			XPropertySet xPropertySetPic = (XPropertySet)objInsertGraphic;
			// The image source is set after the object is placed in the text.
			xPropertySetPic.setPropertyValue("GraphicURL", new Any(strURLFileName));
		}

		/// <summary>
		/// The file goes in at the found range, or at the end of the body text when konec is true.
		/// </summary>
		public void InsertFile(string fileName, bool konec)
		{
			string strURLFileName = urlConverter.getFileURLFromSystemPath
				(Path.GetPathRoot(fileName), fileName);

            XText xCellText = xTextRange.getText();
            XTextCursor xTextCursor = xCellText.createTextCursorByRange(xTextRange);

            if (konec == true)
            {
                // Puts the cursor at the end of the document text, so the inserted file goes after
                // everything there.
                xTextCursor = writerDocument.getText().createTextCursor();
                xTextCursor.gotoEnd(false);
            }
            XDocumentInsertable xDocumentInsertable = (XDocumentInsertable) xTextCursor;

            PropertyValue[] loadProps;
            if (string.Equals(Path.GetExtension(fileName), ".rtf", StringComparison.CurrentCultureIgnoreCase))
            {
                loadProps = new PropertyValue[1];
                loadProps[0] = new unoidl.com.sun.star.beans.PropertyValue();
                loadProps[0].Name = "FilterName";
                loadProps[0].Value = new Any("Rich Text Format");
            }
            else
            {
                // No filter is named for files other than .rtf.
                loadProps = new PropertyValue[0];
            }
            xDocumentInsertable.insertDocumentFromURL(strURLFileName, loadProps);
		}
		
		/// <summary>
		/// Needs a loaded document, since it goes through that document's controller and frame.
		/// </summary>
		public void SetVisible(bool isVisible)
		{
			writerDocument.getCurrentController().getFrame().getContainerWindow().setVisible(isVisible);
		}

		public void Open(string fileName)
		{
			this.fileName = fileName;
			string strURLFileName;

			if (fileName == null)
			{
				// A null name opens a new, empty Writer document instead of a file.
				strURLFileName = "private:factory/swriter";
			}
			else
			{
				strURLFileName = urlConverter.getFileURLFromSystemPath
					(Path.GetPathRoot(fileName), fileName);
			}

			PropertyValue[] loadProps = new PropertyValue[0];
			// "_blank" loads into a new frame. Visibility is then applied from the constructor's
			// flag.
			writerDocument = (XTextDocument)appLoader.loadComponentFromURL
				(strURLFileName, "_blank", 0, loadProps);
			SetVisible(visible);
		}

		public void Open()
		{
			Open(null);
		}

        public void Save()
        {
            Save(null);
        }

        public void Save(string fileName)
        {
            Save(fileName, false);
        }

		public void Save(string fileName, bool pdfIso)
		{
			// Falls back to the name given to Open, so a document opened by name can be saved over
			// itself.
			if (fileName == null)
            {
                fileName = this.fileName;
            }

            string strURLFileName = urlConverter.getFileURLFromSystemPath
				(Path.GetPathRoot(fileName), fileName);

            PropertyValue[] saveProps;
            // The extension alone picks the export filter; any other extension passes no
            // properties.
            string extension = Path.GetExtension(fileName);

            if (string.Equals(extension, ".rtf", StringComparison.CurrentCultureIgnoreCase))
            {
                saveProps = new PropertyValue[1];
                saveProps[0] = new unoidl.com.sun.star.beans.PropertyValue();
                saveProps[0].Name = "FilterName";
                saveProps[0].Value = new Any("Rich Text Format");
            }
            else if (string.Equals(extension, ".doc", StringComparison.CurrentCultureIgnoreCase))
            {
                saveProps = new PropertyValue[1];
                saveProps[0] = new unoidl.com.sun.star.beans.PropertyValue();
                saveProps[0].Name = "FilterName";
                saveProps[0].Value = new Any("MS Word 97");
            }
            else if (string.Equals(extension, ".pdf", StringComparison.CurrentCultureIgnoreCase))
            {
                PropertyValue[] pdfVersion = new PropertyValue[1];
                pdfVersion[0] = new PropertyValue();
                pdfVersion[0].Name = "SelectPdfVersion";
                // pdfIso chooses the SelectPdfVersion value: 1 when set, 0 when not.
                if (pdfIso)
                {
                    pdfVersion[0].Value = new Any(1);
                }
                else
                {
                    pdfVersion[0].Value = new Any(0);
                }

                saveProps = new PropertyValue[2];
                saveProps[0] = new unoidl.com.sun.star.beans.PropertyValue();
                saveProps[0].Name = "FilterName";
                saveProps[0].Value = new Any("writer_pdf_Export");
                saveProps[1] = new unoidl.com.sun.star.beans.PropertyValue();
                saveProps[1].Name = "FilterData";
                // FilterData is wrapped with its array type so the Any carries a PropertyValue
                // sequence.
                saveProps[1].Value = new Any(pdfVersion.GetType(), pdfVersion);
            }
            else
            {
                saveProps = new PropertyValue[0];
            }

			XStorable xStoreable = (XStorable)writerDocument;
			// storeToURL writes to the given URL and leaves the document's own location as it was.
			xStoreable.storeToURL(strURLFileName, saveProps);
		}

		/// <summary>
		/// Only the document is disposed; the loader and converter remain, so Open can be called
		/// again.
		/// </summary>
		public void Quit()
		{
			XComponent xComponent = (XComponent) writerDocument;
			xComponent.dispose();
			writerDocument = null;
		}

		public int GetWordCount()
		{
			XText text = writerDocument.getText();
			// Returns the number of characters in the body text, not a count of words.
			return text.getString().Length;
		}
		
		public void NewPage()
		{
			XText xTextBeg = xTextRange.getText();
			XTextCursor xTextCursor = xTextBeg.createTextCursorByRange(xTextRange);
			XPropertySet xCursorProps = (XPropertySet)xTextCursor;
			// The break property is set on a cursor over the found range. The paragraph break is
			// then inserted with absorb true, so it takes the place of the text the cursor covers.
			xCursorProps.setPropertyValue ("BreakType", new Any(5));
			xTextBeg.insertControlCharacter(xTextCursor, 
				ControlCharacter.PARAGRAPH_BREAK, true);
		}

		public float GetFontSize()
		{
			XPropertySet xProperty = (XPropertySet) xTextRange;
			// The unboxing cast requires the CharHeight value to arrive as a float.
			float sizeF = (float) xProperty.getPropertyValue("CharHeight").Value;
			return sizeF;
		}

		public Orientation GetOrientation()
		{
			Orientation orientation = Orientation.Horizontal;
			
			return orientation;
		}

		/// <summary>
		/// Returns null for every input.
		/// </summary>
		private string GetContentFile(string strFileName)
		{
			string strContentFile = null;
			return strContentFile;
		}

		/// <summary>
		/// Returns true exactly once after construction or InitSectionList, then false until the
		/// list is reset.
		/// </summary>
		public bool NextSection()
		{
			bool bNextSection;
			if (sectionListIndex == -1) 
			{
				sectionListIndex += 1;
				bNextSection = true;
			}
			else 
			{
				bNextSection = false;
			}
			return bNextSection;
		}

		/// <summary>
		/// Returns false on every call.
		/// </summary>
		public bool NextHeaderFooter()
		{
			bool bNextHeaderFooter = false;
			return bNextHeaderFooter;
		}

		/// <summary>
		/// Returns false on every call.
		/// </summary>
		public bool NextShape()
		{
			bool bNextShape = false;
			return bNextShape;
		}

		/// <summary>
		/// Lets NextSection report its single section again.
		/// </summary>
		public void InitSectionList()
		{
			sectionListIndex = -1;
		}

		public void InitHeaderFooterList()
		{	
		}

		public void InitShapeList	()
		{
		}

	}
}
