/*
 * Declares an internal event-handler delegate whose event data is a VectorEventArgs.
 */
namespace XMLPrinter.DOM.Definition
{
    internal delegate void ElementDeltaHandler(object sender, VectorEventArgs e);

}
