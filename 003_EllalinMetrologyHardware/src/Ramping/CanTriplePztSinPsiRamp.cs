using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Xml;
using System.Xml.Serialization;

using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Hardware.Ramping.Configuration;

namespace Ellalin.Metrology.Hardware.Ramping
{
  /// <summary>
  /// A Sin Psi ramp, implements the IRamp and IDisposable interfaces.
  /// </summary>
  public class CanTriplePztSinPsiRamp : CanTriplePztRamp, IPmiRamp
  {
    private const int HalfCyclesPerBucket = 2;
    private static readonly ILog log =
      LogManager.GetLogger(typeof(CanTriplePztSinPsiRamp));

    #region Construction / Destruction
    public CanTriplePztSinPsiRamp()
      : base()
    {
      this.PmiRampType = Ellalin.Metrology.Hardware.Ramping.PmiRampType.SinPsi;
    }

    public CanTriplePztSinPsiRamp(RampSectionBase rampSection)
      : base()
    {
      if (rampSection == null)
      {
        throw new ArgumentNullException("rampSection", "configuration section a null reference.");
      }

      if (!(rampSection is CanTriplePztRampSection))
      {
        throw new ArgumentException("Invalid ramp configuration section.");
      }

      LoadRamp((rampSection as CanTriplePztRampSection));
    }
    #endregion

    #region Comparison
    public bool DoesRampMatchSection(CanTriplePztRampSection rampSection, bool throwException)
    {
      bool result = true;

      /// Buckets is the only property on the ramp section (above the ramp type)
      /// that needs to match, since it the only section parameter that can be
      /// adjusted.
      int cfgBuckets = rampSection.Comment.Buckets;
      int rampBuckets = this.Buckets;

      return result;
    }
    #endregion
    #region State
    /// <summary>
    /// Loaded the specified ramp.
    /// </summary>
    public void Load(CanTriplePztSinPsiRampFile rampFile)
    {
      this.PztId = rampFile.PztId;
      this.RampSize = rampFile.RampSize;
      this.SampleClockFrequency = rampFile.SampleClockFrequency;
      this.CameraRate = rampFile.CameraRate;
      this.RampDacUpdateRate = rampFile.RampDacUpdateRate;
      this.RampSlope = rampFile.RampSlope;

      this.TriggerStartAddress = rampFile.TriggerStartAddress;
      this.TriggerEndAddress = rampFile.TriggerEndAddress;
      this.Buckets = rampFile.Buckets;

      this.DefaultRampGain = rampFile.DefaultRampGain;
      this.TripleGainA = rampFile.TripleGainA;
      this.TripleGainB = rampFile.TripleGainB;
      this.TripleGainC = rampFile.TripleGainC;

      this.CameraPClock = rampFile.CameraPClock;
      this.CameraHPeriod = rampFile.CameraHPeriod;
      this.CameraVPeriod = rampFile.CameraVPeriod;

      this.LargeAperture = rampFile.LargeAperture;

      this.SetRampData(rampFile.RampData);

      this.RampGain = this.DefaultRampGain;
      this.PmiRampType = Ellalin.Metrology.Hardware.Ramping.PmiRampType.SinPsi;
    }

