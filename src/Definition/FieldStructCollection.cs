using System;

namespace XMLPrinter.DOM.Definition
{
    /// <summary>
    /// Represents collecton of field structs.
    /// </summary>
    public class FieldStructCollection : System.Collections.ObjectModel.Collection<FieldStruct>
    {
        /// <summary>
        /// Instantiates new empty fields struct collection.
        /// </summary>
        public FieldStructCollection()
            : base()
        {

        }

        /// <summary>
        /// Gets field struct by id.
        /// </summary>
        /// <param name="id">Id of struct.</param>
        public FieldStruct this[string id]
        {
            get
            {
                foreach (FieldStruct fs in this)
                    if (fs.ID == id)
                        return fs;
                throw new ArgumentException("Supported struct id is not present. (" + id + ")");
            }
        }

        /// <summary>
        /// Checks if fields struct with given id already exists.
        /// </summary>
        /// <param name="id">Id of struct.</param>
        public bool ContainsId(string id)
        {
            foreach (FieldStruct fs in this)
                if (fs.ID == id)
                    return true;
            return false;
        }
        /// <summary>
        /// Removes fields structcs with givven id.
        /// </summary>
        /// <param name="id">Id of struct.</param>
        public void RemoveId(string id)
        {
            Remove(this[id]);
        }
        /// <summary>
        /// Gets index of fields struct with givven id.
        /// </summary>
        /// <param name="id">Id of struct.</param>
        public int IndexOfId(string id)
        {
            return IndexOf(this[id]);
        }

        /// <summary>
        /// Changes the position of field struct.
        /// </summary>
        /// <param name="oldIndex">Index of field struct before move.</param>
        /// <param name="newIndex">Index of field struct after move.</param>
        public void MoveFromTo(int oldIndex, int newIndex)
        {
            FieldStruct fs = this[oldIndex];
            RemoveAt(oldIndex);
            Insert(newIndex, fs);
        }
    }
}
