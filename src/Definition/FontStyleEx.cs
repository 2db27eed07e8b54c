/*
 * Font style values in powers of two; zero means any style.
 */
namespace XMLPrinter.DOM.Definition
{
    public enum FontStyleEx
    {
        NoMatter = 0, Regular = 1, Bold = 2, Italic = 4, Underline = 8
    }
}
