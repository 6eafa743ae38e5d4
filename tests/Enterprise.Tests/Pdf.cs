using System.Text;
using iTextSharp.text.pdf;

namespace Enterprise.Tests
{
    // Reads back what a PDF holds: its page count, and the content streams of its pages as text
    // (plain strings written by Tj stay readable there).
    static class Pdf
    {
        public static int Pages(string path)
        {
            var reader = new PdfReader(path);
            try { return reader.NumberOfPages; } finally { reader.Close(); }
        }

        public static string Content(string path)
        {
            var reader = new PdfReader(path);
            try
            {
                var sb = new StringBuilder();
                for (int page = 1; page <= reader.NumberOfPages; page++)
                    sb.Append(Encoding.GetEncoding(1252).GetString(reader.GetPageContent(page)));
                return sb.ToString();
            }
            finally { reader.Close(); }
        }
    }
}
