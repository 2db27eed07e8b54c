/*
 * Describes where an element is anchored: a set of AlignType flags plus the element's width and
 * height, read from XML attributes or given directly. DeltaPosition and GetDeltaPosition turn the
 * anchor into the offset from the element's top-left corner to that anchor. Horizontal and
 * Vertical each edit the flags of one axis. Changing the size of a right- or bottom-anchored
 * element raises ElementDelta with the size change.
 */
namespace XMLPrinter.DOM.Definition
{
	using System;
	using System.ComponentModel;
	using System.Xml;
	
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Align
	{
		#region constants
		
		public const AlignType LeftTop = AlignType.Left | AlignType.Top;
		public const AlignType RightTop = AlignType.Right | AlignType.Top;
		public const AlignType RightBottom = AlignType.Right | AlignType.Bottom;
		public const AlignType LeftBottom = AlignType.Left | AlignType.Bottom;
		
		#endregion
		#region fields
		
		internal event ElementDeltaHandler ElementDelta;
		
		AlignType alignType;
		
		int elemWidth;
		int elemHeight;
		
		#endregion
		#region constructors
		
		public Align(AlignType t, int w, int h)
		{
			alignType = t;
			elemWidth = w;
			elemHeight = h;
		}
		
		public Align(XmlElement elem)
		{
			// The align attribute holds exactly two words separated by '|', each left, top, right,
			// bottom or none, so "right|bottom" gives Right plus Bottom.
			string align = elem.Attributes.GetNamedItem("align").Value;
			string[] splat = align.Split('|');
			if(splat.Length != 2)
				throw new FormatException("Align has wrong number of paremeters (" + splat.Length + ")");
			
			alignType = AlignType.None;
			for (int c = 0; c < 2; c++)
			{
				if(splat[c] == "left")
					alignType |= AlignType.Left;
				else if(splat[c] == "top")
					alignType |= AlignType.Top;
				else if(splat[c] == "right")
					alignType |= AlignType.Right;
				else if(splat[c] == "bottom")
					alignType |= AlignType.Bottom;
				else if(splat[c] == "none") { } // NOTE: for correct setting the 'none' word
				else
					throw new FormatException("One of align parameters is invalid (" + splat[c] + ")");
			}
			
			// Rejects flag sets that name both ends of one axis, such as "left|right".
			if(alignType != Align.LeftTop && alignType != Align.RightTop && alignType != Align.LeftBottom && alignType != Align.RightBottom &&
			   alignType != AlignType.Left && alignType != AlignType.Right && alignType != AlignType.Top && alignType != AlignType.Bottom &&
			   alignType != AlignType.None)
				throw new FormatException("Align is not valid value (it's " + align + ")");
			
			string size = elem.Attributes.GetNamedItem("elemsize").Value;
			
			// elemsize is "width;height", for example "40;20".
			splat = size.Split(';');
			
			elemWidth = int.Parse(splat[0]);
			elemHeight = int.Parse(splat[1]);
		}
		
		#endregion
		#region properties
		
		/// <summary>
		/// Uses the stored size: with Right plus Bottom and a size of 40 by 20 the offset is (40,
		/// 20), while a Left or Top anchor contributes zero on its axis.
		/// </summary>
		internal Vector DeltaPosition
		{
			get
			{
				switch(alignType)
				{
					case AlignType.None:
					case AlignType.Left:
					case AlignType.Top:
					case Align.LeftTop:
						return Vector.Zero;
					
					case AlignType.Right:
					case Align.RightTop:
						return new Vector(elemWidth, 0);
					
					case AlignType.Bottom:
					case Align.LeftBottom:
						return new Vector(0, elemHeight);
					
					case Align.RightBottom:
						return new Vector(elemWidth, elemHeight);
					
					default:
						throw new FormatException("Align is not valid value");
				}
			}
		}
		
		[Description("The horizontal align of element. Specifies the anchor position. If set to None, no checking position in horizontal space.")]
		[TypeConverter(typeof(AlignTypeConverter))]
		public AlignType Horizontal
		{
			get
			{
				if((alignType & AlignType.Left) != 0)
					return AlignType.Left;
				else if((alignType & AlignType.Right) != 0)
					return AlignType.Right;
				else
					return AlignType.None;
			}
			set
			{
				// Clearing both horizontal bits first keeps the vertical half intact when
				// switching, for example from Left to Right.
				alignType &= ~(AlignType.Right | AlignType.Left);
				alignType |= value;
			}
		}
		
		[Description("The vertical align of element. Specifies the anchor position. If set to None, no checking position in vertical space.")]
		[TypeConverter(typeof(AlignTypeConverter))]
		public AlignType Vertical
		{
			get
			{
				if((alignType & AlignType.Top) != 0)
					return AlignType.Top;
				else if((alignType & AlignType.Bottom) != 0)
					return AlignType.Bottom;
				else
					return AlignType.None;
			}
			set
			{
				alignType &= ~(AlignType.Top | AlignType.Bottom);
				alignType |= value;
			}
		}
		
		[Browsable(false)]
		public int ElementWidth
		{
			get { return elemWidth; }
			set
			{
				// The event fires before the field changes and carries new minus old width, so
				// growing from 40 to 55 reports (15, 0); only right-anchored elements report.
				if(ElementDelta != null && Horizontal == AlignType.Right)
					ElementDelta(this, new VectorEventArgs(new Vector(value - elemWidth, 0)));
				
				elemWidth = value;
			}
		}
		
		[Browsable(false)]
		public int ElementHeight
		{
			get { return elemHeight; }
			set
			{
				if(ElementDelta != null && Vertical == AlignType.Bottom)
					ElementDelta(this, new VectorEventArgs(new Vector(0, value - elemHeight)));
				
				elemHeight = value;
			}
		}
		
		#endregion
		#region methods
		
		/// <summary>
		/// Same mapping as DeltaPosition, but with a supplied size instead of the stored width and
		/// height.
		/// </summary>
		internal Vector GetDeltaPosition(Vector size)
		{
			switch(alignType)
			{
				case AlignType.None:
				case AlignType.Left:
				case AlignType.Top:
				case Align.LeftTop:
					return Vector.Zero;
				
				case AlignType.Right:
				case Align.RightTop:
					return new Vector(size.X, 0);
				
				case AlignType.Bottom:
				case Align.LeftBottom:
					return new Vector(0, size.Y);
				
				case Align.RightBottom:
					return size;
				
				default:
					throw new FormatException("Align is not valid value");
			}
		}
		
		public override string ToString()
		{
			// Produces text such as "Right | Bottom", not the lowercase attribute form the XML
			// constructor reads.
			return Horizontal + " | " + Vertical;
		}
		
		#endregion
	}
}
