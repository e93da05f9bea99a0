namespace Ellalin.Metrology.Common
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Converts enum values to and from text, using the [DisplayName] text of a member where it
    /// has one and the member name otherwise.
    /// </summary>
    public static class EnumUtil
    {
        /// <summary>
        /// Returns the display name of the value, or its name (ToString) when the member has none.
        /// </summary>
        public static string ToString(Enum value)
        {
            DisplayNameAttribute attribute = GetMemberAttribute<DisplayNameAttribute>(value);
            return attribute != null ? attribute.DisplayName : value.ToString();
        }

        /// <summary>
        /// Returns the attribute of the given type placed on the value's enum member, or null.
        /// </summary>
        internal static TAttribute GetMemberAttribute<TAttribute>(Enum value) where TAttribute : Attribute
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            FieldInfo field = value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
            return field == null ? null : (TAttribute)Attribute.GetCustomAttribute(field, typeof(TAttribute));
        }

        /// <summary>
        /// Parses a member name, a number or a display name (case-sensitive).
        /// </summary>
        public static T Parse<T>(string text) where T : struct
        {
            return Parse<T>(text, false);
        }

        /// <summary>
        /// Parses a member name, a number or a display name. Throws ArgumentException when the
        /// text matches none.
        /// </summary>
        public static T Parse<T>(string text, bool ignoreCase) where T : struct
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                DisplayNameAttribute attribute =
                    (DisplayNameAttribute)Attribute.GetCustomAttribute(field, typeof(DisplayNameAttribute));
                if (attribute != null && string.Equals(attribute.DisplayName, text.Trim(), comparison))
                {
                    return (T)field.GetValue(null);
                }
            }

            return (T)Enum.Parse(typeof(T), text, ignoreCase);
        }
    }
}
