namespace Ellalin.Metrology.Common
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Reads the [Description] text of enum members.
    /// </summary>
    public static class DescriptionAttributeAccessor
    {
        /// <summary>
        /// Returns the System.ComponentModel.Description text of the value's member, or the
        /// value's name when it has none.
        /// </summary>
        public static string GetDescription(Enum value)
        {
            DescriptionAttribute attribute = EnumUtil.GetMemberAttribute<DescriptionAttribute>(value);
            return attribute != null ? attribute.Description : value.ToString();
        }
    }
}
