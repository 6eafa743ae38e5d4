// Part of the stand-in for Microsoft Excel (see Excel.cs): a workbook saved as and read from an
// XML Spreadsheet 2003 file, the XML format Excel and LibreOffice both open. Saved: sheets,
// values, cell styles, merges, column widths, row heights and page setup. Read: sheet names and
// values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Excel
{
	internal static class SpreadsheetXml
	{
		static readonly XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet", x = "urn:schemas-microsoft-com:office:excel";
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		/// <summary>
		/// Every save ends here, so the file is XML Spreadsheet 2003 text whatever its name or the
		/// FileFormat asked, where Excel writes the format requested.
		/// </summary>
		public static void Write(Workbook book, string path)
		{
			var styles = new Dictionary<string, XElement>();
			var sheets = book.Sheets.List.Select(s => Sheet(s, styles)).ToList();
			new XDocument(new XProcessingInstruction("mso-application", "progid=\"Excel.Sheet\""),
				new XElement(ss + "Workbook", new XAttribute(XNamespace.Xmlns + "ss", ss), new XAttribute("xmlns", ss.NamespaceName),
					new XAttribute(XNamespace.Xmlns + "x", x),
					styles.Count == 0 ? null : new XElement(ss + "Styles", styles.Values), sheets)).Save(path);
		}

		static XElement Sheet(Worksheet sheet, Dictionary<string, XElement> styles)
		{
			var table = new XElement(ss + "Table");
			foreach (var w in sheet.Widths)
				table.Add(new XElement(ss + "Column", A("Index", w.Key), A("Width", Math.Round((w.Value * 7 + 5) * 0.75, 2))));
			var covered = new HashSet<(int, int)>();
			foreach (var m in sheet.Merges)
				for (int r = m[0]; r <= m[2]; r++)
					for (int c = m[1]; c <= m[3]; c++)
						if (r != m[0] || c != m[1]) covered.Add((r, c));
			var cells = sheet.Grid.Where(c => !covered.Contains(c.Key) && (c.Value.Value != null || c.Value.Style.Count > 0)).ToList();
			foreach (int row in cells.Select(c => c.Key.Row).Union(sheet.Heights.Keys).Distinct().OrderBy(r => r))
			{
				double height;
				var xrow = new XElement(ss + "Row", A("Index", row), sheet.Heights.TryGetValue(row, out height) ? A("Height", height) : null);
				foreach (var cell in cells.Where(c => c.Key.Row == row).OrderBy(c => c.Key.Col))
				{
					var merge = sheet.Merges.FirstOrDefault(m => m[0] == row && m[1] == cell.Key.Col);
					var xcell = new XElement(ss + "Cell", A("Index", cell.Key.Col), A("StyleID", StyleId(cell.Value.Style, styles)),
						merge != null && merge[3] > merge[1] ? A("MergeAcross", merge[3] - merge[1]) : null,
						merge != null && merge[2] > merge[0] ? A("MergeDown", merge[2] - merge[0]) : null);
					var v = cell.Value.Value;
					if (v != null)
						xcell.Add(new XElement(ss + "Data",
							A("Type", v is string ? "String" : v is bool ? "Boolean" : IsNumber(v) ? "Number" : "String"),
							v is bool ? ((bool)v ? "1" : "0") : Convert.ToString(v, IsNumber(v) ? Inv : CultureInfo.CurrentCulture)));
					xrow.Add(xcell);
				}
				table.Add(xrow);
			}
			var p = sheet.PageSetup;
			return new XElement(ss + "Worksheet", A("Name", sheet.Name), table,
				new XElement(x + "WorksheetOptions",
					new XElement(x + "PageSetup",
						new XElement(x + "Layout", p.Orientation == XlPageOrientation.xlLandscape ? new XAttribute(x + "Orientation", "Landscape") : null,
							p.CenterHorizontally ? new XAttribute(x + "CenterHorizontal", 1) : null,
							p.CenterVertically ? new XAttribute(x + "CenterVertical", 1) : null),
						new XElement(x + "Header", Inches("Margin", p.HeaderMargin)),
						new XElement(x + "Footer", Inches("Margin", p.FooterMargin)),
						new XElement(x + "PageMargins", Inches("Bottom", p.BottomMargin), Inches("Left", p.LeftMargin),
							Inches("Right", p.RightMargin), Inches("Top", p.TopMargin))),
					false.Equals(p.Zoom) ? new XElement(x + "FitToPage") : null,
					new XElement(x + "Print", false.Equals(p.Zoom)
						? new[] { new XElement(x + "FitWidth", p.FitToPagesWide), new XElement(x + "FitHeight", p.FitToPagesTall) }
						: new[] { new XElement(x + "Scale", p.Zoom) })));
		}

		static string StyleId(Dictionary<string, object> s, Dictionary<string, XElement> styles)
		{
			if (s.Count == 0)
				return null;
			Func<string, object> g = key => { object v; return s.TryGetValue(key, out v) ? v : null; };
			var style = new XElement(ss + "Style",
				Element("Alignment", A("Horizontal", Name(g("HorizontalAlignment"))), A("Vertical", Name(g("VerticalAlignment"))),
					True(g("WrapText")) ? A("WrapText", 1) : null),
				Element("Borders", Borders.Edges.Select(e => new[] { g("Border" + e + "LineStyle"), g("Border" + e + "Weight"), g("Border" + e + "Color") })
					.Select((b, i) => b.All(v => v == null) ? null : new XElement(ss + "Border", A("Position", Borders.Edges[i]),
						A("LineStyle", b[0] == null ? "Continuous" : Name(b[0])), A("Weight", b[1] == null ? 1 : (int)(XlBorderWeight)b[1]), A("Color", Rgb(b[2]))))
					.Where(b => b != null).ToList()),
				Element("Font", A("FontName", g("FontName")), A("Size", Number(g("FontSize"))), True(g("FontBold")) ? A("Bold", 1) : null,
					True(g("FontItalic")) ? A("Italic", 1) : null, g("FontUnderline") != null ? A("Underline", "Single") : null, A("Color", Rgb(g("FontColor")))),
				g("InteriorColor") == null ? null : Element("Interior", A("Color", Rgb(g("InteriorColor"))), A("Pattern", "Solid")),
				Element("NumberFormat", A("Format", g("NumberFormat"))));
			string key = style.ToString(SaveOptions.DisableFormatting);
			if (!styles.ContainsKey(key))
				styles[key] = new XElement(style.Name, A("ID", "s" + (styles.Count + 21)), style.Nodes());
			return (string)styles[key].Attribute(ss + "ID");
		}

		/// <summary>Sheet names and cell values; a Number comes back as a double.</summary>
		public static Workbook Read(string path)
		{
			// Excel opening the same file keeps its styles, merges, widths, heights and page
			// setup, but none of them are read here, so a read followed by a save drops them.
			var book = new Workbook { FullName = path };
			foreach (var xsheet in XDocument.Load(path).Root.Elements(ss + "Worksheet"))
			{
				var sheet = new Worksheet(book, (string)xsheet.Attribute(ss + "Name"));
				book.Sheets.List.Add(sheet);
				int row = 0;
				foreach (var xrow in xsheet.Elements(ss + "Table").Elements(ss + "Row"))
				{
					row = (int?)xrow.Attribute(ss + "Index") ?? row + 1;
					int col = 0;
					foreach (var xcell in xrow.Elements(ss + "Cell"))
					{
						col = (int?)xcell.Attribute(ss + "Index") ?? col + 1;
						var data = xcell.Element(ss + "Data");
						if (data != null)
						{
							string type = (string)data.Attribute(ss + "Type");
							sheet.At(row, col).Value = type == "Number" ? double.Parse(data.Value, Inv) : type == "Boolean" ? (object)(data.Value == "1") : data.Value;
						}
						col += (int?)xcell.Attribute(ss + "MergeAcross") ?? 0;
					}
				}
			}
			book.Active = book.Sheets.List.FirstOrDefault();
			return book;
		}

		static XAttribute A(string name, object value) => value == null ? null : new XAttribute(ss + name, Convert.ToString(value, Inv));
		static XElement Element(string name, params object[] content)
		{
			var e = new XElement(ss + name, content);
			return e.HasAttributes || e.HasElements ? e : null;
		}
		static XAttribute Inches(string name, double points) => new XAttribute(x + name, Math.Round(points / 72, 4));
		static bool IsNumber(object v) => v is decimal || v is double || v is float || v is int || v is long || v is short;
		static bool True(object v) => v != null && Convert.ToBoolean(v);
		static object Number(object v) => v == null ? null : (object)Convert.ToDouble(v);
		// xlHAlignLeft gives Left, xlVAlignTop Top, xlContinuous Continuous.
		static string Name(object v) => v == null ? null : v.ToString().Substring(v is XlLineStyle ? 2 : 8);
		// Excel's colour numbers are BGR.
		static string Rgb(object v)
		{
			if (v == null) return null;
			int n = Convert.ToInt32(v);
			return string.Format("#{0:X2}{1:X2}{2:X2}", n & 0xFF, (n >> 8) & 0xFF, (n >> 16) & 0xFF);
		}
	}
}
