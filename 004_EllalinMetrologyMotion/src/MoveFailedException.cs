/*
 * Defines the serializable exception thrown when a motion move fails, with the standard exception
 * constructors.
 */
using System;
using System.Text;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion
{
    [Serializable]
    public class MoveFailedException : Exception
    {
        /// <summary>
        /// Takes the default message from the motion string resources instead of a fixed literal.
        /// </summary>
        public MoveFailedException() : base(MotionResources.GetString("Ellalin.Metrology.Motion.Strings", "Motion.MoveFailed")) { }
        public MoveFailedException(string message) : base(message) { }
        public MoveFailedException(string message, Exception inner) : base(message, inner) { }
        protected MoveFailedException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
