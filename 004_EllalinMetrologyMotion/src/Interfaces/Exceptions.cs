/*
 * Motion contract (Ellalin.Metrology.Motion.Interfaces): the exceptions thrown by motion code.
 */
using System;
using System.Runtime.Serialization;

namespace Ellalin.Metrology.Motion.Interfaces
{
    [Serializable]
    public class MotionException : Exception
    {
        public MotionException()
        {
        }

        public MotionException(string message)
            : base(message)
        {
        }

        public MotionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected MotionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// A move in absolute coordinates was asked of an axis that is not homed.
    /// </summary>
    [Serializable]
    public class MotionAxisNotHomedException : MotionException
    {
        public MotionAxisNotHomedException()
        {
        }

        public MotionAxisNotHomedException(string message)
            : base(message)
        {
        }

        protected MotionAxisNotHomedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// A motion was asked for, but it has no axis.
    /// </summary>
    [Serializable]
    public class MotionNoAxisException : MotionException
    {
        public MotionNoAxisException()
        {
        }

        protected MotionNoAxisException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// A pendent could not be enabled or disabled because the listed axes are moving.
    /// </summary>
    [Serializable]
    public class PendentEnableException : MotionException
    {
        [NonSerialized]
        private readonly PendentAxisCollection axes;
        private readonly bool enable;

        public PendentEnableException(bool enable, PendentAxisCollection axes)
            : base(string.Format("The pendent could not be {0}: {1} axes are moving.", enable ? "enabled" : "disabled", axes == null ? 0 : axes.Count))
        {
            this.enable = enable;
            this.axes = axes;
        }

        protected PendentEnableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public bool Enable { get { return this.enable; } }

        public PendentAxisCollection Axes { get { return this.axes; } }
    }
}
