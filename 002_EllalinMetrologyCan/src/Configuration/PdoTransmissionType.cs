/*
 * Wraps a numeric PDO transmission type and classifies it into a PdoTransmissionMode once, in the
 * constructor. The properties then read the stored mode to give a sync multiplier and the
 * synchronous and change-of-state flags. The attribute ties the class to its own type converter.
 */
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration
{
    [TypeConverter(typeof(PdoTransmissionTypeTypeConverter))]
    public class PdoTransmissionType
    {
        #region Fields

        private PdoTransmissionMode transmissionMode;
        /// <summary>
        /// Raw transmission type number as passed to the constructor; SyncMultiplier returns it for
        /// synchronous types.
        /// </summary>
        private int type;

        #endregion

        #region Construction

        public PdoTransmissionType(int type)
        {
            this.transmissionMode = DetermineTransmissionMode(type);
            this.type = type;
        }

        #endregion
        
        #region Public Methods

        /// <summary>
        /// Checks ranges in order: 0 is SynchronousOnChange, 1 to 240 Synchronous, 241 to 251 None,
        /// 252 SynchronousOnRequest, 253 AsynchronousOnRequest and above 253 Asynchronous. A
        /// negative number also lands in Synchronous, because only the less-than test applies to
        /// it.
        /// </summary>
        public static PdoTransmissionMode DetermineTransmissionMode(int type)
        {
            PdoTransmissionMode typ;

            if (type == 0)
                typ = PdoTransmissionMode.SynchronousOnChange;
            else if (type < 241)
                typ = PdoTransmissionMode.Synchronous;
            else if (type < 252)
                typ = PdoTransmissionMode.None;
            else if (type == 252)
                typ = PdoTransmissionMode.SynchronousOnRequest;
            else if (type == 253)
                typ = PdoTransmissionMode.AsynchronousOnRequest;
            else
                typ = PdoTransmissionMode.Asynchronous;

            return typ;
        }
        #endregion

        #region Public Properties

        public PdoTransmissionMode TransmissionMode
        {
            get { return transmissionMode; }
        }

        public int SyncMultiplier
        {
            get
            {
                // For a Synchronous type the raw number is the multiplier, so type 10 gives 10.
                // Every other mode gives 0, including SynchronousOnChange (type 0).
                if (this.transmissionMode == PdoTransmissionMode.Synchronous)
                    return this.type;
                else
                    return 0;
            }
        }

        public bool IsSynchronous
        {
            get 
            { 
                return 
                    this.TransmissionMode == PdoTransmissionMode.Synchronous ||
                    this.TransmissionMode == PdoTransmissionMode.SynchronousOnChange ||
                    this.TransmissionMode == PdoTransmissionMode.SynchronousOnRequest;
            }
        }

        public bool IsChangeOfState
        {
            get
            {
                // True for type 0 and for every type above 253.
                return
                    this.TransmissionMode == PdoTransmissionMode.SynchronousOnChange ||
                    this.TransmissionMode == PdoTransmissionMode.Asynchronous;
            }
        }

        #endregion        
    }
}
