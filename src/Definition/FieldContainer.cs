/*
 * Keeps a container's text, path and image fields and its nested structs in two keyed collections,
 * plus one ordered list, sortedIds, that holds both kinds with a "field:" or "struct:" prefix so
 * they share a single display order. The add, remove, move and rename methods update the
 * collections and that list together, then raise the matching per-item event and usually Changed.
 * Each child's Changed event is wired to OnChange, so an edit inside a field or struct bubbles up
 * with the child as sender. Fields can point at a sibling through RelativeID, and removal,
 * renaming and GetTargetableFields keep those links consistent.
 */
using System;
using System.Collections.ObjectModel;

namespace XMLPrinter.DOM.Definition
{
    /// <summary>
    /// Objeto que contiene campos y estructuras de campos.
    /// </summary>
    public abstract class FieldContainer
    {
        /// <summary>
        /// Base id for generated field names; AddField(FieldType) appends 2, 3, … until the name is
        /// free.
        /// </summary>
        protected readonly String newFieldId;
        protected FieldCollection fields;
        protected FieldStructCollection structs;

        protected FieldContainer parent;
        /// <summary>
        /// Display order of all children; the prefixes keep a field and a struct with the same id
        /// from matching each other's entry.
        /// </summary>
        protected Collection<String> sortedIds;
        /// <summary>
        /// Written only by MoveField, when a field lands at index 0.
        /// </summary>
        protected String firstField;
        #region Events

        /// <summary>
        /// Private delegates behind explicit event accessors, so that ResetEvents can clear them
        /// directly.
        /// </summary>
        private IdHandler FieldChanged_;
        private IdHandler FieldRemoved_;
        private IdHandler FieldAdded_;
        private IdPositionHandler FieldMoved_;
        private IdHandler StructChanged_;
        private IdHandler StructRemoved_;
        private IdHandler StructAdded_;
        private IdPositionHandler StructMoved_;
        private EventHandler Changed_;

        public event IdHandler FieldChanged
        {
            add { FieldChanged_ += value; }
            remove { FieldChanged_ -= value; }
        }

        public event IdHandler FieldRemoved
        {
            add { FieldRemoved_ += value; }
            remove { FieldRemoved_ -= value; }
        }

        public event IdHandler FieldAdded
        {
            add { FieldAdded_ += value; }
            remove { FieldAdded_ -= value; }
        }

        public event IdPositionHandler FieldMoved
        {
            add { FieldMoved_ += value; }
            remove { FieldMoved_ -= value; }
        }

        public event IdHandler StructChanged
        {
            add { StructChanged_ += value; }
            remove { StructChanged_ -= value; }
        }
        
        public event IdHandler StructRemoved
        {
            add { StructRemoved_ += value; }
            remove { StructRemoved_ -= value; }
        }

        public event IdHandler StructAdded
        {
            add { StructAdded_ += value; }
            remove { StructAdded_ -= value; }
        }

        public event IdPositionHandler StructMoved
        {
            add { StructMoved_ += value; }
            remove { StructMoved_ -= value; }
        }

        public event EventHandler Changed
        {
            add { Changed_ += value; }
            remove { Changed_ -= value; }
        }

        /// <summary>
        /// Drops every per-item subscriber; Changed_ is not cleared, so Changed subscribers stay
        /// attached.
        /// </summary>
        public void ResetEvents()
        {
            FieldChanged_ = null;
            FieldRemoved_ = null;
            FieldAdded_ = null;
            FieldMoved_ = null;
            StructChanged_ = null;
            StructRemoved_ = null;
            StructAdded_ = null;
            StructMoved_ = null;
        }

        protected void OnFieldAdd(String id)
        {
            if (FieldAdded_ != null)
                FieldAdded_(this, new IdEventArgs(id, null));
        }

        protected void OnFieldMoved(String id, int index)
        {
            if (FieldMoved_ != null)
                FieldMoved_(this, new IdPosEventArgs(id, index));
        }

        /// <summary>
        /// Passes the original sender on, so an edit raised by a child field reaches Changed
        /// subscribers with that child as sender; OnChanged behaves the same way.
        /// </summary>
        protected void OnChange(object sender, EventArgs e)
        {
            if (Changed_ != null)
                Changed_(sender, e);
        }

        protected void OnStructAdd(String id)
        {
            if (StructAdded_ != null)
                StructAdded_(this, new IdEventArgs(id, null));
        }

        protected void OnStructMoved(String id, int index)
        {
            if (StructMoved_ != null)
                StructMoved_(this, new IdPosEventArgs(id, index));
        }

