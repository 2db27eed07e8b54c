/*
 * Enumerates three element kinds: text, path and image.
 */
namespace XMLPrinter.DOM.Document
{
    public enum ElementType
    {
        Text, 
        Path, 
        Image
    }
}
