/*
 * Builds PDF documents with PDFsharp from plain values: detail reports split into several
 * in-memory documents, a merge of PDF files on disk into one file, and label pages that carry QR
 * codes from QRCoder. The static constructor installs a font resolver before any XFont is created,
 * and every font is asked for under one family name, which that resolver maps onto the bundled
 * faces. CreateDetailReport wraps long values through Wrap and opens new pages as rows pass the
 * bottom margin. WriteLabels draws each QR code itself, as black rectangles, through DrawQr. Apart
 * from the global font resolver, no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using QRCoder;

namespace SydeBex.Wpf.Utils
{
    /// <summary>
    /// The PDF side of the reports, on plain data: the door detail report, the merge of its parts
    /// and the QR labels.
    /// </summary>
    public static class PdfReportUtil
    {
        /// <summary>
        /// Every font is requested under this family name; the resolver below ignores the family
        /// name and picks the face from the bold flag alone, so any other name would give the same
        /// faces.
        /// </summary>
        private const string FontFamily = "Segoe WP";

        /// <summary>
        /// Runs once, before the class is first used, and sets the resolver only when none is set
        /// yet, so a resolver installed earlier elsewhere is kept and is never replaced.
        /// </summary>
        static PdfReportUtil()
        {
            // The PDFsharp core build finds no fonts by itself; the fonts it ships serve everywhere.
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new SegoeWpFontResolver();
            }
        }

        /// <summary>
        /// One A4 document per itemsPerPart items; each item starts a page with its title and lists
        /// its rows as header and value, the value wrapped to the column.
        /// </summary>
        public static List<Stream> CreateDetailReport(string heading, IEnumerable<(string Title, IList<KeyValuePair<string, string>> Rows)> items, int itemsPerPart)
        {
            // Each stream in the returned list is one complete PDF rewound to position 0, and the
            // method never disposes the streams; when there are no items the list is empty.
            var parts = new List<Stream>();
            var font = new XFont(FontFamily, 9);
            var bold = new XFont(FontFamily, 12, XFontStyleEx.Bold);
            // 15 mm is about 42.5 points; lineHeight adds 20% leading to the font's height so that
            // wrapped lines do not touch.
            double margin = XUnit.FromMillimeter(15).Point;
            double lineHeight = font.GetHeight() * 1.2;

            // Items are numbered and grouped by index divided by itemsPerPart. With itemsPerPart
            // 3, indexes 0 to 2 go to part 0 and 3 to 5 go to part 1, so 7 items give parts of 3,
            // 3 and 1 items. An itemsPerPart of zero throws DivideByZeroException once the
            // grouping is enumerated.
            foreach (var chunk in items.Select((item, i) => (item, i)).GroupBy(x => x.i / itemsPerPart, x => x.item))
            {
                var document = new PdfDocument();
                foreach (var item in chunk)
                {
                    // gfx and the page values belong to one item, so the local NewPage can dispose
                    // the previous page's graphics and open a fresh A4 page; as a result every
                    // item begins on a page of its own.
                    XGraphics gfx = null;
                    double y = 0, pageWidth = 0, pageBottom = 0;
                    void NewPage()
                    {
                        gfx?.Dispose();
                        PdfPage page = document.AddPage();
                        page.Size = PdfSharp.PageSize.A4;
                        gfx = XGraphics.FromPdfPage(page);
                        pageWidth = page.Width.Point;
                        pageBottom = page.Height.Point - margin;
                        // Every page repeats the heading on the left and the current date on the
                        // right of the same top line, and the content then starts two line heights
                        // below the margin.
                        gfx.DrawString(heading ?? "", font, XBrushes.Gray, new XRect(margin, margin, pageWidth - 2 * margin, lineHeight), XStringFormats.TopLeft);
                        gfx.DrawString(DateTime.Now.ToShortDateString(), font, XBrushes.Gray, new XRect(margin, margin, pageWidth - 2 * margin, lineHeight), XStringFormats.TopRight);
                        y = margin + 2 * lineHeight;
                    }
                    NewPage();
                    gfx.DrawString(item.Title ?? "", bold, XBrushes.Black, new XRect(margin, y, pageWidth - 2 * margin, bold.GetHeight()), XStringFormats.TopLeft);
                    y += bold.GetHeight() * 1.5;

                    // The header column takes 35% of the printable width and the value column
                    // takes the rest: on A4, about 595 pt wide, with 42.5 pt margins, that gives
                    // about 178 pt for headers and 332 pt for values.
                    double headerWidth = (pageWidth - 2 * margin) * 0.35;
                    double valueX = margin + headerWidth;
                    double valueWidth = pageWidth - margin - valueX;
                    foreach (var row in item.Rows)
                    {
                        // The value is wrapped 4 points narrower than its column to leave a gap at
                        // the right edge; a null value becomes a single empty line.
                        List<string> lines = Wrap(gfx, row.Value ?? "", font, valueWidth - 4);
                        // A row is as tall as its wrapped line count times lineHeight, and never
                        // less than one line.
                        double rowHeight = Math.Max(1, lines.Count) * lineHeight;
                        // A row that does not fit below the current position moves as a whole to a
                        // new page; rows are never split, so a row taller than a full page is
                        // drawn from the top and runs past the bottom margin.
                        if (y + rowHeight > pageBottom)
                        {
                            NewPage();
                        }
                        // The header is drawn in a single line slot and is not wrapped, unlike the
                        // value.
                        gfx.DrawString(row.Key ?? "", font, XBrushes.Black, new XRect(margin, y, headerWidth - 4, lineHeight), XStringFormats.TopLeft);
                        for (int i = 0; i < lines.Count; i++)
                        {
                            gfx.DrawString(lines[i], font, XBrushes.Black, new XRect(valueX, y + i * lineHeight, valueWidth, lineHeight), XStringFormats.TopLeft);
                        }
                        y += rowHeight;
                        // A light rule under each row separates it from the next one.
                        gfx.DrawLine(XPens.LightGray, margin, y, pageWidth - margin, y);
                    }
                    // Disposing here ends drawing on the item's last page; NewPage has already
                    // disposed the graphics of its earlier pages.
                    gfx.Dispose();
                }
                var stream = new MemoryStream();
                // Saving with closeStream set to false keeps the MemoryStream open, so it can be
                // rewound and returned.
                document.Save(stream, false);
                stream.Position = 0;
                parts.Add(stream);
            }
            return parts;
        }

        /// <summary>
        /// Writes every page of the parts, in order, into target.
        /// </summary>
        public static void MergePdfs(string target, string[] parts)
        {
            // Pages are added in the order of parts, and within each file in the order of its
            // pages.
            var output = new PdfDocument();
            foreach (string part in parts)
            {
                // Each file is read fully into memory and opened in Import mode, which PDFsharp
                // requires before pages can be copied into another document; the input is disposed
                // as soon as its pages are added.
                using (var input = PdfReader.Open(new MemoryStream(File.ReadAllBytes(part)), PdfDocumentOpenMode.Import))
                {
                    foreach (PdfPage page in input.Pages)
                    {
                        output.AddPage(page);
                    }
                }
            }
            output.Save(target);
        }

        /// <summary>
        /// One page of widthMm by heightMm per label: the QR code on the left, the lines on the right
        /// in five rows, and the logo (PNG or JPEG bytes, optional) in the rows below the lines.
        /// </summary>
        public static void WriteLabels(Stream output, double widthMm, double heightMm, IEnumerable<(string QrContent, IList<string> Lines)> labels, byte[] logo)
        {
            // Example for a 60 by 30 mm label: the margin is about 5.7 pt, the QR square is the
            // height minus two margins, about 73.7 pt, and each of the five text rows is a fifth
            // of that, about 14.7 pt; the text column starts one gap to the right of the square
            // and is about 82.2 pt wide.
            const int rows = 5;
            double margin = XUnit.FromMillimeter(2).Point;
            double gap = XUnit.FromMillimeter(1).Point;
            double width = XUnit.FromMillimeter(widthMm).Point;
            double height = XUnit.FromMillimeter(heightMm).Point;
            double qrSide = height - 2 * margin;
            double textX = margin + qrSide + gap;
            double textWidth = width - textX - margin;
            double rowHeight = qrSide / rows;
            // The logo is decoded once and reused on every label; a null logo skips it entirely.
            XImage logoImage = logo == null ? null : XImage.FromStream(new MemoryStream(logo));

            var document = new PdfDocument();
            // A single generator serves all the labels and is disposed after the loop.
            using (var generator = new QRCodeGenerator())
            {
                foreach (var label in labels)
                {
                    PdfPage page = document.AddPage();
                    // The page size is set from the label size, so each label is a page of its
                    // own.
                    page.Width = XUnit.FromPoint(width);
                    page.Height = XUnit.FromPoint(height);
                    using (XGraphics gfx = XGraphics.FromPdfPage(page))
                    {
                        // ECC level Q lets a code be read with about a quarter of it damaged; null
                        // content is encoded as an empty string.
                        using (QRCodeData qr = generator.CreateQrCode(label.QrContent ?? "", QRCodeGenerator.ECCLevel.Q))
                        {
                            DrawQr(gfx, qr, margin, margin, qrSide);
                        }
                        // Only the first five lines are used and null lines become empty strings;
                        // a null Lines list throws here.
                        List<string> lines = label.Lines.Take(rows).Select(l => l ?? "").ToList();
                        int count = lines.Count;
                        // One size for all lines, shrunk so that the longest fits.
                        var font = new XFont(FontFamily, rowHeight * 0.6);
                        // The size starts at 60% of a row's height, 8.8 pt for a 14.7 pt row. If
                        // the widest line is wider than the column, every line shrinks by
                        // textWidth over that width, so a 100 pt line in an 82 pt column gives
                        // about 7.3 pt. With no lines the width is 0 and the size stays.
                        double longest = lines.Select(l => gfx.MeasureString(l, font).Width).DefaultIfEmpty(0).Max();
                        if (longest > textWidth)
                        {
                            font = new XFont(FontFamily, rowHeight * 0.6 * textWidth / longest);
                        }
                        for (int i = 0; i < count; i++)
                        {
                            // Each line is centred vertically in its own row slot, counting rows
                            // from the top of the QR square.
                            gfx.DrawString(lines[i], font, XBrushes.Black, new XRect(textX, margin + i * rowHeight, textWidth, rowHeight), XStringFormats.CenterLeft);
                        }
                        // The logo fills only the rows the text leaves empty, so with five lines
                        // no logo is drawn. It is scaled to fit both the width and the height of
                        // that box with its aspect kept, then centred vertically and aligned left.
                        // Two lines, for example, leave a box three rows, about 44 pt, high.
                        if (logoImage != null && count < rows)
                        {
                            double boxHeight = (rows - count) * rowHeight;
                            double scale = Math.Min(textWidth / logoImage.PointWidth, boxHeight / logoImage.PointHeight);
                            gfx.DrawImage(logoImage, textX, margin + count * rowHeight + (boxHeight - logoImage.PointHeight * scale) / 2,
                                logoImage.PointWidth * scale, logoImage.PointHeight * scale);
                        }
                    }
                }
            }
            // The output stream is left open, so the caller still owns it.
            document.Save(output, false);
        }

        /// <summary>
        /// The module size is the side divided by the matrix count, so a 29 by 29 matrix in a 73.7
        /// pt square gives modules of about 2.54 pt.
        /// </summary>
        private static void DrawQr(XGraphics gfx, QRCodeData qr, double x, double y, double side)
        {
            int size = qr.ModuleMatrix.Count;
            double module = side / size;
            for (int row = 0; row < size; row++)
            {
                // Dark modules next to each other in a row are drawn as one rectangle.
                for (int col = 0; col < size; col++)
                {
                    if (!qr.ModuleMatrix[row][col]) continue;
                    // col is advanced inside the loop to the last dark module of the run, and the
                    // outer for then continues after it; a run from column 4 to column 7 becomes
                    // one rectangle four modules wide.
                    int start = col;
                    while (col + 1 < size && qr.ModuleMatrix[row][col + 1]) col++;
                    gfx.DrawRectangle(XBrushes.Black, x + start * module, y + row * module, (col - start + 1) * module, module);
                }
            }
        }

        /// <summary>
        /// Splits on line breaks, after removing carriage returns, then on single spaces, and adds
        /// words to a line until the measured text would pass width. The first word on a line is
        /// always kept even when it is wider than width, so a long word overflows instead of being
        /// broken. Empty paragraphs give empty lines, and runs of spaces give empty words that keep
        /// the spaces in the line.
        /// </summary>
        private static List<string> Wrap(XGraphics gfx, string text, XFont font, double width)
        {
            var lines = new List<string>();
            foreach (string paragraph in text.Replace("\r", "").Split('\n'))
            {
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && gfx.MeasureString(candidate, font).Width > width)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                    {
                        line = candidate;
                    }
                }
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>
        /// Serves the Segoe WP faces that PDFsharp ships for every family asked for.
        /// </summary>
        private class SegoeWpFontResolver : IFontResolver
        {
            /// <summary>
            /// Every family resolves to the regular face or the bold face; italic is requested as
            /// simulated italic through the third argument, because no italic face is served.
            /// </summary>
            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                return new FontResolverInfo(isBold ? "SegoeWPBold" : "SegoeWP", false, isItalic);
            }

            public byte[] GetFont(string faceName)
            {
                // Any face name other than the bold one receives the regular face's bytes.
                return faceName == "SegoeWPBold" ? PdfSharp.WPFonts.FontDataHelper.SegoeWPBold : PdfSharp.WPFonts.FontDataHelper.SegoeWP;
            }
        }
    }
}
