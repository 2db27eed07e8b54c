namespace XMLPrinter.DOM.Definition
{
    /// <summary>
    /// Differ among types of dom nodes.
    /// </summary>
    public enum FieldType
    {
        Text = 0, Path, Image
    }
}
