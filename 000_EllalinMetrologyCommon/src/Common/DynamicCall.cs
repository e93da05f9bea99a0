namespace Ellalin.Metrology
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;

    /// <summary>
    /// Sets a property, or calls a one-argument method, named by a string on an object, with the
    /// argument given as text (as read from configuration or XML attributes).
    /// </summary>
    public static class DynamicCall
    {
        /// <summary>
        /// Converts the text to the member's type (invariant culture) and assigns the writable
        /// public property of that name or calls the public instance method of that name that
        /// takes one argument (exact name first, then ignoring case). result receives the method's
        /// return value (null for a property). Returns false, leaving the target unchanged, when
        /// there is no such member or the text does not convert.
        /// </summary>
        public static bool TryInvoke(object target, string memberName, string value, out object result)
        {
            result = null;
            if (target == null || string.IsNullOrEmpty(memberName))
            {
                return false;
            }

            Type type = target.GetType();
            const BindingFlags Flags = BindingFlags.Public | BindingFlags.Instance;
            PropertyInfo property = type.GetProperty(memberName, Flags)
                ?? type.GetProperty(memberName, Flags | BindingFlags.IgnoreCase);
            if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
            {
                object converted;
                if (!TryConvert(value, property.PropertyType, out converted))
                {
                    return false;
                }

                property.SetValue(target, converted, null);
                return true;
            }

            foreach (bool ignoreCase in new[] { false, true })
            {
                foreach (MethodInfo method in type.GetMethods(Flags))
                {
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length != 1 || method.IsGenericMethodDefinition
                        || !string.Equals(method.Name, memberName, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                    {
                        continue;
                    }

                    object converted;
                    if (TryConvert(value, parameters[0].ParameterType, out converted))
                    {
                        result = method.Invoke(target, new[] { converted });
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool TryConvert(string text, Type type, out object converted)
        {
            converted = null;
            if (type == typeof(string) || type == typeof(object))
            {
                converted = text;
                return true;
            }

            try
            {
                if (type.IsEnum)
                {
                    converted = Enum.Parse(type, text, true);
                    return true;
                }

                TypeConverter converter = TypeDescriptor.GetConverter(type);
                if (converter != null && converter.CanConvertFrom(typeof(string)))
                {
                    converted = converter.ConvertFromString(null, CultureInfo.InvariantCulture, text);
                    return true;
                }
            }
            catch (Exception ex)
            {
                if (ex is FormatException || ex is ArgumentException || ex is NotSupportedException
                    || ex.InnerException is FormatException || ex.InnerException is OverflowException)
                {
                    return false;
                }

                throw;
            }

            return false;
        }
    }
}
