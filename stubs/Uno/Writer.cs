// Stand-in for the office suite behind the UNO API: a plain model of Writer text documents. A
// document is the UTF-8 text of its file, one paragraph a line; a line of tab-separated cells is a
// table row, and consecutive such lines are one table. '\f' is a page break and '\u0001' a picture.
// No formatting, no real office: PDF is written through the shared TextPdf.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using uno;
using unoidl.com.sun.star.awt;
using unoidl.com.sun.star.beans;
using unoidl.com.sun.star.container;
using unoidl.com.sun.star.document;
using unoidl.com.sun.star.frame;
using unoidl.com.sun.star.lang;
using unoidl.com.sun.star.table;
using unoidl.com.sun.star.text;
using unoidl.com.sun.star.ucb;
using unoidl.com.sun.star.uno;
using unoidl.com.sun.star.util;

namespace Stubs.Uno
{
	// The component context, its service manager, the desktop and the file content provider.
	internal class Office : XComponentContext, XMultiComponentFactory, XMultiServiceFactory, XComponentLoader, XFileIdentifierConverter
	{
		public XMultiComponentFactory getServiceManager() => this;

		public object createInstance(string name) =>
			name == "com.sun.star.frame.Desktop" || name == "com.sun.star.ucb.FileContentProvider" ? this : null;

		public string getFileURLFromSystemPath(string baseUrl, string systemPath) => new Uri(Path.GetFullPath(systemPath)).AbsoluteUri;

		public XComponent loadComponentFromURL(string url, string target, int flags, PropertyValue[] args) =>
			new Document(url == "private:factory/swriter" ? "" : Document.Load(url));
	}

	internal class Properties : XPropertySet
	{
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
		public Any getPropertyValue(string name) => new Any(Values[name]);
		public void setPropertyValue(string name, Any value) => Values[name] = value.Value;
	}

	internal class Picture : Properties, XTextContent { }

	internal class Descriptor : Properties, XReplaceDescriptor
	{
		internal string Search;
		public void setSearchString(string text) => Search = text;
	}

	// Serves findAll's results and the body text's enumeration.
	internal class Items : XIndexAccess, XEnumeration
	{
		readonly List<object> items;
		int next;
		internal Items(IEnumerable<object> items) { this.items = items.ToList(); }
		public int getCount() => items.Count;
		public Any getByIndex(int index) => new Any(items[index]);
		public bool hasMoreElements() => next < items.Count;
		public Any nextElement() => new Any(items[next++]);
	}

	internal class Paragraph : XServiceInfo
	{
		public bool supportsService(string name) => name == "com.sun.star.text.Paragraph";
	}

	internal class Document : XTextDocument, XReplaceable, XStorable, XMultiServiceFactory, XComponent, XController, XFrame, XWindow
	{
		internal string Text;
		internal readonly List<Picture> Pictures = new List<Picture>();
		readonly List<WeakReference<Range>> ranges = new List<WeakReference<Range>>();
		readonly Body body;
		internal bool Visible;

		internal Document(string text)
		{
			Text = text;
			body = new Body(this);
		}

		internal static string FilePath(string url)
		{
			// "file:///" + an absolute path gives four slashes; both forms name the same file.
			string path = Uri.UnescapeDataString(url.Substring("file://".Length));
			while (path.StartsWith("//")) path = path.Substring(1);
			return path;
		}

		internal static string Load(string url)
		{
			string text = File.ReadAllText(FilePath(url), Encoding.UTF8).Replace("\r\n", "\n");
			return text.EndsWith("\n") ? text.Substring(0, text.Length - 1) : text;
		}

		internal static bool IsImage(byte[] b) =>
			b.Length > 3 && (b[0] == 0x89 && b[1] == 'P' || b[0] == 0xFF && b[1] == 0xD8 || b[0] == 'G' && b[1] == 'I' && b[2] == 'F' || b[0] == 'B' && b[1] == 'M');

		internal void Track(Range range) => ranges.Add(new WeakReference<Range>(range));

		// Replaces [start, end) with text, keeps the pictures in step and moves the live ranges.
		internal void Edit(int start, int end, string text, Picture picture = null, bool after = false)
		{
			int before = Text.Take(start).Count(c => c == '\u0001');
			Pictures.RemoveRange(before, Text.Substring(start, end - start).Count(c => c == '\u0001'));
			if (picture != null) Pictures.Insert(before, picture);
			Text = Text.Substring(0, start) + text + Text.Substring(end);
			ranges.RemoveAll(w => !w.TryGetTarget(out _));
			foreach (var w in ranges)
				if (w.TryGetTarget(out var range)) range.Shift(start, end, text.Length - (end - start), after);
		}

