/*
 * Base of a definition field: an id, an optional link to another field its position is relative
 * to, a page filter and an alignment, which together say where a matching element's anchor must
 * lie. Fields are read from and written to XML attributes, and every public setter raises Changed
 * so listeners can follow edits. Renames go through the owning container, which can refuse them,
 * and the alignment feeds position shifts back into Position. IsOnElement compares an element's
 * anchor with the absolute position found by walking the chain of relative fields.
 */
using System;
using System.Xml;
using System.Globalization;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace XMLPrinter.DOM.Definition
{
    /// <summary>
    /// Represents XMLP field: describes where and how an element lies on a page.
    /// </summary>
    public abstract class Field
    {
        /// <summary>
        /// Owner that approves renames, lists the fields this one may target and looks up the field
        /// named by relativeId.
        /// </summary>
        private FieldContainer container;
        private string id;
        /// <summary>
        /// Empty string, never null, when the position is absolute; IsRelative relies on this.
        /// </summary>
        private string relativeId;
        private Vector position;
        /// <summary>
        /// -1 matches every page; see IsOnPage.
        /// </summary>
        private int page;
        private Align align;

        public event EventHandler Changed;

        /// <summary>
        /// Instantiates new instance of the XMLP field.
        /// </summary>
        /// <param name="cont">Parent XMLP field container.</param>
        /// <param name="elem">Source XmlElement.</param>
        public Field(FieldContainer cont, XmlElement elem)
        {
            container = cont;
            // The id, left and top attributes are required, and a missing one makes .Value throw
            // on null; relative and page are optional.
            id = elem.Attributes.GetNamedItem("id").Value;
            XmlAttribute a = (XmlAttribute)elem.Attributes.GetNamedItem("relative");
            relativeId = a == null ? string.Empty : a.Value;
            position = new Vector(double.Parse(elem.Attributes.GetNamedItem("left").Value, CultureInfo.InvariantCulture),
                double.Parse(elem.Attributes.GetNamedItem("top").Value, CultureInfo.InvariantCulture));
            a = (XmlAttribute)elem.Attributes.GetNamedItem("page");
            page = a == null ? -1 : int.Parse(a.Value);
            SetAlign(new Align(elem));
        }

        /// <summary>
        /// Builds a field in code: absolute, at (0, 0), on every page, left-top aligned with zero
        /// element size.
        /// </summary>
        internal Field(FieldContainer cont, string id)
        {
            container = cont;
            this.id = id;
            relativeId = string.Empty;
            position = Vector.Zero;
            page = -1;
            SetAlign(new Align(Align.LeftTop, 0, 0));
        }

        private void SetAlign(Align a)
        {
            align = a;
            // A size change reported by the alignment shifts the stored position by its delta
            // through the Position setter, so Changed is raised as well.
            align.ElementDelta += delegate(object sender, VectorEventArgs e)
            {
                Position = position + e.delta;
            };
        }

        /// <summary>
        /// Gets element type of the field.
        /// </summary>
        public abstract FieldType Type { get; }

        [Category("General"), Description("Field id. Must be unique in its container.")]
        public string ID
        {
            get { return id; }
            set
            {
                // The container decides whether the new id is acceptable; on false the old id
                // stays and no event is raised.
                if (container.RenameField(id, value))
                {
                    id = value;
                    OnChange();
                }
            }
        }

        [Category("General"), Description("Id of the field this field's position is relative to."), TypeConverter(typeof(RelativeIdConverter))]
        public string RelativeID
        {
            get { return relativeId; }
            set
            {
                // Null is stored as empty so IsRelative stays false for it.
                relativeId = value == null ? string.Empty : value;
                OnChange();
            }
        }

        public bool IsRelative
        {
            get { return relativeId != string.Empty; }
        }

        internal Collection<string> TargetableFields
        {
            get { return container.GetTargetableFields(id); }
        }

        [Category("Position"), Description("Anchor point of the element; for a relative field, the offset from the anchor of the field it is relative to.")]
        public Vector Position
        {
            get { return position; }
            set
            {
                position = value;
                OnChange();
            }
        }

        [Category("Position"), Description("Page the field is on, counted from 0; -1 for every page.")]
        public int Page
        {
            get { return page; }
            set
            {
                page = value;
                OnChange();
            }
        }

        [Category("Position")]
        public Align Align
        {
            get { return align; }
        }

        /// <summary>
        /// Unlike the RelativeID setter, this sets the link without raising Changed.
        /// </summary>
        internal void RenameRelativeId(string newId)
        {
            relativeId = newId;
        }

        protected void OnChange()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        public bool IsOnPage(int pageNumber)
        {
            return page == -1 || page == pageNumber;
        }

        private Vector AbsolutePosition
        {
            // Adds this field's offset to the absolute position of the field it is relative to,
            // recursively; e.g. offset (0, 20) relative to a field at (300, 50) gives (300, 70).
            get { return IsRelative ? position + container.GetField(relativeId).AbsolutePosition : position; }
        }

        /// <summary>
        /// Checks if the anchor of an element at pos with size lies on the field's anchor.
        /// </summary>
        public bool IsOnElement(Vector pos, Vector size)
        {
            // The alignment turns the element's top-left position and size into the point that
            // must coincide with the field's anchor.
            Vector anchor = pos + align.GetDeltaPosition(size);
            Vector abs = AbsolutePosition;
            // Coordinates are compared for exact equality; an axis aligned None is not checked, so
            // such a field matches anywhere along that axis.
            return (align.Horizontal == AlignType.None || anchor.X == abs.X) &&
                (align.Vertical == AlignType.None || anchor.Y == abs.Y);
        }

        internal virtual void WriteAttributes(XmlElement elem)
        {
            XmlDocument doc = elem.OwnerDocument;
            elem.Attributes.Append(doc.CreateAttribute("id")).Value = id;
            elem.Attributes.Append(doc.CreateAttribute("type")).Value = Type.ToString().ToLower();
            // Always written, even when empty, and page is written as -1 when unset, so reading
            // back restores the same values.
            elem.Attributes.Append(doc.CreateAttribute("relative")).Value = relativeId;
            elem.Attributes.Append(doc.CreateAttribute("left")).Value = position.X.ToString(CultureInfo.InvariantCulture);
            elem.Attributes.Append(doc.CreateAttribute("top")).Value = position.Y.ToString(CultureInfo.InvariantCulture);
            elem.Attributes.Append(doc.CreateAttribute("page")).Value = page.ToString();
            // Written as lowercase horizontal|vertical, and the element size as width;height.
            elem.Attributes.Append(doc.CreateAttribute("align")).Value = (align.Horizontal + "|" + align.Vertical).ToLower();
            elem.Attributes.Append(doc.CreateAttribute("elemsize")).Value = align.ElementWidth + ";" + align.ElementHeight;
        }
    }
}
