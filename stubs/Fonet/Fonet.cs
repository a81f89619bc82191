// Stand-in for the FO.NET XSL-FO renderer (a renderer: plain stand-in), which cannot be had here.
// Only the members that RemoteTech calls. It writes the text of the XSL-FO it is given, one line per
// block, into a simple PDF (Helvetica, A4); layout, tables and images are not rendered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Fonet
{
    public delegate byte[] FonetImageHandler(string url);   // real delegate name unknown

    public class FonetDriver
    {
        const int LinesPerPage = 60, CharsPerLine = 95;

        public bool CloseOnExit { get; set; } = true;
        /// <summary>
        /// Stored but never called here, so no image data is ever requested; FO.NET calls it to get
        /// the bytes of images the document refers to.
        /// </summary>
        public FonetImageHandler ImageHandler { get; set; }

        public void Render(TextReader foInput, Stream output)
        {
            List<string> lines = Lines(foInput);
            var pages = new List<List<string>>();
            // Pages are cut every 60 lines, whatever page masters the document declares, where
            // FO.NET lays pages out from those masters. For example, 130 lines give pages of 60,
            // 60 and 10. With no text at all, the loop still adds one empty page, so the PDF is
            // never pageless.
            for (int i = 0; i < lines.Count || pages.Count == 0; i += LinesPerPage)
                pages.Add(lines.GetRange(i, Math.Min(LinesPerPage, Math.Max(0, lines.Count - i))));
            WritePdf(pages, output);
            if (CloseOnExit) output.Close();
        }

        // The text of every block element, wrapped at CharsPerLine.
        static List<string> Lines(TextReader foInput)
        {
            var lines = new List<string>();
            var current = new StringBuilder();
            void Flush()
            {
                string text = current.ToString().Trim();
                current.Clear();
                while (text.Length > CharsPerLine)
                {
                    int cut = text.LastIndexOf(' ', CharsPerLine);
                    if (cut <= 0) cut = CharsPerLine;
                    lines.Add(text.Substring(0, cut).TrimEnd());
                    text = text.Substring(cut).TrimStart();
                }
                if (text.Length > 0) lines.Add(text);
            }
            using (XmlReader r = XmlReader.Create(foInput, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                while (r.Read())
                {
                    if ((r.NodeType == XmlNodeType.Element || r.NodeType == XmlNodeType.EndElement) && (r.LocalName == "block" || r.LocalName == "table-row" || r.LocalName == "page-sequence")) Flush();
                    else if (r.NodeType == XmlNodeType.Element && r.LocalName == "table-cell") current.Append("  ");
                    else if (r.NodeType == XmlNodeType.Text || r.NodeType == XmlNodeType.CDATA || r.NodeType == XmlNodeType.SignificantWhitespace)
                        current.Append(' ').Append(r.Value.Replace('\n', ' ').Replace('\r', ' ').Replace('\t', ' '));
                }
            }
            Flush();
            return lines;
        }

        static void WritePdf(List<List<string>> pages, Stream output)
        {
            Encoding latin = Encoding.GetEncoding(1252);
            var objects = new List<byte[]>();
            int pageCount = pages.Count;
            // 1 catalog, 2 page tree, 3 font, then per page: page object and its content stream
            var kids = new StringBuilder();
            for (int p = 0; p < pageCount; p++) kids.Append(4 + 2 * p).Append(" 0 R ");
            objects.Add(latin.GetBytes("<< /Type /Catalog /Pages 2 0 R >>"));
            objects.Add(latin.GetBytes("<< /Type /Pages /Kids [" + kids + "] /Count " + pageCount + " >>"));
            objects.Add(latin.GetBytes("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"));
            for (int p = 0; p < pageCount; p++)
            {
                var content = new StringBuilder("BT /F1 10 Tf 12 TL 50 800 Td\n");
                foreach (string line in pages[p])
                    content.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
                content.Append("ET");
                byte[] stream = latin.GetBytes(content.ToString());
                objects.Add(latin.GetBytes("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * p) + " 0 R >>"));
                var obj = new MemoryStream();
                byte[] head = latin.GetBytes("<< /Length " + stream.Length + " >>\nstream\n");
                obj.Write(head, 0, head.Length);
                obj.Write(stream, 0, stream.Length);
                byte[] tail = latin.GetBytes("\nendstream");
                obj.Write(tail, 0, tail.Length);
                objects.Add(obj.ToArray());
            }
            var pdf = new MemoryStream();
            void Write(string s) { byte[] b = latin.GetBytes(s); pdf.Write(b, 0, b.Length); }
            Write("%PDF-1.4\n");
            var offsets = new List<long>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Position);
                Write((i + 1) + " 0 obj\n");
                pdf.Write(objects[i], 0, objects[i].Length);
                Write("\nendobj\n");
            }
            long xref = pdf.Position;
            Write("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long o in offsets) Write(o.ToString("D10", CultureInfo.InvariantCulture) + " 00000 n \n");
            Write("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            pdf.Position = 0;
            pdf.CopyTo(output);
        }
    }
}
