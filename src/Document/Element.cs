using System;
using System.Drawing;

namespace XMLPrinter.DOM.Document
{
    /// <summary>
    /// Base element describing elements on XML page. Contains most of the
    /// methods and fields for extending by other elements.
    /// </summary>
    public abstract class Element : Tagged
    {
        #region Fields
        /// <summary>
        /// Position relative to page
        /// </summary>
        protected Vector position;

        /// <summary>
        /// Size relative to page
        /// </summary>
        protected Vector size;

        /// <summary>
        /// Page of element in document
        /// </summary>
        private int page;

        /// <summary>
        /// Processed by some filter
        /// </summary>
        private Boolean processed = false;

        /// <summary>
        /// Selected by user
        /// </summary>
        private Boolean selected = false;
        /// <summary>
        /// Element of economy software is assigned to
        /// </summary>
        private string corespondingFieldId = string.Empty;
        #endregion

        /// <summary>
        /// Type of element (used for deciding on type of element)
        /// </summary>
        public abstract ElementType Type { get; }

        /// <summary>
        /// Constructor initializing abstract element
        /// </summary>
        /// <param name="page">Page on which element is located</param>
        protected Element(int page)
        {
            this.page = page;
        }

        /// <summary>
        /// Left position relative to page
        /// </summary>
        public int Left { get { return (int)position.X; } }

        /// <summary>
        /// Top position relative to page
        /// </summary>
        public int Top { get { return (int)position.Y; } }

        /// <summary>
        /// Element width
        /// </summary>
        public int Width { get { return (int)size.X; } }

        /// <summary>
        /// Element height
        /// </summary>
        public int Height { get { return (int)size.Y; } }

        /// <summary>
        /// Page number element is on
        /// </summary>
        public int Page { get { return page; } }

        /// <summary>
        /// Element is processed by some filter. So it cannot be processed
        /// by next filter.
        /// Can only be set by calling program.
        /// </summary>
        public Boolean IsProcessed { get { return processed; }
            set { if (value) processed = true; }}

        /// <summary>
        /// Checks if element is assigned to some software element in economy software
        /// or not.
        /// If true then software element is assigned to it.
        /// </summary>
        public bool IsAssigned { 
            get { return corespondingFieldId != string.Empty; }
            set { if (!value) corespondingFieldId = string.Empty; }
        }

        /// <summary>
        /// Returns id of field element is assigned to
        /// </summary>
        public string IsAssignedTo { 
            get {return corespondingFieldId;}
            set {corespondingFieldId = value;} 
        }

        /// <summary>
        /// Check if element is selected.
        /// Can be changed by user (program).
        /// </summary>
        public Boolean IsSelected { 
            get{ return selected; }
            set { selected = value; }
        }

        /// <summary>
        /// Checks if element is in area defined by given Vectors
        /// </summary>
        /// <returns>True if it is in area whether false</returns>
        public bool IsInArea(Vector pos, Vector size)
        {
            return position >= pos && position + this.size<= pos + size;
        }

        /// <summary>
        /// Intersects element with vector v
        /// </summary>
        /// <param name="v">Vector to intersect with</param>
        /// <returns>True if v intersects element, false otherwise</returns>
        internal bool IntersectingPoint(Vector v)
        {
            return (v > position && v < position + size);
        }

        /// <summary>
        /// Sets this element to default - not processed, not selected 
        /// and unassigned
        /// </summary>
        internal void SetUnprocessed() {
            processed = false;
            selected = false;
            IsAssigned = false;
        }
        
    }
}
