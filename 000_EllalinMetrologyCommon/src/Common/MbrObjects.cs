namespace Ellalin.Metrology.Common
{
    using System;

    /// <summary>
    /// Base of objects handed on by reference (MarshalByRefObject) with the default lifetime.
    /// </summary>
    public abstract class ConfigurableMbrObject : MarshalByRefObject
    {
    }

    /// <summary>
    /// Base of objects handed on by reference whose remoting lease never expires.
    /// </summary>
    public abstract class InfiniteLifetimeMbrObject : MarshalByRefObject
    {
        /// <summary>Returns null, giving the object an infinite lifetime.</summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
