using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace XMLPrinter.DOM.Document
{
    /// <summary>
    /// XML document
    /// </summary>
    public class Document : Tagged, IEnumerable
    {
        /// <summary>
        /// Document resolution
        /// </summary>
        private int dpi;

        /// <summary>
        /// BaseDirectory for parsing fonts. It should be directory where XMl file is.
        /// </summary>
        private string baseDir;

        /// <summary>
        /// Contains document children
        /// </summary>
        private System.Collections.ObjectModel.Collection<Page> pages;

        /// <summary>
        /// Contains loaded FontFamily list
        /// </summary>
        private Dictionary<string, FontFamily> fontsDict;

        /// <summary>
        /// Stores all private fonts.
        /// </summary>
        private Dictionary<string, System.Drawing.Text.PrivateFontCollection> tempFontsDict;

        /// <summary>
        /// Initialize document
        /// </summary>
        public Document()
        {
            pages = new System.Collections.ObjectModel.Collection<Page>();
            baseDir = string.Empty;
            fontsDict = new Dictionary<string, FontFamily>();   
            tempFontsDict = new Dictionary<string, System.Drawing.Text.PrivateFontCollection>();
        }

        /// <summary>
        /// Loads document from XML file
        /// </summary>
        /// <param name="filename">Filename to open</param>
        public void Load(string filename)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filename);

            XmlNodeList nl = xmlDoc.GetElementsByTagName("printjob");
            if (nl.Count == 0) throw new FormatException("Document doesn't contain printjob element");
            XmlElement printjob = (XmlElement)nl[0];

            dpi = int.Parse(printjob.Attributes.GetNamedItem("dpi").Value);

            baseDir = System.IO.Path.GetDirectoryName(filename) + System.IO.Path.DirectorySeparatorChar;

            XmlNodeList list = printjob.GetElementsByTagName("page");
            foreach(XmlElement elem in list)
            {
                pages.Add(new Page(elem, this));
            }
        }

        /// <summary>
        /// Gets document resolution
        /// </summary>
        public int Dpi { get { return dpi; } }

        /// <summary>
        /// Returns page on id
        /// </summary>
        /// <param name="i">Page number which we want to get element from</param>
        /// <returns>Page at specified id</returns>
        public Page this[int i]
        {
            get
            {
                return pages[i];
            }
        }

        /// <summary>
        /// Returns page count of document
        /// </summary>
        public int PageCount { get { return pages.Count; } }

        internal FontFamily GetFontFamily(string name)
        {
            FontFamily fontFamily;
            if (fontsDict.ContainsKey(name))
                fontFamily = fontsDict[name];
            else if (tempFontsDict.ContainsKey(name))
                fontFamily = tempFontsDict[name].Families[0];
            else
            {
                fontFamily = null;
                if (name.EndsWith(".ttf"))
                {
                    try
                    {
                        System.Drawing.Text.PrivateFontCollection pfc = new System.Drawing.Text.PrivateFontCollection();
                        pfc.AddFontFile(this.baseDir + name);
                        tempFontsDict[name] = pfc;
                        fontFamily = pfc.Families[0];
                    }
                    catch (System.IO.FileNotFoundException) { }
                }
                else
                {
                    try
                    {
                        fontFamily = new FontFamily(name);
                        fontsDict[name] = fontFamily;
                    }
                    catch (ArgumentException) { }
                }
                if (fontFamily == null)
                {
                    fontFamily = FontFamily.GenericSansSerif;
                    fontsDict[name] = fontFamily;
                }
            }
            return fontFamily;
        }

        /// <summary>
        /// Sets all elements to unprocessed, unselected and unassigned.
        /// </summary>
        public void SetUnprocessed()
        {
            foreach (Page p in this.pages)
            {
                foreach (Element elem in p.AllChilds)
                    elem.SetUnprocessed();
            }
        }

        /// <summary>
        /// Selects all elements on page.
        /// </summary>
        public void SelectAllElements(Int32 page)
        {
            Page p = this[page];
            foreach (Element elem in p.AllChilds)
                elem.IsSelected = true;
        }

        /// <summary>
        /// Selects elements intersecting with point x,y
        /// </summary>
        /// <param name="page">Page which contains coordinates</param>
        /// <param name="x">X coordinate for selection</param>
        /// <param name="y">Y coordinate for selection</param>
        public void SelectElementsIntersectingPoint(
            Int32 page, double x, double y)
        {
            Vector vec = new Vector(x, y);
            Page p = this[page];
            foreach (Element elem in p.AllChilds)
            {
                elem.IsSelected = elem.IntersectingPoint(vec);
            }
        }

        /// <summary>
        /// Returns elements of specific type intersecting with coordinates x,y
        /// </summary>
        /// <param name="t">Type of element to return</param>
        /// <param name="page">Page on which elements are</param>
        /// <param name="x">X coordinate for letting intersected</param>
        /// <param name="y">Y coordinates for letting intersected</param>
        /// <returns>List of elements intersected with x,y</returns>
        public System.Collections.ObjectModel.Collection<Element>
            GetIntersectingElementsOfOnAt(ElementType t, Int32 page, int x, int y)
        {
            Vector vec = new Vector(x, y);
            Page p = this[page];

            System.Collections.ObjectModel.Collection<Element> list = new
                System.Collections.ObjectModel.Collection<Element>();
            if (t == ElementType.Text)
            {
                foreach (TextElement elem in p.TextElements)
                {
                    if (elem.IntersectingPoint(vec))
                        list.Add(elem);
                }
            }
            else if (t == ElementType.Path)
            {
                foreach (PathElement elem in p.PathElements)
                {
                    if (elem.IntersectingPoint(vec))
                        list.Add(elem);
                }
            }
            else if (t == ElementType.Image)
            {
                foreach (ImageElement elem in p.ImageElements)
                {
                    if (elem.IntersectingPoint(vec))
                        list.Add(elem);
                }
            }
            return list;
        }

        /// <summary>
        /// Enumerator to iterate through document
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return pages.GetEnumerator();
        }
    }
}
