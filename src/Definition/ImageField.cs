/*
 * Field subtype that only reports FieldType.Image; it is built either from an XmlElement or from a
 * container and a new id.
 */
using System;
using System.Xml;

namespace XMLPrinter.DOM.Definition
{
    public class ImageField : Field
    {
        public ImageField(FieldContainer cont, XmlElement elem) : base(cont, elem)
        {
        }

        internal ImageField(FieldContainer cont, string id) : base(cont, id)
        {
        }

        public override FieldType Type
        {
            get { return FieldType.Image; }
        }
    }
}
