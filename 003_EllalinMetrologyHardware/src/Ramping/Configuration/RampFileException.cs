/*
 * Error type for ramp files, with the standard exception constructors.
 */
using System;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    [Serializable]
    public class RampFileException: Exception
    {
      public RampFileException() { }
      public RampFileException(String message) : base(message) { }
      public RampFileException(String message, Exception innerException) : base(message, innerException) { }

      /// <summary>
      /// Serialization constructor that goes with [Serializable], so the exception can be rebuilt
      /// when deserialized.
      /// </summary>
      protected RampFileException(System.Runtime.Serialization.SerializationInfo info, 
                                  System.Runtime.Serialization.StreamingContext context) : base(info, context)
      {

      }
    }

}
