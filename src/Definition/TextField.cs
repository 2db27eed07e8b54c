/*
 * Adds font requirements for text elements to a field: a face, a size and a style, each with a
 * value meaning any. The values are read from optional XML attributes and written back so that a
 * saved field loads to the same values. Setters raise Changed through the base class, and FStyle
 * maps the style onto a System.Drawing font style.
 */
using System;
using System.Xml;
using System.Globalization;
using System.ComponentModel;

namespace XMLPrinter.DOM.Definition
{
    /// <summary>
    /// Represents XMLP field with text element type.
    /// </summary>
    public class TextField : Field
    {
        private string family;
        private double fontSize;
        private FontStyleEx style;

        internal TextField(FieldContainer cont, string id)
            : base(cont, id)
        {
            // Null face, size 0 and NoMatter are the match-anything values.
            family = null;
            fontSize = 0;
            style = FontStyleEx.NoMatter;
        }

        /// <summary>
        /// Instantiates new instance of the XMLP text field.
        /// </summary>
        /// <param name="cont">Parent XMLP field container.</param>
        /// <param name="elem">Source XmlElement.</param>
        public TextField(FieldContainer cont, XmlElement elem)
            : base(cont, elem)
        {
            XmlAttribute a = (XmlAttribute)elem.Attributes.GetNamedItem("font-face");
            family = a == null ? null : a.Value;
            a = (XmlAttribute)elem.Attributes.GetNamedItem("font-size");
            // A missing font-size becomes 0, the any-size value; present values are parsed with
            // the invariant culture, so 10.5 reads alike everywhere.
            fontSize = a == null ? 0 : double.Parse(a.Value, CultureInfo.InvariantCulture);
            a = (XmlAttribute)elem.Attributes.GetNamedItem("font-style");
            // Parsed case-insensitively, so the lowercase name written by WriteAttributes reads
            // back; an unknown name makes Enum.Parse throw.
            style = a == null ? FontStyleEx.NoMatter : (FontStyleEx)Enum.Parse(typeof(FontStyleEx), a.Value, true);
        }

        /// <summary>
        /// Gets element type of the field.
        /// </summary>
        public override FieldType Type
        {
            get { return FieldType.Text; }
        }

        [Description("Font face of the text; empty for any face."), Category("Text"), TypeConverter(typeof(FaceConverter))]
        public string Family
        {
            get { return family; }
            set
            {
                family = value;
                OnChange();
            }
        }

        [Description("Font size of the text; 0 for any size."), Category("Text"), TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return fontSize; }
            set
            {
                fontSize = value;
                OnChange();
            }
        }

        [Description("Font style of the text; NoMatter for any style."), Category("Text")]
        public FontStyleEx Style
        {
            get { return style; }
            set
            {
                style = value;
                OnChange();
            }
        }

        /// <summary>
        /// Gets the font style that Style stands for.
        /// </summary>
        [Browsable(false)]
        public System.Drawing.FontStyle FStyle
        {
            get
            {
                // Only Bold, Italic and Underline map to their own style; NoMatter and any other
                // value give Regular.
                switch (style)
                {
                    case FontStyleEx.Bold: return System.Drawing.FontStyle.Bold;
                    case FontStyleEx.Italic: return System.Drawing.FontStyle.Italic;
                    case FontStyleEx.Underline: return System.Drawing.FontStyle.Underline;
                    default: return System.Drawing.FontStyle.Regular;
                }
            }
        }

        internal override void WriteAttributes(XmlElement elem)
        {
            base.WriteAttributes(elem);
            XmlDocument doc = elem.OwnerDocument;
            // The face is omitted when null, so a reloaded field gets null again; size and style
            // are always written, style in lowercase.
            if (family != null)
                elem.Attributes.Append(doc.CreateAttribute("font-face")).Value = family;
            elem.Attributes.Append(doc.CreateAttribute("font-size")).Value = fontSize.ToString(CultureInfo.InvariantCulture);
            elem.Attributes.Append(doc.CreateAttribute("font-style")).Value = style.ToString().ToLower();
        }
    }
}
