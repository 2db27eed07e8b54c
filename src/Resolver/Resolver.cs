/*
 * Finds the first document element that matches a definition field. Pages are walked in order, and
 * the field's type picks a text, path or image matcher. Each matcher returns the first unprocessed
 * element on the page that the field covers, optionally limited to a search rectangle. Text and
 * path matchers also require their extra properties to agree.
 */
using System;
using XMLPrinter.DOM.Definition;
using System.Drawing;
using XMLPrinter.DOM.Document;

namespace XMLPrinter.DOM.Resolver
{
    public class Resolver
    {
        /// <summary>
        /// Only static members are used, so instances are never created.
        /// </summary>
        private Resolver()
        {

        }

        /// <summary>
        /// Passes -1 as the page, which means every page is searched.
        /// </summary>
        public static Element GetElementOnField(Document.Document doc, Field f, Rectangle area)
        {
            return GetElementOnField(doc, f, area, -1);
        }
        public static Element GetElementOnField(Document.Document doc, Field f, Rectangle area, int page)
        {
            // With -1, pages 0 to PageCount-1 are scanned; any other value scans just that page,
            // for example page 2 gives a single pass with i = 2.
            for (int i = page == -1 ? 0 : page; i < (page == -1 ? doc.PageCount : page + 1); i++)
            {
                Page p = doc[i];
                // Pages are indexed by loop position but checked against the field by their own
                // Number.
                if (f.IsOnPage(p.Number))
                {
                    // When either the position or the size is zero, the matchers skip the area
                    // test, so an empty rectangle searches the whole page.
                    Vector pos = new Vector(area.X, area.Y);
                    Vector size = new Vector(area.Width, area.Height);
                    Element elem = null;
                    if (f.Type == FieldType.Text)
                        elem = GetTextElementOnField((TextField)f, p.TextElements, pos, size);
                    else if (f.Type == FieldType.Path)
                        elem = GetPathElementOnField((PathField)f, p.PathElements, pos, size);
                    else if (f.Type == FieldType.Image)
                        elem = GetImageElementOnField((ImageField)f, p.ImageElements, pos, size);
                    else throw new ArgumentException("Supported fileds has no valid type (it's " + f.Type + ")");
                    // A null result moves on to the next page, while the first hit ends the whole
                    // search.
                    if (elem != null)
                        return elem;
                }
            }
            return null;
        }
        private static TextElement GetTextElementOnField(TextField f, System.Collections.ObjectModel.Collection<TextElement> elems, Vector pos, Vector size)
        {
            foreach (TextElement e in elems)
            {
                if (!e.IsProcessed)
                {
                    if (pos != Vector.Zero && size != Vector.Zero && !e.IsInArea(pos, size))
                        continue;
                    if (f.IsOnElement(new Vector(e.Left, e.Top), new Vector(e.Width, e.Height)))
                    {
                        // Family, font size and style narrow the match only when set: a null
                        // family, a size of 0 or less, or NoMatter style accepts any element.
                        if (f.Family != null && f.Family != e.Family.Name)
                            continue;
                        if (f.FontSize > 0 && f.FontSize != e.FontSize)
                            continue;
                        if (f.Style != FontStyleEx.NoMatter && f.FStyle != e.Style)
                            continue;
                        return e;
                    }
                }
            }
            return null;
        }
        private static PathElement GetPathElementOnField(PathField f, System.Collections.ObjectModel.Collection<PathElement> elems, Vector pos, Vector size)
        {
            foreach (PathElement e in elems)
            {
                if (!e.IsProcessed)
                {
                    if (pos != Vector.Zero && size != Vector.Zero && !e.IsInArea(pos, size))
                        continue;
                    if (f.IsOnElement(new Vector(e.Left, e.Top), new Vector(e.Width, e.Height)))
                    {
                        bool noCorrespond = false;
                        // Only the first segment is compared. Example: Difs [(3,4)] with points
                        // (10,10),(13,14),… matches because (13,14)-(10,10) = (3,4). Points beyond
                        // Difs.Length+1 are ignored.
                        Point[] points = e.Segments[0].Points;
                        // Too few points to cover every step means this element cannot match.
                        if (points.Length < f.Difs.Length + 1)
                            continue;
                        for (int j = 0; j < f.Difs.Length; j++)
                            if (new Vector(points[j+1]) - (new Vector(points[j])) != f.Difs[j])
                            {
                                noCorrespond = true;
                                break;
                            }
                        if (noCorrespond)
                            continue;
                        return e;
                    }
                }
            }
            return null;
        }
        private static ImageElement GetImageElementOnField(ImageField f, System.Collections.ObjectModel.Collection<ImageElement> elems, Vector pos, Vector size)
        {
            foreach (ImageElement e in elems)
            {
                if (!e.IsProcessed)
                {
                    if (pos != Vector.Zero && size != Vector.Zero && !e.IsInArea(pos, size))
                        continue;
                    // Images are matched by position and size alone, with no further property
                    // checks.
                    if (f.IsOnElement(new Vector(e.Left, e.Top), new Vector(e.Width, e.Height)))
                        return e;
                }
            }
            return null;
        }
    }
}
