using System;
using System.Xml;
using System.Drawing;
using System.Globalization;

namespace XMLPrinter.DOM.Document
{
    /// <summary>
    /// Element describing text
    /// </summary>
    public class TextElement : Element
    {
        /// <summary>
        /// Text of element
        /// </summary>
        private string content;

        /// <summary>
        /// FontFamily of element
        /// </summary>
        private FontFamily fontFamily;

        /// <summary>
        /// FontStyle of element
        /// </summary>
        private FontStyle fontStyle;

        /// <summary>
        /// FontSize of element
        /// </summary>
        private double fontSize;

        /// <summary>
        /// Color of element
        /// </summary>
        private long color;

        /// <summary>
        /// Text rotation
        /// </summary>
        private int angle;

        /// <summary>
        /// Text offset
        /// </summary>
        private Vector offset;

        /// <summary>
        /// Font Character
        /// </summary>
        private string fontChar;

        /// <summary>
        /// Construct a text element from an xml-element and a document
        /// </summary>
        /// <param name="elem">XmlElement containing element data</param>
        /// <param name="page">Page on which element is located</param>
        /// <param name="doc">Document containing element</param>
        public TextElement(XmlElement elem, int page, Document doc)
            : base(page)
        {
            if (elem.Name != "text") throw new ArgumentException("Supported element is not " +
                "text (it's " + elem.Name + ")");

            position = new Vector(
                int.Parse(elem.Attributes.GetNamedItem("left").Value),
                int.Parse(elem.Attributes.GetNamedItem("top").Value));

            size = new Vector(
                int.Parse(elem.Attributes.GetNamedItem("width").Value),
                int.Parse(elem.Attributes.GetNamedItem("height").Value));

            fontFamily = doc.GetFontFamily(elem.Attributes.GetNamedItem("font-face").Value);
            fontSize = double.Parse(elem.Attributes.GetNamedItem("font-size").Value.Replace(".",
                NumberFormatInfo.CurrentInfo.NumberDecimalSeparator), 
                NumberStyles.Float);

            XmlAttribute xa = (XmlAttribute)elem.Attributes.GetNamedItem("font-style");
            XmlAttribute fontCharXml = (XmlAttribute)elem.Attributes.GetNamedItem("font-characters");
            fontChar = fontCharXml == null ? string.Empty : fontCharXml.Value;
            if (xa == null) 
                fontStyle = FontStyle.Regular;
            else
            {
                FontStyle fs = FontStyle.Regular;
                if (xa.Value.Contains("bold")) 
                    fs |= FontStyle.Bold;
                if (xa.Value.Contains("italic")) 
                    fs |= FontStyle.Italic;
                if (xa.Value.Contains("underline")) 
                    fs |= FontStyle.Underline;
                fontStyle = fs;
            }

            content = elem.InnerText;

            xa = (XmlAttribute)elem.Attributes.GetNamedItem("color");
            if (xa == null) color = 0xFF000000;
            else color = long.Parse(xa.Value.Replace("#", ""), 
                System.Globalization.NumberStyles.AllowHexSpecifier);

            xa = (XmlAttribute)elem.Attributes.GetNamedItem("angle");
            if (xa == null)
            {
                angle = 0;
                offset = new Vector();
            }
            else
            {
                angle = int.Parse(xa.Value);
                offset = new Vector(
                    int.Parse(elem.Attributes.GetNamedItem("offset-x").Value),
                    int.Parse(elem.Attributes.GetNamedItem("offset-y").Value));
            }
        }

        /// <summary>
        /// Element type
        /// </summary>
        public override ElementType Type
        {
            get
            {
                return ElementType.Text;
            }
        }

        /// <summary>
        /// Element text
        /// </summary>
        public string Content
        {
            get
            {
                return content;
            }
        }

        /// <summary>
        /// Family of font element is written in
        /// </summary>
        public FontFamily Family
        {
            get
            {
                return fontFamily;
            }
        }

        /// <summary>
        /// Font style
        /// </summary>
        public FontStyle Style
        {
            get
            {
                return fontStyle;
            }
        }

        /// <summary>
        /// Font size
        /// </summary>
        public double FontSize
        {
            get
            {
                return fontSize;
            }
        }

        /// <summary>
        /// Text color - first 8 bits are alpha. RGB follows.
        /// </summary>
        public long Color
        {
            get
            {
                return color;
            }
        }

        /// <summary>
        /// Element angle/rotation
        /// </summary>
        public int Angle
        {
            get
            {
                return angle;
            }
        }

        /// <summary>
        /// Element offsetX
        /// </summary>
        public double OffsetX
        {
            get
            {
                return offset.X;
            }
        }

        /// <summary>
        /// Element offsetY
        /// </summary>
        public double OffsetY
        {
            get
            {
                return offset.Y;
            }
        }

        /// <summary>
        /// FontChar
        /// </summary>
        public string FontChar
        {
            get
            {
                return fontChar;
            }
        }
    }
}
