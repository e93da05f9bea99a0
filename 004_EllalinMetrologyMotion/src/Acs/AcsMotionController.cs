/*
 * Runs the controller's start-up buffer, then starts a background polling thread, the axes and the
 * pendant, all over one SPiiPlus COM channel. Hardware callbacks only log, queue an event with its
 * axis bitmask and signal a wakeup. A separate event thread then hands each queued event to every
 * axis named in the mask. The polling thread compares the controller's fault bits with those
 * already reported, raises Fault or FaultCleared for each change, and then polls every axis. Both
 * threads and the array writers hold lockObject around channel and axis work, while the event
 * queue uses its own lock.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.ErrorHandling;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Motion.Interfaces;
using Ellalin.Metrology.Motion.Can;

namespace Ellalin.Metrology.Motion.Acs {
    public sealed partial class AcsMotionController : IController, IDisposable {
        /// <summary>
        /// Axis ids run from 0 to MaxAxis - 1. The event and polling loops only look at ids in this
        /// range, so an event mask bit at 8 or above is never dispatched. The calibration array
        /// also starts with this many slots.
        /// </summary>
        public const int MaxAxis = 8;
        public const int MaxJoystick = 8;

        /// <summary>
        /// One logger shared by every controller instance.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(AcsMotionController));

        private bool disposed;

        /// <summary>
        /// The single channel for all controller calls; the polling thread, the event thread and
        /// WriteArray make their calls under lockObject.
        /// </summary>
        private SPIIPLUSCOM450Lib.Channel channel;

        /// <summary>
        /// A negative value makes Initialize skip the start-up program; otherwise it is the
        /// controller buffer run once if it holds compiled code.
        /// </summary>
        private readonly int initializeBuffer;
        /// <summary>
        /// Passed to WaitProgramEnd, so Initialize waits at most this long for the start-up program
        /// to finish.
        /// </summary>
        private readonly int initializeTimeout;

        /// <summary>
        /// Set only near the end of Initialize, after the axes and pendant have initialized without
        /// a COM failure.
        /// </summary>
        private bool isInitialized = false;

        private AxisCollection axes;
        private IPendent pendent;

        private string configName;
        private short configMajorVersion;
        private short configMinorVersion;

        private readonly string idString;

        /// <summary>
        /// Created by the first Initialize and kept, so later Initialize calls never start a second
        /// poller.
        /// </summary>
        private Thread pollingThread = null;
        /// <summary>
        /// Used as the WaitOne timeout, so it is the pause between polls, not a fixed rate; a slow
        /// poll pushes the next one later.
        /// </summary>
        private readonly int pollInterval;
        /// <summary>
        /// Setting this ends the polling loop at its next wait.
        /// </summary>
        private ManualResetEvent stopPolling = null;

        /// <summary>
        /// Runs EventThreadFunc, which drains eventQueue.
        /// </summary>
        private Thread eventThread = null;
        /// <summary>
        /// Manual-reset: stays signalled while eventQueue may hold items. Only the event thread
        /// resets it, under the queue lock, when it finds the queue empty.
        /// </summary>
        private readonly ManualResetEvent wakeupEvents = null;
        /// <summary>
        /// Placed first in the event thread's wait array so a stop request wins over pending
        /// wakeups.
        /// </summary>
        private readonly ManualResetEvent stopEvents = null;

        /// <summary>
        /// Indexed by axis id. UpdateCalibration replaces the whole array, so its length may then
        /// differ from MaxAxis.
        /// </summary>
        private AcsAxisCalibration[] axesCalibration = new AcsAxisCalibration[MaxAxis];

        /// <summary>
        /// Bit n set means the fault for controller fault bit n was raised through Fault and has
        /// not yet been cleared. Bits that convert to Fault.None are never set here.
        /// </summary>
        private uint reportedFaultBits = 0;
        /// <summary>
        /// Guards reportedFaultBits inside CheckFaults.
        /// </summary>
        private object reportedFaultBitsLock = new object();

        private readonly bool isSimulated;
        private readonly string parameterFileName;

        /// <summary>
        /// Keeps the polling thread, the event thread and WriteArray from using the channel or the
        /// axes at the same time; exposed as AcsSyncRoot.
        /// </summary>
        private readonly object lockObject = new object();

        /// <summary>
        /// The same channel object the controller's threads use; their calls on it are made while
        /// holding AcsSyncRoot.
        /// </summary>
        internal SPIIPLUSCOM450Lib.Channel Channel
        {
            get { return channel; }
        }

        /// <summary>
        /// Lets axis code take the same lock the controller's threads hold around channel and axis
        /// calls.
        /// </summary>
        internal object AcsSyncRoot
        {
            get { return lockObject; }
        }

        internal bool IsSimulated
        {
            get { return isSimulated; }
        }

        /// <summary>
        /// Returns null both for an id outside the current array and for an empty slot. The bounds
        /// follow the current array, which UpdateCalibration may have replaced.
        /// </summary>
        internal AcsAxisCalibration GetCalibration(int axis) {
            if (axis < 0 || axis >= axesCalibration.Length)
                return null;

            return axesCalibration[axis];
        }

        public int PollingInterval
        {
            get { return pollInterval; }
        }

        public AxisCollection Axes
        {
            get { return axes; }
        }

        public bool IsInitialized
        {
            get { return isInitialized; }
        }

        /// <summary>
        /// Replacing the pendant after Initialize does not initialize the new one; Initialize only
        /// handles whatever pendant is set when it runs.
        /// </summary>
        public IPendent Pendent {
            get { return pendent; }
            set { pendent = value; }
        }

        public string ConfigName
        {
            get { return configName; }
        }

        public short ConfigMajorVersion
        {
            get { return configMajorVersion; }
        }

        public short ConfigMinorVersion
        {
            get { return configMinorVersion; }
        }

        /// <summary>
        /// Only stores the values; nothing is sent to the controller.
        /// </summary>
        public void SetConfiguration(string name, short majorVersion, short minorVersion) {
            configName = name;
            configMajorVersion = majorVersion;
            configMinorVersion = minorVersion;
        }

        /// <summary>
        /// The order matters: start-up program, then poller, then axes and pendant, then
        /// isInitialized and simulated homing. Only COMException is wrapped in AcsException. Any
        /// other exception passes through unchanged and leaves isInitialized as it was.
        /// </summary>
        public void Initialize() {
            try
            {
                // An empty upload means the buffer holds no program, so nothing is run or logged
                // for it.
                if (initializeBuffer >= 0)
                {
                    // First determine the program state of the buffer to see
                    // if it needs to run.
                    if (!string.IsNullOrEmpty(channel.UploadBuffer(initializeBuffer)))
                    {
                        // There is a buffer, process it
                        int programState = -1;
                        // If the query throws, programState keeps -1, and the comparison below
                        // decides with that value.
                        try
                        {
                            programState = channel.GetProgramState(initializeBuffer);
                        }
                        catch (COMException)
                        {
                            // Driver does not fully implement this function, ignore exceptions
                        }
                        // Only a state with the compiled flag and without the run flag leads to a
                        // run; every other state ends in the error log below.
                        if ((programState & channel.ACSC_PST_COMPILED) != 0 && (programState & channel.ACSC_PST_RUN) == 0)
                        {
                            // Starts at the top of the buffer (empty label) and blocks until the
                            // program ends or initializeTimeout passes.
                            channel.RunBuffer(initializeBuffer, "");
                            channel.WaitProgramEnd(initializeBuffer, initializeTimeout);
                        }
                        else
                        {
                            // A buffer that cannot run is only logged; initialization goes on to
                            // start the poller and the axes anyway.
                            if (log.IsErrorEnabled)
                            {
                                string stateDetail = "Unknown";
                                if (programState == channel.ACSC_PST_AUTO)
                                    stateDetail = "Auto";
                                else if (programState == channel.ACSC_PST_DEBUG)
                                    stateDetail = "Debug";
                                else if (programState == channel.ACSC_PST_RUN)
                                    stateDetail = "Run";
                                else if (programState == channel.ACSC_PST_SUSPEND)
                                    stateDetail = "Suspend";
                                log.ErrorFormat("Cannot run initialization buffer, buffer state = {0}", stateDetail);
                            }
                        }
                    }
                }
                if (pollingThread == null)
                {
                    pollingThread = new Thread(PollingThreadFunc);
                    // The thread name carries idString, so log lines from several controllers can
                    // be told apart.
                    pollingThread.Name = "Poll " + idString;
                    // A background thread does not keep the process alive on exit.
                    pollingThread.IsBackground = true;
                    // Cleared before the start so a stop signal left over from an earlier shutdown
                    // does not end the new loop at once.
                    stopPolling.Reset();
                    pollingThread.Start();
                }

                // Polling is already running while the axes initialize.
                foreach (IAxis axis in axes) {
                    axis.Initialize();
                }

                // object.Equals(null, pendent) is true only when pendent is null, so a missing
                // pendant is skipped.
                if (!object.Equals(null, pendent)) {
                    if (log.IsDebugEnabled) {
                        log.Debug("Initialize pendent.");
                    }
                    pendent.Initialize();
                }

                isInitialized = true;

                // In simulation, every axis starts an asynchronous home after isInitialized is
                // set; Initialize does not wait for these moves.
                if (isSimulated)
                {
                    // Simulate homing axes
                    foreach (IAxis axis in axes)
                        axis.MoveToHomeAsync();
                }
            }
            catch (COMException ex)
            {
                // Driver COM failures reach callers as AcsException.
                throw new AcsException(ex);
            }
        }

        /// <summary>
        /// Every call returns a new CanMotion. Nothing is cached, and this controller passes
        /// nothing to it.
        /// </summary>
        public IMotion GetMotion() {
            if (log.IsDebugEnabled) {
                log.Debug("GetMotion");
            }
            return new CanMotion();
        }

        /// <summary>
        /// Always returns null, whatever the name.
        /// </summary>
        public IMotion GetMotion(string name) {
            return null;
        }

        /// <summary>
        /// Halts the axes one after another in collection order; an exception from one axis ends
        /// the loop for the rest.
        /// </summary>
        public void Halt() {
            foreach (IAxis axis in axes) {
                axis.Halt();
            }
        }

        /// <summary>
        /// Raised from CheckFaults on the polling thread while lockObject and reportedFaultBitsLock
        /// are both held.
        /// </summary>
        public event EventHandler<FaultEventArgs> Fault;
        public event EventHandler<FaultEventArgs> FaultCleared;
        public event EventHandler<InitializeConfirmationEventArgs> InitializeConfirmation;

        private void OnInitializeConfirmation(InitializeConfirmationEventArgs e) {
            if (InitializeConfirmation != null)
                InitializeConfirmation(this, e);
        }

        /// <summary>
        /// Runs Dispose(true), then suppresses the finalizer so cleanup runs only once.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer path passes false.
        /// </summary>
        ~AcsMotionController()
        {
            Dispose(false);
        }

        /// <summary>
        /// One queued hardware event: its kind and a bitmask in which bit i names axis id i.
        /// </summary>
        private struct AcsEventInfo {
            public readonly AcsEvents EventType;
            public readonly int AxisMask;
            public AcsEventInfo(AcsEvents eventType, int axisMask)
            {
                EventType = eventType;
                AxisMask = axisMask;
            }
        }

        /// <summary>
        /// One value per channel callback below.
        /// </summary>
        enum AcsEvents
        {
            MotionStart,
            LogicalMotionEnd,
            PhysicalMotionEnd,
            ProgramEnd,
            MotionFailure,
            MotorFailure
        }

        /// <summary>
        /// Filled by the channel callbacks and drained one item per loop pass by the event thread.
        /// It is guarded by its ICollection.SyncRoot, not by lockObject, so a callback never waits
        /// for a poll or a handler to finish.
        /// </summary>
        readonly Queue<AcsEventInfo> eventQueue = new Queue<AcsEventInfo>();

        /// <summary>
        /// Like the other channel callbacks, it only logs, queues and signals, and leaves axis
        /// handling to the event thread. Param is the axis bitmask; 0x5, for example, names axes 0
        /// and 2.
        /// </summary>
        private void channel_MOTIONFAILURE(int Param)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Motion Failure on axes: 0x" + Param.ToString("X"));
            }

            lock (((ICollection)eventQueue).SyncRoot)
            {
                eventQueue.Enqueue(new AcsEventInfo(AcsEvents.MotionFailure, Param));
            }

            // Set after the queue lock is released. If the event thread resets the wakeup just
            // before this, the Set signals it again for the new item.
            wakeupEvents.Set();
        }

        private void channel_MOTORFAILURE(int Param)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Motor Failure on axes: 0x" + Param.ToString("X"));
            }

            lock (((ICollection)eventQueue).SyncRoot)
            {
                eventQueue.Enqueue(new AcsEventInfo(AcsEvents.MotorFailure, Param));
            }

            wakeupEvents.Set();
        }

        private void channel_MOTIONSTART(int Param)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Motion Start on axes: 0x" + Param.ToString("X"));
            }

            lock (((ICollection)eventQueue).SyncRoot)
            {
                eventQueue.Enqueue(new AcsEventInfo(AcsEvents.MotionStart, Param));
            }

            wakeupEvents.Set();
        }

        private void channel_LOGICALMOTIONEND(int Param)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Logical Motion End on axes: 0x" + Param.ToString("X"));
            }

            lock (((ICollection)eventQueue).SyncRoot)
            {
                eventQueue.Enqueue(new AcsEventInfo(AcsEvents.LogicalMotionEnd, Param));
            }

            wakeupEvents.Set();
        }

        private void channel_PHYSICALMOTIONEND(int Param)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Physical Motion End on axes: 0x" + Param.ToString("X"));
            }

            lock (((ICollection)eventQueue).SyncRoot)
            {
                eventQueue.Enqueue(new AcsEventInfo(AcsEvents.PhysicalMotionEnd, Param));
            }

            wakeupEvents.Set();
        }

        /// <summary>
        /// Same pattern as the other callbacks; Param is queued as an axis mask.
        /// </summary>
        void channel_PROGRAMEND(int Param)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Program End on axes: 0x" + Param.ToString("X"));
            }

            lock (((ICollection)eventQueue).SyncRoot)
            {
                eventQueue.Enqueue(new AcsEventInfo(AcsEvents.ProgramEnd, Param));
            }

            wakeupEvents.Set();
        }

        /// <summary>
        /// Returns one entry per axis in Axes order, null where the axis is not an AcsAxis or its
        /// update threw. If the file is unset or missing, it returns an empty list and changes
        /// nothing.
        /// </summary>
        public IList<AcsAxisCalibrationResult> UpdateCalibration()
        {
            List<AcsAxisCalibrationResult> results = new List<AcsAxisCalibrationResult>();

            if (string.IsNullOrEmpty(parameterFileName) || !File.Exists(parameterFileName))
            {
                log.Info("Cannot update calibration; file not specified or does not exist.");
                return results;
            }

            // If deserializing throws, the exception propagates and axesCalibration stays as it
            // was, because the assignment comes afterwards.
            AcsCalibration calibration = AcsCalibration.Deserialize(parameterFileName);
            // Swapped in before the per-axis updates, so GetCalibration already returns the new
            // values while each axis updates.
            axesCalibration = calibration.GetAxisArray();

            foreach (IAxis axis in axes) {
                AcsAxisCalibrationResult result = null;

                AcsAxis acsAxis = axis as AcsAxis;
                if (acsAxis != null) {
                    // A failure on one axis is logged and leaves null in its slot; the remaining
                    // axes still update.
                    try {
                        result = acsAxis.UpdateCalibration();
                    }
                    catch (Exception exception) {
                        if (log.IsInfoEnabled) {
                            string text = ExceptionFormatter.FormatDescription("Caught exception updating axis " + acsAxis.Label, exception);
                            log.Info(text, exception);
                        }
                    }
                }

                results.Add(result);
            }

            return results;
        }

        /// <summary>
        /// Writes the whole array to the controller variable named by variable, at indices 0 to
        /// Length-1; an 8-element array, for example, fills 0 to 7. Failures are logged at Debug
        /// only and swallowed, so callers cannot tell that a write failed.
        /// </summary>
        private void WriteArray<T>(T[] array, string variable)
        {
            try
            {
                lock (lockObject)
                {
                    // Held under lockObject so the write does not interleave with polling or event
                    // handling on the channel.
                    channel.WriteVariable(array, variable, channel.ACSC_NONE, 0, array.Length - 1, channel.ACSC_NONE, channel.ACSC_NONE);
                }
            }
            catch (Exception exception)
            {
                if (log.IsDebugEnabled)
                {
                    string text = ExceptionFormatter.FormatDescription("Caught exception writing \"" + variable + "\" array", exception);
                    log.Debug(text, exception);
                }
            }
        }

        /// <summary>
        /// The two-dimensional form writes rows 0 to GetLength(0)-1 and columns 0 to
        /// GetLength(1)-1; a 3x3 array fills 0..2 by 0..2. Errors are swallowed and logged in the
        /// same way.
        /// </summary>
        private void WriteArray<T>(T[,] array, string variable)
        {
            try
            {
                lock (lockObject)
                {
                    channel.WriteVariable(array, variable, channel.ACSC_NONE, 0, array.GetLength(0) - 1, 0, array.GetLength(1) - 1);
                }
            }
            catch (Exception exception)
            {
                if (log.IsDebugEnabled)
                {
                    string text = ExceptionFormatter.FormatDescription("Caught exception writing \"" + variable + "\" array", exception);
                    log.Debug(text, exception);
                }
            }
        }

        /// <summary>
        /// Called only from CheckFaults, so handlers run on the polling thread with both locks
        /// held.
        /// </summary>
        private void FireFault(FaultEventArgs args)
        {
            if (Fault != null)
                Fault(this, args);
        }
        private void FireFaultCleared(FaultEventArgs args)
        {
            if (FaultCleared != null)
                FaultCleared(this, args);
        }

        /// <summary>
        /// An exception that escapes the loop is logged here and ends the thread; events queued
        /// afterwards are no longer dispatched.
        /// </summary>
        private void EventThreadFunc()
        {
            try
            {
                EventThreadFuncImp();
            }
            catch (Exception exception)
            {
                log.Error("Error with AcsMotionController Thread", exception);
            }
        }

        private void EventThreadFuncImp()
        {
            // WaitAny returns the lowest signalled index, so the stop event at index 0 wins even
            // while wakeups are pending.
            WaitHandle[] handles = { stopEvents, wakeupEvents };
            while (true)
            {
                int signaled = WaitHandle.WaitAny(handles);
                if (signaled == 0)
                    break;
                AcsEventInfo eventInfo;
                lock (((ICollection)eventQueue).SyncRoot)
                {
                    // The reset happens under the same lock the callbacks use to enqueue, so an
                    // item added after this check is followed by a fresh Set.
                    if (eventQueue.Count == 0)
                    {
                        wakeupEvents.Reset();
                        continue;
                    }
                    // Only one event is taken per pass; wakeupEvents stays set, so the next wait
                    // returns at once for the next item.
                    eventInfo = eventQueue.Dequeue();
                }

                if (log.IsDebugEnabled) {
                    log.DebugFormat("Processing ACS event {0} for axes 0x{1:X}", eventInfo.EventType, eventInfo.AxisMask);
                }

                // Handlers run under lockObject, so they never overlap a poll pass or an array
                // write.
                lock (lockObject)
                {
                    // With mask 0x5, i = 0 and i = 2 match, so axes 0 and 2 are handled. Ids with
                    // no AcsAxis behind them are skipped.
                    for (int i = 0; i < MaxAxis; ++i)
                    {
                        int mask = 1 << i;
                        if ((eventInfo.AxisMask & mask) != 0)
                        {
                            AcsAxis axis = Axes.GetAxisById(i) as AcsAxis;
                            if (axis != null)
                            {
                                // An exception from one axis is logged, and the loop goes on with
                                // the remaining bits and later events.
                                try
                                {
                                    switch (eventInfo.EventType)
                                    {
                                        case AcsEvents.LogicalMotionEnd:
                                            axis.HandleLogicalMotionEnd();
                                            break;
                                        case AcsEvents.MotionFailure:
                                            axis.HandleMotionFailure();
                                            break;
                                        case AcsEvents.MotionStart:
                                            axis.HandleMotionStart();
                                            break;
                                        case AcsEvents.MotorFailure:
                                            axis.HandleMotorFailure();
                                            break;
                                        case AcsEvents.PhysicalMotionEnd:
                                            axis.HandlePhysicalMotionEnd();
                                            break;
                                        case AcsEvents.ProgramEnd:
                                            axis.HandleProgramEnd();
                                            break;
                                    }
                                }
                                catch (Exception exception)
                                {
                                    if (log.IsInfoEnabled)
                                    {
                                        string text = GetEventThreadExceptionMessage(i, eventInfo.EventType);
                                        text = ExceptionFormatter.FormatDescription(text, exception);
                                        log.Info(text, exception);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For axis 3 during MotionStart, for example, this gives "Caught exception for axis 3
        /// (0x8) during MotionStart event".
        /// </summary>
        private static string GetEventThreadExceptionMessage(int axisNumber, AcsEvents eventType)
        {
            return string.Format("Caught exception for axis {0} (0x{1:X}) during {2} event", axisNumber, 1 << axisNumber, eventType);
        }

        /// <summary>
        /// As with the event thread, an exception that escapes here ends polling for good.
        /// </summary>
        private void PollingThreadFunc()
        {
            try
            {
                PollingThreadFuncImp();
            }
            catch (Exception exception)
            {
                log.Error("Error with AcsMotionController Thread", exception);
            }
        }

        private void PollingThreadFuncImp() {
            bool reportedException = false;
            // WaitOne returns false on timeout, so each timeout runs one poll pass. Once
            // stopPolling is set, it returns true and the loop ends.
            while (!stopPolling.WaitOne(pollInterval, false)) {
                try {
                    lock (lockObject) {
                        // Faults are checked before the axes are polled, within the same hold of
                        // lockObject.
                        CheckFaults();

                        for (int i = 0; i < MaxAxis; ++i) {
                            AcsAxis axis = Axes.GetAxisById(i) as AcsAxis;
                            if (axis != null) {
                                axis.Poll();
                            }
                        }
                    }
                    // A successful pass re-arms reporting, so a lasting failure is logged once per
                    // spell rather than once per poll.
                    reportedException = false;
                }
                catch (Exception exception) {
                    if (log.IsInfoEnabled && !reportedException) {
                        string text = ExceptionFormatter.FormatDescription("Exception caught while polling", exception);
                        log.Info(text, exception);
                        reportedException = true;
                    }
                }
            }
        }

        private static string GetFaultString(Fault fault) {
            return EnumUtil.ToString(fault);
        }

        /// <summary>
        /// Compares the controller's 32 fault bits with reportedFaultBits and reports only changes.
        /// For example, with 0x1 reported and the controller at 0x5, bit 0x4 raises Fault and
        /// reported becomes 0x5. A later read of 0x1 clears bit 0x4 and raises FaultCleared.
        /// </summary>
        private void CheckFaults()
        {
            lock (reportedFaultBitsLock)
            {
                // A GetFault exception propagates to the polling loop and skips the axis polls for
                // that pass.
                uint faultBits = (uint)channel.GetFault(channel.ACSC_NONE);
                if (log.IsDebugEnabled && faultBits != reportedFaultBits)
                {
                    log.DebugFormat("Controller fault bits: 0x{0:X}, Reported Faults: 0x{1:X}", faultBits, reportedFaultBits);
                }
                uint selector = 1;
                for (int i = 0; i < 32; ++i)
                {
                    bool faulted = (faultBits & selector) != 0;
                    bool reported = (reportedFaultBits & selector) != 0;
                    // Bits that have not changed are skipped; only a rising or falling bit is
                    // acted on.
                    if (faulted != reported)
                    {
                        Fault fault = AcsFaultConverter.FaultFromMask(selector);
                        // Bits that convert to Fault.None are neither reported nor recorded, so
                        // each poll looks at them again with no effect.
                        if (fault != Interfaces.Fault.None)
                        {
                            if (faulted)
                            {
                                if (log.IsInfoEnabled)
                                {
                                    log.InfoFormat("Controller has fault: {0}", GetFaultString(fault));
                                }
                                // Recorded before the event is raised, so the same bit is not
                                // raised again on the next poll.
                                reportedFaultBits |= selector;
                                FireFault(new FaultEventArgs(fault));
                                // A communication fault is also pushed to every axis; other
                                // controller faults go out only through the Fault event.
                                if (fault == Interfaces.Fault.ComFault)
                                {
                                    Fault[] comFault = { fault };
                                    foreach (IAxis item in Axes)
                                    {
                                        AcsAxis axis = item as AcsAxis;
                                        if (axis != null)
                                            axis.SetFaults(comFault);
                                    }
                                }
                            }
                            else
                            {
                                if (log.IsInfoEnabled)
                                {
                                    log.InfoFormat("Controller cleared fault: {0}", GetFaultString(fault));
                                }
                                // Dropping the bit lets the same fault be raised again if it comes
                                // back.
                                reportedFaultBits &= ~selector;
                                FireFaultCleared(new FaultEventArgs(fault));
                                // Clearing mirrors raising: every axis gets ClearFaults for the
                                // communication fault.
                                if (fault == Interfaces.Fault.ComFault)
                                {
                                    Fault[] comFault = { fault };
                                    foreach (IAxis item in Axes)
                                    {
                                        AcsAxis axis = item as AcsAxis;
                                        if (axis != null)
                                            axis.ClearFaults(comFault);
                                    }
                                }
                            }
                        }
                    }
                    // Across the 32 passes, selector runs 0x1, 0x2, 0x4 and so on up to
                    // 0x80000000.
                    selector <<= 1;
                }
            }
        }

        /// <summary>
        /// Builds controller program text for a buffer index. Indices 0 to 3 and 8 have programs;
        /// any other index gives an empty string. Any index also gives an empty string when more
        /// than three axes are configured.
        /// </summary>
        private string GetBuffer(int index)
        {
            string program = "";

            if (Axes.Count > 3)
                return "";

            switch (index)
            {
                case 0:
                    // Buffer 0, for axis 0, declares shared globals, and its AUTOEXEC enables the
                    // axis. MOVE_TO_HOME clears the home flag and the axis's joystick flag,
                    // enables the axis and waits. It then zeroes the feedback position and sets
                    // the home flag. Both RECOVER labels only re-enable the axis.
                    program = "\r\nGLOBAL REAL HOME_INDEX_POS(8)" +
                              "\r\nGLOBAL INT JOYSTICK_ENABLED(8)" +
                              "\r\nAUTOEXEC:" +
                              "\r\n    ENABLE(0)" +
                              "\r\nSTOP" +
                              "\r\nMOVE_TO_HOME:" +
                              "\r\n    MFLAGS(0).#HOME = 0" +
                              "\r\n	JOYSTICK_ENABLED(0) = 0"+
                              "\r\n    ENABLE(0)" +
                              "\r\n	WAIT 1000" +
                              "\r\n    SET FPOS(0) = 0" +
                              "\r\n    MFLAGS(0).#HOME = 1" +
                              "\r\nSTOP" +
                              "\r\nRECOVER_AXIS:" +
                              "\r\n    ENABLE(0)" +
                              "\r\nSTOP" +
                              "\r\nRECOVER_HOME_FAULT:" +
                              "\r\n    ENABLE(0)" +
                              "\r\nSTOP";
                    break;
                case 1:
                    // The same program as buffer 0, for axis 1.
                    program = "\r\nGLOBAL REAL HOME_INDEX_POS(8)" +
                              "\r\nGLOBAL INT JOYSTICK_ENABLED(8)" +
                              "\r\nAUTOEXEC:" +
                              "\r\n    ENABLE(1)" +
                              "\r\nSTOP" +
                              "\r\nMOVE_TO_HOME:" +
                              "\r\n    MFLAGS(1).#HOME = 0" +
                              "\r\n	JOYSTICK_ENABLED(1) = 0"+
                              "\r\n    ENABLE(1)" +
                              "\r\n	WAIT 1000" +
                              "\r\n    SET FPOS(1) = 0" +
                              "\r\n    MFLAGS(1).#HOME = 1" +
                              "\r\nSTOP" +
                              "\r\nRECOVER_AXIS:" +
                              "\r\n    ENABLE(1)" +
                              "\r\nSTOP" +
                              "\r\nRECOVER_HOME_FAULT:" +
                              "\r\n    ENABLE(1)" +
                              "\r\nSTOP";
                    break;
                case 2:
                    // Axis 2's program adds error mapping. When axis 2 is idle with mapping
                    // enabled but not active, its reference position is connected through map2free
                    // of the axis 0 and 1 positions and Z_ERROR_MAP. When idle with mapping
                    // disabled but active, the default connection is restored.
                    // ERROR_MAPPING_ACTIVE keeps each handler from firing twice in a row.
                    program = "\r\nGLOBAL INT  ERROR_MAPPING_ACTIVE(8)" +
                              "\r\nGLOBAL INT  ERROR_MAPPING_ENABLED(8)" +
                              "\r\nGLOBAL REAL Z_ERROR_MAP(3)(3)" +
                              "\r\nGLOBAL REAL HOME_INDEX_POS(8)" +
                              "\r\nGLOBAL INT JOYSTICK_ENABLED(8)" +
                              "\r\nAUTOEXEC:" +
                              "\r\n    ENABLE(2)" +
                              "\r\nSTOP" +
                              "\r\nMOVE_TO_HOME:" +
                              "\r\n    MFLAGS(2).#HOME = 0" +
                              "\r\n	JOYSTICK_ENABLED(2) = 0"+
                              "\r\n    ENABLE(2)" +
                              "\r\n	WAIT 1000" +
                              "\r\n    SET FPOS(2) = 0" +
                              "\r\n    MFLAGS(2).#HOME = 1" +
                              "\r\nSTOP" +
                              "\r\nRECOVER_AXIS:" +
                              "\r\n    ENABLE(2)" +
                              "\r\nSTOP" +
                              "\r\nRECOVER_HOME_FAULT:" +
                              "\r\n    ENABLE(2)" +
                              "\r\nSTOP" +
                              "\r\nON ^MST(2).#MOVE & ERROR_MAPPING_ENABLED(2) & ^ERROR_MAPPING_ACTIVE(2)" +
                              "\r\n    MFLAGS(2).#DEFCON = 0" +
                              "\r\n    CONNECT RPOS(2) = APOS(2) + map2free(APOS(0), APOS(1), Z_ERROR_MAP)" +
                              "\r\n    set APOS(2) = RPOS(2) - map2free(APOS(0), APOS(1), Z_ERROR_MAP)" +
                              "\r\n    DEPENDS Z, XYZ" +
                              "\r\n    ERROR_MAPPING_ACTIVE(2) = 1" +
                              "\r\nRET" +
                              "\r\nON ^MST(2).#MOVE & ^ERROR_MAPPING_ENABLED(2) & ERROR_MAPPING_ACTIVE(2)" +
                              "\r\n    MFLAGS(2).#DEFCON = 1" +
                              "\r\n    ERROR_MAPPING_ACTIVE(2) = 0" +
                              "\r\nRET";
                    break;
                case 3:
                    // Joystick supervision for axes 0 to 2. AUTOEXEC drops each JOYSTICK_ENABLED
                    // flag to 0 before raising it to 1, and clears both request words. An enable
                    // request fails while any axis with a disabled joystick is moving. In that
                    // case, its bit (1, 2 or 4 for axes 0, 1, 2) is ORed into
                    // ENABLE_ALL_JOYSTICKS(1); axis 1 moving alone gives 2. The per-axis ON
                    // clauses keep IS_JOYSTICK_ENABLED current and halt an axis on disable or
                    // motor error.
                    program = "AUTOEXEC:\r\n" +
                              "	GLOBAL INT JOYSTICK_ENABLED(8)\r\n" +
                              "	GLOBAL INT IS_JOYSTICK_ENABLED(8)\r\n" +
                              "	GLOBAL INT ENABLE_ALL_JOYSTICKS(2)\r\n" +
                              "	GLOBAL INT DISABLE_ALL_JOYSTICKS(2)\r\n" +
                              "\r\n" +
                              "	! Enable all joysticks\r\n" +
                              "	JOYSTICK_ENABLED(0) = 0\r\n" +
                              "	JOYSTICK_ENABLED(1) = 0\r\n" +
                              "	JOYSTICK_ENABLED(2) = 0\r\n" +
                              "\r\n" +
                              "	JOYSTICK_ENABLED(0) = 1\r\n" +
                              "	JOYSTICK_ENABLED(1) = 1\r\n" +
                              "	JOYSTICK_ENABLED(2) = 1\r\n" +
                              "\r\n" +
                              "	! Do not run the enable/disable all joysticks\r\n" +
                              "	ENABLE_ALL_JOYSTICKS(0) = 0\r\n" +
                              "	ENABLE_ALL_JOYSTICKS(1) = 0\r\n" +
                              "	DISABLE_ALL_JOYSTICKS(0) = 0\r\n" +
                              "	DISABLE_ALL_JOYSTICKS(1) = 0\r\n" +
                              "STOP\r\n" +
                              "\r\n" +
                              "! Enable all joysticks\r\n" +
                              "ON ENABLE_ALL_JOYSTICKS(0) = 1; BLOCK;\r\n" +
                              "	! Initialize the result\r\n" +
                              "	ENABLE_ALL_JOYSTICKS(1) = 0\r\n" +
                              "	\r\n" +
                              "	! See if any disabled joystick motors are moving\r\n" +
                              "	IF (JOYSTICK_ENABLED(0) = 0 & MST0.#MOVE = 1) | (JOYSTICK_ENABLED(1) = 0 & MST1.#MOVE = 1) | (JOYSTICK_ENABLED(2) = 0 & MST2.#MOVE = 1)\r\n" +
                              "		! One or more motors are moving\r\n" +
                              "		IF JOYSTICK_ENABLED(0) = 0 & MST0.#MOVE = 1; ENABLE_ALL_JOYSTICKS(1) = ENABLE_ALL_JOYSTICKS(1) | 1; END\r\n" +
                              "		IF JOYSTICK_ENABLED(1) = 0 & MST1.#MOVE = 1; ENABLE_ALL_JOYSTICKS(1) = ENABLE_ALL_JOYSTICKS(1) | 2; END\r\n" +
                              "		IF JOYSTICK_ENABLED(2) = 0 & MST2.#MOVE = 1; ENABLE_ALL_JOYSTICKS(1) = ENABLE_ALL_JOYSTICKS(1) | 4; END\r\n" +
                              "	ELSE\r\n" +
                              "		! No motors are moving, enable the joysticks\r\n" +
                              "		JOYSTICK_ENABLED(0) = 1\r\n" +
                              "		JOYSTICK_ENABLED(1) = 1\r\n" +
                              "		JOYSTICK_ENABLED(2) = 1\r\n" +
                              "	END\r\n" +
                              "	\r\n" +
                              "	! Mark that we are done\r\n" +
                              "	ENABLE_ALL_JOYSTICKS(0) = 0\r\n" +
                              "END; RET;\r\n" +
                              "\r\n" +
                              "! Disable all joysticks\r\n" +
                              "ON DISABLE_ALL_JOYSTICKS(0) = 1; BLOCK;\r\n" +
                              "	! Initialize the result\r\n" +
                              "	DISABLE_ALL_JOYSTICKS(1) = 0\r\n" +
                              "	\r\n" +
                              "	! No motors are moving, disable the joysticks\r\n" +
                              "	JOYSTICK_ENABLED(0) = 0\r\n" +
                              "	JOYSTICK_ENABLED(1) = 0\r\n" +
                              "	JOYSTICK_ENABLED(2) = 0\r\n" +
                              "\r\n" +
                              "	IF (IS_JOYSTICK_ENABLED(0) = 0) & (IS_JOYSTICK_ENABLED(1) = 0) & (IS_JOYSTICK_ENABLED(2) = 0)\r\n" +
                              "		DISABLE_ALL_JOYSTICKS(0) = 0\r\n" +
                              "	END\r\n" +
                              "END; RET;\r\n" +
                              "\r\n" +
                              "! X Joystick Axis enabled\r\n" +
                              "ON JOYSTICK_ENABLED(0) = 1 & MST0.#MOVE = 0 & MST0.#ENABLED\r\n" +
                              "	IS_JOYSTICK_ENABLED(0) = 1\r\n" +
                              "RET\r\n" +
                              "\r\n" +
                              "! X Joystick Axis disabled\r\n" +
                              "ON JOYSTICK_ENABLED(0) = 0\r\n" +
                              "	IF X_MST.#ENABLED\r\n" +
                              "		HALT X; \r\n" +
                              "	END\r\n" +
                              "	IS_JOYSTICK_ENABLED(0) = 0\r\n" +
                              "	IF (IS_JOYSTICK_ENABLED(0) = 0) & (IS_JOYSTICK_ENABLED(1) = 0) & (IS_JOYSTICK_ENABLED(2) = 0)\r\n" +
                              "		DISABLE_ALL_JOYSTICKS(0) = 0\r\n" +
                              "	END\r\n" +
                              "RET\r\n" +
                              "\r\n" +
                              "! Y Joystick Axis enabled\r\n" +
                              "ON JOYSTICK_ENABLED(1) = 1 & MST1.#MOVE = 0 & MST1.#ENABLED\r\n" +
                              "	IS_JOYSTICK_ENABLED(1) = 1\r\n" +
                              "RET\r\n" +
                              "\r\n" +
                              "! Y Joystick Axis disabled\r\n" +
                              "ON JOYSTICK_ENABLED(1) = 0\r\n" +
                              "	IF Y_MST.#ENABLED\r\n" +
                              "		HALT Y; \r\n" +
                              "	END\r\n" +
                              "	IS_JOYSTICK_ENABLED(1) = 0\r\n" +
                              "	IF (IS_JOYSTICK_ENABLED(0) = 0) & (IS_JOYSTICK_ENABLED(1) = 0) & (IS_JOYSTICK_ENABLED(2) = 0)\r\n" +
                              "		DISABLE_ALL_JOYSTICKS(0) = 0\r\n" +
                              "	END\r\n" +
                              "RET\r\n" +
                              "\r\n" +
                              "! Z Joystick Axis enabled\r\n" +
                              "ON JOYSTICK_ENABLED(2) = 1 & MST2.#MOVE = 0 & MST2.#ENABLED\r\n" +
                              "	IS_JOYSTICK_ENABLED(2) = 1\r\n" +
                              "RET;\r\n" +
                              "\r\n" +
                              "! Z Joystick Axis disabled\r\n" +
                              "ON JOYSTICK_ENABLED(2) = 0\r\n" +
                              "	IF Z_MST.#ENABLED\r\n" +
                              "		HALT Z; \r\n" +
                              "	END\r\n" +
                              "	IS_JOYSTICK_ENABLED(2) = 0\r\n" +
                              "	IF (IS_JOYSTICK_ENABLED(0) = 0) & (IS_JOYSTICK_ENABLED(1) = 0) & (IS_JOYSTICK_ENABLED(2) = 0)\r\n" +
                              "		DISABLE_ALL_JOYSTICKS(0) = 0\r\n" +
                              "	END\r\n" +
                              "RET\r\n" +
                              "\r\n" +
                              "! X Joystick disconnected or Motor error\r\n" +
                              "ON JOYSTICK_ENABLED(0) = 1 & (X_MERR > 5000 & X_MERR <> 5015 & X_MERR <> 5016)\r\n" +
                              "	DISP \"Joystick: \", AIN14, \"   X_MERR: \", X_MERR\r\n" +
                              "	IF X_MST.#ENABLED\r\n" +
                              "		HALT X; \r\n" +
                              "	END\r\n" +
                              "	JOYSTICK_ENABLED(0) = 0\r\n" +
                              "	IS_JOYSTICK_ENABLED(0) = 0\r\n" +
                              "RET\r\n" +
                              "\r\n" +
                              "! Y Joystick disconnected or Motor error\r\n" +
                              "ON JOYSTICK_ENABLED(1) = 1 & (Y_MERR > 5000 & Y_MERR <> 5015 & Y_MERR <> 5016)\r\n" +
                              "	DISP \"Joystick: \", AIN15, \"   Y_MERR: \", Y_MERR\r\n" +
                              "	IF Y_MST.#ENABLED\r\n" +
                              "		HALT Y; \r\n" +
                              "	END\r\n" +
                              "	JOYSTICK_ENABLED(1) = 0\r\n" +
                              "	IS_JOYSTICK_ENABLED(1) = 0\r\n" +
                              "RET\r\n" +
                              "\r\n" +
                              "! Z Joystick disconnected or Motor error\r\n" +
                              "ON JOYSTICK_ENABLED(2) = 1 & (Z_MERR > 5000 & Z_MERR <> 5015 & Z_MERR <> 5016)\r\n" +
                              "	DISP \"Joystick: \", AIN10, \"   Z_MERR: \", Z_MERR\r\n" +
                              "	IF Z_MST.#ENABLED\r\n" +
                              "		HALT Z; \r\n" +
                              "	END\r\n" +
                              "	JOYSTICK_ENABLED(2) = 0\r\n" +
                              "	IS_JOYSTICK_ENABLED(2) = 0\r\n" +
                              "RET";
                    break;
                case 8:
                    // Buffer 8 is not meant to run directly, because its AUTOEXEC stops at once.
                    // Setting XON, YON or ZON makes the matching clause clear faults, set an
                    // output bit, wait 20 and enable that axis. A motor error or a disabled axis
                    // resets the flag, so it can be raised again.
                    program = "GLOBAL INT XON,YON,ZON\r\n" +
                              "AUTOEXEC:\r\n" +
                              "STOP ! Don't allow direct execution of this buffer\r\n" +
                              "\r\n" +
                              "ON XON\r\n" +
                              "OUT1.0=1\r\n" +
                              "FCLEAR X\r\n" +
                              "WAIT 20\r\n" +
                              "ENABLE X\r\n" +
                              "RET\r\n" +
                              "ON YON\r\n" +
                              "FCLEAR Y\r\n" +
                              "OUT1.1=1\r\n" +
                              "WAIT 20\r\n" +
                              "ENABLE Y\r\n" +
                              "RET\r\n" +
                              "ON ZON\r\n" +
                              "FCLEAR Z\r\n" +
                              "OUT2.1=1\r\n" +
                              "WAIT 20\r\n" +
                              "ENABLE Z\r\n" +
                              "RET\r\n" +
                              "\r\n" +
                              "ON MERR0|(^MST0.#ENABLED); XON=0; RET\r\n" +
                              "ON MERR1|(^MST1.#ENABLED); YON=0; RET\r\n" +
                              "ON MERR2|(^MST2.#ENABLED); ZON=0; RET";
                    break;
            }

            // Still empty when the index matched no case.
            return program;
        }
    }
}
