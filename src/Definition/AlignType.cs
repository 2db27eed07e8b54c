namespace XMLPrinter.DOM.Definition
{
    /// <summary>
    /// Defines possible positions of element.
    /// </summary>
    public enum AlignType
    {
        None = 0, 
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8
    }
}