    /// <summary>
    /// To save a triple PZT PMI ramp to a file.
    /// </summary>
    /// <returns>Returns the data from the triple PZT PMI ramp as a ramp file
    /// that can be saved to disk.</returns>
    public CanTriplePztSinPsiRampFile ToRampFile()
    {
      // Caller will decide if the id needs to be updated ...
      CanTriplePztSinPsiRampFile file = new CanTriplePztSinPsiRampFile();

      file.PztId = this.PztId;
      file.RampSize = this.RampSize;
      file.SampleClockFrequency = this.SampleClockFrequency;
      file.CameraRate = this.CameraRate;
      file.RampDacUpdateRate = this.RampDacUpdateRate;
      file.RampSlope = this.RampSlope;

      file.TriggerStartAddress = this.TriggerStartAddress;
      file.TriggerEndAddress = this.TriggerEndAddress;
      file.Buckets = this.Buckets;

      file.DefaultRampGain = this.DefaultRampGain;
      file.TripleGainA = this.TripleGainA;
      file.TripleGainB = this.TripleGainB;
      file.TripleGainC = this.TripleGainC;

      file.CameraPClock = this.CameraPClock;
      file.CameraHPeriod = this.CameraHPeriod;
      file.CameraVPeriod = this.CameraVPeriod;

      file.LargeAperture = this.LargeAperture;
      file.PmiRampType = this.PmiRampType;

      ushort[] dataRef = this.GetRampData();
      ushort[] data = new ushort[dataRef.Length];
      dataRef.CopyTo(data, 0);
      file.RampData = data;

      return file;
    }
    #endregion
    #region Notifications

    #endregion
    #region Properties

    /// <summary>
    /// Gets the type of the ramp, always RampType.SinPsi for this instance.
    /// </summary>
    public override RampType RampType
    {
      get
      {
        return RampType.SinPsi;
      }
    }

    /// <summary>
    /// Retrieves the trigger delay ...
    /// </summary>
    public override int TriggerDelay
    {
      get
      {
        int delay = (int)(1000.0 * (Buckets / HalfCyclesPerBucket) / CameraRate);
        return delay;
      }
    }

    /// <summary>
    /// Gets the grab delay, always zero for this instance.
    /// </summary>
    public override int GrabDelay
    {
      get
      {
        return 0;
      }
    }

    /// <summary>
    /// Gets the direction of the ramp.
    /// </summary>
    /// <value>The direction of the ramp.</value>
    public override RampDirection RampDirection
    {
      get
      {
        return RampDirection.Downward;
      }
      internal set
      {

      }
    }

    public override bool IsHidden
    {
      get { return false; }
    }

    public override bool IsTemplate
    {
      get { return false; }
    }

    #endregion
    #region Implementation
    /// <summary>
    /// Gets the ramp file parameters from the configuration file.
    /// </summary>
    protected override void LoadImpl(string fileName)
    {
      if (!System.IO.File.Exists(fileName))
      {
        throw new System.IO.FileNotFoundException(string.Format("Ramp file not found, {0}.", fileName), fileName);
      }

      /// Deserialize the file into the class...
      XmlSerializer rampSerializer = new XmlSerializer(typeof(CanTriplePztSinPsiRampFile));
      rampSerializer.UnknownNode += unknownNodeEventHandler;
      rampSerializer.UnknownElement += unknownElementEventHandler;

      XmlReader reader = null;
      try
      {
        XmlTextReader textReader = new XmlTextReader(fileName);
        textReader.XmlResolver = null;
        reader = textReader;
        if (rampSerializer.CanDeserialize(reader))
        {
          /// Make sure to set any parameters here ...
          CanTriplePztSinPsiRampFile file = (CanTriplePztSinPsiRampFile)rampSerializer.Deserialize(reader);
          Load(file);
        }
        else
        {
          throw new RampFileException(string.Format("Ramp file invalid, {0}.", fileName));
        }
      }
      finally
      {
        if (reader != null)
        {
          reader.Close();
        }
        rampSerializer.UnknownNode -= unknownNodeEventHandler;
        rampSerializer.UnknownElement -= unknownElementEventHandler;
      }
    }

    /// <summary>
    /// Saves the ramp to the specified filename.
    /// </summary>
    protected override void SaveImpl(string fileName)
    {
      CanTriplePztSinPsiRampFile file = ToRampFile();
      using (System.IO.StreamWriter writer = new System.IO.StreamWriter(fileName))
      {
        XmlSerializer serializer = new XmlSerializer(typeof(CanTriplePztSinPsiRampFile));
        serializer.Serialize(writer, file);
      }
    }

