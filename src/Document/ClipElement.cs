using System;
using System.Xml;
using System.Collections.ObjectModel;

namespace XMLPrinter.DOM.Document
{
    /// <summary>
    /// Represents XMLP cilp element.
    /// </summary>
    public class ClipElement
    {
        private Collection<PathLine> segments;
        /// <summary>
        /// Instantiates new instance of clip element object.
        /// </summary>
        /// <param name="elem">Source XmlElement.</param>
        /// <exception cref="T:System.ArgumentException">If element is not clip element,</exception>
        public ClipElement(XmlElement elem)
        {
            if (elem.Name != "clip") throw new ArgumentException("Supported element is not clip (it's " + elem.Name + ")");
            segments = new Collection<PathLine>();
            foreach (XmlElement e in elem.ChildNodes)
            {
                segments.Add(new PathLine(e, null, null));
            }
        }

        /// <summary>
        /// Gets the collection of points.
        /// </summary>
        public Collection<PathLine> Segments
        {
            get { return segments; }
        }
    }
}
