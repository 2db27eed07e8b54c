using System.Collections.ObjectModel;
using System.Xml;

namespace XMLPrinter.DOM.Document
{
    /// <summary>
    /// Page of XML document with its text, path and image elements.
    /// </summary>
    public class Page
    {
        private int number;
        private Collection<TextElement> textElements = new Collection<TextElement>();
        private Collection<PathElement> pathElements = new Collection<PathElement>();
        private Collection<ImageElement> imageElements = new Collection<ImageElement>();
        private Collection<Element> allChilds = new Collection<Element>();

        /// <summary>
        /// Reads page elements; the page gets the next number of the document.
        /// </summary>
        /// <param name="page">Source page XmlElement</param>
        /// <param name="doc">Document containing page</param>
        public Page(XmlElement page, Document doc)
        {
            number = doc.PageCount;
            foreach (XmlNode node in page.ChildNodes)
            {
                if (node.Name == "text")
                    Add(textElements, new TextElement((XmlElement)node, number, doc));
                else if (node.Name == "path")
                    Add(pathElements, new PathElement((XmlElement)node, number));
                else if (node.Name == "image")
                    Add(imageElements, new ImageElement((XmlElement)node, number));
            }
        }

        private void Add<T>(Collection<T> list, T elem) where T : Element
        {
            list.Add(elem);
            allChilds.Add(elem);
        }

        /// <summary>
        /// Page index in document, counted from 0
        /// </summary>
        public int Number { get { return number; } }

        public Collection<TextElement> TextElements { get { return textElements; } }

        public Collection<PathElement> PathElements { get { return pathElements; } }

        public Collection<ImageElement> ImageElements { get { return imageElements; } }

        /// <summary>
        /// All elements of page in document order
        /// </summary>
        public Collection<Element> AllChilds { get { return allChilds; } }
    }
}
