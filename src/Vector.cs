/*
 * Mutable pair of double coordinates for page points and sizes. Its arithmetic returns new
 * instances, and its equality compares exact coordinates.
 */
namespace XMLPrinter.DOM
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	
	/// <summary>
	/// Point or size on a page; a class, so that callers can grow it in place.
	/// </summary>
	[TypeConverter(typeof(VectorConverter))]
	public class Vector
	{
		#region constructors
		
		public Vector()
		{
		}
		
		public Vector(double x, double y)
		{
			X = x;
			Y = y;
		}
		
		public Vector(Point p) : this(p.X, p.Y)
		{
		}
		
		#endregion
		#region properties
		
		public double X { get; set; }
		
		public double Y { get; set; }
		
		/// <summary>
		/// Gets a new (0, 0) vector on each call.
		/// </summary>
		public static Vector Zero
		{
			// A fresh instance per call, so changing one result's X or Y never touches another.
			get { return new Vector(); }
		}
		
		#endregion
		#region operators
		
		public static Vector operator +(Vector a, Vector b)
		{
			return new Vector(a.X + b.X, a.Y + b.Y);
		}
		
		public static Vector operator -(Vector a, Vector b)
		{
			return new Vector(a.X - b.X, a.Y - b.Y);
		}
		
		public static bool operator ==(Vector a, Vector b)
		{
			// Two nulls are equal, and a null and a non-null are not; otherwise Equals compares
			// both coordinates exactly.
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		}
		
		public static bool operator !=(Vector a, Vector b)
		{
			return !(a == b);
		}
		
		public static bool operator <(Vector a, Vector b)
		{
			// Both coordinates must satisfy the relation, so (1, 5) and (2, 3) are neither < nor >
			// each other.
			return a.X < b.X && a.Y < b.Y;
		}
		
		public static bool operator >(Vector a, Vector b)
		{
			return a.X > b.X && a.Y > b.Y;
		}
		
		public static bool operator <=(Vector a, Vector b)
		{
			return a.X <= b.X && a.Y <= b.Y;
		}
		
		public static bool operator >=(Vector a, Vector b)
		{
			return a.X >= b.X && a.Y >= b.Y;
		}
		
		public override bool Equals(object obj)
		{
			Vector v = obj as Vector;
			return !ReferenceEquals(v, null) && v.X == X && v.Y == Y;
		}
		
		public override int GetHashCode()
		{
			// XOR of the coordinate hashes, so equal vectors get equal hashes.
			return X.GetHashCode() ^ Y.GetHashCode();
		}
		
		#endregion
	}
}
