/*
 * Simulates a ring/spot optic on a virtual CAN node. A motor 2 current value, whether written by
 * SDO or carried in a matching receive PDO, picks Ring when positive and Spot otherwise. A
 * two-stage timer sequence then plays the move back into the status word and torque mode position
 * registers: StartMove arms the first timer, whose callback raises the move-in-progress bit and
 * arms the second, and the second commits the position and clears the bit.
 * VirtualInterfaceInitialized must run first, because register reads and writes go through the
 * interface it stores.
 */
#region Using Directives

using System.Threading;

using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.Device.DualMotor;
using Ellalin.Metrology.Common.Logging;

#endregion

namespace Ellalin.Metrology.Can.Network.Virtual
{
    public class NodeSimulatorDMRingSpot : INodeSimulator
    {
        #region Private/Protected Constants

        /// <summary>
        /// Milliseconds from StartMove until the status word shows a move in progress; this is cut
        /// to 10 ms when the target already equals the current position.
        /// </summary>
        private const int DefaultMoveInProgressTime = 100;

        /// <summary>
        /// Milliseconds the move-in-progress bit stays set before the target is committed, so a
        /// real move takes about 100 + 200 = 300 ms.
        /// </summary>
        private const int DefaultMoveCompleteTime = 200;

        private const int DefaultNodeId = 68;

        private const int InitialPosition = (int)RingSpotMode.None;

        private const string Motor2ControlWordDisplayName = "Motor 2 Control Word";

        private const string Motor2StatusWordDisplayName = "Motor 2 Status Word";

        private const string Motor2CurrentDispalyName = "Motor 2 Current";

        private const string Motor2TorqueModePositionDisplayName = "Motor 2 Torque Mode Position Register";

        #endregion

        #region Private/Protected Static Fields

        private static readonly ILog Log = LogManager.GetLogger(typeof(NodeSimulatorDMRingSpot));

        #endregion

        #region Private/Protected Fields

        private VirtualCanInterface _canInterface;

        private byte _deviceNodeId;

        private DeviceConfiguration _deviceConfiguration;

        private int _currentPosition;

        /// <summary>
        /// Set by StartMove and copied into _currentPosition when the end timer fires.
        /// </summary>
        private int _targetPosition;

        private readonly Timer _moveStartTimer;

        private readonly Timer _moveEndTimer;

        /// <summary>
        /// Signalled from StartMove until ExecuteEndMoveCommand resets it; while it is signalled,
        /// new move requests are dropped.
        /// </summary>
        private readonly ManualResetEvent _moveInProgress;

        #endregion

        #region Constructors and Destructors

        public NodeSimulatorDMRingSpot()
        {
            _deviceNodeId = DefaultNodeId;
            // Both timers start dormant with an Infinite due time. With an Infinite period, each
            // fires once per Change call, on a thread pool thread.
            _moveStartTimer = new Timer(ExecuteStatusWordMoveInProgressCommand, null, Timeout.Infinite, Timeout.Infinite);
            _moveEndTimer = new Timer(ExecuteEndMoveCommand, null, Timeout.Infinite, Timeout.Infinite);
            _moveInProgress = new ManualResetEvent(false);
        }

        #endregion

        #region Private/Protected Static Properties

        private static readonly CanIndex CanIndexMotor2ControlWord = new CanIndex(
            0x2020,
            0,
            true,
            Motor2ControlWordDisplayName);

        private static readonly CanIndex CanIndexMotor2StatusWord = new CanIndex(
            0x2021,
            0,
            true,
            Motor2StatusWordDisplayName);

        private static readonly CanIndex CanIndexMotor2Current = new CanIndex(
            0x2034,
            0,
            true,
            Motor2CurrentDispalyName);

        private static readonly CanIndex CanIndexMotor2TorqueModePosition = new CanIndex(
            0x2047,
            0,
            true,
            Motor2TorqueModePositionDisplayName);

        #endregion

        #region Properties

        public byte NodeId
        {
            get { return _deviceNodeId; }
            set { _deviceNodeId = value; }
        }

        #endregion

        #region Methods

        private void WriteStatusWord(Motor2StatusWord status)
        {
            Sdo sdoWrite = new Sdo(NodeId, CanIndexMotor2StatusWord.Index, CanIndexMotor2StatusWord.SubIndex, 1);
            // The status word is handed to the converter as its decimal string and encoded as
            // Unsigned16.
            sdoWrite.Data = DictionaryEntryConverter.GetBytes(DictionaryEntryDataType.Unsigned16, status.StatusWord.ToString());
            _canInterface.SdoWrite(sdoWrite);
        }

        private Motor2StatusWord ReadStatusWord()
        {
            Sdo sdoRead = new Sdo(NodeId, CanIndexMotor2StatusWord.Index, CanIndexMotor2StatusWord.SubIndex, 2);
            _canInterface.SdoRead(sdoRead);
            Motor2StatusWord currentStatus = new Motor2StatusWord((ushort)DictionaryEntryConverter.ConvertToObject(DictionaryEntryDataType.Unsigned16, sdoRead.Data));
            return currentStatus;
        }

