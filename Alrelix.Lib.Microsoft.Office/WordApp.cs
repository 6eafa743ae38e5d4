/*
 * Drives a Word application started over COM. It holds one current document: Open creates or loads
 * it, Save writes it (Word formats chosen by extension, or a PDF export), and Quit closes it
 * without saving before ending Word. Editing works through shared cursors: each Init*List method
 * fills a list of sections, non-empty headers and footers, or shapes with alternative text, and
 * each Next* call moves one list forward and sets the current item that GetRange reads for a
 * DocumentRange. A separate shared textRange is set by the text Find or by InsertFile at the
 * document end, and the single-text Replace, image, page break, table and font and orientation
 * members then act on it. So the usual order is Open, then an Init and a Next call before any
 * DocumentRange method, and a Find before the textRange methods.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Word = Microsoft.Office.Interop.Word; 

namespace Alrelix.Lib.Microsoft.Office
{
	/// <summary>
	/// Trieda pre pracu s programom Microsoft Word.
	/// </summary>
	public class WordApp
	{
		#region Enums
		
		/// <summary>
		/// Smer orientacie textu.
		/// </summary>
		public enum Orientation
		{
			/// <summary>
			/// Only these three directions are reported; GetOrientation reduces Word's text
			/// orientations to them.
			/// </summary>
			Horizontal,
			Downward,
			Upward
		}
		
		/// <summary>
		/// Rozsah v dokumente.
		/// </summary>
		public enum DocumentRange
		{
			/// <summary>
			/// Selects which current item GetRange reads: the section, header or footer, or shape
			/// last set by NextSection, NextHeaderFooter or NextShape.
			/// </summary>
			Section = 0,
			HeaderFooter = 1,
			Shape = 2
		}
		
		#endregion
		
		#region Variables
		
		/// <summary>
		/// Instencia aplikacie Microsoft Word.
		/// </summary>
		private Word.Application wordApplication;
		
		/// <summary>
		/// Dokument.
		/// </summary>
		protected Word.Document wordDocument;
		
		/// <summary>
		/// Rozsah.
		/// </summary>
		private Word.Range textRange;
		
		/// <summary>
		/// Je vlozeny zdielany dokument.
		/// </summary>
		private bool isInsertHeaderFooterFile;
		
		/// <summary>
		/// Sekcia
		/// </summary>
		private Word.Section section;
		
		/// <summary>
		/// Hlavicka a paticka
		/// </summary>
		private Word.HeaderFooter headerFooter;
		
		/// <summary>
		/// AutoTvary.
		/// </summary>
		private Word.Shape shape;
		
		/// <summary>
		/// Zoznam sekcii.
		/// </summary>
		private List<Word.Section> sectionList = new List<Word.Section>();
		
		/// <summary>
		/// Compareser zoznamu sekcii.
		/// </summary>
		private int sectionListIndex = -1;
		
		/// <summary>
		/// Zoznam hlaviciek a pati.
		/// </summary>
		private List<Word.HeaderFooter> headerFooterList = new List<Word.HeaderFooter>();
		
		/// <summary>
		/// Compareser zoznamu hlaviciek a pati.
		/// </summary>
		private int headerFooterListIndex = -1;
		
		/// <summary>
		/// Zoznam tvarov.
		/// </summary>
		private List<Word.Shape> shapeList = new List<Word.Shape>();
		
		/// <summary>
		/// Compareser zoznamu tvarov.
		/// </summary>
		private int shapeListIndex = -1;
		
		#region Parameters
		
		/// <summary>
		/// Passed by ref for optional COM parameters; Type.Missing makes Word use its own default
		/// for each one.
		/// </summary>
		object oMissing = Type.Missing;
		
		object oTrue = true;
		
		/// <summary>
		/// Passed as ConfirmConversions in InsertFile so Word inserts a file without showing its
		/// conversion prompt.
		/// </summary>
		object oFalse = false;
		
		#endregion
		
		#endregion
		
		#region Constructor
		
		/// <summary>
		/// Vytvori novu instenciu programu Microsoft Word.
		/// </summary>
		/// <param name="visible">Viditelny.</param>
		public WordApp(bool visible) 
		{
			// Starts Word through COM; Quit is the member here that ends it.
			this.wordApplication = new Word.Application();
			this.wordApplication.Visible = visible;
		}
		
		#endregion
		
		#region Open
		
		/// <summary>
		/// Nacita dokument.
		/// </summary>
		/// <param name="fileName">Nazov dokumentu.</param>
		public void Open(string fileName) 
		{
			// Boxed because the interop Open takes every argument by ref as object.
			object oFileName = fileName;
			// A null or empty name creates a new blank document instead; either way the result
			// replaces wordDocument without closing the document it held before.
			if (fileName != null && fileName.Length > 0) {
				this.wordDocument = this.wordApplication.Documents.Open(ref oFileName, ref oMissing, ref oMissing, ref oMissing,
				                                                        ref oMissing, ref oMissing, ref oMissing, ref oMissing,
				                                                        ref oMissing, ref oMissing, ref oMissing, ref oMissing,
				                                                        ref oMissing, ref oMissing, ref oMissing, ref oMissing);
			} else {
				this.wordDocument = this.wordApplication.Documents.Add(ref oMissing, ref oMissing, ref oMissing, ref oMissing);
			}
		}
		
		#endregion
		
		#region Save
		
		/// <summary>
		/// Ulozi dokument.
		/// </summary>
		public void Save() 
		{
			// A null name falls through to a plain Save of the document under its current name and
			// format.
			this.Save(null);
		}
		
		/// <summary>
		/// Ulozi dokument pod novym menom.
		/// </summary>
		/// <param name="fileName">If set filename will be considered as "Save As" else "Save"</param>
		public void Save(string fileName)
		{
			this.Save(fileName, false);
		}
		
		/// <summary>
		/// Ulozi dokument pod novym menom.
		/// </summary>
		/// <param name="fileName">If set filename will be considered as "Save As" else "Save"</param>
		/// <param name="pdfIso">Export format ISO specific</param>
		public void Save(string fileName, bool pdfIso)
		{
			// Only a non-empty name takes the save-as or export path; null or empty goes to the
			// plain Save at the end.
			if (fileName != null && fileName.Length > 0) {
				//SaveAs for not PDF export formats
				object formatFound;
				// The extension match ignores case, so ".DOC" or ".Pdf" choose the format of ".doc"
				// or ".pdf".
				switch(Path.GetExtension(fileName).ToLowerInvariant())
				{
					case ".doc":
						formatFound = Word.WdSaveFormat.wdFormatDocument97;
						break;
					case ".docx":
						formatFound = Word.WdSaveFormat.wdFormatDocumentDefault;
						break;
					case ".rtf":
						formatFound = Word.WdSaveFormat.wdFormatRTF;
						break;
					case ".txt":
						formatFound = Word.WdSaveFormat.wdFormatText;
						break;
					case ".pdf":
						formatFound = Word.WdSaveFormat.wdFormatPDF;
						break;
					// Any other extension, or none, saves as RTF while keeping the given name, so
					// "report.odt" becomes an RTF file named report.odt.
					default:
						formatFound = Word.WdSaveFormat.wdFormatRTF;
						break;
                }

                #region exportPDF
                // PDF is written with ExportAsFixedFormat and the method returns early, so the
                // document is not renamed or re-saved under the PDF name.
                if(((Word.WdSaveFormat)formatFound).Equals(Word.WdSaveFormat.wdFormatPDF))
				{
                    Word.WdExportFormat pdfFormat = Word.WdExportFormat.wdExportFormatPDF;
                    bool context = false;
                    Word.WdExportOptimizeFor optimizeFor = Word.WdExportOptimizeFor.wdExportOptimizeForPrint;
                    Word.WdExportRange pages = Word.WdExportRange.wdExportAllDocument;
                    // With the whole document chosen as the export range, from and to are not
                    // used.
                    int from = 0;
                    int to = 0;
                    Word.WdExportItem itemsToBePubulished = Word.WdExportItem.wdExportDocumentContent;
                    bool documentStructure = true;
                    bool accessibility = true;
                    Word.WdExportCreateBookmarks createBookmarksIn = Word.WdExportCreateBookmarks.wdExportCreateWordBookmarks;
                    bool docProps = false;
                    bool textFields = true;
                    bool printExpanded = false;
                    // The ISO flag only turns on document properties and expanded print output;
                    // every other export setting stays as set above and documentStandard stays
                    // missing.
                    if (pdfIso)
                    {
                        docProps = true;
                        printExpanded = true;
                    }
                    object documentStandard = Type.Missing;

                    this.wordDocument.ExportAsFixedFormat(fileName, pdfFormat, context, optimizeFor,
                                                        pages, from, to, itemsToBePubulished, documentStructure,
                                                        accessibility, createBookmarksIn, docProps, textFields,
                                                        printExpanded, ref documentStandard);
                    return;
                }
                #endregion

                object oFileName = fileName;
                object fileFormat = formatFound;
                object lockComments = Type.Missing, password = Type.Missing, addToRecentFiles = Type.Missing,
                writePassword = Type.Missing, readOnlyRecommended = Type.Missing, embedTrueTypeFonts = Type.Missing,
                saveNativePictureFormat = Type.Missing, saveFormsData = Type.Missing, saveAsAOCELetter = Type.Missing,
                encoding = Type.Missing, insertLineBreaks = Type.Missing, allowSubstitutions = Type.Missing,
                lineEnding = Type.Missing, addBiDiMarks = Type.Missing;


                // Every option besides the name and the chosen format is left to Word's default.
                this.wordDocument.SaveAs(ref oFileName, ref fileFormat, ref lockComments, ref password, ref addToRecentFiles,
                                         ref writePassword, ref readOnlyRecommended, ref embedTrueTypeFonts,
                                         ref saveNativePictureFormat, ref saveFormsData, ref saveAsAOCELetter,
                                         ref encoding, ref insertLineBreaks, ref allowSubstitutions, ref lineEnding,
                                         ref addBiDiMarks);
            }
			else
				this.wordDocument.Save();
				
		}
		
		
		#endregion
		
		#region Print
		
		/// <summary>
		/// Vytlaci dokument.
		/// </summary>
		public void PrintDocument()
		{
			// Every PrintOut argument is Type.Missing, so Word prints the whole document with its
			// default settings.
			object Background = Type.Missing, Append = Type.Missing, Range = Type.Missing, OutputFileName = Type.Missing,
			From = Type.Missing, To = Type.Missing, Item = Type.Missing, Copies = Type.Missing, Pages = Type.Missing,
			PageType = Type.Missing, PrintToFile = Type.Missing, Collate = Type.Missing, ActivePrinterMacGX = Type.Missing,
			ManualDuplexPrint = Type.Missing, PrintZoomColumn = Type.Missing, PrintZoomRow = Type.Missing,
			PrintZoomPaperWidth = Type.Missing, PrintZoomPaperHeight = Type.Missing;
			this.wordDocument.PrintOut(ref Background, ref Append, ref Range, ref OutputFileName, ref From, ref To, ref Item,
			                      ref Copies, ref Pages, ref PageType, ref PrintToFile, ref Collate, ref ActivePrinterMacGX,
			                      ref ManualDuplexPrint, ref PrintZoomColumn, ref PrintZoomRow, ref PrintZoomPaperWidth, ref PrintZoomPaperHeight);
		}
		
		/// <summary>
		/// Vytlaci dokument.
		/// </summary>
		/// <param name="background">Pozadie.</param>
		public void PrintDocument(bool background)
		{
			// Only Background is set; with true, PrintOut can return before printing has finished.
			object Background = background, Append = Type.Missing, Range = Type.Missing, OutputFileName = Type.Missing,
			From = Type.Missing, To = Type.Missing, Item = Type.Missing, Copies = Type.Missing, Pages = Type.Missing,
			PageType = Type.Missing, PrintToFile = Type.Missing, Collate = Type.Missing, ActivePrinterMacGX = Type.Missing,
			ManualDuplexPrint = Type.Missing, PrintZoomColumn = Type.Missing, PrintZoomRow = Type.Missing,
			PrintZoomPaperWidth = Type.Missing, PrintZoomPaperHeight = Type.Missing;
			this.wordDocument.PrintOut(ref Background, ref Append, ref Range, ref OutputFileName, ref From, ref To, ref Item,
			                      ref Copies, ref Pages, ref PageType, ref PrintToFile, ref Collate, ref ActivePrinterMacGX,
			                      ref ManualDuplexPrint, ref PrintZoomColumn, ref PrintZoomRow, ref PrintZoomPaperWidth, ref PrintZoomPaperHeight);
		}
		
		#endregion

		#region Quit
		
		/// <summary>
		/// Vypne program Microsoft Word.
		/// </summary>
		public void Quit() 
		{
			object SaveChanges = false, OriginalFormat = Type.Missing, RouteDocument = Type.Missing;
			// The document, if one is open, is closed before the application quits, without saving
			// and so without a save prompt. Changes that should be kept must be saved first.
			try {
				if (this.wordDocument != null)
					this.wordDocument.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
			} finally {
				// The finally block quits Word even when Close throws, and its false SaveChanges
				// also closes unsaved any other documents still open in this Word, such as ones
				// replaced by a later Open.
				object saveChanges = false, originalFormat = Type.Missing, routeDocument = Type.Missing;
				this.wordApplication.Quit(ref saveChanges, ref originalFormat, ref routeDocument);
			}
		}
		
		#endregion
		#region Open2
		
		/// <summary>
		/// Nastavi viditelnost.
		/// </summary>
		/// <param name="isVisible">Viditelnost.</param>
		public void SetVisible(bool isVisible) 
		{
			this.wordApplication.Visible = isVisible;
		}
		
		/// <summary>
		/// Vytvori novy dokument.
		/// </summary>
		public void Open() 
		{
			// Same as Open with a null or empty name: a blank document replaces wordDocument.
			this.wordDocument = this.wordApplication.Documents.Add(ref oMissing, ref oMissing, ref oMissing, ref oMissing);
		}
		
		#endregion
		
		#region Replace
		
		/// <summary>
		/// Nahradi text.
		/// </summary>
		/// <param name="section">Sekucia.</param>
		/// <param name="strFind">Text ktory bude hladany.</param>
		/// <param name="strReplace">Text ktory bude nahradeny.</param>
		public void Replace(DocumentRange section, string strFind, string strReplace) 
		{
			object findText = strFind;
			object matchCase = true;
			object matchWholeWord = true;
			// With wildcards on, characters such as ?, * and brackets in strFind act as pattern
			// symbols, so literal ones must be escaped with a backslash.
			object matchWildcards = true;
			object matchSoundsLike = false;
			object matchAllWordForms = false;
			object forward = true;
			// False is passed where Word expects a wrap mode, so the search stops at the end of
			// the range rather than wrapping round.
			object wrap = false;
			object format = false;
			object replaceWith = strReplace;
			// wdReplaceAll replaces every match in one call; the boolean result of Execute is not
			// used.
			object replace = Word.WdReplace.wdReplaceAll;
			object matchKashida = false;
			object matchDiacritics = false;
			object matchAlefHamza = false;
			object matchControl = false;
			
			// GetRange needs NextSection, NextHeaderFooter or NextShape to have set the matching
			// current item first; otherwise that field is null and this throws.
			Word.Range range = GetRange(section);
			range.Find.Execute(ref findText, ref matchCase,
			                   ref matchWholeWord, ref matchWildcards, ref matchSoundsLike,
			                   ref matchAllWordForms, ref forward,
			                   ref wrap, ref format, ref replaceWith, ref replace,
			                   ref matchKashida, ref matchDiacritics, ref matchAlefHamza, ref matchControl);
		}

		/// <summary>
		/// Nahradi text.
		/// </summary>
		/// <param name="strFind">Text ktory bude hladany.</param>
		/// <param name="strReplace">Text ktory bude nahradeny.</param>
		public void Replace(string strFind, string strReplace) 
		{
			// This overload works on the application's Selection, not on a DocumentRange, so it
			// searches from wherever Word's selection currently is.
			object findText = strFind;
			object matchCase = true;
			object matchWholeWord = true;
			object matchWildcards = true;
			object matchSoundsLike = false;
			object matchAllWordForms = false;
			object forward = true;
			object wrap = false;
			object format = false;
			// The replacement text comes from Replacement.Text, which is set below, so replaceWith
			// is left missing.
			object replaceWith = oMissing;
			object replace = Word.WdReplace.wdReplaceAll;
			object matchKashida = false;
			object matchDiacritics = false;
			object matchAlefHamza = false;
			object matchControl = false;
			
			// Clearing replacement formatting stops formatting left over from an earlier search on
			// the selection from being applied to the replacement.
			this.wordApplication.Selection.Find.Replacement.ClearFormatting();
			this.wordApplication.Selection.Find.Replacement.Text = strReplace;
			this.wordApplication.Selection.Find.Execute(ref findText, ref matchCase,
			                                       ref matchWholeWord, ref matchWildcards, ref matchSoundsLike,
			                                       ref matchAllWordForms, ref forward,
			                                       ref wrap, ref format, ref replaceWith, ref replace,
			                                       ref matchKashida, ref matchDiacritics, ref matchAlefHamza, ref matchControl);
		}
		
		/// <summary>
		/// Nahradi text.
		/// </summary>
		/// <param name="section">Sekcia.</param>
		/// <param name="strReplace">Text.</param>
		/// <param name="start">Start.</param>
		/// <param name="count">Pocet.</param>
		public void Replace(DocumentRange section, string strReplace, int start, int count) 
		{
			// Positions are character offsets in that item's story; start 10 and count 5 replace
			// the five characters 10 to 14 with strReplace, which may be of any length.
			Word.Range range = GetRange(section);
			range.Start = start;
			range.End = start + count;
			range.Text = strReplace;
		}
		
		#endregion
		
		#region Find
		
		/// <summary>
		/// Vyhlada zadani text.
		/// </summary>
		/// <param name="section">Sekcia.</param>
		/// <param name="strFind">Hladany text.</param>
		/// <returns>String.</returns>
		public string Find(DocumentRange section, string strFind) 
		{
			// Returns null when nothing matches.
			string str = null;
			
			// The searched range is kept in textRange, so the single-text Replace and the other
			// textRange members act on the match afterwards.
			this.textRange = GetRange(section);
			this.textRange.Find.ClearFormatting();
			// Wildcards are on here too, so strFind is a Word wildcard pattern.
			this.textRange.Find.MatchWildcards = true;
			this.textRange.Find.Text = strFind;
			
			object oMissing = Type.Missing, oTextRange = Type.Missing, oReplacement = Type.Missing;
			// The search text and wildcard setting come from the Find properties set above; on
			// success Word narrows textRange to the matched text, and that text is returned.
			if (this.textRange.Find.Execute(ref oMissing, ref oMissing, ref oMissing, ref oMissing,
			                                ref oMissing, ref oMissing, ref oMissing, ref oMissing,
			                                ref oMissing, ref oTextRange, ref oReplacement, ref oMissing,
			                                ref oMissing, ref oMissing, ref oMissing)) 
			{
				str = this.textRange.Text;
			}
			
			return str;
		}
		
		#endregion
		
		#region Replace2
		
		/// <summary>
		/// Nahradi text.
		/// </summary>
		/// <param name="str">Text.</param>
		public void Replace(string str) 
		{
			// Overwrites whatever textRange currently spans, normally the match from the last
			// Find, so Find or InsertFile with konec set must have run first or textRange is null.
			this.textRange.Text = str;
		}
		
		#endregion
		
		#region InsertFile
		
		/// <summary>
		/// Vlozi subor.
		/// </summary>
		/// <param name="strFileName">Nazov suboru.</param>
		/// <param name="konec">Existuje koniec?</param>
		public void InsertFile(string strFileName, bool konec) 
		{
			// With konec set, the whole-document range is taken and moved by EndOf so the file
			// goes after the existing content; without it, the insertion point is textRange as an
			// earlier Find left it.
			if (konec) {
				this.textRange = this.wordDocument.Range(ref oMissing, ref oMissing);
				object oUnit = Type.Missing;
				object oCount = Type.Missing;
				this.textRange.EndOf(ref oUnit, ref oCount);
			}
			
			// Inside a list, only the file's plain text, trimmed of leading and trailing
			// whitespace, replaces the range; elsewhere the whole file is inserted with its own
			// formatting.
			if (this.textRange.ListFormat.List != null) {
				this.textRange.Text = GetContentFile(strFileName).Trim();
			} else {
				object range = oMissing;
				object confirmConversions = oFalse;
				// A missing Range argument inserts the whole file rather than a named part of it.
				textRange.InsertFile(strFileName, ref range, ref confirmConversions,
				                     ref oMissing, ref oMissing);
			}
			// Headers and footers are merged only for this instance's first non-end insertion.
			if (!konec && !isInsertHeaderFooterFile) {
				this.MergeHeaderFooter(strFileName);
				isInsertHeaderFooterFile = true;
			}
		}
		
		/// <summary>
		/// Vlozi subor so zadanim obauzkom.
		/// </summary>
		/// <param name="strFileName">Nazov suboru.</param>
		public void InsertImageFile(string strFileName)
		{
			// Clears the range first so the picture takes the place of the text textRange held,
			// such as a match from Find.
			this.textRange.Text = "";
			object LinkToFile = Type.Missing, SaveWithDocument = Type.Missing, Range = Type.Missing;
			this.textRange.InlineShapes.AddPicture(strFileName, ref LinkToFile, ref SaveWithDocument, ref Range);
		}
		
		/// <summary>
		/// Vlozi novu stranku.
		/// </summary>
		public void NewPage() 
		{
			// The form feed character is Word's manual page break; it replaces the current
			// textRange text.
			this.textRange.Text = "\f";
		}
		
		#endregion
		
		#region GetRange
		
		/// <summary>
		/// Vrati objekt rozsahu.
		/// </summary>
		/// <param name="documentRange">Rozsah.</param>
		/// <returns>Rozsah.</returns>
		public Word.Range GetRange(DocumentRange documentRange)
		{
			// A DocumentRange value outside the three cases returns null; Shape reads the text
			// inside the shape's text frame.
			Word.Range range = null;
			switch (documentRange) {
				case DocumentRange.Section:
					range = section.Range;
					break;
				case DocumentRange.HeaderFooter:
					range = headerFooter.Range;
					break;
				case DocumentRange.Shape:
					range = shape.TextFrame.TextRange;
					break;
			}
			return range;
		}
		
		#endregion
		
		#region Find2
		
		/// <summary>
		/// Vyhlada text.
		/// </summary>
		/// <param name="section">Sekcia.</param>
		/// <param name="strFind">Hladany text.</param>
		/// <param name="start">Start.</param>
		/// <returns>Start.</returns>
		public int Find(DocumentRange section, string strFind, int start) 
		{
			// Returns the start of the first match at or after start, or -1 when the first search
			// finds nothing.
			int pos = -1;
			Word.Range range = GetRange(section);
			// Only Start is moved, so the search runs from start to the end of the item's range.
			range.Start = start;
			range.Find.ClearFormatting();
			range.Find.Text = strFind;
			// Each successful Execute narrows range to a match; the loop repeats while that match
			// begins before start, and a failed search ends it with pos at its last value.
			do {
				object oMissing = Type.Missing, oTextRange = Type.Missing, oReplacement = Type.Missing;
				if (!range.Find.Execute(ref oMissing, ref oMissing, ref oMissing, ref oMissing,
				                        ref oMissing, ref oMissing, ref oMissing, ref oMissing,
				                        ref oMissing, ref oTextRange, ref oReplacement, ref oMissing,
				                        ref oMissing, ref oMissing, ref oMissing))
				{
					break;
				}
				pos = range.Start;
			} while (pos < start);
			return pos;
		}
		
		#endregion
		
		#region GetString
		
		/// <summary>
		/// Vrati rozsah ako text.
		/// </summary>
		/// <param name="section">Sekcia.</param>
		/// <param name="start">Start.</param>
		/// <param name="count">Pocet.</param>
		/// <returns>Text.</returns>
		public string GetString(DocumentRange section, int start, int count) 
		{
			string text;
			// Uses the same offsets as the positional Replace: start 3 and count 4 return
			// characters 3 to 6 of the current item's story.
			Word.Range range = GetRange(section);
			range.Start = start;
			range.End = start + count;
			text = range.Text;
			return text;
		}
		
		#endregion
		
		#region Table
		
		/// <summary>
		/// Tabulka.
		/// </summary>
		/// <param name="tableRows">Riadky tabulky.</param>
		public void Table(int tableRows)
		{
			// Extends textRange's end by one table row and copies that span through the clipboard,
			// then pastes it tableRows − 1 times: 4 gives three pastes, 1 or less gives none.
			this.textRange.MoveEnd(Word.WdUnits.wdRow, 1);
			this.textRange.Copy();
			for (int i = 0; i < tableRows - 1; i++)
				this.textRange.Paste();
		}
		
		#endregion
		
		#region MergeHeaderFooter
		
		/// <summary>
		/// Spoji hlavicky.
		/// </summary>
		/// <param name="strFileName">Nazov suboru.</param>
		private void MergeHeaderFooter(string strFileName) 
		{
			// Opens the source file as a second document; it is closed at the end with Word's
			// default save handling.
			object FileName = strFileName, ConfirmConversions = Type.Missing, ReadOnly = Type.Missing, AddToRecentFiles = Type.Missing,
			PasswordDocument = Type.Missing, PasswordTemplate = Type.Missing, Revert = Type.Missing,
			WritePasswordDocument = Type.Missing, WritePasswordTemplate = Type.Missing, Format = Type.Missing,
			Encoding = Type.Missing, Visible = Type.Missing, OpenAndRepair = Type.Missing, DocumentDirection = Type.Missing,
			NoEncodingDialog = Type.Missing, XMLTransform = Type.Missing;
			
			Word.Document doc = this.wordApplication.Documents.Open(ref FileName, ref ConfirmConversions, ref ReadOnly,
			                                                       ref AddToRecentFiles, ref PasswordDocument,
			                                                       ref PasswordTemplate, ref Revert,
			                                                       ref WritePasswordDocument, ref WritePasswordTemplate,
			                                                       ref Format, ref Encoding, ref Visible, ref OpenAndRepair,
			                                                       ref DocumentDirection, ref NoEncodingDialog, ref XMLTransform);
			// Hides the source document's window so it does not show while the merge runs.
			doc.ActiveWindow.Visible = false;
			// isMerg is set once any header or footer has been copied and is never reset, so from
			// then on the page setup switches are copied for every later section pair as well.
			bool isMerg = false;
			Word.WdHeaderFooterIndex wdHeaderFooterFirstPage = Word.WdHeaderFooterIndex.wdHeaderFooterFirstPage;
			Word.WdHeaderFooterIndex wdHeaderFooterPrimary = Word.WdHeaderFooterIndex.wdHeaderFooterPrimary;
			Word.WdHeaderFooterIndex wdHeaderFooterEven = Word.WdHeaderFooterIndex.wdHeaderFooterEvenPages;
			// Every source section is paired with every target section, so 2 source and 3 target
			// sections give 6 pairs; for each kind, the last source section holding it decides
			// what each target section ends up with.
			foreach (Word.Section sectionFrom in doc.Sections) {
				foreach (Word.Section sectionTo in this.wordDocument.Sections) {
					// A story is copied only if it exists and its range ends past position 1,
					// which skips empty ones; each copy goes through the system clipboard.
					if (sectionFrom.Headers[wdHeaderFooterFirstPage].Exists &&
					    sectionFrom.Headers[wdHeaderFooterFirstPage].Range.End > 1) {
						sectionFrom.Headers[wdHeaderFooterFirstPage].Range.Copy();
						sectionTo.Headers[wdHeaderFooterFirstPage].Range.Paste();
						isMerg = true;
					}
					if (sectionFrom.Headers[wdHeaderFooterPrimary].Exists &&
					    sectionFrom.Headers[wdHeaderFooterPrimary].Range.End > 1) {
						sectionFrom.Headers[wdHeaderFooterPrimary].Range.Copy();
						sectionTo.Headers[wdHeaderFooterPrimary].Range.Paste();
						isMerg = true;
					}
					if (sectionFrom.Headers[wdHeaderFooterEven].Exists &&
					    sectionFrom.Headers[wdHeaderFooterEven].Range.End > 1) {
						sectionFrom.Headers[wdHeaderFooterEven].Range.Copy();
						sectionTo.Headers[wdHeaderFooterEven].Range.Paste();
						isMerg = true;
					}
						
					if (sectionFrom.Footers[wdHeaderFooterFirstPage].Exists &&
					    sectionFrom.Footers[wdHeaderFooterFirstPage].Range.End > 1) {
						sectionFrom.Footers[wdHeaderFooterFirstPage].Range.Copy();
						sectionTo.Footers[wdHeaderFooterFirstPage].Range.Paste();
						isMerg = true;
					}
					if (sectionFrom.Footers[wdHeaderFooterPrimary].Exists &&
					    sectionFrom.Footers[wdHeaderFooterPrimary].Range.End > 1) {
						sectionFrom.Footers[wdHeaderFooterPrimary].Range.Copy();
						sectionTo.Footers[wdHeaderFooterPrimary].Range.Paste();
						isMerg = true;
					}
					if (sectionFrom.Footers[wdHeaderFooterEven].Exists &&
					    sectionFrom.Footers[wdHeaderFooterEven].Range.End > 1) {
						sectionFrom.Footers[wdHeaderFooterEven].Range.Copy();
						sectionTo.Footers[wdHeaderFooterEven].Range.Paste();
						isMerg = true;
					}
					if (isMerg) {
						// The first-page and odd/even switches are copied so the pasted first-page
						// and even-page stories are actually used.
						sectionTo.PageSetup.DifferentFirstPageHeaderFooter = sectionFrom.PageSetup.DifferentFirstPageHeaderFooter;
						sectionTo.PageSetup.OddAndEvenPagesHeaderFooter = sectionFrom.PageSetup.OddAndEvenPagesHeaderFooter;
					}
				}
			}
			{
				object SaveChanges = Type.Missing, OriginalFormat = Type.Missing, RouteDocument = Type.Missing;
				doc.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
			}
		}
		
		#endregion
		
		#region API2
		
		/// <summary>
		/// Veklost fontu.
		/// </summary>
		/// <returns>Velkost fontu.</returns>
		public float GetFontSize()
		{
			// Reads the font size of whatever textRange spans after Find or InsertFile.
			return this.textRange.Font.Size;
		}
		
		/// <summary>
		/// Smer textu.
		/// </summary>
		/// <returns>Smer.</returns>
		public Orientation GetOrientation()
		{
			Orientation orientation = Orientation.Horizontal;
			// Any error while reading the orientation is swallowed and Horizontal is returned,
			// just as for every orientation other than downward and upward.
			try {
				switch (this.textRange.Orientation) {
					case Word.WdTextOrientation.wdTextOrientationDownward:
						orientation = Orientation.Downward;
						break;
					case Word.WdTextOrientation.wdTextOrientationUpward:
						orientation = Orientation.Upward;
						break;
				}
			} catch {}
			return orientation;
		}
		
		#endregion
		
		#region GetContentFile
		
		/// <summary>
		/// Vrati obsah suboru.
		/// </summary>
		/// <param name="strFileName">Nazov suboru.</param>
		/// <returns>String.</returns>
		private string GetContentFile(string strFileName) 
		{
			// Used by InsertFile for list targets: it opens the file hidden, takes the main story
			// as plain text and closes the file, so formatting, headers and footers are dropped.
			object FileName = strFileName;
			string str = null;
			Word.Document doc = this.wordApplication.Documents.Open(ref FileName, ref oMissing, ref oMissing, ref oMissing,
			                                                        ref oMissing, ref oMissing, ref oMissing, ref oMissing,
			                                                        ref oMissing, ref oMissing, ref oMissing, ref oMissing,
			                                                        ref oMissing, ref oMissing, ref oMissing, ref oMissing);
			doc.ActiveWindow.Visible = false;
			str = doc.Content.Text;
			
			object SaveChanges = Type.Missing, OriginalFormat = Type.Missing, RouteDocument = Type.Missing;
			doc.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
			
			return str;
		}
		
		#endregion
		
		#region NextSection
		
		/// <summary>
		/// Dalsia sekcia.
		/// </summary>
		/// <returns>True.</returns>
		public bool NextSection() 
		{
			// The index starts at -1 after InitSectionList, so the first call selects item 0; with
			// two sections the calls return true, true, then false, and after false section still
			// points at the last item.
			bool isNext;
			if (this.sectionList.Count > this.sectionListIndex + 1) {
				this.sectionListIndex++;
				this.section = this.sectionList[this.sectionListIndex];
				isNext = true;
			} else {
				isNext = false;
			}
			return isNext;
		}
		
		/// <summary>
		/// Dalsia hlavicka alebo paticka.
		/// </summary>
		/// <returns>True.</returns>
		public bool NextHeaderFooter() 
		{
			// Same cursor as NextSection, over the header and footer list filled by
			// InitHeaderFooterList.
			bool isNext;
			if (this.headerFooterList.Count > this.headerFooterListIndex + 1) {
				this.headerFooterListIndex++;
				this.headerFooter = this.headerFooterList[this.headerFooterListIndex];
				isNext = true;
			} else {
				isNext = false;
			}
			return isNext;
		}
		
		/// <summary>
		/// Dalsi tvar.
		/// </summary>
		/// <returns>True.</returns>
		public bool NextShape() 
		{
			// Same cursor over the shape list; only shapes with alternative text are in it.
			bool isNext;
			if (this.shapeList.Count > this.shapeListIndex + 1) {
				this.shapeListIndex++;
				this.shape = this.shapeList[this.shapeListIndex];
				isNext = true;
			} else {
				isNext = false;
			}
			return isNext;
		}
		
		#endregion
		
		#region InitList
		
		/// <summary>
		/// Inicializuje list.
		/// </summary>
		public void InitSectionList() 
		{
			// Resets the cursor to -1, so NextSection must run before any Section range use;
			// sections are captured now, so ones added later are not listed.
			this.sectionList.Clear();
			this.sectionListIndex = -1;
			foreach (Word.Section sectionTo in this.wordDocument.Sections) {
				this.sectionList.Add(sectionTo);
			}
		}
		
		/// <summary>
		/// Inicializuje list.
		/// </summary>
		public void InitHeaderFooterList() 
		{
			// Keeps only headers and footers whose story is longer than one character; each
			// section adds its qualifying headers, then its qualifying footers.
			this.headerFooterList.Clear();
			this.headerFooterListIndex = -1;
			foreach (Word.Section sectionTo in this.wordDocument.Sections) {
				foreach (Word.HeaderFooter headerTo in sectionTo.Headers) {
					if (headerTo.Range.StoryLength > 1) {
						this.headerFooterList.Add(headerTo);
					}
				}
				foreach (Word.HeaderFooter footerTo in sectionTo.Footers) {
					if (footerTo.Range.StoryLength > 1) {
						this.headerFooterList.Add(footerTo);
					}
				}
			}
		}
		
		/// <summary>
		/// Inicializuje list.
		/// </summary>
		public void InitShapeList() 
		{
			// Shapes in the document body come first, then those in each section's headers and
			// footers, in section order.
			this.shapeList.Clear();
			this.shapeListIndex = -1;
			this.ShapeListAdd(this.wordDocument.Shapes);
			foreach (Word.Section sectionTo in this.wordDocument.Sections) {
				foreach (Word.HeaderFooter headerTo in sectionTo.Headers) {
					this.ShapeListAdd(headerTo.Shapes);
				}
				foreach (Word.HeaderFooter footerTo in sectionTo.Footers) {
					this.ShapeListAdd(footerTo.Shapes);
				}
			}
		}
		
		/// <summary>
		/// Pridava do zoznamu tvarov.
		/// </summary>
		/// <param name="shapes">Tvary.</param>
		private void ShapeListAdd(Word.Shapes shapes)
		{
			foreach (Word.Shape shapeTo in shapes) {
				// A shape without alternative text is left out, so alternative text is what makes
				// a shape reachable through NextShape.
				if (shapeTo.AlternativeText.Length > 0) {
					this.shapeList.Add(shapeTo);
				}
			}
		}
		
		#endregion
	}
}
