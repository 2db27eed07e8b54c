/*
 * Declares a public event-handler delegate whose event data is an IdEventArgs.
 */
namespace XMLPrinter.DOM
{
    public delegate void IdHandler(object sender, IdEventArgs e);
}