        private void WriteMotor2TorqueModePosition(int position)
        {
            Sdo sdoWrite = new Sdo(NodeId,
                CanIndexMotor2TorqueModePosition.Index,
                CanIndexMotor2TorqueModePosition.SubIndex,
                1);
            // The position is written as a single Unsigned8 holding a RingSpotMode number: 0, 1 or
            // 2.
            sdoWrite.Data = DictionaryEntryConverter.GetBytes(DictionaryEntryDataType.Unsigned8, position.ToString());
            _canInterface.SdoWrite(sdoWrite);
        }

        private void StartMove(int position)
        {
            ReadStatusWord();

            // WaitOne(0) tests the event without blocking; true means an earlier move is
            // unfinished, so this request is logged and dropped rather than queued.
            if (_moveInProgress.WaitOne(0, false))
            {
                Log.Warn("RingSpot simulator move already in progress, cannot begin new move.");
                return;
            }

            // Set before the timer is armed, so a second request arriving meanwhile is rejected.
            _moveInProgress.Set();

            // if we are already in the correct position, don't delay, but give the system
            // a little bit of time to process it.
            int time = (_currentPosition == position) ? 10 : DefaultMoveInProgressTime;
            _targetPosition = position;
            _moveStartTimer.Change(time, Timeout.Infinite);
        }

        private void ExecuteStatusWordMoveInProgressCommand(object state)
        {
            // set move in progress
            Motor2StatusWord sw = ReadStatusWord();
            // ORing with 0x02 raises bit 1, the move-in-progress flag; for example, 0x0040 becomes
            // 0x0042.
            int status = (sw.StatusWord | 0x02);
            WriteStatusWord(new Motor2StatusWord(status));

            // torque mode position of 0
            WriteMotor2TorqueModePosition((int)RingSpotMode.None);

            // While moving, the torque mode position reads None (0); the end timer finishes the
            // move 200 ms later.
            _moveEndTimer.Change(DefaultMoveCompleteTime, Timeout.Infinite);
        }

        private void ExecuteEndMoveCommand(object state)
        {
            Motor2StatusWord sw = ReadStatusWord();

            _currentPosition = _targetPosition;
            // Reset before the final writes, so a new StartMove can be accepted from here on.
            _moveInProgress.Reset();

            // torque mode position of _currentPosition
            WriteMotor2TorqueModePosition(_currentPosition);

            // remove "move in progress"
            int status = (sw.StatusWord & 0x7FFFFFFD);
            // The mask 0x7FFFFFFD clears bit 1 and keeps the other low bits, so 0x0042 becomes
            // 0x0040.
            WriteStatusWord(new Motor2StatusWord(status));
        }
        #endregion

        #region Implementation of INodeSimulator

        public void VirtualInterfaceInitialized(VirtualCanInterface vci, DeviceConfiguration configuration)
        {
            _canInterface = vci;
            _deviceConfiguration = configuration;

            // _currentPosition becomes None (0) while the register is written with Spot (2), so a
            // first Spot request still differs and takes the 100 ms path.
            _currentPosition = InitialPosition;
            WriteMotor2TorqueModePosition((int)RingSpotMode.Spot);
        }

        public void SdoWrite(Sdo sdo)
        {
            CanIndex index = new CanIndex((ushort)sdo.Index, (byte)sdo.SubIndex, true, string.Empty);
            // SDO writes to any other index are ignored.
            if (index == CanIndexMotor2Current)
            {
                short currentVal =
                    (short)
                        DictionaryEntryConverter.ConvertToObject(DictionaryEntryDataType.Integer16,
                            sdo.Data);
                // A positive current selects Ring and zero or below selects Spot: 150 gives Ring
                // (1), and -20 gives Spot (2).
                int newPosition = (currentVal > 0) ? (int)RingSpotMode.Ring : (int)RingSpotMode.Spot;
                StartMove(newPosition);

            }

        }

        public void SdoRead(Sdo sdo)
        {
        }

        public void TransmitPdo(Pdo pdo)
        {
            // Without a configuration there are no PDO maps to search, so the PDO is ignored.
            if (_deviceConfiguration == null)
            {
                return;
            }

            foreach (PdoMap pdoMap in _deviceConfiguration.Dictionary.ReceivePdoMaps)
            {
                // Only receive maps whose COB-ID equals the transmitted PDO's are examined.
                if (pdoMap.CobId == pdo.CobId.Id)
                {
                    foreach (PdoVarObject pdoVarObject in pdoMap.PdoVarObjects)
                    {
                        CanIndex index = new CanIndex(pdoVarObject.MappedObject.Index, pdoVarObject.MappedObject.SubIndex, true, string.Empty);
                        if (index == CanIndexMotor2Current)
                        {
                            // ExtractDataFromPdo takes this mapped object's bytes out of the PDO
                            // payload, and the value then drives the same Ring/Spot choice as an
                            // SDO write.
                            short currentVal =
                                (short)
                                    DictionaryEntryConverter.ConvertToObject(DictionaryEntryDataType.Integer16,
                                        PdoDataProcessor.ExtractDataFromPdo(pdoVarObject, pdo.Data));
                            int newPosition = (currentVal > 0) ? (int)RingSpotMode.Ring : (int)RingSpotMode.Spot;
                            StartMove(newPosition);
                        }
                    }
                }
            }
        }

        public void EmergencyTransmitted(CanEmergencyMsg message)
        {
        }

        public void NmtCommand(int nodeId, DS301.NmtCommand state)
        {
        }

        #endregion
    }
}
