using System;

namespace XMLPrinter.DOM
{
    /// <summary>
    /// IdEventArgs class
    /// </summary>
    public partial class IdEventArgs : EventArgs
    {
        /// <summary>
        /// Id of string
        /// </summary>
        public readonly string id;

        /// <summary>
        /// New id of string
        /// </summary>
        public readonly string newId;

        /// <summary>
        /// Constructor of IdEvenArg class
        /// </summary>
        /// <param name="id">Id of string</param>
        /// <param name="newId">New id of string</param>
        public IdEventArgs(string id, string newId)
        {
            this.id = id;
            this.newId = newId;
        }
    }
}
