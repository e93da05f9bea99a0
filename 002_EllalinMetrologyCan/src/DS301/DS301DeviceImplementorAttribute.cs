using System;
namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// Custom attribute used for optionally implementing appropriate DS301 interfaces.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, 
         AllowMultiple=true)]
    public sealed class DS301DeviceImplementorAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DS301DeviceImplementorAttribute"/> class.
        /// </summary>
        /// <param name="implementationType">Implementation type.</param>
        public DS301DeviceImplementorAttribute(Type implementationType) 
            : base() 
        { 
            this.implementor = implementationType;
        }
        private Type implementor;
        /// <summary>
        /// Returns interface type which is implemented or inherited by the
        /// decorated class.
        /// </summary>
        public Type ImplementationType
        {
            get { return this.implementor; }
        }
    }
}
