using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;

namespace Ellalin.Metrology.Can.Network.Virtual
{
    /// <summary>
    /// Represents a PDO occurrance in a sequence.
    /// </summary>
    public class TransmitPdoState
    {
        /// <summary>
        /// Backing field for the PdoMap that this state represents.
        /// </summary>
        private PdoMap map;

        /// <summary>
        /// Backing fiend for the last transmitted data.
        /// </summary>
        private byte[] lastData;
        
        /// <summary>
        /// Backing field for the last transmit time.
        /// </summary>
        private long lastTransmitTime;

        /// <summary>
        /// Backing field for the current time.
        /// </summary>
        private long currentTime;

        /// <summary>
        /// Backing field for the SYNC count. Used with synchronous operations.
        /// </summary>
        private int syncCount;

        /// <summary>
        /// Backing field that signifies a remote transmit request has come across.
        /// </summary>
        private bool rtrSignaled;

        /// <summary>
        /// Initializes a new instance of the TransmitPdoState class.
        /// </summary>
        /// <param name="map">The PdoMap that this state represnets.</param>
        public TransmitPdoState(PdoMap map)
        {
            this.map = map;
            lastData = new byte[0];
        }

        /// <summary>
        /// Gets the SYNC count for this PDO.
        /// </summary>
        public int SyncCount
        {
            get { return syncCount; }
        }
        
        /// <summary>
        /// Gets or sets whether a remote transmit request
        /// has been seen.
        /// </summary>
        public bool RtrSignaled
        {
            get { return rtrSignaled; }
            set { rtrSignaled = value; }
        }

        /// <summary>
        /// Gets the PdoMap configuration for this state.
        /// </summary>
        public PdoMap PdoMap
        {
            get { return map; }
        }

        /// <summary>
        /// Determines if a transmission should occur based on the
        /// transmission mode of the PdoMap.
        /// </summary>
        /// <returns>
        ///     Returns true if the conditions are met for this Pdo to be 
        ///     transmitted based on the current state of the state and
        ///     state variables such as RTR, SYNC, time, and PDO data
        ///     have seen.
        /// </returns>
        public bool IsTransmissionSignaled()
        {
            return CheckTransmissionState();
        }

        /// <summary>
        /// Used to signify that this Pdo has been transmitted.
        /// </summary>
        /// <param name="time">The time the Pdo was transmitted.</param>
        /// <param name="pdo">The PDO object that was transmitted.</param>
        public void TransmittedPdo(long time, Pdo pdo)
        {
            lastTransmitTime = time;
            lastData = pdo.Data;
            syncCount = 0;
            rtrSignaled = false;
        }

        /// <summary>
        /// Call this method to set the current time for this Pdo.
        /// </summary>
        /// <param name="time">The current time.</param>
        public void SetCurrentTime(long time)
        {
            currentTime = time;
        }

        /// <summary>
        /// Call this method if a SYNC message has occurred on the CAN bus.
        /// </summary>
        public void SyncOccurred()
        {
            syncCount++;
        }

        /// <summary>
        /// Determines if this Pdo's data has changed since the last transmission.
        /// </summary>
        /// <param name="pdo">The Pdo that may have changed data.</param>
        /// <returns>Returns true if the Pdo data is different since the last known transmission.</returns>
        public bool HasPdoChanged(Pdo pdo)
        {
            bool changed = false;

            if (lastData.Length != pdo.Data.Length)
            {
                changed = true;
            }
            else
            {
                for (int i = 0; i < pdo.Data.Length; i++)
                {
                    if (pdo.Data[i] != lastData[i])
                    {
                        changed = true;
                        break;
                    }
                }
            }

            return changed;
        }

        #region Private Interface

        /// <summary>
        /// Examines the transmission mode for the PdoMap this object represents and 
        /// determines if it is time for this PDO to be transmitted.
        /// </summary>
        /// <returns>Returns true if the criteria for transmitting the represented PDO are satisfied.</returns>
        private bool CheckTransmissionState()
        {
            bool shouldTransmit = false;

            switch (PdoMap.TransmissionType.TransmissionMode)
            {
                case PdoTransmissionMode.SynchronousOnChange:
                    if (SyncCount >= 1)
                    {
                        shouldTransmit = true;
                    }
                    break;
                case PdoTransmissionMode.Synchronous:
                    if (SyncCount >= PdoMap.TransmissionType.SyncMultiplier)
                    {
                        shouldTransmit = true;
                    }
                    break;
                case PdoTransmissionMode.SynchronousOnRequest:
                    if (RtrSignaled && SyncCount >= 1)
                    {
                        shouldTransmit = true;
                    }
                    break;
                case PdoTransmissionMode.AsynchronousOnRequest:
                    if (RtrSignaled && DoesElapsedTimeExceedInhibitTime())
                    {
                        shouldTransmit = true;
                    }
                    break;
                case PdoTransmissionMode.Asynchronous:
                    if (DoesElapsedTimeExceedInhibitTime())
                    {
                        shouldTransmit = true;
                    }
                    break;
            }

            return shouldTransmit;
        }

        /// <summary>
        /// Determines if the elapsed time between last PDO transmission and this transmission
        /// exceeds the inhibit time criteria for this represented PDO.
        /// </summary>
        /// <returns>Returns true if the elapsed time exceeds the inhibit time.</returns>
        private bool DoesElapsedTimeExceedInhibitTime()
        {
            return ((currentTime - lastTransmitTime) / 1000) > PdoMap.InhibitTime;
        }
        #endregion
    }
}
