/*
 * Reads one line or curve element of a path: its integer x/y child points, whether it is a curve,
 * and whether its style is "beginning". While reading, it widens the caller's bounding box.
 */
namespace XMLPrinter.DOM.Document
{
	using System;
	using System.Drawing;
	using System.Xml;
	
	public class PathLine : Tagged
	{
		#region fields
		
		bool curve;
		bool beginning;
		Point[] points;
		
		#endregion
		#region constructors
		
		public PathLine(XmlElement elem, Vector area, Vector position)
		{
			if(elem.Name != "line" && elem.Name != "curve")
				throw new ArgumentException("Supported element is not line or curve (it's " + elem.Name + ")");
			
			curve = elem.Name == "curve";
			
			XmlAttribute styleAttr = (XmlAttribute)elem.Attributes.GetNamedItem("style");
			if(styleAttr != null && styleAttr.Value == "beginning")
				beginning = true;
			else
				beginning = false;
			
			int c = 0;
			
			points = new Point[elem.ChildNodes.Count];
			// Every child node must be an element with x and y attributes, and the array is sized
			// to the child count.
			foreach (XmlElement node in elem.ChildNodes)
			{
				Point p = new Point(int.Parse(node.Attributes.GetNamedItem("x").Value),
				                    int.Parse(node.Attributes.GetNamedItem("y").Value));
				
				points[c++] = p;
				
				// position is pushed down to the smallest coordinates and area up to the largest:
				// point (2, 10) against (3, 9) and (4, 9) gives (2, 9) and (4, 10).
				if(position != null && area != null)
				{
					// bounding area
					if(p.X < position.X)
						position.X = p.X;
					if(p.Y < position.Y)
						position.Y = p.Y;
					if(p.X > area.X)
						area.X = p.X;
					if(p.Y > area.Y)
						area.Y = p.Y;
				}
			}
		}
		
		#endregion
		#region properties
		
		public bool Curved
		{
			get { return curve; }
		}
		
		public bool Beginning
		{
			get { return beginning; }
		}
		
		public Point[] Points
		{
			get { return points; }
		}
		
		#endregion
	}
}
