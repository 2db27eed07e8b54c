/*
 * Supplies a fixed list of allowed strings for a string property edited through the TypeDescriptor
 * system, such as a property grid; the choices come from the FieldStruct being edited.
 */
using System.ComponentModel;

namespace XMLPrinter.DOM.Definition
{
    class FirstFieldIdConverter : StringConverter
    {
        #region StringCoverter Implementation

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            object obj = context.Instance;
            if (obj != null && obj is FieldStruct)
            {
                FieldStruct fs = (FieldStruct)obj;
                return new StandardValuesCollection(fs.AbsoluteFieldKeys);
            }

            // Any other instance gets a single empty-string choice, and because the list is
            // exclusive, only that value can be picked.
            return new StandardValuesCollection(new string[] { string.Empty });
        }
        #endregion //StringCoverter Implementation

    }
}
