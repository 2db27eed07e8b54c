using System;

namespace XMLPrinter.DOM.Document
{
    public abstract class Tagged
    {
        private Object tag;

        /// <summary>
        /// Tag object associated with this element.
        /// </summary>
        public Object Tag { get { return tag; } set { tag = value; } }
    }
}
