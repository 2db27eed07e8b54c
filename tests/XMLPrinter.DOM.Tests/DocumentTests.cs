/*
 * Checks four things: loading a sample print job into pages and elements, rejecting a file without
 * a printjob root, hit testing by point, and the reset done by SetUnprocessed.
 */
using System;
using System.Drawing;
using Xunit;
using XMLPrinter.DOM.Document;

namespace XMLPrinter.DOM.Tests
{
    public class DocumentTests
    {
        [Fact]
        public void LoadReadsPagesElementsAndFonts()
        {
            Document.Document doc = TestFiles.LoadPrintJob();

            Assert.Equal(2, doc.PageCount);
            // Pages are numbered from 0 in the order they are read.
            Assert.Equal(1, doc[1].Number);
            Page page = doc[0];
            Assert.Equal(0, page.Number);

            TextElement text = page.TextElements[0];
            Assert.Equal("Invoice", text.Content);
            Assert.Equal(new[] { 100, 50, 200, 20 }, new[] { text.Left, text.Top, text.Width, text.Height });
            Assert.Equal(10.5, text.FontSize);
            Assert.Equal(FontStyle.Bold, text.Style);
            Assert.Equal(0xFF0000FF, text.Color);
            Assert.Equal("DejaVu Sans Mono", text.Family.Name);
            Assert.Equal("DejaVu Serif", page.TextElements[1].Family.Name);
            // Font styles combine as flags, here Italic and Underline.
            Assert.Equal(FontStyle.Italic | FontStyle.Underline, page.TextElements[1].Style);

            PathElement path = page.PathElements[0];
            Assert.Equal(new[] { 10, 300, 130, 50 }, new[] { path.Left, path.Top, path.Width, path.Height });
            Assert.Equal(2, path.Segments.Count);
            Assert.True(path.Segments[1].Curved);
            // IsClipped is set for the sample's path and image.
            Assert.True(path.IsClipped);

            ImageElement image = page.ImageElements[0];
            Assert.Equal("logo.png", image.Src);
            Assert.Equal(new[] { 400, 40, 80, 60 }, new[] { image.Left, image.Top, image.Width, image.Height });
            Assert.True(image.IsClipped);

            // AllChilds keeps document order across element types: two texts, then the path, then
            // the image.
            Assert.Equal(new Element[] { text, page.TextElements[1], path, image }, page.AllChilds);
            Assert.Equal(1, doc[1].TextElements[0].Page);
        }

        [Fact]
        public void LoadRejectsFileWithoutPrintjob()
        {
            Assert.Throws<FormatException>(() => new Document.Document().Load(TestFiles.Write("job.xml", "<job/>")));
        }

        [Fact]
        public void HitTestingFindsElementsStrictlyUnderPoint()
        {
            Document.Document doc = TestFiles.LoadPrintJob();
            Page page = doc[0];

            // (150, 60) lies inside the text box 100–300 by 50–70 but outside the path box, so
            // only the text is selected.
            doc.SelectElementsIntersectingPoint(0, 150, 60);
            Assert.True(page.TextElements[0].IsSelected);
            Assert.False(page.PathElements[0].IsSelected);

            Assert.Equal(new Element[] { page.PathElements[0] }, doc.GetIntersectingElementsOfOnAt(ElementType.Path, 0, 50, 320));
            // x 100 is the text's left edge, so a point on the boundary does not count as inside.
            Assert.Empty(doc.GetIntersectingElementsOfOnAt(ElementType.Text, 0, 100, 60));
            // Filtering by type: no image lies at (150, 60).
            Assert.Empty(doc.GetIntersectingElementsOfOnAt(ElementType.Image, 0, 150, 60));
        }

        [Fact]
        public void SetUnprocessedClearsSelectionProcessingAndAssignment()
        {
            Document.Document doc = TestFiles.LoadPrintJob();
            TextElement text = doc[1].TextElements[0];
            doc.SelectAllElements(1);
            text.IsProcessed = true;
            text.IsAssignedTo = "number";
            Assert.True(text.IsSelected);

            // One call clears the selection, the processing flag and the assignment set on the
            // element.
            doc.SetUnprocessed();

            Assert.False(text.IsSelected);
            Assert.False(text.IsProcessed);
            Assert.False(text.IsAssigned);
        }
    }
}
