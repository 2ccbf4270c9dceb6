/*
 * Checks PdfReportUtil by reading its PDF output back with PdfSharp: door detail parts are saved
 * to temporary files and merged, and labels go to memory, then page counts and size are asserted.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Pdf.IO;
using SydeBex.Wpf.Utils;
using Xunit;

namespace SydeBex.Wpf.Tests
{
    public class ReportTests
    {
        static int PageCount(string file) => PdfReader.Open(file, PdfDocumentOpenMode.Import).PageCount;

        // The report's parts merge into one PDF.
        [Fact]
        public void DoorReportParts_MergeIntoOnePdf()
        {
            var doors = Enumerable.Range(1, 3).Select(i => (Title: "D" + i,
                Rows: (IList<KeyValuePair<string, string>>)new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("Door no", "D" + i) })).ToList();
            // Three doors with a limit of 2 are expected to yield two parts, of 2 and 1 pages.
            List<Stream> parts = PdfReportUtil.CreateDetailReport("P1", doors, 2);
            string[] files = parts.Select(part => Path.GetTempFileName()).ToArray();
            // Each stream is copied to its own temporary file because MergePdfs takes file paths.
            for (int i = 0; i < parts.Count; i++) using (var stream = File.Create(files[i])) parts[i].CopyTo(stream);
            Assert.Equal(new[] { 2, 1 }, files.Select(PageCount));

            string target = Path.GetTempFileName();
            PdfReportUtil.MergePdfs(target, files);
            // The merged count is the sum of the parts' pages, 2 + 1.
            Assert.Equal(3, PageCount(target));
            foreach (string file in files.Append(target)) File.Delete(file);
        }

        // One label page of the chosen size per door, with the logo.
        [Fact]
        public void Labels_OnePagePerDoor()
        {
            var labels = new[] { "id1", "id2", "id3" }.Select(id => (QrContent: id, Lines: (IList<string>)new List<string> { "Door no: " + id })).ToList();
            // A 1x1 white PNG as the company logo.
            byte[] logo = System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");
            var output = new MemoryStream();
            PdfReportUtil.WriteLabels(output, 70, 27, labels, logo);

            // A new stream over the bytes starts at position zero, while output was left at its
            // end by writing.
            var document = PdfReader.Open(new MemoryStream(output.ToArray()), PdfDocumentOpenMode.Import);
            Assert.Equal(3, document.PageCount);
            // Sizes are compared to one decimal place of millimetres.
            Assert.Equal(70, document.Pages[0].Width.Millimeter, 1);
            Assert.Equal(27, document.Pages[0].Height.Millimeter, 1);
        }
    }
}