		// The paragraphs and tables in order: null for a paragraph, a table as its rows of cell bounds.
		internal List<List<List<(int Start, int End)>>> Blocks()
		{
			var blocks = new List<List<List<(int Start, int End)>>>();
			for (int p = 0; p <= Text.Length; )
			{
				int e = Text.IndexOfAny(new[] { '\n', '\f' }, p);
				if (e < 0) e = Text.Length;
				if (Text.IndexOf('\t', p, e - p) < 0)
					blocks.Add(null);
				else
				{
					if (blocks.Count == 0 || blocks[blocks.Count - 1] == null) blocks.Add(new List<List<(int, int)>>());
					var row = new List<(int, int)>();
					for (int i = p, c = p; i <= e; i++)
						if (i == e || Text[i] == '\t') { row.Add((c, i)); c = i + 1; }
					blocks[blocks.Count - 1].Add(row);
				}
				p = e + 1;
			}
			return blocks;
		}

		internal List<List<List<(int Start, int End)>>> Tables() => Blocks().Where(b => b != null).ToList();

		// The text a position belongs to: the table cell holding it, or the body.
		internal Body TextAt(int position)
		{
			var tables = Tables();
			for (int t = 0; t < tables.Count; t++)
				for (int r = 0; r < tables[t].Count; r++)
					for (int c = 0; c < tables[t][r].Count; c++)
						if (tables[t][r][c].Start <= position && position <= tables[t][r][c].End)
							return new Cell(this, t, r, c);
			return body;
		}

		public XText getText() => body;

		public XReplaceDescriptor createReplaceDescriptor() => new Descriptor();

		// Searches each paragraph and table cell on its own, as the office does.
		public XIndexAccess findAll(XSearchDescriptor descriptor)
		{
			var d = (Descriptor)descriptor;
			var regex = new Regex(d.Values.TryGetValue("SearchRegularExpression", out var rx) && (bool)rx ? d.Search : Regex.Escape(d.Search));
			var found = new List<object>();
			for (int p = 0; p <= Text.Length; )
			{
				int e = Text.IndexOfAny(new[] { '\n', '\f', '\t' }, p);
				if (e < 0) e = Text.Length;
				foreach (Match m in regex.Matches(Text.Substring(p, e - p)))
					found.Add(new Range(this, p + m.Index, p + m.Index + m.Length));
				p = e + 1;
			}
			return new Items(found);
		}

		// PDF shows a table's cells spaced apart; other filters write the text.
		public void storeToURL(string url, PropertyValue[] args)
		{
			var filter = args.FirstOrDefault(a => a.Name == "FilterName");
			if (filter != null && (string)filter.Value.Value == "writer_pdf_Export")
				TextPdf.Write(FilePath(url), Text, Pictures.Select(p => File.ReadAllBytes(FilePath((string)p.Values["GraphicURL"]))).ToList());
			else
				File.WriteAllText(FilePath(url), Text + "\n");
		}

		public object createInstance(string name) => name == "com.sun.star.text.TextGraphicObject" ? new Picture() : null;

		public void dispose() => Text = null;

		// There is no window: the controller, frame and container window only keep the visible flag.
		public XController getCurrentController() => this;
		public XFrame getFrame() => this;
		public XWindow getContainerWindow() => this;
		public void setVisible(bool visible) => Visible = visible;
	}

	// The body text; a Cell narrows it to one table cell.
	internal class Body : XText, XEnumerationAccess
	{
		protected readonly Document doc;
		internal Body(Document doc) { this.doc = doc; }
		internal virtual int Start => 0;
		internal virtual int End => doc.Text.Length;

		public XText getText() => this;
		public string getString() => doc.Text.Substring(Start, End - Start);
		public void setString(string text) => doc.Edit(Start, End, text);

		public XTextCursor createTextCursor() => new Cursor(doc, this, Start, Start);

		public XTextCursor createTextCursorByRange(XTextRange range)
		{
			var r = (Range)range;
			return new Cursor(doc, this, r.Start, r.End);
		}

		public void insertTextContent(XTextRange range, XTextContent content, bool absorb)
		{
			var r = (Range)range;
			doc.Edit(absorb ? r.Start : r.End, r.End, "\u0001", (Picture)content);
		}

