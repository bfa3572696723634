// Stand-in for Syncfusion.Pdf.Portable: a document of text lines on A4 pages, with a header drawn
// on every page, saved as a plain PDF (Times-Roman, Latin-1 text).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Drawing
{
    public struct PointF
    {
        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; }

        public float Y { get; }
    }

    public struct SizeF
    {
        public SizeF(float width)
        {
            Width = width;
        }

        public float Width { get; }
    }
}

namespace Syncfusion.Pdf.Graphics
{
    public enum PdfFontFamily
    {
        TimesRoman
    }

    public abstract class PdfFont
    {
        internal float Size { get; set; }
    }

    public class PdfStandardFont : PdfFont
    {
        public PdfStandardFont(PdfFontFamily fontFamily, float size)
        {
            Size = size;
        }
    }

    public class PdfBrush
    {
    }

    public static class PdfBrushes
    {
        public static PdfBrush Black { get; } = new PdfBrush();
    }

    /// <summary>Keeps what is drawn, to be written out when the document is saved.</summary>
    public class PdfGraphics
    {
        internal List<(string Text, float Size, PointF Point)> Strings { get; } = new List<(string, float, PointF)>();

        public void DrawString(string s, PdfFont font, PdfBrush brush, PointF point)
        {
            Strings.Add((s, font.Size, point));
        }
    }
}

namespace Syncfusion.Pdf
{
    public class PdfPage
    {
        internal const float Width = 595, Height = 842, Margin = 40;

        public SizeF GetClientSize()
        {
            return new SizeF(Width - 2 * Margin);
        }
    }

    public class PdfPageTemplateElement
    {
        /// <summary>
        /// The width argument is ignored in this stub and only the height is kept, to push body
        /// lines down on each page; Syncfusion sizes the element with both.
        /// </summary>
        public PdfPageTemplateElement(float width, float height)
        {
            Height = height;
        }

        internal float Height { get; }

        public PdfGraphics Graphics { get; } = new PdfGraphics();
    }

    public class PdfDocumentTemplate
    {
        public PdfPageTemplateElement Top { get; set; }
    }

    public class PdfDocument
    {
        const float LineSize = 11, LineHeight = 16;

        internal PdfDocumentTemplate Template { get; } = new PdfDocumentTemplate();

        internal List<string> Lines { get; } = new List<string>();

        public void Save(Stream stream)
        {
            float top = PdfPage.Margin + (Template.Top?.Height ?? 0);
            int perPage = (int)((PdfPage.Height - PdfPage.Margin - top) / LineHeight);
            var pages = new List<string>();
            for (int first = 0; first == 0 || first < Lines.Count; first += perPage)
            {
                var content = new StringBuilder();
                foreach (var s in Template.Top?.Graphics.Strings ?? new List<(string, float, PointF)>())
                    Text(content, s.Text, s.Size, PdfPage.Margin + s.Point.X, PdfPage.Height - PdfPage.Margin - s.Point.Y - s.Size);
                for (int i = first; i < Lines.Count && i < first + perPage; i++)
                    Text(content, Lines[i], LineSize, PdfPage.Margin, PdfPage.Height - top - (i - first + 1) * LineHeight);
                pages.Add(content.ToString());
            }

            // Objects: 1 catalog, 2 page tree, 3 font, then a page and its content stream per page.
            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Times-Roman /Encoding /WinAnsiEncoding >>" };
            var kids = new StringBuilder();
            foreach (var content in pages)
            {
                kids.Append(objects.Count + 1).Append(" 0 R ");
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {PdfPage.Width} {PdfPage.Height}] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count + 2} 0 R >>");
                objects.Add($"<< /Length {Latin1.GetByteCount(content)} >>\nstream\n{content}endstream");
            }
            objects[1] = $"<< /Type /Pages /Kids [{kids}] /Count {pages.Count} >>";

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(Latin1.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = Latin1.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            var bytes = Latin1.GetBytes(pdf.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Does nothing in this stub; Syncfusion's Close closes the document and, when completely
        /// is true, also releases its resources.
        /// </summary>
        public void Close(bool completely)
        {
        }

        static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");

        static void Text(StringBuilder content, string text, float size, float x, float y)
        {
            string escaped = (text ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            content.Append(string.Format(CultureInfo.InvariantCulture, "BT /F1 {0} Tf {1} {2} Td ({3}) Tj ET\n", size, x, y, escaped));
        }
    }
}
