// Stand-in for Microsoft Excel's automation objects (Microsoft.Office.Interop.Excel), for places
// where no Excel can run. Plain model: a workbook is a list of sheets of cells, each cell a value
// and the style settings made on it; SaveAs and Save write it as an XML Spreadsheet 2003 file and
// Workbooks.Open reads such a file back (SpreadsheetXml.cs); PrintOut prints the used cells as a
// PDF job to the default printer's spool folder. Only the members the project calls are here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
	public enum XlFileFormat { xlWorkbookNormal }
	public enum XlSaveAsAccessMode { xlNoChange }
	public enum XlUnderlineStyle { xlUnderlineStyleSingle }
	public enum XlHAlign { xlHAlignLeft, xlHAlignCenter, xlHAlignRight }
	public enum XlVAlign { xlVAlignTop, xlVAlignCenter, xlVAlignBottom }
	public enum XlLineStyle { xlContinuous }
	// Numbered as the weights of the XML Spreadsheet format.
	public enum XlBorderWeight { xlHairline, xlThin, xlMedium, xlThick }
	public enum XlBordersIndex { xlEdgeLeft, xlEdgeTop, xlEdgeRight, xlEdgeBottom }
	public enum XlPageOrientation { xlPortrait, xlLandscape }

	public class Application
	{
		public bool Visible { get; set; }
		public Workbooks Workbooks { get; } = new Workbooks();
		public double CentimetersToPoints(double Centimeters) => Centimeters / 2.54 * 72;
		public void Quit() { }
	}

	public class ApplicationClass : Application { }

	public class Workbooks
	{
		public Workbook Add(object Template = null)
		{
			var book = new Workbook();
			book.Sheets.Add();
			return book;
		}

		/// <summary>Reads an XML Spreadsheet 2003 file: sheet names and cell values.</summary>
		public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null,
			object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null, object Origin = null,
			object Delimiter = null, object Editable = null, object Notify = null, object Converter = null,
			object AddToMru = null, object Local = null, object CorruptLoad = null)
		{
			return SpreadsheetXml.Read(System.IO.Path.GetFullPath(Filename));
		}
	}

	public class Workbook
	{
		internal string FullName;
		internal Worksheet Active;
		public Sheets Sheets { get; }
		public Sheets Worksheets => Sheets;

		internal Workbook() { Sheets = new Sheets(this); }

		public void SaveAs(object Filename, object FileFormat = null, object Password = null, object WriteResPassword = null,
			object ReadOnlyRecommended = null, object CreateBackup = null, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange,
			object ConflictResolution = null, object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null)
		{
			FullName = System.IO.Path.GetFullPath((string)Filename);
			Save();
		}

		/// <summary>A new workbook never saved goes to the documents folder as Book1.xls.</summary>
		public void Save()
		{
			SpreadsheetXml.Write(this, FullName ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Book1.xls"));
		}

		public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null) { }

		/// <summary>One job: each sheet's used cells, a row a line, tab between cells, "\f" between sheets.</summary>
		public void PrintOut(object From = null, object To = null, object Copies = null, object Preview = null,
			object ActivePrinter = null, object PrintToFile = null, object Collate = null, object PrToFileName = null)
		{
			Stubs.TextPdf.Print(string.Join("\f", Sheets.List.Select(s => s.Text())), null);
		}
	}

	public class Sheets
	{
		internal readonly List<Worksheet> List = new List<Worksheet>();
		readonly Workbook book;

		internal Sheets(Workbook book) { this.book = book; }

		public int Count => List.Count;

		/// <summary>1-based.</summary>
		public object this[object Index] => List[Convert.ToInt32(Index) - 1];

		/// <summary>The new sheet goes before the active one and becomes active.</summary>
		public object Add(object Before = null, object After = null, object Count = null, object Type = null)
		{
			int n = 1;
			while (List.Any(s => s.Name == "Sheet" + n))
				n++;
			var sheet = new Worksheet(book, "Sheet" + n);
			List.Insert(book.Active == null ? 0 : List.IndexOf(book.Active), sheet);
			book.Active = sheet;
			return sheet;
		}
	}

	public interface _Worksheet
	{
		void Activate();
	}

	public class Worksheet : _Worksheet
	{
		internal const int Rows = 1048576, Columns = 16384;
		static readonly Regex A1 = new Regex(@"^\$?([A-Za-z]{1,3})\$?([0-9]{1,7})$");

		readonly Workbook book;
		string name;
		internal readonly Dictionary<(int Row, int Col), Cell> Grid = new Dictionary<(int, int), Cell>();
		internal readonly SortedDictionary<int, double> Widths = new SortedDictionary<int, double>(), Heights = new SortedDictionary<int, double>();
		internal readonly List<int[]> Merges = new List<int[]>();

		internal Worksheet(Workbook book, string name)
		{
			this.book = book;
			this.name = name;
		}

		/// <summary>A name another sheet of the workbook has (in any case) throws, as in Excel.</summary>
		public string Name
		{
			get { return name; }
			set
			{
				if (book.Sheets.List.Any(s => s != this && string.Equals(s.name, value, StringComparison.OrdinalIgnoreCase)))
					throw new COMException("Cannot rename a sheet to the same name as another sheet.");
				name = value;
			}
		}

		public PageSetup PageSetup { get; } = new PageSetup();
		public Range Cells => new Range(this, 1, 1, Rows, Columns);

		/// <summary>Cell1 is an A1 address ("B3", "A1:C4"); Cell2, when given, is the other corner.</summary>
		public Range get_Range(object Cell1, object Cell2 = null)
		{
			var corners = (Cell2 is string ? Cell1 + ":" + Cell2 : (string)Cell1).Split(':').Select(Parse).ToArray();
			if (corners.Length > 2)
				throw new COMException("Exception from HRESULT: 0x800A03EC");
			var a = corners[0];
			var b = corners[corners.Length - 1];
			return new Range(this, Math.Min(a.Row, b.Row), Math.Min(a.Col, b.Col), Math.Max(a.Row, b.Row), Math.Max(a.Col, b.Col));
		}

		/// <summary>Range[Cell1, Cell2], written as the interop's indexed property is.</summary>
		public Worksheet Range => this;
		public Range this[object Cell1, object Cell2 = null] => get_Range(Cell1, Cell2);

		public void Activate() { book.Active = this; }

		public void Delete()
		{
			if (book.Sheets.Count == 1)
				throw new COMException("A workbook must contain at least one visible worksheet.");
			book.Sheets.List.Remove(this);
			if (book.Active == this)
				book.Active = book.Sheets.List[0];
		}

		static (int Row, int Col) Parse(string address)
		{
			var m = A1.Match(address.Trim());
			int col = 0;
			foreach (char c in m.Groups[1].Value.ToUpperInvariant())
				col = col * 26 + c - 'A' + 1;
			int row = m.Success ? int.Parse(m.Groups[2].Value) : 0;
			if (row < 1 || row > Rows || col > Columns)
				throw new COMException("Exception from HRESULT: 0x800A03EC");
			return (row, col);
		}

		internal Cell At(int row, int col)
		{
			Cell cell;
			if (!Grid.TryGetValue((row, col), out cell))
				Grid[(row, col)] = cell = new Cell();
			return cell;
		}

		internal object Value(int row, int col)
		{
			Cell cell;
			return Grid.TryGetValue((row, col), out cell) ? cell.Value : null;
		}

		/// <summary>Merging into a merged area takes the whole area in; only the top-left value stays.</summary>
		internal void Merge(int r1, int c1, int r2, int c2)
		{
			var area = new[] { r1, c1, r2, c2 };
			for (var other = Overlap(area); other != null; other = Overlap(area))
			{
				Merges.Remove(other);
				area = new[] { Math.Min(area[0], other[0]), Math.Min(area[1], other[1]), Math.Max(area[2], other[2]), Math.Max(area[3], other[3]) };
			}
			if (area[0] == area[2] && area[1] == area[3])
				return;
			Merges.Add(area);
			foreach (var cell in Grid)
				if (cell.Key.Row >= area[0] && cell.Key.Row <= area[2] && cell.Key.Col >= area[1] && cell.Key.Col <= area[3]
					&& (cell.Key.Row != area[0] || cell.Key.Col != area[1]))
					cell.Value.Value = null;
		}

		int[] Overlap(int[] a)
		{
			return Merges.FirstOrDefault(m => m[0] <= a[2] && a[0] <= m[2] && m[1] <= a[3] && a[1] <= m[3]);
		}

		/// <summary>The used cells, a row a line, tab-separated.</summary>
		internal string Text()
		{
			var used = Grid.Where(c => c.Value.Value != null).Select(c => c.Key).ToList();
			if (used.Count == 0)
				return "";
			int c1 = used.Min(k => k.Col), c2 = used.Max(k => k.Col);
			var lines = new List<string>();
			for (int r = used.Min(k => k.Row); r <= used.Max(k => k.Row); r++)
				lines.Add(string.Join("\t", Enumerable.Range(c1, c2 - c1 + 1).Select(c => Convert.ToString(Value(r, c), CultureInfo.CurrentCulture))));
			return string.Join("\n", lines);
		}
	}

	internal class Cell
	{
		public object Value;
		public readonly Dictionary<string, object> Style = new Dictionary<string, object>();
	}

	public class Range
	{
		internal readonly Worksheet Sheet;
		internal readonly int Row1, Col1, Row2, Col2;

		internal Range(Worksheet sheet, int row1, int col1, int row2, int col2)
		{
			Sheet = sheet;
			Row1 = row1; Col1 = col1; Row2 = row2; Col2 = col2;
		}

		/// <summary>Get gives the cell (1-based, from the range's corner); set puts a value in it.</summary>
		public object this[object RowIndex, object ColumnIndex]
		{
			get { return new Range(Sheet, Row(RowIndex), Col(ColumnIndex), Row(RowIndex), Col(ColumnIndex)); }
			set { Sheet.At(Row(RowIndex), Col(ColumnIndex)).Value = value; }
		}

		int Row(object index) => Row1 + Convert.ToInt32(index) - 1;
		int Col(object index) => Col1 + Convert.ToInt32(index) - 1;

		/// <summary>
		/// One value, or a 2-D array (1-based) for several cells. Set takes one value for every cell,
		/// or a 2-D array filled in from the top-left as far as the range reaches.
		/// </summary>
		public object Value2
		{
			get
			{
				if (Row1 == Row2 && Col1 == Col2)
					return Sheet.Value(Row1, Col1);
				var values = Array.CreateInstance(typeof(object), new[] { Row2 - Row1 + 1, Col2 - Col1 + 1 }, new[] { 1, 1 });
				for (int r = Row1; r <= Row2; r++)
					for (int c = Col1; c <= Col2; c++)
						values.SetValue(Sheet.Value(r, c), r - Row1 + 1, c - Col1 + 1);
				return values;
			}
			set
			{
				var array = value as Array;
				if (array == null || array.Rank != 2)
				{
					Each(cell => cell.Value = value);
					return;
				}
				for (int r = 0; r < Math.Min(Row2 - Row1 + 1, array.GetLength(0)); r++)
					for (int c = 0; c < Math.Min(Col2 - Col1 + 1, array.GetLength(1)); c++)
						Sheet.At(Row1 + r, Col1 + c).Value = array.GetValue(array.GetLowerBound(0) + r, array.GetLowerBound(1) + c);
			}
		}

		/// <summary>In points.</summary>
		public object RowHeight
		{
			get { return Sheet.Heights.TryGetValue(Row1, out var h) ? h : 15.0; }
			set { for (int r = Row1; r <= Row2; r++) Sheet.Heights[r] = Convert.ToDouble(value); }
		}

		/// <summary>In characters.</summary>
		public object ColumnWidth
		{
			get { return Sheet.Widths.TryGetValue(Col1, out var w) ? w : 8.43; }
			set { for (int c = Col1; c <= Col2; c++) Sheet.Widths[c] = Convert.ToDouble(value); }
		}

		public Range EntireColumn => new Range(Sheet, 1, Col1, Worksheet.Rows, Col2);

		/// <summary>Each column as wide as its longest text.</summary>
		public object AutoFit()
		{
			for (int c = Col1; c <= Col2; c++)
			{
				var texts = Sheet.Grid.Where(k => k.Key.Col == c && k.Key.Row >= Row1 && k.Key.Row <= Row2 && k.Value.Value != null)
					.Select(k => Convert.ToString(k.Value.Value, CultureInfo.CurrentCulture).Length).ToList();
				if (texts.Count > 0)
					Sheet.Widths[c] = texts.Max();
			}
			return true;
		}

		public void Merge(object Across = null) { Sheet.Merge(Row1, Col1, Row2, Col2); }

		public object NumberFormat { get { return Get(); } set { Set(value); } }
		public object HorizontalAlignment { get { return Get(); } set { Set(value); } }
		public object VerticalAlignment { get { return Get(); } set { Set(value); } }
		public object WrapText { get { return Get(); } set { Set(value); } }
		public Font Font => new Font { range = this, prefix = "Font" };
		public Interior Interior => new Interior { range = this, prefix = "Interior" };
		public Borders Borders => new Borders(this);

		void Each(Action<Cell> action)
		{
			for (int r = Row1; r <= Row2; r++)
				for (int c = Col1; c <= Col2; c++)
					action(Sheet.At(r, c));
		}

		internal object Get([CallerMemberName] string key = null)
		{
			Cell cell;
			object value;
			return Sheet.Grid.TryGetValue((Row1, Col1), out cell) && cell.Style.TryGetValue(key, out value) ? value : null;
		}

		internal void Set(object value, [CallerMemberName] string key = null)
		{
			Each(cell => cell.Style[key] = value);
		}
	}

	/// <summary>A group of style settings of a range, kept in its cells under the group's name.</summary>
	public abstract class Part
	{
		internal Range range;
		internal string prefix;

		internal Part() { }

		protected object Get([CallerMemberName] string key = null) => range.Get(prefix + key);
		protected void Set(object value, [CallerMemberName] string key = null) => range.Set(value, prefix + key);
	}

	public class Font : Part
	{
		public object Name { get { return Get(); } set { Set(value); } }
		public object Size { get { return Get(); } set { Set(value); } }
		public object Bold { get { return Get(); } set { Set(value); } }
		public object Italic { get { return Get(); } set { Set(value); } }
		public object Underline { get { return Get(); } set { Set(value); } }
		public object Color { get { return Get(); } set { Set(value); } }
	}

	public class Interior : Part
	{
		public object Color { get { return Get(); } set { Set(value); } }
	}

	public class Border : Part
	{
		public object LineStyle { get { return Get(); } set { Set(value); } }
		public object Weight { get { return Get(); } set { Set(value); } }
		public object Color { get { return Get(); } set { Set(value); } }
	}

	public class Borders
	{
		internal static readonly string[] Edges = { "Left", "Top", "Right", "Bottom" };
		readonly Range range;

		internal Borders(Range range) { this.range = range; }

		/// <summary>One edge of the range: that side of the cells along it.</summary>
		public Border this[XlBordersIndex Index]
		{
			get
			{
				string edge = Edges[(int)Index];
				var r = range;
				var cells = edge == "Left" ? new Range(r.Sheet, r.Row1, r.Col1, r.Row2, r.Col1)
					: edge == "Right" ? new Range(r.Sheet, r.Row1, r.Col2, r.Row2, r.Col2)
					: edge == "Top" ? new Range(r.Sheet, r.Row1, r.Col1, r.Row1, r.Col2)
					: new Range(r.Sheet, r.Row2, r.Col1, r.Row2, r.Col2);
				return new Border { range = cells, prefix = "Border" + edge };
			}
		}

		/// <summary>Every side of every cell, the lines inside the range too.</summary>
		public object LineStyle
		{
			get { return All().First().LineStyle; }
			set { foreach (var b in All()) b.LineStyle = value; }
		}

		public object Weight
		{
			get { return All().First().Weight; }
			set { foreach (var b in All()) b.Weight = value; }
		}

		IEnumerable<Border> All() => Edges.Select(e => new Border { range = range, prefix = "Border" + e });
	}

	public class PageSetup
	{
		public XlPageOrientation Orientation { get; set; } = XlPageOrientation.xlPortrait;
		// Margins in points.
		public double LeftMargin { get; set; } = 50.4;
		public double RightMargin { get; set; } = 50.4;
		public double TopMargin { get; set; } = 54;
		public double BottomMargin { get; set; } = 54;
		public double HeaderMargin { get; set; } = 21.6;
		public double FooterMargin { get; set; } = 21.6;
		public bool CenterHorizontally { get; set; }
		public bool CenterVertically { get; set; }
		/// <summary>A percentage, or false when FitToPagesWide and FitToPagesTall rule.</summary>
		public object Zoom { get; set; } = 100;
		public object FitToPagesWide { get; set; } = 1;
		public object FitToPagesTall { get; set; } = 1;
	}
}
