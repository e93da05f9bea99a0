/*
 * Passes the result of an RFID transceiver change to event handlers as five read-only flags:
 * whether a label is present, and whether a write or a read failed or succeeded.
 */
#region using

using System;
using Ellalin.Metrology.Can.ErrorTracking;
using Ellalin.Metrology.Can.EllalinCan.Interop;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.ErrorHandling;
using Ellalin.Metrology.Instrument.Interfaces.RFId;
using Ellalin.Metrology.Instrument.Interfaces.RFId.Configuration;

#endregion

#region Using Directives

using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.DS401;

#endregion

namespace Ellalin.Metrology.Can.Device
{
  /// <summary>
  /// An instance is fixed once it is built; each property returns the matching value given to the
  /// constructor.
  /// </summary>
  public class RFIdTransceiverChangedEventArgs : EventArgs
  {
    private bool haveLabel;
    private bool writeFailed;
    private bool writeSucceeded;
    private bool readFailed;
    private bool readSucceeded;

    /// <summary>
    /// Values are stored exactly as given, and nothing checks them against each other, so for
    /// example writeFailed and writeSucceeded can both be true.
    /// </summary>
    public RFIdTransceiverChangedEventArgs(bool haveLabel, bool writeFailed, bool writeSucceeded, bool readFailed, bool readSucceeded)
    {
      this.haveLabel = haveLabel;
      this.writeFailed = writeFailed;
      this.writeSucceeded = writeSucceeded;
      this.readFailed = readFailed;
      this.readSucceeded = readSucceeded;
    }

    public bool HaveLabel { get { return haveLabel; } }
    public bool WriteFailed { get { return writeFailed; } }
    public bool WriteSucceeded { get { return writeSucceeded; } }
    public bool ReadFailed { get { return readFailed; } }
    public bool ReadSucceeded { get { return readSucceeded; } }
  }    
}
