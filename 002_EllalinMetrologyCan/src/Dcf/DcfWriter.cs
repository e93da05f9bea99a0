using System;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.Dcf
{
  /// <summary>
  /// Dcf file writer.
  /// </summary>
  public class DcfWriter
  {
    private string fileName;

    /// <summary>
    /// Default constructor.
    /// </summary>
    public DcfWriter()
    {
      this.fileName = string.Empty;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="fileName">name of dcf file.</param>
    public DcfWriter(string fileName)
      : this()
    {
      if (fileName == null)
        throw new ArgumentNullException("fileName", "[DcfWriter.DcfWriter] file name is null");

      this.fileName = fileName;
    }

    /// <summary>
    /// Write a device configuration file.
    /// </summary>
    /// <param name="deviceConfiguration">device configuration object filled in the client.</param>
    public void Write(DeviceConfiguration deviceConfiguration)
    {
      // this allows the user to open one instance and keep writing to new files
      // via the filename property
      if (fileName.Length == 0)
        throw new InvalidOperationException("[DcfWriter.Write] filename is not set.");

      // fill ini with the configuration
      IniFile ini = new IniFile();
      DeviceConfigurationIniFileAdapter.Fill(ini, deviceConfiguration);

      // try and save, this will throw if there is an error
      ini.FileName = this.fileName;
      ini.Save();
    }

    /// <summary>
    /// Gets or sets the file name to write the device configuration to.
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
          throw new ArgumentNullException("fileName", "File name is null.");
        }
        this.fileName = value;
      }
    }
  }
}
