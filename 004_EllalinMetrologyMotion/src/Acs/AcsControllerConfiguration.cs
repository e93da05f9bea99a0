/*
 * The settings of one ACS motion controller, read from its motion configuration section: how the
 * channel reaches the controller (ChannelType with Address and EthernetProtocol, PciSlot, or
 * SerialPort and BaudRate), the start-up program buffer and its timeout, the polling interval,
 * whether the controller is a simulator, and the calibration file.
 */
using System;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Settings;

namespace Ellalin.Metrology.Motion.Acs {
  public class AcsControllerConfiguration {

    #region Fields

    private string          idString = string.Empty;          // name of the controller, used in thread names
    private ChannelType     channelType = ChannelType.Ethernet; // how the channel reaches the controller
    private string          address = string.Empty;           // network address of the controller
    private EthernetProtocol ethernetProtocol = EthernetProtocol.Stream; // port/protocol of the ethernet channel
    private int             pciSlot = -1;                     // PCI slot of the controller card
    private int             serialPort = 1;                   // serial port of the controller
    private int             baudRate = 115200;                // serial baud rate
    private int             initializeBuffer = -1;            // buffer run by Initialize; negative for none
    private int             initializeTimeout = 10000;        // milliseconds to wait for the initialize buffer
    private int             pollInterval = 100;               // milliseconds between polls
    private bool            isSimulated;                      // the controller is a simulator
    private string          parameterFileName = string.Empty; // calibration file read by UpdateCalibration

    #endregion

    #region Properties

    public string IdString { get { return idString; } set { idString = value ?? string.Empty; } }

    public ChannelType ChannelType { get { return channelType; } set { channelType = value; } }

    public string Address { get { return address; } set { address = value ?? string.Empty; } }

    public EthernetProtocol EthernetProtocol { get { return ethernetProtocol; } set { ethernetProtocol = value; } }

    public int PciSlot { get { return pciSlot; } set { pciSlot = value; } }

    public int SerialPort { get { return serialPort; } set { serialPort = value; } }

    public int BaudRate { get { return baudRate; } set { baudRate = value; } }

    public int InitializeBuffer { get { return initializeBuffer; } set { initializeBuffer = value; } }

    public int InitializeTimeout { get { return initializeTimeout; } set { initializeTimeout = value; } }

    public int PollInterval { get { return pollInterval; } set { pollInterval = value; } }

    public bool IsSimulated { get { return isSimulated; } set { isSimulated = value; } }

    public string ParameterFileName { get { return parameterFileName; } set { parameterFileName = value ?? string.Empty; } }

    #endregion

    /// <summary>
    /// Reads every setting that the section holds; a missing key keeps its default.
    /// </summary>
    public void Load(ConfigurationSection section) {
      if (section == null) {
        throw new ArgumentNullException("section");
      }

      idString = section.Name;
      channelType = (ChannelType)section.GetValue("ChannelType", typeof(ChannelType), channelType);
      address = section.GetValue("Address", address);
      ethernetProtocol = (EthernetProtocol)section.GetValue("EthernetProtocol", typeof(EthernetProtocol), ethernetProtocol);
      pciSlot = section.GetValue("PciSlot", pciSlot);
      serialPort = section.GetValue("SerialPort", serialPort);
      baudRate = section.GetValue("BaudRate", baudRate);
      initializeBuffer = section.GetValue("InitializeBuffer", initializeBuffer);
      initializeTimeout = section.GetValue("InitializeTimeout", initializeTimeout);
      pollInterval = section.GetValue("PollInterval", pollInterval);
      if (pollInterval <= 0) {
        pollInterval = 1;
      }
      isSimulated = section.GetValue("IsSimulated", isSimulated);
      parameterFileName = section.GetValue("ParameterFileName", parameterFileName);
    }
  }
}
