namespace Ellalin.Metrology.Common
{
    using System;

    /// <summary>
    /// Gives an enum member the text EnumUtil shows for it and accepts when parsing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class DisplayNameAttribute : Attribute
    {
        private readonly string displayName;

        public DisplayNameAttribute(string displayName)
        {
            this.displayName = displayName;
        }

        /// <summary>Gets the display text.</summary>
        public string DisplayName
        {
            get { return this.displayName; }
        }
    }
}
