using System;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.Dcf
{
  /// <summary>
  /// Dcf file reader.
  /// </summary>
  public class DcfReader
  {
    private string fileName;
    private static readonly ILog log = LogManager.GetLogger(typeof(DcfReader));

    /// <summary>
    /// Notification event of validation errors while reading/filling an ini file.
    /// </summary>
    public event EventHandler<DcfValidationEventArgs> ValidationEvent;

    /// <summary>
    /// Default constructor.
    /// </summary>
    public DcfReader()
    {
      this.fileName = string.Empty;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="fileName">device configuration file name.</param>
    public DcfReader(string fileName)
      : this()
    {
      if (fileName == null)
        throw new ArgumentNullException("fileName", "[DcfReader.DcfReader] file name is null");

      this.fileName = fileName;
    }

    /// <summary>
    /// Read the device configuration file.
    /// </summary>
    /// <returns>device configuration object to fill.</returns>
    public DeviceConfiguration Read()
    {
      // this allows the user to open 1 instance and keep reading from new files
      // via the filename property
      if (fileName.Length == 0)
        throw new InvalidOperationException("[DcfReader.Read] filename is not set.");

      IniFile ini = new IniFile(fileName);

      DeviceConfiguration deviceConfiguration = new DeviceConfiguration();
      IniFileDeviceConfigurationAdapter deviceConfigurationAdapter = new IniFileDeviceConfigurationAdapter();
      deviceConfigurationAdapter.ValidationEvent += deviceConfigurationAdapter_ValidationEvent;

      deviceConfigurationAdapter.Fill(ini, deviceConfiguration);
      
      return deviceConfiguration;
    }

    /// <summary>
    /// Read the file info section of a device configuration file.
    /// </summary>
    /// <returns></returns>
    public FileInfo ReadFileInfo()
    {
      // this allows the user to open 1 instance and keep reading from new files
      // via the filename property
      if (fileName.Length == 0)
        throw new InvalidOperationException("[DcfReader.ReadFileInfo] filename is not set.");

      IniFile ini = new IniFile(fileName);
      IniFileFileInfoHandler fileInfoHandler = new IniFileFileInfoHandler();
      fileInfoHandler.ValidationEvent += fileInfoHandler_ValidationEvent;

      return fileInfoHandler.GetFileInfo(ini);
    }

    /// <summary>
    /// Read the device info section of a device configuration file.
    /// </summary>
    /// <returns></returns>
    public DeviceInfo ReadDeviceInfo()
    {
      // this allows the user to open 1 instance and keep reading from new files
      // via the filename property
      if (fileName.Length == 0)
        throw new InvalidOperationException("[DcfReader.ReadDeviceInfo] filename is not set.");

      IniFile ini = new IniFile(fileName);
      IniFileDeviceInfoHandler deviceInfoHandler = new IniFileDeviceInfoHandler();
      deviceInfoHandler.ValidationEvent += deviceInfoHandler_ValidationEvent;

      return deviceInfoHandler.GetDeviceInfo(ini);
    }

    /// <summary>
    /// Read the device commissioning section of a device configuration file.
    /// </summary>
    /// <returns></returns>
    public DeviceCommissioning ReadDeviceCommissioning()
    {
      // this allows the user to open 1 instance and keep reading from new files
      // via the filename property
      if (fileName.Length == 0)
        throw new InvalidOperationException("[DcfReader.ReadDeviceCommissioning] filename is not set.");

      IniFile ini = new IniFile(fileName);
      IniFileDeviceCommissioningHandler devComissioningHandler = new IniFileDeviceCommissioningHandler();
      devComissioningHandler.ValidationEvent += devComissioningHandler_ValidationEvent;

      return devComissioningHandler.GetDeviceCommissioning(ini);
    }

    private void deviceConfigurationAdapter_ValidationEvent(object sender, DcfValidationEventArgs e)
    {
      this.OnDcfValidationEvent(e);
    }

    private void fileInfoHandler_ValidationEvent(object sender, DcfValidationEventArgs e)
    {
      this.OnDcfValidationEvent(e);
    }

    private void deviceInfoHandler_ValidationEvent(object sender, DcfValidationEventArgs e)
    {
      this.OnDcfValidationEvent(e);
    }

    private void devComissioningHandler_ValidationEvent(object sender, DcfValidationEventArgs e)
    {
      this.OnDcfValidationEvent(e);
    }

    private void OnDcfValidationEvent(DcfValidationEventArgs e)
    {
      if (this.ValidationEvent != null)
      {
        this.ValidationEvent(this, e);

        // If the ignore property is set just return from this method
        if (e.IgnoreEvent == true)
          return;
        else
          throw e.Exception;
      }

      // No event subscribers, use default behavior
      if (e.Severity == DcfValidationSeverity.Error)    // Unhandled errors get thrown as exceptions
        throw e.Exception;
      else                                    // Warnings will be swallowed and logged as debug information
        if (log.IsDebugEnabled)
          log.Debug(e.Exception.Message);
    }

    /// <summary>
    /// Gets or sets the file name to read the device configuration from.
    /// </summary>
    public string FileName
    {
      get
      {
        return this.fileName;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value", "[DcfReader.set_FileName] file name cannot be a null reference.");
        }
        if (value.Length == 0)
        {
          throw new ArgumentException("[DcfReader.set_FileName] file name cannot be the empty string.");
        }
        this.fileName = value;
      }
    }
  }
}
