/*
 * Ties a serial port to the hardware device lifecycle of a UPS, using settings read from the
 * "Comm" subsection of the configuration or defaults when none is given. Initialization opens the
 * port with those settings and marks the device Initialized only if the port then reports open,
 * while shutdown closes the port and always returns the device to Uninitialized. Connect,
 * Disconnect and IsConnected share the isConnected flag. Dispose releases the port and clears the
 * field, after which Connect and Disconnect leave the port alone.
 */
using Ellalin.Metrology.Instrument.Interfaces.Component;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO.Ports;
using System.Linq;
using Ellalin.Metrology.Common.Settings;

namespace Ellalin.Metrology.Hardware.Ups
  {
  /// <summary>
  /// This is the abstract base class for the various TrippLite UPS hardware devices
  /// that communicates via an RJ45 or RS232 connection.
  /// </summary>
  public abstract class TrippLiteUpsDevice : HardwareDevice, IDisposable
    {
    #region private members

    /// <summary>
    /// Read only inside Connect when the port is closed, so replacing it while connected has no
    /// effect until after a disconnect.
    /// </summary>
    private SerialCommSettings commSettings;
    private SerialPort serialPort;
    private bool isConnected;
    private bool isDisposed;

    #endregion

    #region HardwareDevice methods

    /// <summary>
    /// Initialize the object. Configures and connects to the UPS.
    /// </summary>
    protected override void InitializeImplementation()
      {
      base.InitializeImplementation();

      // If opening the port throws, the exception leaves this method before any state is set here.
      Connect();

      // When the port was already open, Connect changes nothing and the flag keeps the value from
      // the earlier connect.
      if (isConnected)
        SetHardwareDeviceState(HardwareDeviceState.Initialized);
      }

    /// <summary>
    /// Shutdown the UPS. Closes connection to the UPS.
    /// </summary>
    protected override void ShutdownImplementation()
      {
      base.ShutdownImplementation();

      Disconnect();

      // Set even when the port was never opened or has been disposed.
      SetHardwareDeviceState(HardwareDeviceState.Uninitialized);
      }

    #endregion
    #region construction and initialization

    /// <summary>
    /// Initializes a new instance of the <see cref="TrippLiteUpsDevice"/> class.
    /// </summary>
    protected TrippLiteUpsDevice()
      {
      commSettings = new SerialCommSettings();
      serialPort = new SerialPort();
      }

    /// <summary>
    /// Initializes a new instance of the <see cref="TrippLiteUpsDevice"/> class.
    /// </summary>
    /// <param name="configuration">The configuration.</param>
    /// <param name="devices">The devices.</param>
    [SuppressMessage("Microsoft.Reliability",
                     "CA2000:DisposeObjectsBeforeLosingScope",
                     Justification = "Ok in this case.")]
    protected TrippLiteUpsDevice(ConfigurationSection configuration,
                                 HardwareDeviceCollection devices)
      {
      serialPort = new SerialPort();
      commSettings = new SerialCommSettings();

      // A null configuration or a missing "Comm" section leaves the default settings in place.
      if (configuration != null)
        {
        ConfigurationSection rtuSection = configuration.GetSection("Comm");
        if (rtuSection != null)
          commSettings.ParseSettings(rtuSection);
        }
      }

    #endregion
    #region public properties

    /// <summary>
    /// Gets or sets the comm settings.
    /// </summary>
    /// <value>The comm settings.</value>
    public SerialCommSettings CommSettings
      {
      get { return commSettings; }
      set { commSettings = value; }
      }

    /// <summary>
    /// Gets a value indicating whether connected to the UPS.
    /// </summary>
    /// <value><c>true</c> if connected; otherwise, <c>false</c>.</value>
    public bool IsConnected
      {
      get { return isConnected; }
      }

    /// <summary>
    /// Gets a value indicating whether this instance is disposed.
    /// </summary>
    public bool IsDisposed
      {
      get { return isDisposed; }
      }

    #endregion

    #region connect/disconnect

    /// <summary>
    /// Connects using the current settings.
    /// </summary>
    virtual protected void Connect()
      {
      // After Dispose the field is null and nothing happens; an already open port keeps its
      // current settings and is not reopened.
      if ((serialPort != null) &&
          (serialPort.IsOpen == false))
        {
        serialPort.PortName = CommSettings.PortName;
        serialPort.BaudRate = CommSettings.BaudRate;
        serialPort.Parity = CommSettings.Parity;
        serialPort.DataBits = CommSettings.DataBits;
        serialPort.StopBits = CommSettings.StopBits;
        serialPort.ReadTimeout = CommSettings.ReadTimeout;
        serialPort.Open();

        // This is the only place the flag becomes true.
        if (serialPort.IsOpen)
          isConnected = true;
        }
      }

    /// <summary>
    /// Disconnect from the UPS.
    /// </summary>
    virtual protected void Disconnect()
      {
      if ((serialPort != null) &&
          (serialPort.IsOpen))
        {
        serialPort.Close();
        }

      // Cleared whether or not a port existed or was open, so IsConnected is false after any
      // disconnect.
      isConnected = false;
      }

    #endregion
    #region protected

    /// <summary>
    /// Gets the serial port.
    /// </summary>
    /// <value>The serial port.</value>
    protected SerialPort SerialPort
      {
      get { return serialPort; }
      }


    #endregion

    #region Dispose / destructor

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposeManagedResources">if set to <c>true</c> dispose managed resources.</param>
    protected virtual void Dispose(bool disposeManagedResources)
      {
      // The lock serializes concurrent Dispose calls, and the isDisposed check turns every call
      // after the first into a no-op.
      lock (this)
        {
        if (!isDisposed)
          {
          // False when called from the finalizer, where the port is left alone because it may
          // already have been finalized itself.
          if (disposeManagedResources)
            {
            if (serialPort != null)
              {
              serialPort.Dispose();
              // Clearing the field is what makes Connect, Disconnect and the SerialPort property
              // see no port after disposal.
              serialPort = null;
              }
            }
          isDisposed = true;
          }
        }
      }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
      {
      // Do not change this code. Put clean-up code in Dispose(bool disposeMangagedResources) method.
      Dispose(true);
      // Prevents the finalizer from running Dispose(false) again after an explicit dispose.
      GC.SuppressFinalize(this);
      }

    /// <summary>
    /// Finalizes this instance.
    /// </summary>
    ~TrippLiteUpsDevice()
      {
      // Do not change this code. Put clean-up code in Dispose(bool disposeMangagedResources) method.
      Dispose(false);
      }

    #endregion
    }
  }
