using System;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace EvsaNix
{
	/// <summary>
	/// Writes a scanned image as an A4 page of a PDF file.
	/// </summary>
	public class PdfApp
	{
		public string FileName { get; set; }
		public string FileNameImage { get; set; }
		// The PDF asks to be printed on both sides.
		public bool Duplex { get; set; }
		public bool ScanGui { get; set; }

		/// <summary>
		/// A new FileName with the image as its page or, with nextPage and an existing file, the
		/// image appended to it as its last page.
		/// </summary>
		public void MakePdfFile(bool nextPage)
		{
			Image image = Image.GetInstance(FileNameImage);
			image.ScaleToFit(PageSize.A4.Width, PageSize.A4.Height);
			image.SetAbsolutePosition(0, 0);

			if (nextPage && File.Exists(FileName))
			{
				PdfReader reader = new PdfReader(File.ReadAllBytes(FileName));
				int page = reader.NumberOfPages + 1;
				using (FileStream stream = new FileStream(FileName, FileMode.Create))
				{
					PdfStamper stamper = new PdfStamper(reader, stream);
					stamper.InsertPage(page, PageSize.A4);
					stamper.GetOverContent(page).AddImage(image);
					if (Duplex)
						stamper.AddViewerPreference(PdfName.Duplex, PdfName.Duplexfliplongedge);
					stamper.Close();
				}
				reader.Close();
				return;
			}

			Document doc = new Document(PageSize.A4, 0, 0, 0, 0);
			using (FileStream stream = new FileStream(FileName, FileMode.Create))
			{
				PdfWriter writer = PdfWriter.GetInstance(doc, stream);
				if (Duplex)
					writer.AddViewerPreference(PdfName.Duplex, PdfName.Duplexfliplongedge);
				doc.Open();
				doc.Add(image);
				doc.Close();
			}
		}
	}
}
