/*
 * Samples a Bezier curve by repeated linear interpolation. GetLinePoints steps the shared progress
 * field from 0 to 1, and for each value ComputePoint shrinks the control points pairwise through
 * GetProgressPoint until one point is left.
 */
namespace XMLPrinter.DOM
{
	using System;
	using System.Drawing;
	using System.Collections.Generic;
	public class BezierInterpreter
	{
		List<Point> result;
		double progress;
		double step;
		
		public BezierInterpreter(int resultPoints)
		{
			result = new List<Point>();
			progress = 0D;
			
			ResultPoints = resultPoints;
		}
		
		public int ResultPoints
		{
			get { return (int)(1.0 / step); }
			set { step = 1.0 / value; }
		}
		
		public Point[] GetLinePoints(Point? first, Point[] points)
		{
			result.Clear();
			
			List<Point> list = new List<Point>(points);
			if(first != null)
				list.Insert(0, (Point)first);
			
			// Fewer than four control points, counting first, give an empty array.
			if(list.Count <= 3)
				return result.ToArray();
			
			progress = 0;
			while(true)
			{
				result.Add(ComputePoint(list));
				if(progress == 1.0)
					break;
				
				progress += step;
				// Clamping makes the last sample land exactly on 1, so ResultPoints 4 (step 0.25)
				// yields five points.
				if(progress > 1.0)
					progress = 1.0;
			}
			
			return result.ToArray();
		}
		
		Point ComputePoint(List<Point> list)
		{
			bool first = true;
			Point pp = Point.Empty;
			List<Point> pcoll = new List<Point>();
			foreach (Point p in list)
			{
				if(first)
					first = false;
				else
					pcoll.Add(GetProgressPoint(pp, p));
				pp = p;
			}
			
			if(pcoll.Count > 0)
				return ComputePoint(pcoll);
			else
				return pp;
		}
		
		Point GetProgressPoint(Point p1, Point p2)
		{
			// Offsets are truncated toward zero: going from X 0 to 10 at progress 0.25 gives 2.
			return new Point(p1.X + (int)((p2.X - p1.X) * progress), p1.Y + (int)((p2.Y - p1.Y) * progress));
		}
	}
}
