/*
 * Event data carrying one identifier, set once in the constructor and read back unchanged through
 * Identifier.
 */
using System;

namespace XMLPrinter.DOM
{
    public partial class IdEventArgs : EventArgs
    {
        private readonly string mIdentifier;

        public IdEventArgs( string identifier )
        {
            mIdentifier = identifier;
        }

        /// <summary>
        /// Returns identifier of event.
        /// </summary>
        public string Identifier
        {
            get { return mIdentifier; }
        }
        
    }
}
