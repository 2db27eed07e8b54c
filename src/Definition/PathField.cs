/*
 * Models a path field whose shape is a list of step vectors between successive points. These steps
 * are read from and written to the "difs" attribute as "x;y" pairs joined by '|'. The file also
 * supplies a property-grid converter that limits a string property to the ids the edited field can
 * target. Assigning Difs reports the change through OnChange.
 */
using System;
using System.Xml;
using System.ComponentModel;

namespace XMLPrinter.DOM.Definition
{
    /// <summary>
    /// Represents XMLP field with path element type.
    /// </summary>
    public class PathField : Field
    {
        /// <summary>
        /// Step vectors between consecutive path points. Both constructors leave this non-null, at
        /// least as an empty array, which the Length check in WriteAttributes relies on.
        /// </summary>
        private Vector[] difs;

        internal PathField(FieldContainer cont, string id)
            : base(cont, id)
        {
            difs = new Vector[0];
        }
        /// <summary>
        /// Instantiates new instance of the XMLP path field.
        /// </summary>
        /// <param name="cont">Parent XMLP field container.</param>
        /// <param name="elem">Source XmlElement.</param>
        public PathField(FieldContainer cont, XmlElement elem)
            : base(cont, elem)
        {
            XmlAttribute a = (XmlAttribute)elem.Attributes.GetNamedItem("difs");
            if (a != null)
            {
                // Example: "3;4|-2;0" splits into two entries and yields the vectors (3,4) and
                // (-2,0). Whitespace around each number is trimmed before int.Parse, so only
                // integer steps are accepted and anything else throws.
                string[] strDifs = a.Value.Split('|');
                difs = new Vector[strDifs.Length];
                for (int i = 0; i < strDifs.Length; i++)
                {
                    string[] pointXY = strDifs[i].Split(';');
                    pointXY[0] = pointXY[0].Trim();
                    pointXY[1] = pointXY[1].Trim();
                    difs[i] = new Vector(int.Parse(pointXY[0]), int.Parse(pointXY[1]));
                }

            }
            else difs = new Vector[0];
        }
        /// <summary>
        /// Gets element type of wthe field.
        /// </summary>
        public override FieldType Type
        {
            get { return FieldType.Path; }
        }
        /// <summary>
        /// Gets or sets differenrces between points of the path.
        /// </summary>
        [Description("Specifies the path. Best way to fill this property is inherit filed from existing path element."), Category("Path")]
        public Vector[] Difs
        {
            get
            {
                return difs;
            }
            set
            {
                difs = value;
                OnChange();
            }
        }

        internal override void WriteAttributes(XmlElement elem)
        {
            base.WriteAttributes(elem);
            // An empty array writes no attribute at all, and the reading constructor turns a
            // missing attribute back into an empty array, so the round trip holds.
            if (difs.Length > 0)
            {
                XmlDocument doc = elem.OwnerDocument;
                XmlAttribute aDifs = elem.Attributes.Append(doc.CreateAttribute("difs"));
                aDifs.Value = "";
                foreach (Vector d in difs)
                    aDifs.Value += d.X + ";" + d.Y + "|";
                aDifs.Value = aDifs.Value.TrimEnd('|');
            }
        }
    }

    /// <summary>
    /// Makes a string property a closed drop-down list in a property grid, since both standard
    /// values and exclusivity are reported as supported.
    /// </summary>
    internal class RelativeIdConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }
        public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Offers the target ids of the field being edited. When the edited object is not a Field,
        /// it offers a single empty string so the list still has one entry.
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            object o = context.Instance;
            if (o != null && o is Field)
            {
                Field f = (Field)o;
                return new TypeConverter.StandardValuesCollection(f.TargetableFields);
            }
            else return new StandardValuesCollection(new string[] { string.Empty });
        }
    }
}
