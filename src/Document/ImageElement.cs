using System;
using System.Xml;

namespace XMLPrinter.DOM.Document
{
    /// <summary>
    /// Represents XMLP image element.
    /// </summary>
    public class ImageElement : Element
    {
        private string src;
        private ClipElement clip;

        /// <summary>
        /// Instantiates new instance of image element object.
        /// </summary>
        /// <param name="elem">Source XmlElement.</param>
        /// <param name="page">Number of page where element is located.</param>
        /// <exception cref="T:System.ArgumentException">If element inst image element,</exception>
        public ImageElement(XmlElement elem, int page)
            : base(page)
        {
            if (elem.Name != "image") throw new ArgumentException("Supported element is not image (it's " + elem.Name + ")");

            position = new Vector(Int32.Parse(elem.Attributes.GetNamedItem("left").Value), Int32.Parse(elem.Attributes.GetNamedItem("top").Value));
            size = new Vector(Int32.Parse(elem.Attributes.GetNamedItem("width").Value), Int32.Parse(elem.Attributes.GetNamedItem("height").Value));
            src = elem.Attributes.GetNamedItem("src").Value;

            foreach (XmlElement e in elem.ChildNodes)
            {
                if (e.Name == "clip")
                {
                    try
                    {
                        clip = new ClipElement(e);
                    }
                    catch (Exception ex)
                    {
                        clip = null;
                        throw ex;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Gets element type.
        /// </summary>
        public override ElementType Type
        {
            get { return ElementType.Image; }
        }

        /// <summary>
        /// Gets image source.
        /// </summary>
        public string Src
        {
            get { return src; }
        }

        /// <summary>
        /// Checks if he image is clipped.
        /// </summary>
        public bool IsClipped
        {
            get { return !(clip == null); }
        }

        /// <summary>
        /// Gets clip shape.
        /// </summary>
        public ClipElement Clip
        {
            get { return clip; }
        }
    }
}