        protected void OnChanged(object sender, EventArgs e)
        {
            if (Changed_ != null)
                Changed_(sender, e);
        }
        #endregion

        /// <summary>
        /// The subclass supplies the base id used when new fields are generated.
        /// </summary>
        protected FieldContainer(String newFieldId)
        {
            this.newFieldId = newFieldId;
            fields = new FieldCollection();
            structs = new FieldStructCollection();
            sortedIds = new Collection<String>();
        }

        public Field GetField(String id)
        {
            // An empty id fails before the lookup, and an unknown id also throws
            // ArgumentException; the method never returns null.
            if (id == String.Empty) throw new ArgumentException("Supported id is empty");
            if (fields.ContainsId(id)) return fields[id];
            else throw new ArgumentException("Supported id is not valid (it's \"" + id + "\")");
        }

        public FieldStruct GetStruct(String id)
        {
            if (id == String.Empty) throw new ArgumentException("Supported id is empty");
            if (structs.ContainsId(id)) return structs[id];
            else throw new ArgumentException("Supported id is not valid (it's \"" + id + "\")");
        }

        [System.ComponentModel.Browsable(false)]
        public virtual Collection<String> FieldKeys
        {
            get
            {
                // Builds a fresh copy on each call, in collection order rather than sortedIds
                // order, so changing the result does not change the container.
                Collection<String> ret = new Collection<string>();
                foreach (Field f in fields)
                {
                    ret.Add(f.ID);
                }
                return ret;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public virtual Collection<String> StructKeys
        {
            get
            {
                Collection<String> ret = new Collection<string>();
                foreach (FieldStruct f in structs) ret.Add(f.ID);
                return ret;
            }
        }

        public FieldContainer GetParent()
        {
            return parent;
        }

        public virtual bool AddField(FieldType t)
        {
            // Numbering starts at 2. For example, if newFieldId is "Campo" and "Campo" and
            // "Campo2" both exist, the result is "Campo3". Struct ids are checked too, as in
            // AddStruct.
            int count = 2;
            String nextId = newFieldId;
            while (fields.ContainsId(nextId) || structs.ContainsId(nextId)) nextId = newFieldId + (count++);
            return AddField(t, nextId);
        }

        protected bool AddField(FieldType t, string nextId)
        {
            switch (t)
            {
                case FieldType.Text:
                    TextField tf = new TextField(this, nextId);
                    // Subscribing before adding lets later edits to the new field bubble up
                    // through Changed.
                    tf.Changed += new EventHandler(OnChange);
                    fields.Add(tf);
                    // A new field always goes to the end of the display order.
                    sortedIds.Add("field:" + tf.ID);
                    break;
                case FieldType.Path:
                    PathField pf = new PathField(this, nextId);
                    pf.Changed += new EventHandler(OnChange);
                    fields.Add(pf);
                    sortedIds.Add("field:" + pf.ID);
                    break;
                case FieldType.Image:
                    ImageField imgf = new ImageField(this, nextId);
                    imgf.Changed += new EventHandler(OnChange);
                    fields.Add(imgf);
                    sortedIds.Add("field:" + imgf.ID);
                    break;
                // An unhandled FieldType leaves everything unchanged, raises no event and returns
                // false.
                default:
                    return false;
            }
            OnFieldAdd(nextId);
            return true;
        }

        public virtual bool AddStruct(String fieldId)
        {
            int count = 2;
            String nextId = fieldId;
            while (structs.ContainsId(nextId) || fields.ContainsId(nextId)) nextId = fieldId + (count++);
            FieldStruct nfs = new FieldStruct(this, nextId);
            nfs.Changed += new EventHandler(OnChange);
            structs.Add(nfs);
            sortedIds.Add("struct:" + nfs.ID);
            if (StructAdded_ != null) StructAdded_(this, new IdEventArgs(nfs.ID, null));
            OnChange(this, EventArgs.Empty);
            return true;
        }

        public virtual bool RemoveField(String id, bool force)
        {
            if (fields.ContainsId(id))
            {
                // Fields positioned relative to the removed one block the removal unless force is
                // set. Without force, the method returns false at the first such field, before
                // anything is changed. With force, those fields lose their anchor.
                foreach (Field f in fields)
                {
                    if (f.RelativeID == id)
                    {
                        if (!force) return false;
                        f.RelativeID = String.Empty;
                    }
                }
                fields.RemoveId(id);
                sortedIds.Remove("field:" + id);
                if (FieldRemoved_ != null) FieldRemoved_(this, new IdEventArgs(id, null));
            }
            // Also returns true when the id is not present, since there is nothing to remove.
            return true;
        }

        public virtual bool RemoveStruct(String id)
        {
            if (structs.ContainsId(id))
            {
                structs.RemoveId(id);
                sortedIds.Remove("struct:" + id);
                if (StructRemoved_ != null) StructRemoved_(this, new IdEventArgs(id, null));
            }
            return true;
        }

        public virtual void MoveField(String id, bool down)
        {
            String key = "field:" + id;
            // The target index is computed before the removal. For [a,b,c], moving a down gives
            // ind 1, the removal leaves [b,c], and the insert gives [b,a,c]. Moving the last entry
            // down or the first entry up throws ArgumentOutOfRangeException and keeps the order.
            int ind = sortedIds.IndexOf(key) + (down ? 1 : -1);
            if (ind < 0 || ind >= sortedIds.Count) throw new ArgumentOutOfRangeException("id");
            sortedIds.Remove(key);
            sortedIds.Insert(ind, key);
            // firstField is only set here and is never cleared when the field later moves away
            // from the top.
            if (ind == 0) {
                firstField = id;
            }
            if (FieldMoved_ != null)
                FieldMoved_(this, new IdPosEventArgs(id, ind));
            OnChange(this, EventArgs.Empty);
        }

        public virtual void MoveStruct(String id, bool down)
        {
            String key = "struct:" + id;
            int ind = sortedIds.IndexOf(key) + (down ? 1 : -1);
            if (ind < 0 || ind >= sortedIds.Count) throw new ArgumentOutOfRangeException("id");
            sortedIds.Remove(key);
            sortedIds.Insert(ind, key);
            if (StructMoved_ != null)
                StructMoved_(this, new IdPosEventArgs(id, ind));
            OnChange(this, EventArgs.Empty);
        }

        internal virtual bool RenameField(String oldId, String newId)
        {
            // New ids must be unique across fields and structs together.
            if (fields.ContainsId(newId) || structs.ContainsId(newId)) throw new Exception("The id \"" + newId + "\" already exists");
            // The struct: prefix tells which kind oldId is, and structs are handed off to
            // RenameStruct.
            if (sortedIds.Contains("struct:" + oldId)) return RenameStruct(oldId, newId);
            else
            {
                foreach (Field f in fields)
                {
                    // Repoints every field anchored to oldId, so relative positions survive the
                    // rename.
                    if (f.RelativeID == oldId) f.RenameRelativeId(newId);
                }
                // FieldChanged carries both the old id and the new id.
                if (FieldChanged_ != null) FieldChanged_(this, new IdEventArgs(oldId, newId));
                String key = "field:" + oldId;
                int ind = sortedIds.IndexOf(key);
                // Replacing the entry at the same index keeps the item's place in the display
                // order.
                sortedIds.RemoveAt(ind);
                sortedIds.Insert(ind, "field:" + newId);
                OnChange(this, EventArgs.Empty);
                return true;
            }
        }

        internal virtual bool RenameStruct(String oldId, String newId)
        {
            if (structs.ContainsId(newId) || fields.ContainsId(newId)) throw new Exception("The id \"" + newId + "\" already exists");
            if (StructChanged_ != null) StructChanged_(this, new IdEventArgs(oldId, newId));
            String key = "struct:" + oldId;
            int ind = sortedIds.IndexOf(key);
            sortedIds.RemoveAt(ind);
            sortedIds.Insert(ind, "struct:" + newId);
            OnChange(this, EventArgs.Empty);
            return true;
        }

        internal Collection<String> GetTargetableFields(String id)
        {
            Collection<String> ret = new Collection<string>();
            // The empty string comes first and stands for "no relative field".
            ret.Add(String.Empty);
            bool recurs;
            Field f2;
            foreach (Field f in fields)
            {
                if (f.ID == id) continue;
                recurs = false;
                if (f.RelativeID != String.Empty)
                {
                    f2 = f;
                    // Follows the RelativeID chain from each candidate. If the chain reaches id,
                    // choosing that candidate would create a loop. For example, if C is relative
                    // to B and B is relative to A, then for A the result excludes both B and C.
                    // The walk assumes every chain ends in an empty RelativeID.
                    while (!recurs && f2.RelativeID != String.Empty)
                    {
                        f2 = fields[f2.RelativeID];
                        if (f2.ID == id) recurs = true;
                    }
                }
                if (!recurs) ret.Add(f.ID);
            }
            return ret;
        }
    }
}
