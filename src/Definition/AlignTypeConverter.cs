/*
 * Limits the editor's choice list for Align's Horizontal and Vertical properties to the values
 * valid on that axis, chosen by the property name in the descriptor context.
 */
namespace XMLPrinter.DOM.Definition
{
	using System;
	using System.ComponentModel;
	internal class AlignTypeConverter : EnumConverter
	{
		public AlignTypeConverter(Type t) : base(t) { }
		
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			AlignType[] values;
			if(context.PropertyDescriptor.Name == "Horizontal")
			{
				// Slot 0 keeps the enum's zero value, followed by the two anchors of the axis.
				values = new AlignType[3];
				values[1] = AlignType.Left;
				values[2] = AlignType.Right;
				
				return new TypeConverter.StandardValuesCollection(values);
			}
			else if(context.PropertyDescriptor.Name == "Vertical")
			{
				values = new AlignType[3];
				values[1] = AlignType.Top;
				values[2] = AlignType.Bottom;
				
				return new TypeConverter.StandardValuesCollection(values);
			}
			else
				throw new ArgumentException("The property name must be \"Horizontal\" or \"Vertical\" (it's \"" + context.PropertyDescriptor.Name + "\")");
		}
	}
}
