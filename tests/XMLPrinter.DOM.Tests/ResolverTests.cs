/*
 * Checks which print-job element the resolver returns for each definition field. It loads the
 * sample job and definition from TestFiles, then edits fields or elements to show what stops a
 * match.
 */
using System.Drawing;
using Xunit;
using XMLPrinter.DOM.Definition;
using XMLPrinter.DOM.Document;

namespace XMLPrinter.DOM.Tests
{
    public class ResolverTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test reloads both files and its
        /// edits do not leak into other tests.
        /// </summary>
        readonly Document.Document doc = TestFiles.LoadPrintJob();
        readonly Definition.Definition def = TestFiles.LoadDefinition();

        Element Find(string id)
        {
            // Fields outside any struct pass an empty rectangle; struct fields pass the struct's
            // Area instead.
            return Resolver.Resolver.GetElementOnField(doc, def.GetField(id), Rectangle.Empty);
        }

        [Fact]
        public void FindsTheElementEachFieldDescribes()
        {
            Page page = doc[0];
            FieldStruct items = def.GetStruct("items");

            Assert.Same(page.TextElements[0], Find("number"));
            Assert.Same(page.TextElements[1], Find("total"));
            Assert.Same(page.PathElements[0], Find("line"));
            Assert.Same(page.ImageElements[0], Find("logo"));
            // Struct field qty is looked up inside items.Area and is expected to land on the 12.00
            // text at left 300.
            Assert.Same(page.TextElements[1], Resolver.Resolver.GetElementOnField(doc, items.GetField("qty"), items.Area));
        }

        [Fact]
        public void TextFieldMatchesOnlyItsFaceSizeAndStyle()
        {
            TextField number = (TextField)def.GetField("number");

            // Per these asserts, a null family, zero size and NoMatter style act as wildcards, and
            // setting any one to a value the element lacks makes the lookup return null.
            number.Family = "DejaVu Serif";
            Assert.Null(Find("number"));
            number.Family = null;
            number.FontSize = 12;
            Assert.Null(Find("number"));
            number.FontSize = 0;
            number.Style = FontStyleEx.Italic;
            Assert.Null(Find("number"));
            number.Style = FontStyleEx.NoMatter;
            Assert.NotNull(Find("number"));
        }

        [Fact]
        public void PathFieldMatchesOnlyItsDifferencesOfPoints()
        {
            ((PathField)def.GetField("line")).Difs = new[] { new Vector(50, 0) };

            // The job's line runs from x 10 to x 110, a difference of 100;0, so a 50;0 difference
            // finds nothing.
            Assert.Null(Find("line"));
        }

        [Fact]
        public void SkipsProcessedElementsAndHonoursPageAndArea()
        {
            // With page 0's Invoice marked processed, the lookup moves on to the same text on page
            // 1. Limiting the field to page 0 then leaves nothing to find.
            doc[0].TextElements[0].IsProcessed = true;

            Assert.Same(doc[1].TextElements[0], Find("number"));
            def.GetField("number").Page = 0;
            Assert.Null(Find("number"));
            Field logo = def.GetField("logo");
            // The logo at left 400 lies outside 10..310 but inside 300..600.
            Assert.Null(Resolver.Resolver.GetElementOnField(doc, logo, new Rectangle(10, 10, 300, 300)));
            Assert.Same(doc[0].ImageElements[0], Resolver.Resolver.GetElementOnField(doc, logo, new Rectangle(300, 10, 300, 300)));
        }
    }
}
