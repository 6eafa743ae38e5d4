// Stand-in for Microsoft Word and its automation objects (Microsoft.Office.Interop.Word), which
// need Word itself. Only the members the project calls, on a plain model: a document is the UTF-8
// text of its file, paragraphs end with "\r" as in Word, a table row is a line of tab-separated
// cells and a picture is one character, chr(1). There is no formatting: one section, empty
// headers and footers, no shapes. PDF export and printing go through the shared TextPdf.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Stubs;

namespace Microsoft.Office.Interop.Word
{
	public enum WdSaveFormat { wdFormatDocument97, wdFormatDocumentDefault, wdFormatRTF, wdFormatText, wdFormatPDF }
	public enum WdExportFormat { wdExportFormatPDF }
	public enum WdExportOptimizeFor { wdExportOptimizeForPrint }
	public enum WdExportRange { wdExportAllDocument }
	public enum WdExportItem { wdExportDocumentContent }
	public enum WdExportCreateBookmarks { wdExportCreateWordBookmarks }
	public enum WdReplace { wdReplaceAll }
	public enum WdUnits { wdRow }
	public enum WdHeaderFooterIndex { wdHeaderFooterPrimary, wdHeaderFooterFirstPage, wdHeaderFooterEvenPages }
	public enum WdTextOrientation { wdTextOrientationHorizontal, wdTextOrientationUpward, wdTextOrientationDownward }

	public class Application
	{
		internal string ClipText;
		internal List<byte[]> ClipPictures;

		public Application()
		{
			Documents = new Documents(this);
			Selection = new Selection(this);
		}

		public bool Visible { get; set; }
		public Documents Documents { get; }
		public Selection Selection { get; }

