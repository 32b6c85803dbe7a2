/*
 * Converts vector values to and from text whose components are separated by the culture's list
 * separator, and exposes each component to property editors. A derived converter fixes the vector
 * type and the ordered component names. ConvertFrom, ConvertTo and GetProperties all walk that
 * same array, so its order is the text order. Set and Get reach components by reflection, trying a
 * public instance field before a property of the same name.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public partial class VectorTypeConverter : TypeConverter
    {
        /// <summary>
        /// The exact runtime type that ConvertTo accepts and ConvertFrom creates.
        /// </summary>
        private Type type;
        /// <summary>
        /// Component names in text order; the array's length is the number of values an input
        /// string must hold.
        /// </summary>
        private string[] propertyNames;

        /// <summary>
        /// Protected, so only derived converters create one. Each passes its vector type and the
        /// property names it keeps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected VectorTypeConverter(Type type, string[] propertyNames)
        {
            this.type = type;
            this.propertyNames = propertyNames;
        }

        /// <summary>
        /// Writes the field or property name of a boxed vector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Set(object instance, string name, object value)
        {
            // The instance is a box, so FieldInfo.SetValue changes that box and the caller sees
            // the new value; changing an unboxed copy would lose it.
            var type = instance.GetType();
            // A public instance field wins over a property of the same name, and the value is
            // converted with invariant culture into the field's own type before it is stored.
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public);
            if (field != null)
                field.SetValue(instance, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
            else
                type.GetProperty(name).SetValue(instance, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object Get(object instance, string name)
        {
            var type = instance.GetType();
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public);
            // With neither a field nor a property of that name, GetProperty gives null and the
            // call throws NullReferenceException.
            return field != null ? field.GetValue(instance) : type.GetProperty(name).GetValue(instance);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Reads "1, 2.5, 3" into the properties in order, split on the culture's list separator.
        /// A string with another number of parts than properties throws FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);

            // A null culture falls back to invariant culture, whose list separator is a comma.
            culture = culture ?? CultureInfo.InvariantCulture;
            // StringSplitOptions.None keeps empty parts, so "1,,3" yields three parts: it passes
            // the count check and then fails in float.Parse.
            var parts = text.Split(new[] { culture.TextInfo.ListSeparator }, StringSplitOptions.None);
            if (parts.Length != this.propertyNames.Length)
                throw new FormatException("'" + text + "' does not hold " + this.propertyNames.Length + " values for " + this.type.Name);

            // The vector is created boxed and filled in place by Set.
            var instance = Activator.CreateInstance(this.type);
            // Each part is trimmed, then parsed as a float in the same culture: "1, 2.5, 3" gives
            // 1, 2.5 and 3 for the names in order.
            for (var i = 0; i < parts.Length; i++)
                Set(instance, this.propertyNames[i], float.Parse(parts[i].Trim(), NumberStyles.Float, culture));
            return instance;
        }

        /// <summary>
        /// Writes the properties in order, joined by the list separator and a space.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only a value whose type is exactly this.type is handled here; a null value, a
            // derived or other type, or any non-string destination goes to the base converter.
            if (destinationType != typeof(string) || value == null || value.GetType() != this.type)
                return base.ConvertTo(context, culture, value, destinationType);

            culture = culture ?? CultureInfo.InvariantCulture;
            var parts = new string[this.propertyNames.Length];
            for (var i = 0; i < parts.Length; i++)
                parts[i] = Convert.ToString(Get(value, this.propertyNames[i]), culture);
            // The separator gets a trailing space, so invariant output for (1, 2.5, 3) is "1, 2.5,
            // 3", which ConvertFrom reads back because it trims each part.
            return string.Join(culture.TextInfo.ListSeparator + " ", parts);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// One descriptor a kept property, so an editor shows the components one by one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // The descriptors are built fresh on each call, and value and attributes are not
            // consulted.
            var properties = new PropertyDescriptor[this.propertyNames.Length];
            for (var i = 0; i < properties.Length; i++)
                properties[i] = new VectorPropertyDescriptor(this.type, this.propertyNames[i]);
            return new PropertyDescriptorCollection(properties);
        }

    }

}
