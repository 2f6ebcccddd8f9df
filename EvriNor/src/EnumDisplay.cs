/*
 * A type converter that lets a property grid show an enum member as the text of its Description
 * attribute and turn that text back into the member. When a member has no description, its name is
 * used instead.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace EvriNor
{
    public class EnumDisplay : EnumConverter
    {
        private Type m_enumType;

        public EnumDisplay(Type type)
            : base(type)
        {
            m_enumType = type;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        /// <summary>
        /// Finds the field whose name matches the value and returns its description text, or the
        /// value's own string when the field has none.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            FieldInfo field = m_enumType.GetField(Enum.GetName(m_enumType, value));
            DescriptionAttribute description = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
            if (description != null)
            {
                return description.Description;
            }

            return value.ToString();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return ConvertStringToEnum(m_enumType, value);
        }

        /// <summary>
        /// Takes the first field whose description exactly equals the string. If none matches, it
        /// parses the string as a member name, and Enum.Parse throws when that fails too.
        /// </summary>
        public static object ConvertStringToEnum(Type type, object value)
        {
            foreach (FieldInfo field in type.GetFields())
            {
                DescriptionAttribute description = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
                if (description != null && (string)value == description.Description)
                {
                    return Enum.Parse(type, field.Name);
                }
            }

            return Enum.Parse(type, (string)value);
        }
    }
}
