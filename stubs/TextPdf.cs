// Part of the stand-ins for the office programs (stubs/Word, stubs/Excel, stubs/Uno), linked into
// each: writes a document's plain text as a PDF and prints such a PDF to the default printer's
// spool folder. It is no real office renderer: text has one font and no formatting.
using System;
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Stubs
{
	internal static class TextPdf
	{
		/// <summary>
		/// "\r", "\n" or "\r\n" ends a paragraph, "\f" starts a new page, a tab is four spaces and
		/// each '\u0001' stands for the next picture of pictures (the bytes of an image file), drawn
		/// in its place.
		/// </summary>
		public static void Write(string path, string text, IList<byte[]> pictures)
		{
			var font = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1250, BaseFont.NOT_EMBEDDED), 12);
			var doc = new Document(PageSize.A4, 36, 36, 36, 36);
			using (var stream = new FileStream(path, FileMode.Create))
			{
				PdfWriter.GetInstance(doc, stream);
				doc.Open();
				int picture = 0;
				var line = new System.Text.StringBuilder();
				Action flush = () =>
				{
					doc.Add(new Paragraph(line.Length == 0 ? " " : line.ToString(), font));
					line.Clear();
				};
				for (int i = 0; i < text.Length; i++)
				{
					char c = text[i];
					if (c == '\r' || c == '\n')
					{
						if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
						flush();
					}
					else if (c == '\f')
					{
						if (line.Length > 0) flush();
						doc.NewPage();
					}
					else if (c == '\u0001' && pictures != null && picture < pictures.Count)
					{
						if (line.Length > 0) flush();
						var image = Image.GetInstance(pictures[picture++]);
						if (image.Width > doc.PageSize.Width - 72 || image.Height > doc.PageSize.Height - 72)
							image.ScaleToFit(doc.PageSize.Width - 72, doc.PageSize.Height - 72);
						doc.Add(image);
					}
					else if (c == '\t')
						line.Append("    ");
					else
						line.Append(c);
				}
				if (line.Length > 0 || text.Length == 0) flush();
				doc.Close();
			}
		}

		/// <summary>
		/// Prints as a PDF job into the default printer's spool folder, &lt;temp&gt;/spool/&lt;printer&gt;,
		/// the printer being named by the PRINTER environment variable. Returns the job's file.
		/// </summary>
		public static string Print(string text, IList<byte[]> pictures)
		{
			string printer = Environment.GetEnvironmentVariable("PRINTER");
			string folder = Path.Combine(Path.GetTempPath(), "spool", string.IsNullOrEmpty(printer) ? "default" : printer);
			Directory.CreateDirectory(folder);
			string job = Path.Combine(folder, DateTime.Now.ToString("yyyyMMddHHmmssfff") + "-" + Guid.NewGuid().ToString("N") + ".pdf");
			Write(job, text, pictures);
			return job;
		}
	}
}
