/*
 * Gives a string property a drop-down of the installed font family names. Because
 * GetStandardValuesExclusive returns true, the list is exclusive, so only listed values can be
 * chosen.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;

namespace XMLPrinter.DOM.Definition
{
    class FaceConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(
            ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(
            ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection
            GetStandardValues(ITypeDescriptorContext context)
        {
            FontFamily[] members = FontFamily.Families;
            string[] result = new string[members.Length + 1];
            // Slot 0 holds null, which puts an empty choice ahead of the installed families. That
            // is why the array is one longer than the family count.
            result[0] = null;
            for (int i = 0; i < members.Length; i++)
            {
                // Each name is shifted by one index to leave room for that null entry.
                result[i + 1] = members[i].Name;
            }
            return new TypeConverter.StandardValuesCollection(result);
        }
    }
}
