using System;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion
{
    /// <summary>
    /// Exception class used to indicate that an axis is not present in the list
    /// of axes in the current configuration.
    /// </summary>
    [Serializable]
    public class MissingAxisException : Exception
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingAxisException"/> class.
        /// </summary>
        public MissingAxisException()
            : base(MotionResources.GetString("Ellalin.Metrology.Motion.Strings", "Motion.MissingAxis"))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingAxisException"/> class.
        /// </summary>
        /// <param name="message">Message to report as part of the exception.</param>
        public MissingAxisException(string message)
            : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingAxisException"/> class.
        /// </summary>
        /// <param name="message">Message to report as part of the exception.</param>
        /// <param name="inner">Inner exception caused when the exception is one 
        /// a level outward.</param>
        public MissingAxisException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingAxisException"/> class.
        /// </summary>
        /// <param name="info">Serialization object.</param>
        /// <param name="context">SerializationContext object.</param>
        protected MissingAxisException(System.Runtime.Serialization.SerializationInfo info, 
                                       System.Runtime.Serialization.StreamingContext context)
            : base(info, context) 
        { }

        #endregion Constructors
    }
}
