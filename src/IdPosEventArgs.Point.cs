using System;
using System.Drawing;

namespace XMLPrinter.DOM
{
    public partial class IdPosEventArgs : EventArgs
    {
        private readonly string mIdentifier;
        private readonly Point mPos;

        public IdPosEventArgs( string identifier, Point pos )
        {
            mIdentifier = identifier;
            mPos = pos;
        }

        /// <summary>
        /// Returns identifier of event.
        /// </summary>
        public string Identifier
        {
            get { return mIdentifier; }
        }

        /// <summary>
        /// Returns position where event was perform.
        /// </summary>
        public Point Pos
        {
            get { return mPos; }
        }
    }
}