    /// <summary>
    /// Calculates the frame on which the trigger occurs.
    /// </summary>
    protected override int CalculateTriggerFrame()
    {
      int triggerFrame = NumberOfBuckets / HalfCyclesPerBucket;
      return triggerFrame;
    }

    /// <summary>
    /// Calculate a new sin ramp with the given buckets and wave length parameters ...
    /// </summary>
    protected override void GenerateImpl()
    {
      double stateTransitionTime_ms = 0.0;

      if (this.Buckets == 0)
      {
        throw new RampingException("Sin PSI ramp generation error, invalid number of buckets.");
      }

      if (NumberComparer.Compare(this.CameraRate, 0.0) == 0)
      {
        throw new RampingException("Sin PSI ramp generation error, invalid camera rate.");
      }

      this.SampleClockFrequency =
          ((double)this.CameraRate / this.Buckets)
        * ((double)this.RampSize * HalfCyclesPerBucket);
      this.TriggerStartAddress = this.RampSize * HalfCyclesPerBucket;

      /// Get the ramp reference and make sure it is allocated
      /// to the correct size ...
      ushort[] data = this.GetRampData();
      if (data.Length != this.RampSize)
      {
        data = new ushort[this.RampSize];
        this.SetRampData(data);
      }

      /// Calculate the value after the calculations above ...
      ///    ((Camera Frame Rate [Hz]) / 1000) * (TriggerStartAddress / SampleClockFrequency [KHz])
      stateTransitionTime_ms =
          (double)this.CameraRate
        * ((float)this.TriggerStartAddress / (1000 * this.SampleClockFrequency));

      /// Scale the sample clock frequency ...
      ///    SampleClockFrequency * ((stateTransitionTime * 0.999) / 16)
      this.SampleClockFrequency = 
          (double)this.SampleClockFrequency
        * (float)((stateTransitionTime_ms * 0.999) / 16.0);

      /// Fill the data buffer with one cosine period ...
      for (int i = 0; i < this.RampSize; ++i)
      {
        double amplitude;
        ushort newValue;

        amplitude = Math.Pow(2, 13);
        newValue = (ushort)(amplitude - (amplitude * (Math.Sin(Math.PI / 2 + (2 * Math.PI * i) / (this.RampSize - 1)))));

        data[i] = newValue;
      }

      /// Increment the data generation count ...
      this.RampDataGenerationCount += 1;
    }
    #endregion
    #region Helpers

    /// <summary>
    /// Load ramp from configuration then verify against ramp section ...
    /// </summary>
    private void LoadRamp(CanTriplePztRampSection rampSection)
    {
      /// Load the ramp file then verify against the ramp section ...
      Load(rampSection.FileName);
      DoesRampMatchSection(rampSection, true);
      this.FileName = rampSection.FileName;
    }
    #endregion

    #region Event Handlers
    /// <summary>
    /// Handles unknown node events when attempting to merge configuration files.
    /// </summary>
    private static void rampSerializer_UnknownNode(object sender,
      System.Xml.Serialization.XmlNodeEventArgs e)
    {
      if (log.IsDebugEnabled)
      {
        log.DebugFormat("Ramp file error, unknown node ({0}).",
          e.NodeType.ToString());
      }
    }

    /// <summary>
    /// Handles unknown element events when attempting to merge configuration files.
    /// </summary>
    private static void rampSerializer_UnknownElement(object sender,
      System.Xml.Serialization.XmlElementEventArgs e)
    {
      if (log.IsDebugEnabled)
      {
        log.DebugFormat("Ramp file error, unknown element ({0}).",
          e.Element.ToString());
      }
    }

    private static XmlNodeEventHandler unknownNodeEventHandler =
      new XmlNodeEventHandler(rampSerializer_UnknownNode);
    private static XmlElementEventHandler unknownElementEventHandler =
      new XmlElementEventHandler(rampSerializer_UnknownElement);

    #endregion
  }
}
