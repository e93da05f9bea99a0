/*
 * Signals an unsupported ModesOfOperation value and carries that mode in the Mode property.
 * Constructors that take no mode set it to ModesOfOperation.Unknown. Serialization stores the mode
 * under the "Mode" key in GetObjectData, and the protected constructor reads it back from that
 * key, so the two must keep the same key.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ellalin.Metrology.Can.DS402
{
    [Serializable]
	public class ModeOfOperationNotSupportedException : ArgumentException, ISerializable
	{
		/// <summary>
		/// Shared default message, used by the parameterless constructor and by the one that takes
		/// only a mode.
		/// </summary>
		private static string defaultErrorString = "Mode of operation not supported.";
        private ModesOfOperation mode;

		public ModeOfOperationNotSupportedException() : 
			base(defaultErrorString)
		{
            this.mode = ModesOfOperation.Unknown;
		}

		public ModeOfOperationNotSupportedException(string message) : 
			base(message)
		{
            mode = ModesOfOperation.Unknown;
		}

        public ModeOfOperationNotSupportedException(string message, Exception inner) :
            base(message, inner)
        {
            mode = ModesOfOperation.Unknown;
        }

        protected ModeOfOperationNotSupportedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads the value that GetObjectData wrote under "Mode"; renaming the key on only one
            // side makes deserialization fail.
            mode = (ModesOfOperation)info.GetValue("Mode", typeof(ModesOfOperation));
        }

		public ModeOfOperationNotSupportedException(ModesOfOperation mode) :
			base(defaultErrorString)
		{
			this.mode = mode;
		}

        public ModesOfOperation Mode
        {
            get { return mode; }
            set { mode = value; }
        }


        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Adds the mode first, then lets the base class add its message and inner exception
            // data.
            info.AddValue("Mode", mode, mode.GetType());
            base.GetObjectData(info, context);
        }
    }
}
