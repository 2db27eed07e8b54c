using System;
using System.Xml;
using System.Collections.ObjectModel;

namespace XMLPrinter.DOM.Document
{
    /// <summary>
    /// Represents XMLP path element.
    /// </summary>
    public class PathElement : Element
    {
        private long strokeColor;
        private long fillColor;
        private double lineWidth;
        private Collection<PathLine> segments;
        private ClipElement clip;

        /// <summary>
        /// Instantiates new instance of path element object.
        /// </summary>
        /// <param name="elem">Source XmlElement.</param>
        /// <param name="page">Number of page where element is located.</param>
        /// <exception cref="T:System.ArgumentException">If element inst path element,</exception>
        public PathElement(XmlElement elem, int page)
            : base(page)
        {
            if (elem.Name != "path") throw new ArgumentException("Supported element is not path (it's " + elem.Name + ")");

            //Vars
            XmlAttribute am;

            //Fill color
            am = elem.Attributes.GetNamedItem("fillcolor") as XmlAttribute;
            if (am == null) fillColor = 0;
            else fillColor = System.Int64.Parse(am.Value.Replace("#", ""), System.Globalization.NumberStyles.AllowHexSpecifier);

            //Width
            am = elem.Attributes.GetNamedItem("width") as XmlAttribute;
            if (am == null) lineWidth = 0;
            else lineWidth = Double.Parse(am.Value.Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator), System.Globalization.NumberStyles.Float);

            //Stoke color
            am = elem.Attributes.GetNamedItem("strokecolor") as XmlAttribute;
            if (am == null)
            {
                if (fillColor == 0 || lineWidth > 0) strokeColor = 0xff000000;
                else strokeColor = 0;
            }
            else strokeColor = System.Int64.Parse(am.Value.Replace("#", ""), System.Globalization.NumberStyles.AllowHexSpecifier);

            //Position
            position = new Vector(Double.MaxValue, Double.MaxValue);
            size = new Vector(Double.MinValue, Double.MinValue);

            //Items
            segments = new Collection<PathLine>();
            foreach (XmlElement e in elem.ChildNodes)
            {
                if (e.Name == "clip")
                {
                    if (clip == null)
                    {
                        try
                        {
                            clip = new ClipElement(e);
                        }
                        catch (Exception ex)
                        {
                            clip = null;
                            throw ex;
                        }
                    }
                }
                else segments.Add(new PathLine(e, size, position));
            }
            size -= position;
            
        }

        /// <summary>
        /// Gets element type.
        /// </summary>
        public override ElementType Type
        {
            get { return ElementType.Path; }
        }
        /// <summary>
        /// Gets stroke color.
        /// </summary>
        public long StrokeColor
        {
            get { return strokeColor; }
        }
        /// <summary>
        /// Gets fill color.
        /// </summary>
        public long FillColor
        {
            get { return fillColor; }
        }
        /// <summary>
        /// Gets width of stroke.
        /// </summary>
        public double LineWidth
        {
            get { return lineWidth; }
        }

        /// <summary>
        /// Checks if path is filled.
        /// </summary>
        public bool IsFilled
        {
            get { return !(fillColor == 0); }
        }
        /// <summary>
        /// Checks if path is stroked.
        /// </summary>
        public bool IsStroked
        {
            get { return !(strokeColor == 0); }
        }
        /// <summary>
        /// Checks if he pah is clipped.
        /// </summary>
        public bool IsClipped
        {
            get { return !(clip == null); }
        }

        /// <summary>
        /// Gets the collection of points.
        /// </summary>
        public Collection<PathLine> Segments
        {
            get { return segments; }
        }
        /// <summary>
        /// Gets clip shape.
        /// </summary>
        public ClipElement Clip
        {
            get { return clip; }
        }
    }
}
