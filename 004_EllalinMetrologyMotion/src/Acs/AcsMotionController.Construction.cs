/*
 * The other half of AcsMotionController: the constructor, which takes its settings from the
 * controller configuration, opens the channel the configuration names, wires the channel's six
 * events to the queueing handlers and starts the event thread; and Dispose(bool), which stops both
 * threads, disposes the pendant and axes, unwires the events and closes the channel.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Acs {
    public sealed partial class AcsMotionController {
        /// <summary>
        /// Takes its settings from the configuration and opens the channel of the configured
        /// ChannelType. A COMException while opening becomes an AcsException, so the handlers are
        /// not wired and the event thread is not started.
        /// </summary>
        public AcsMotionController(AcsControllerConfiguration configuration) {
            if (configuration == null) {
                throw new ArgumentNullException("configuration");
            }

            initializeBuffer = configuration.InitializeBuffer;
            initializeTimeout = configuration.InitializeTimeout;
            pollInterval = configuration.PollInterval;
            isSimulated = configuration.IsSimulated;
            parameterFileName = configuration.ParameterFileName;
            idString = configuration.IdString;

            axes = new AxisCollection();
            // All three handles start unsignaled. Dispose sets stopPolling and stopEvents to end
            // the polling and event threads.
            stopPolling = new ManualResetEvent(false);
            wakeupEvents = new ManualResetEvent(false);
            stopEvents = new ManualResetEvent(false);

            channel = new SPIIPLUSCOM450Lib.ChannelClass();
            try {
                // A ChannelType other than these four cases opens no channel and raises no error.
                switch (configuration.ChannelType) {
                    case ChannelType.Direct:
                        channel.OpenCommDirect();
                        break;
                    case ChannelType.Ethernet:
                        channel.OpenCommEthernet(configuration.Address, (int)configuration.EthernetProtocol);
                        break;
                    case ChannelType.Pci:
                        channel.OpenCommPCI(configuration.PciSlot);
                        break;
                    case ChannelType.Serial:
                        channel.OpenCommSerial(configuration.SerialPort, configuration.BaudRate);
                        break;
                }
            }
            catch (COMException ex) {
                throw new AcsException(ex);
            }

            if (log.IsInfoEnabled) {
                log.InfoFormat("Opened {0} channel to ACS controller {1}", configuration.ChannelType, idString);
            }

            // Subscribed only once the channel is open. Dispose removes these same six handlers.
            channel.MOTIONFAILURE += channel_MOTIONFAILURE;
            channel.MOTORFAILURE += channel_MOTORFAILURE;
            channel.MOTIONSTART += channel_MOTIONSTART;
            channel.LOGICALMOTIONEND += channel_LOGICALMOTIONEND;
            channel.PHYSICALMOTIONEND += channel_PHYSICALMOTIONEND;
            channel.PROGRAMEND += channel_PROGRAMEND;

            // A background thread does not keep the process alive. It is started last, after the
            // handlers it serves are wired, and named after idString.
            eventThread = new Thread(EventThreadFunc);
            eventThread.Name = "Events " + idString;
            eventThread.IsBackground = true;
            eventThread.Start();
        }

        /// <summary>
        /// The disposed flag turns repeat calls into no-ops. With disposing false, only the flag is
        /// set and no managed object is touched.
        /// </summary>
        private void Dispose(bool disposing) {
            if (disposed) {
                return;
            }

            disposed = true;
            if (!disposing) {
                return;
            }

            // Each stop event is set before its Join, so the thread's loop can see it and return.
            // pollingThread may be null if polling never started.
            stopPolling.Set();
            if (pollingThread != null) {
                pollingThread.Join();
                pollingThread = null;
            }

            stopEvents.Set();
            if (eventThread != null) {
                eventThread.Join();
                eventThread = null;
            }

            // Pendant and axes are disposed only after both threads have ended, so no thread uses
            // them while they are disposed.
            if (pendent != null) {
                pendent.Dispose();
            }

            foreach (IAxis axis in axes) {
                axis.Dispose();
            }

            channel.MOTIONFAILURE -= channel_MOTIONFAILURE;
            channel.MOTORFAILURE -= channel_MOTORFAILURE;
            channel.MOTIONSTART -= channel_MOTIONSTART;
            channel.LOGICALMOTIONEND -= channel_LOGICALMOTIONEND;
            channel.PHYSICALMOTIONEND -= channel_PHYSICALMOTIONEND;
            channel.PROGRAMEND -= channel_PROGRAMEND;

            // A COMException on close is only logged at debug level, so disposal still reaches the
            // handle cleanup below.
            try {
                channel.CloseComm();
            }
            catch (COMException ex) {
                if (log.IsDebugEnabled) {
                    log.Debug("Exception closing the ACS channel", ex);
                }
            }

            // The handles are closed last, once no joined thread can still wait on or set them.
            stopPolling.Close();
            wakeupEvents.Close();
            stopEvents.Close();
        }
    }
}