		// Only paragraph breaks are modelled; a BreakType set on the range makes it a page break.
		// What the break replaced collapses after it, into the new paragraph.
		public void insertControlCharacter(XTextRange range, short character, bool absorb)
		{
			var r = (Range)range;
			string brk = r.Values.TryGetValue("BreakType", out var type) && Convert.ToInt32(type) != 0 ? "\f" : "\n";
			doc.Edit(absorb ? r.Start : r.End, r.End, brk, null, true);
		}

		public XEnumeration createEnumeration()
		{
			int table = 0;
			return new Items(doc.Blocks().Select(b => b == null ? (object)new Paragraph() : new Table(doc, table++)).ToList());
		}
	}

	internal class Cell : Body, XCell
	{
		readonly int table, row, column;
		internal Cell(Document doc, int table, int row, int column) : base(doc) { this.table = table; this.row = row; this.column = column; }
		internal override int Start => doc.Tables()[table][row][column].Start;
		internal override int End => doc.Tables()[table][row][column].End;
	}

	// A table's cells are named A1, B1, … row by row.
	internal class Table : XTextTable, XTableRows, XServiceInfo
	{
		readonly Document doc;
		readonly int table;
		internal Table(Document doc, int table) { this.doc = doc; this.table = table; }

		public bool supportsService(string name) => name == "com.sun.star.text.TextTable";

		public string[] getCellNames() =>
			doc.Tables()[table].SelectMany((cells, r) => cells.Select((_, c) => (char)('A' + c) + (r + 1).ToString())).ToArray();

		public XCell getCellByName(string name) => new Cell(doc, table, int.Parse(name.Substring(1)) - 1, name[0] - 'A');

		public XTableRows getRows() => this;

		// Puts count empty rows, as many cells as the row above, before the 0-based row index.
		public void insertByIndex(int index, int count)
		{
			var rows = doc.Tables()[table];
			string empty = new string('\t', rows[Math.Max(index - 1, 0)].Count - 1);
			if (index < rows.Count)
				doc.Edit(rows[index][0].Start, rows[index][0].Start, string.Concat(Enumerable.Repeat(empty + "\n", count)));
			else
				doc.Edit(rows[index - 1].Last().End, rows[index - 1].Last().End, string.Concat(Enumerable.Repeat("\n" + empty, count)));
		}
	}

	// A stretch of text between an anchor and a moving end, kept in place as the text changes.
	internal class Range : Properties, XTextRange
	{
		protected readonly Document doc;
		internal int Anchor, Moving;

		internal Range(Document doc, int start, int end)
		{
			this.doc = doc;
			Moving = start;
			Anchor = end;
			Values["CharHeight"] = 12f;
			doc.Track(this);
		}

		internal int Start => Math.Min(Anchor, Moving);
		internal int End => Math.Max(Anchor, Moving);

		// An edit of [s, e) leaves what is before it, moves what is after it and collapses what it
		// covers to its start (after: to the end of the new text).
		internal void Shift(int s, int e, int delta, bool after = false)
		{
			int c = after ? e + delta : s;
			int start = Start < s ? Start : Start < e ? c : Start + delta;
			int end = End <= s ? End : End <= e ? c : End + delta;
			end = Math.Max(start, end);
			if (Anchor <= Moving) { Anchor = start; Moving = end; } else { Anchor = end; Moving = start; }
		}

		public virtual XText getText() => doc.TextAt(Start);
		public string getString() => doc.Text.Substring(Start, End - Start);

		// The range then covers its new text.
		public void setString(string text)
		{
			int start = Start;
			doc.Edit(start, End, text);
			Moving = start;
			Anchor = start + text.Length;
		}
	}

	internal class Cursor : Range, XTextCursor, XDocumentInsertable
	{
		readonly Body text;

		// Selects start..end with its moving end at start.
		internal Cursor(Document doc, Body text, int start, int end) : base(doc, start, end) { this.text = text; }

		public override XText getText() => text;

		// Fails without moving when the text ends first.
		public bool goRight(short count, bool expand)
		{
			if (!expand) Anchor = Moving;
			if (Moving + count > text.End) return false;
			Moving += count;
			if (!expand) Anchor = Moving;
			return true;
		}

		public void gotoEnd(bool expand)
		{
			Moving = text.End;
			if (!expand) Anchor = Moving;
		}

		// Replaces the selection with the file's text, or with a picture for an image file.
		public void insertDocumentFromURL(string url, PropertyValue[] args)
		{
			var bytes = File.ReadAllBytes(Document.FilePath(url));
			if (!Document.IsImage(bytes))
			{
				setString(Document.Load(url));
				return;
			}
			var picture = new Picture();
			picture.Values["GraphicURL"] = url;
			doc.Edit(Start, End, "\u0001", picture);
		}
	}
}