		/// <summary>
		/// Drops every document unsaved and ignores all three arguments; Word honours saveChanges,
		/// saving or prompting for changed documents.
		/// </summary>
		public void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument)
		{
			Documents.Items.Clear();
		}
	}

	public class ApplicationClass : Application { }

	public class Documents
	{
		readonly Application app;
		internal readonly List<Document> Items = new List<Document>();

		internal Documents(Application app) { this.app = app; }

		internal Document Active => Items[Items.Count - 1];

		/// <summary>
		/// Reads any file as UTF-8 text and ignores every other argument; Word opens its own
		/// document formats and honours readOnly, passwords and format.
		/// </summary>
		public Document Open(ref object fileName, ref object confirmConversions, ref object readOnly, ref object addToRecentFiles,
			ref object passwordDocument, ref object passwordTemplate, ref object revert, ref object writePasswordDocument,
			ref object writePasswordTemplate, ref object format, ref object encoding, ref object visible,
			ref object openAndRepair, ref object documentDirection, ref object noEncodingDialog, ref object xmlTransform)
		{
			return Load((string)fileName);
		}

		public Document OpenOld(ref object fileName, ref object confirmConversions, ref object readOnly, ref object addToRecentFiles,
			ref object passwordDocument, ref object passwordTemplate, ref object revert, ref object writePasswordDocument,
			ref object writePasswordTemplate, ref object format)
		{
			return Load((string)fileName);
		}

		/// <summary>
		/// Ignores the template, unlike Word, which bases the new document on it.
		/// </summary>
		public Document Add(ref object template, ref object newTemplate, ref object documentType, ref object visible)
		{
			return Load(null);
		}

		Document Load(string path)
		{
			var doc = new Document(app, path);
			Items.Add(doc);
			return doc;
		}
	}

	public class Document
	{
		readonly Application app;
		readonly Story body;
		readonly Section section;
		string path;

		internal Document(Application app, string path)
		{
			this.app = app;
			this.path = path;
			string text = path == null ? "" : Story.Read(path);
			body = new Story(app, text.EndsWith("\r") ? text : text + "\r");
			section = new Section(this, app);
		}

		public Window ActiveWindow { get; } = new Window();
		public Section[] Sections => new[] { section };
		public Shapes Shapes { get; } = new Shapes();
		public Range Content => new Range(body, 0, body.Text.Length);

		public Range Range(ref object start, ref object end)
		{
			return new Range(body, start is int s ? s : 0, end is int e ? e : body.Text.Length);
		}

		public void Save()
		{
			Write(path);
		}

		public void SaveAs(ref object fileName, ref object fileFormat, ref object lockComments, ref object password,
			ref object addToRecentFiles, ref object writePassword, ref object readOnlyRecommended,
			ref object embedTrueTypeFonts, ref object saveNativePictureFormat, ref object saveFormsData,
			ref object saveAsAOCELetter, ref object encoding, ref object insertLineBreaks, ref object allowSubstitutions,
			ref object lineEnding, ref object addBiDiMarks)
		{
			// Every format but PDF is written as plain text here, including wdFormatDocument97 and
			// wdFormatRTF, which Word writes in their own formats.
			if (fileFormat is WdSaveFormat.wdFormatPDF)
				TextPdf.Write((string)fileName, body.Text, body.Pictures);
			else
				Write(path = (string)fileName);
		}

		// The text with Windows line ends; pictures cannot be kept in plain text.
		void Write(string file)
		{
			File.WriteAllText(file, body.Text.Replace("\u0001", "").Replace("\r", "\r\n"));
		}

		public void ExportAsFixedFormat(string outputFileName, WdExportFormat exportFormat, bool context,
			WdExportOptimizeFor optimizeFor, WdExportRange range, int from, int to, WdExportItem item,
			bool documentStructure, bool accessibility, WdExportCreateBookmarks createBookmarks, bool docProps,
			bool textFields, bool printExpanded, ref object documentStandard)
		{
			// Always exports the whole body and ignores range, from, to and the other options,
			// which Word applies.
			TextPdf.Write(outputFileName, body.Text, body.Pictures);
		}

		public void PrintOut(ref object background, ref object append, ref object range, ref object outputFileName,
			ref object from, ref object to, ref object item, ref object copies, ref object pages, ref object pageType,
			ref object printToFile, ref object collate, ref object activePrinterMacGX, ref object manualDuplexPrint,
			ref object printZoomColumn, ref object printZoomRow, ref object printZoomPaperWidth,
			ref object printZoomPaperHeight)
		{
			// Ignores every argument, so copies, page ranges, printToFile and outputFileName have
			// no effect here, unlike in Word.
			TextPdf.Print(body.Text, body.Pictures);
		}

		public void PrintOutOld(ref object background, ref object append, ref object range, ref object outputFileName,
			ref object from, ref object to, ref object item, ref object copies, ref object pages, ref object pageType,
			ref object printToFile, ref object collate, ref object activePrinterMacGX, ref object manualDuplexPrint)
		{
			TextPdf.Print(body.Text, body.Pictures);
		}

		public void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument)
		{
			// Ignores saveChanges; Word may save or prompt before closing.
			app.Documents.Items.Remove(this);
		}
	}

	// The text of one story (the body, or a header or footer) and its pictures, one for each
	// chr(1) in order.
	internal class Story
	{
		internal readonly Application App;
		internal string Text = "";
		internal readonly List<byte[]> Pictures = new List<byte[]>();

		internal Story(Application app, string text)
		{
			App = app;
			Edit(0, 0, text, null);
		}

		internal static string Read(string path)
		{
			return File.ReadAllText(path, Encoding.UTF8).Replace("\r\n", "\r").Replace('\n', '\r');
		}

		static int Count(string text) => text.Split('\u0001').Length - 1;

		internal List<byte[]> PicturesIn(int start, int end)
		{
			return Pictures.GetRange(Count(Text.Substring(0, start)), Count(Text.Substring(start, end - start)));
		}

		// Puts text in place of start..end; a chr(1) given without its picture has none.
		internal void Edit(int start, int end, string text, IList<byte[]> pictures)
		{
			int before = Count(Text.Substring(0, start));
			Pictures.RemoveRange(before, Count(Text.Substring(start, end - start)));
			Pictures.InsertRange(before, pictures ?? new byte[Count(text)][]);
			Text = Text.Substring(0, start) + text + Text.Substring(end);
		}
	}

	public class Range
	{
		static readonly string[] ImageTypes = { ".bmp", ".gif", ".jpg", ".jpeg", ".png", ".tif", ".tiff" };
		internal readonly Story Story;
		int start, end;

		internal Range(Story story, int start, int end)
		{
			Story = story;
			this.start = start;
			this.end = end;
			Find = new Find(this);
		}

		public int Start
		{
			get { return Math.Min(start, Story.Text.Length); }
			set { start = Math.Max(0, Math.Min(value, Story.Text.Length)); end = Math.Max(end, start); }
		}

		public int End
		{
			get { return Math.Min(end, Story.Text.Length); }
			set { end = Math.Max(0, Math.Min(value, Story.Text.Length)); start = Math.Min(start, end); }
		}

		public string Text
		{
			get { return Story.Text.Substring(Start, End - Start); }
			set { Put(value, null); }
		}

		public int StoryLength => Story.Text.Length;
		public Find Find { get; }
		public Font Font { get; } = new Font();
		/// <summary>
		/// Only stored on this range object; it never changes the text or its output.
		/// </summary>
		public WdTextOrientation Orientation { get; set; }
		public ListFormat ListFormat { get; } = new ListFormat();
		public InlineShapes InlineShapes => new InlineShapes(this);

		internal void Put(string text, IList<byte[]> pictures)
		{
			int at = Start;
			Story.Edit(at, End, text, pictures);
			start = at;
			end = at + text.Length;
		}

		// Grows the range to whole lines: once a range crosses a cell Word takes whole cells.
		public void MoveEnd(WdUnits unit, int count)
		{
			string text = Story.Text;
			start = Start == 0 ? 0 : text.LastIndexOf('\r', Start - 1) + 1;
			for (int i = 0; i < count; i++)
			{
				int p = text.IndexOf('\r', End);
				end = p < 0 ? text.Length : p + 1;
			}
		}

		public void EndOf(ref object unit, ref object extend)
		{
			// Ignores unit and extend and collapses to the range's own end; Word moves to the end
			// of the given unit, and extends the range when asked.
			start = end = End;
		}

		public void Copy()
		{
			// Copies into the application's own fields, not the Windows clipboard that Word uses.
			Story.App.ClipText = Text;
			Story.App.ClipPictures = Story.PicturesIn(Start, End);
		}

		// Puts the copy in at the start, so pasted table rows go in above the range.
		public void Paste()
		{
			// Word's Paste replaces the range's content; this one leaves the range's text in
			// place.
			Story.Edit(Start, Start, Story.App.ClipText, Story.App.ClipPictures);
		}

		// The file's text, or a picture when the file is an image, in place of the range.
		public void InsertFile(string fileName, ref object range, ref object confirmConversions, ref object link,
			ref object attachment)
		{
			if (Array.IndexOf(ImageTypes, Path.GetExtension(fileName).ToLowerInvariant()) >= 0)
				Put("\u0001", new[] { File.ReadAllBytes(fileName) });
			else
				Put(Story.Read(fileName), null);
		}
	}

	public class Find
	{
		internal Range Range;

		internal Find(Range range) { Range = range; }

		public string Text { get; set; } = "";
		public bool MatchWildcards { get; set; }
		public Replacement Replacement { get; } = new Replacement();

		public void ClearFormatting() { }

		// Searches the range: a match moves the range onto it; wdReplaceAll replaces every match
		// in the range instead. Says whether there was a match.
		public bool Execute(ref object findText, ref object matchCase, ref object matchWholeWord, ref object matchWildcards,
			ref object matchSoundsLike, ref object matchAllWordForms, ref object forward, ref object wrap, ref object format,
			ref object replaceWith, ref object replace, ref object matchKashida, ref object matchDiacritics,
			ref object matchAlefHamza, ref object matchControl)
		{
			// matchWholeWord, forward, wrap, format and the options after matchWildcards are
			// ignored here, though Word applies them.
			string text = findText as string ?? Text;
			bool wildcards = matchWildcards is bool w ? w : MatchWildcards;
			var regex = new Regex(wildcards ? Pattern(text) : Regex.Escape(text),
				wildcards || matchCase is true ? RegexOptions.None : RegexOptions.IgnoreCase);
			Story story = Range.Story;
			int end = Range.End;
			MatchCollection matches = regex.Matches(story.Text.Substring(0, end), Range.Start);
			if (matches.Count == 0)
				return false;
			if (replace is WdReplace.wdReplaceAll)
			{
				string with = replaceWith as string ?? Replacement.Text;
				for (int i = matches.Count - 1; i >= 0; i--)
				{
					story.Edit(matches[i].Index, matches[i].Index + matches[i].Length, with, null);
					end += with.Length - matches[i].Length;
				}
				Range.End = end;
			}
			else
			{
				Range.End = matches[0].Index + matches[0].Length;
				Range.Start = matches[0].Index;
			}
			return true;
		}

		// Word's wildcards as a regular expression: * any run (the shortest), ? one character,
		// [..] a set ([!..] not in it), \ takes the next character as it is, @ one or more.
		static string Pattern(string wildcards)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < wildcards.Length; i++)
			{
				char c = wildcards[i];
				if (c == '\\' && i + 1 < wildcards.Length)
					sb.Append(Regex.Escape(wildcards[++i].ToString()));
				else if (c == '*')
					sb.Append(@"[\s\S]*?");
				else if (c == '?')
					sb.Append(@"[\s\S]");
				else if (c == '@')
					sb.Append('+');
				else if (c == '[')
				{
					int close = wildcards.IndexOf(']', i + 1);
					string set = Regex.Replace(wildcards.Substring(i + 1, close - i - 1), @"[\\\[^]", @"\$0");
					sb.Append(set.StartsWith("!") ? "[^" + set.Substring(1) : "[" + set).Append(']');
					i = close;
				}
				else
					sb.Append(Regex.Escape(c.ToString()));
			}
			return sb.ToString();
		}
	}

	public class Replacement
	{
		public string Text { get; set; } = "";
		public void ClearFormatting() { }
	}

	// Selection.Find searches the whole active document.
	public class Selection
	{
		readonly Application app;
		readonly Find find = new Find(null);

		internal Selection(Application app) { this.app = app; }

		public Find Find
		{
			get
			{
				find.Range = app.Documents.Active.Content;
				return find;
			}
		}
	}

	public class InlineShapes
	{
		readonly Range range;

		internal InlineShapes(Range range) { this.range = range; }

		// The image is read now; the caller may delete its file right after.
		public void AddPicture(string fileName, ref object linkToFile, ref object saveWithDocument, ref object range)
		{
			this.range.Put("\u0001", new[] { File.ReadAllBytes(fileName) });
		}
	}

	public class Font
	{
		/// <summary>
		/// Each Range gets a new Font, so a size set here is not kept, and the PDF is written at 12
		/// points whatever is set.
		/// </summary>
		public float Size { get; set; } = 12;
	}

	public class ListFormat
	{
		public object List => null;
	}

	public class Window
	{
		public bool Visible { get; set; }
	}

	public class Section
	{
		readonly Document doc;

		internal Section(Document doc, Application app)
		{
			this.doc = doc;
			Headers = new HeadersFooters(app);
			Footers = new HeadersFooters(app);
		}

		public Range Range => doc.Content;
		public HeadersFooters Headers { get; }
		public HeadersFooters Footers { get; }
		public PageSetup PageSetup { get; } = new PageSetup();
	}

	public class PageSetup
	{
		public bool DifferentFirstPageHeaderFooter { get; set; }
		public bool OddAndEvenPagesHeaderFooter { get; set; }
	}

	public class HeadersFooters : IEnumerable
	{
		readonly HeaderFooter[] items;

		internal HeadersFooters(Application app)
		{
			items = new[] { new HeaderFooter(app), new HeaderFooter(app), new HeaderFooter(app) };
		}

		public HeaderFooter this[WdHeaderFooterIndex index] => items[(int)index];
		public IEnumerator GetEnumerator() => items.GetEnumerator();
	}

	// An empty header or footer: its story is the closing paragraph mark alone.
	public class HeaderFooter
	{
		readonly Story story;

		internal HeaderFooter(Application app) { story = new Story(app, "\r"); }

		public bool Exists { get; set; }
		public Range Range => new Range(story, 0, story.Text.Length);
		public Shapes Shapes { get; } = new Shapes();
	}

	// Plain text has no shapes.
	public class Shapes : IEnumerable
	{
		public IEnumerator GetEnumerator() { yield break; }
	}

	public class Shape
	{
		public string AlternativeText { get; }
		public TextFrame TextFrame { get; }
	}

	public class TextFrame
	{
		public Range TextRange { get; }
	}
}
