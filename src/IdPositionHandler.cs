/*
 * Declares a public event-handler delegate whose event data is an IdPosEventArgs.
 */
namespace XMLPrinter.DOM
{
    public delegate void IdPositionHandler(object sender, IdPosEventArgs e);
}
