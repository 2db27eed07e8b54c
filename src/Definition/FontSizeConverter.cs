/*
 * Offers a fixed list of suggested font sizes for a double property, and leaves exclusivity to the
 * base converter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace XMLPrinter.DOM.Definition
{
    class FontSizeConverter : DoubleConverter
    {
        public override bool GetStandardValuesSupported(
            ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection
            GetStandardValues(ITypeDescriptorContext context)
        {
            // The sizes rise from 0 through 96, skipping 1 to 5. The only fractional size is 10.5.
            double[] result = {0,6, 7, 8, 9, 10, 10.5, 11, 12, 14, 16, 
                                 18, 20, 22, 24, 26, 28, 32, 36, 40,
                                 44, 48, 54, 60, 66, 72, 80, 88, 96};
            return new TypeConverter.StandardValuesCollection(result);
        }
    }
}
