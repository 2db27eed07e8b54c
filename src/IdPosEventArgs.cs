/*
 * Carries an id string and an integer index as read-only fields for event handlers.
 */
using System;

namespace XMLPrinter.DOM
{
    public partial class IdPosEventArgs : EventArgs
    {
        public readonly string id;
        public readonly int index;
        public IdPosEventArgs(string id, int index)
        {
            this.id = id;
            this.index = index;
        }

    }
}
