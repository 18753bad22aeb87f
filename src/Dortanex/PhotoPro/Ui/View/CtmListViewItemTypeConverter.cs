/*
 * Lets the Windows Forms designer write a CtmListViewItem as code. Asked for an
 * InstanceDescriptor, it describes a call to the item's three-argument constructor with the item's
 * current values, and it leaves every other conversion to the base TypeConverter.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;

namespace Dortanex.PhotoPro.Ui.View
{
    internal class CtmListViewItemTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Reporting InstanceDescriptor support is what lets code serialization ask ConvertTo
            // for a constructor call.
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value != null && value is CtmListViewItem)
            {
                CtmListViewItem _value = (CtmListViewItem)value;

                if (destinationType == typeof(InstanceDescriptor))
                {
                    // The argument order must match the signature looked up here (string, string,
                    // object); if no constructor has that signature, GetConstructor returns null.
                    return new InstanceDescriptor(
                        typeof(CtmListViewItem).GetConstructor(new Type[]
                        { typeof(string), typeof(string), typeof(object) }),
                        new object[] { _value.FileName, _value.Text, _value.Tag });
                }
            }

            // Null values, values of other types and other destination types all fall through to
            // the base behaviour.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
