/*
 * Models a group of text, path and image fields plus nested structs. It is built either empty from
 * an ID or from an XML struct element whose field and struct children are read recursively, with
 * each child checked for a duplicate ID, wired to OnChange, stored in the base collections and
 * recorded in sortedIds. A struct hangs either directly off a Definition (def set, parent null) or
 * off another container (def null, parent set), and that choice decides where renames of its own
 * ID are routed. The add, remove and rename overrides defer to FieldContainer, then keep
 * firstField consistent and raise Changed. WriteAttributesAndFields writes back the same attribute
 * and element names the constructors read.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using System.Xml;
using System.ComponentModel;
using System.Drawing;

namespace XMLPrinter.DOM.Definition
{
    public class FieldStruct : FieldContainer
    {
        /// <summary>
        /// Case-insensitive, so an ID is one letter followed by letters or digits: "a1" and "Ab2"
        /// match, while "1a", "a_b" and the empty string do not.
        /// </summary>
        private static Regex idPattern = new Regex("^[a-z]+[a-z0-9]*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        
        /// <summary>
        /// Set only for structs that belong directly to a Definition; nested structs leave it null
        /// and use parent instead.
        /// </summary>
        private Definition def;
        private string id;
        private Rectangle area;

        /// <summary>
        /// Starts with no first field and an empty area; AddField fills firstField when the first
        /// field arrives.
        /// </summary>
        internal FieldStruct(Definition def, string _id)
            : base("newstructfield")
        {
            this.def = def;
            id = _id;
            firstField = string.Empty;
            area = Rectangle.Empty;
            parent = null;
        }

        /// <summary>
        /// Needs the attributes id, first, left, top, width and height; a missing one leaves
        /// GetNamedItem returning null, and a non-integer position makes int.Parse throw. The first
        /// attribute is stored as read, without checking that it names a loaded field.
        /// </summary>
        public FieldStruct(Definition def, XmlElement xmlStruct)
            : base("newstructfield")
        {
            this.def = def;
            id = xmlStruct.Attributes.GetNamedItem("id").Value;
            firstField = xmlStruct.Attributes.GetNamedItem("first").Value;
            // For example, left=10, top=20, width=100, height=50 gives a rectangle spanning x 10
            // to 110 and y 20 to 70.
            area = new Rectangle(int.Parse(xmlStruct.Attributes.GetNamedItem("left").Value), int.Parse(xmlStruct.Attributes.GetNamedItem("top").Value), int.Parse(xmlStruct.Attributes.GetNamedItem("width").Value), int.Parse(xmlStruct.Attributes.GetNamedItem("height").Value));
            parent = null;
            Field f;
            string type;
            FieldStruct fstruct;
            foreach (XmlElement cur in xmlStruct)
            {
                if (cur.Name == "field")
                {
                    type = cur.Attributes.GetNamedItem("type").Value;
                    if (type == "text")
                        f = new TextField(this, cur);
                    else if (type == "path")
                        f = new PathField(this, cur);
                    else if (type == "image")
                        f = new ImageField(this, cur);
                    else
                        throw new FormatException("The format of filed is not valid (wrong type (it's \"" + type + "\"))");
                    // Uniqueness is checked only among this struct's own fields; structs are
                    // checked separately against structs.
                    if (fields.ContainsId(f.ID))
                        throw new FormatException("The field \"" + f.ID + "\" already exists");
                    // Subscribing makes any edit inside the child surface as a Changed event of
                    // this struct.
                    f.Changed += new EventHandler(OnChange);
                    fields.Add(f);
                    OnFieldAdd(f.ID);
                    // The prefix lets a field and a struct be told apart by ID, which IsStruct and
                    // RenameField rely on, and the list keeps the XML order.
                    sortedIds.Add("field:" + f.ID);
                }
                else if (cur.Name == "struct")
                {
                    // The nested struct gets this struct as its parent, so renaming its ID later
                    // goes through this struct's RenameField.
                    fstruct = new FieldStruct(this, cur);
                    if (structs.ContainsId(fstruct.ID))
                        throw new FormatException("The struct \"" + fstruct.ID + "\" already exists");
                    fstruct.Changed += new EventHandler(OnChange);
                    structs.Add(fstruct);
                    OnFieldAdd(fstruct.ID);
                    sortedIds.Add("struct:" + fstruct.ID);
                }
            }
        }

        /// <summary>
        /// Same loading as the Definition constructor, but for a struct nested in another
        /// container, so def stays null.
        /// </summary>
        public FieldStruct(FieldContainer cont, XmlElement xmlStruct)
            : base("newstructfield")
        {
            def = null;
            parent = cont;
            id = xmlStruct.Attributes.GetNamedItem("id").Value;
            firstField = xmlStruct.Attributes.GetNamedItem("first").Value;
            area = new Rectangle(int.Parse(xmlStruct.Attributes.GetNamedItem("left").Value), int.Parse(xmlStruct.Attributes.GetNamedItem("top").Value), int.Parse(xmlStruct.Attributes.GetNamedItem("width").Value), int.Parse(xmlStruct.Attributes.GetNamedItem("height").Value));
            Field f;
            string type;
            FieldStruct fstruct;
            foreach (XmlElement cur in xmlStruct)
            {
                if (cur.Name == "field")
                {
                    type = cur.Attributes.GetNamedItem("type").Value;
                    if (type == "text")
                        f = new TextField(this, cur);
                    else if (type == "path")
                        f = new PathField(this, cur);
                    else if (type == "image")
                        f = new ImageField(this, cur);
                    else
                        throw new FormatException("The format of filed is not valid (wrong type (it's \"" + type + "\"))");
                    if (fields.ContainsId(f.ID))
                        throw new FormatException("The field \"" + f.ID + "\" already exists");
                    f.Changed += new EventHandler(OnChange);
                    fields.Add(f);
                    OnFieldAdd(f.ID);
                    sortedIds.Add("field:" + f.ID);
                }
                else if (cur.Name == "struct")
                {
                    fstruct = new FieldStruct(this, cur);
                    if (structs.ContainsId(fstruct.ID))
                        throw new FormatException("The struct \"" + fstruct.ID + "\" already exists");
                    fstruct.Changed += new EventHandler(OnChange);
                    structs.Add(fstruct);
                    OnFieldAdd(fstruct.ID);
                    sortedIds.Add("struct:" + fstruct.ID);
                }
            }
        }

        internal FieldStruct(FieldContainer cont, string _id)
            : base("newstructfield")
        {
            def = null;
            parent = cont;
            id = _id;
            firstField = string.Empty;
            area = Rectangle.Empty;
        }

        /// <summary>
        /// Assumes the base appends the new field at the end of fields. It becomes the first field
        /// only if none is set, so adding "f1" and then "f2" to an empty struct leaves FirstFieldId
        /// as "f1".
        /// </summary>
        public override bool AddField(FieldType t)
        {
            if (base.AddField(t))
            {
                if (firstField == string.Empty)
                    firstField = fields[fields.Count - 1].ID;
                OnChange(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        public override bool AddStruct(string fieldId)
        {
            if (base.AddStruct(fieldId))
            {
                OnChange(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        /// <summary>
        /// When the first field is removed, the fallback is the earliest remaining non-relative
        /// field. For example, with relative "b" and absolute "c" left, "c" becomes first; with
        /// none left it becomes empty.
        /// </summary>
        public override bool RemoveField(string id, bool force)
        {
            if (base.RemoveField(id, force))
            {
                if (id == firstField)
                {
                    Collection<string> keys = AbsoluteFieldKeys;
                    if (keys.Count > 0)
                        firstField = keys[0];
                    else
                        firstField = string.Empty;
                }
                OnChange(this, EventArgs.Empty);
                return true;
            }
            return false; 
        }

        public override bool RemoveStruct(string id)
        {
            if (base.RemoveStruct(id))
            {
                OnChange(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A field may not take this struct's own ID, but renaming a child struct skips this check.
        /// Changed is raised here only when firstField follows the renamed field.
        /// </summary>
        internal override bool RenameField(string oldId, string newId)
        {
            if (newId == id && !sortedIds.Contains("struct:" + oldId))
                throw new ArgumentException("Specified id is id of parent struct. (\"" + newId + "\")");
            if (base.RenameField(oldId, newId))
            {
                if (firstField == oldId)
                {
                    firstField = newId;
                    OnChange(this, EventArgs.Empty);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the base result as it is and raises no Changed of its own.
        /// </summary>
        internal override bool RenameStruct(string oldId, string newId)
        {
            if (base.RenameStruct(oldId, newId))
            {
                return true;
            }
            return false;
        }

        [Category("General"), Description("Struct id. Must be unique in defnition file. No other struct or filed can have this id.")]
        public string ID
        {
            get
            {
                return id;
            }
            set
            {
                // An empty string is ignored and the ID stays as it was.
                if (value != string.Empty)
                {
                    if (!idPattern.IsMatch(value))
                        throw new ArgumentException("Id must be alphanumeric string starting with alphabetical character.");
                    // Rejects an ID that FieldKeys already lists for this struct's children.
                    if (FieldKeys.Contains(value))
                        throw new ArgumentException("Specified id is already id of one child fields. (\"" + value + "\")");
                    // A nested struct changes its ID only when its parent container's RenameField
                    // returns true, a top-level struct only when Definition.RenameStruct does.
                    if (def == null && parent != null)
                    {
                        if (parent.RenameField(id, value))
                        {
                            id = value;
                            OnChange(this, EventArgs.Empty);
                        }
                    }
                    else
                    {
                        if (def.RenameStruct(id, value))
                        {
                            id = value;
                            OnChange(this, EventArgs.Empty);
                        }
                    }
                }
            }
        }

        [Category("General"), Description("Id of the filed in this struct. In most of case, it points to only one not relative filed in struct, with some None alignment."), TypeConverter(typeof(FirstFieldIdConverter))]
        public string FirstFieldId
        {
            get
            {
                return firstField;
            }
            set
            {
                // Stored as given, with no check that the value names an existing field.
                firstField = value;
                OnChange(this, EventArgs.Empty);
            }
        }

        [Category("General"), Description("Specifies the area on page where fields and page elements can match.")]
        public Rectangle Area
        {
            get
            {
                return area;
            }
            set
            {
                // Rectangle is a value type, so the whole area is replaced and Changed is raised
                // once per assignment.
                area = value;
                OnChange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Builds a new collection on each call, holding only non-relative fields in their stored
        /// order and never child structs.
        /// </summary>
        internal Collection<string> AbsoluteFieldKeys
        {
            get
            {
                Collection<string> retColl = new Collection<string>();
                foreach (Field cur in fields)
                {
                    if (!cur.IsRelative)
                    {
                        retColl.Add(cur.ID);
                    }
                }
                return retColl;
            }
        }

        public bool IsStruct(string id)
        {
            // Looks up the prefixed entry, so a field with the same ID gives false.
            return sortedIds.Contains("struct:" + id);
        }

        /// <summary>
        /// Writes the six attributes the constructors require, then every field, then every nested
        /// struct recursively. Saved output therefore lists all fields before all structs, whatever
        /// order they were loaded in. The example area is written back as left=10, top=20,
        /// width=100 and height=50.
        /// </summary>
        internal virtual void WriteAttributesAndFields(XmlElement elem)
        {
            XmlDocument ownDoc = elem.OwnerDocument;
            elem.Attributes.Append(ownDoc.CreateAttribute("id")).Value = id;
            elem.Attributes.Append(ownDoc.CreateAttribute("first")).Value = firstField;
            elem.Attributes.Append(ownDoc.CreateAttribute("left")).Value = area.Left.ToString();
            elem.Attributes.Append(ownDoc.CreateAttribute("top")).Value = area.Top.ToString();
            elem.Attributes.Append(ownDoc.CreateAttribute("width")).Value = area.Width.ToString();
            elem.Attributes.Append(ownDoc.CreateAttribute("height")).Value = area.Height.ToString();
            XmlElement newElement;
            foreach (Field cur in fields)
            {
                newElement = ownDoc.CreateElement("field");
                cur.WriteAttributes(newElement);
                elem.AppendChild(newElement);
            }
            foreach (FieldStruct cur in structs)
            {
                newElement = ownDoc.CreateElement("struct");
                cur.WriteAttributesAndFields(newElement);
                elem.AppendChild(newElement);
            }
        }
    }
}
