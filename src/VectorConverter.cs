/*
 * Converts between Vector and "x; y" text for property editing.
 */
namespace XMLPrinter.DOM
{
	using System;
	using System.ComponentModel;
	using System.Globalization;

	class VectorConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type t)
		{
			if(t == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, t);
		}
		
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo info, object value)
		{
			if(value is string)
			{
				try
				{
					string s = (string)value;
					int colonpos = s.IndexOf(';');
					if(colonpos != -1)
					{
						// Dots become the current culture's decimal separator, so "1.5;2" parses
						// under any culture; the info argument is not used.
						string ss1 = s.Substring(0, colonpos).Trim().Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
						string ss2 = s.Substring(colonpos + 1).Trim().Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
						double xv = Double.Parse(ss1, NumberStyles.Float);
						double yv = Double.Parse(ss2, NumberStyles.Float);
						return new Vector(xv, yv);
					}
				} catch {}
				// A missing ';' or a number that does not parse both end here as
				// ArgumentException.
				throw new ArgumentException("Can not convert '" + value + "' to type Vector");
			}
			return base.ConvertFrom(context, info, value);
		}
		
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			if(destType == typeof(string) && value is Vector)
			{
				Vector v = (Vector)value;
				// Formats with the current culture, giving "1,5; 2" under a comma culture, which
				// ConvertFrom reads back because it splits on ';'.
				return v.X + "; " + v.Y;
			}
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
