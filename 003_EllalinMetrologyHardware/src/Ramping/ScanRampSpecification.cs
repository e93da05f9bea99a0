/*
 * Models the settings of a scanning ramp and its scan rate as value objects with value equality.
 * ScanRate wraps one fringes-per-frame number that is fixed at construction. It converts between
 * that number and a SubNyquistFactor through the named constants, and reports it relative to the
 * 1X standard of 0.25. ScanRampSpecification is a mutable set of ramp settings, filled in through
 * its properties after the empty constructor runs. Its Equals checks the fields in turn and hands
 * the scan rate to ScanRate's own operator. Both types compare doubles through NumberComparer
 * instead of ==, so nearby values can count as equal.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
#region Using Statements

using System;

using Ellalin.Metrology.Common;

#endregion Using Statements
#region ScanRate

/// <summary>
/// Container for scanning rate information.
///
/// Used in scan ramps; foundation for FTPSI's "rate" equivalent.
/// </summary>
[Serializable]
public class ScanRate
{
    /// <summary>
    /// Overscanning, 2.5X fringes per frame
    /// </summary>
    public const double OverSample2Point5XFringesPerFrame = 0.1;

    /// <summary>
    /// Overscanning, 2X fringes per frame
    /// </summary>
    public const double OverSample2XFringesPerFrame       = 0.125;

    /// <summary>
    /// Standard sampling, 1X fringes per frame
    /// </summary>
    public const double StandardFringesPerFrame           = 0.25;

    /// <summary>
    /// Undersampling, 0.5X fringes per frame
    /// </summary>
    public const double LowSampleRateFringesPerFrame      = 0.375;

    /// <summary>
    /// Sub-Nyquist Rate, 3X fringes per frame
    /// </summary>
    public const double SubNyquist3FringesPerFrame  = 0.75;

    /// <summary>
    /// Sub-Nyquist Rate, 5X fringes per frame
    /// </summary>
    public const double SubNyquist5FringesPerFrame  = 1.25;

    /// <summary>
    /// Sub-Nyquist Rate, 7X fringes per frame
    /// </summary>
    public const double SubNyquist7FringesPerFrame  = 1.75;

    /// <summary>
    /// Sub-Nyquist Rate, 9X fringes per frame
    /// </summary>
    public const double SubNyquist9FringesPerFrame  = 2.25;

    /// <summary>
    /// Sub-Nyquist Rate, 11X fringes per frame
    /// </summary>
    public const double SubNyquist11FringesPerFrame  = 2.75;

    /// <summary>
    /// Sub-Nyquist Rate, 13X fringes per frame
    /// </summary>
    public const double SubNyquist13FringesPerFrame  = 3.25;

    /// <summary>
    /// Tolerance passed to NumberComparer.ValueEqualsAbs when ToSubNyquistFactor matches a rate to
    /// a constant. The sub-Nyquist constants lie 0.5 apart, so at this width no value can fall near
    /// two of them.
    /// </summary>
    private const double FringesPerFrameEpsilon = 0.001;

    /// <summary>
    /// Scanning rate information
    /// </summary>
    private double fringesPerFrame;

#region Constructor

    ///<summary>
    /// Constructor
    /// </summary>
    /// <param name="fringesPerFrame">scan rate in fringes per frame</param>
    public ScanRate(double fringesPerFrame)
    {
        // Stored as given with no range check; zero or negative rates are kept and flow straight
        // into Rate and ToString.
        this.fringesPerFrame = fringesPerFrame;
    }

    /// <summary>
    /// Constructor: sub-Nyquist.
    /// </summary>
    /// <param name="factor">sub Nyquist factor</param>
    public ScanRate(SubNyquistFactor factor)
    {
        // Goes through ToFringesPerFrame, so None or any unlisted factor yields the 0.25 standard
        // rate instead of an error.
        this.fringesPerFrame = ToFringesPerFrame(factor);
    }

#endregion // Constructor

#region Methods

    /// <summary>
    /// Number of fringes per frame for a given sub Nyquist factor
    /// </summary>
    /// <param name="factor">sub Nyquist factor</param>
    /// <returns>fringes per frame</returns>
    public static double ToFringesPerFrame(SubNyquistFactor factor)
    {
        // Each odd factor maps to factor times 0.25 fringes per frame, e.g. Seven gives 7 × 0.25 =
        // 1.75.
        switch (factor)
        {
            case SubNyquistFactor.Three:
                return SubNyquist3FringesPerFrame;

            case SubNyquistFactor.Five:
                return SubNyquist5FringesPerFrame;

            case SubNyquistFactor.Seven:
                return SubNyquist7FringesPerFrame;

            case SubNyquistFactor.Nine:
                return SubNyquist9FringesPerFrame;
            
            case SubNyquistFactor.Eleven:
                return SubNyquist11FringesPerFrame;
            
            case SubNyquistFactor.Thirteen:
                return SubNyquist13FringesPerFrame;

            // Covers None and any value cast into the enum that has no case. The result is then
            // the 1X rate, which ToSubNyquistFactor maps back to None, not to the factor passed
            // in.
            default:
                return StandardFringesPerFrame;
        }
    }

    /// <summary>
    /// Sub Nyquist factor for a given number of fringes per frame
    /// </summary>
    /// <param name="fringesPerFrame">fringes per frame count</param>
    /// <returns>sub Nyquist factor or None</returns>
    public static SubNyquistFactor ToSubNyquistFactor(double fringesPerFrame)
    {
        // Starts at None, so a rate near none of the six constants returns None; this includes the
        // standard 0.25 and the oversampling rates.
        SubNyquistFactor subNyquistRate = SubNyquistFactor.None;

        // Constants are tried from Three upward, and the first one within FringesPerFrameEpsilon
        // decides the result.
        if (NumberComparer.ValueEqualsAbs(SubNyquist3FringesPerFrame, fringesPerFrame, FringesPerFrameEpsilon))
        {
            subNyquistRate = SubNyquistFactor.Three;
        }
        else if (NumberComparer.ValueEqualsAbs(SubNyquist5FringesPerFrame, fringesPerFrame, FringesPerFrameEpsilon))
        {
            subNyquistRate = SubNyquistFactor.Five;
        }
        else if (NumberComparer.ValueEqualsAbs(SubNyquist7FringesPerFrame, fringesPerFrame, FringesPerFrameEpsilon))
        {
            subNyquistRate = SubNyquistFactor.Seven;
        }
        else if (NumberComparer.ValueEqualsAbs(SubNyquist9FringesPerFrame, fringesPerFrame, FringesPerFrameEpsilon))
        {
            subNyquistRate = SubNyquistFactor.Nine;
        }
        else if (NumberComparer.ValueEqualsAbs(SubNyquist11FringesPerFrame, fringesPerFrame, FringesPerFrameEpsilon))
        {
            subNyquistRate = SubNyquistFactor.Eleven;
        }
        else if (NumberComparer.ValueEqualsAbs(SubNyquist13FringesPerFrame, fringesPerFrame, FringesPerFrameEpsilon))
        {
            subNyquistRate = SubNyquistFactor.Thirteen;
        }
        
        return subNyquistRate;
    }

    /// <summary>
    /// Overrides Equals() for ScanRate.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        // Requires an exact type match, so an instance of a derived class never equals a plain
        // ScanRate even at the same rate. It also guarantees the cast below yields an instance.
        if (this.GetType() != obj.GetType())
        {
            return false;
        }

        ScanRate comparison = obj as ScanRate;

        // Uses ValueEquals with no explicit tolerance, unlike the sub-Nyquist lookup, which passes
        // FringesPerFrameEpsilon.
        if (NumberComparer.ValueEquals(this.fringesPerFrame, comparison.fringesPerFrame) == false)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Overrides == operator for ScanRate.
    /// </summary>
    public static bool operator ==(ScanRate rate1, ScanRate rate2)
    {
        // Casting to object makes these null tests compare references. Written as rate1 == null
        // they would call this operator again and recurse without end. Two nulls compare equal.
        if ((object)rate1 == null && (object)rate2 == null)
        {
            return true;
        }
        // Exactly one null is unequal; past this point both are instances, so Equals is never
        // handed a null.
        if ((object)rate1 == null || (object)rate2 == null)
        {
            return false;
        }
        if (rate1.Equals(rate2) == false)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Overrides != operator for ScanRate.
    /// </summary>
    public static bool operator !=(ScanRate rate1, ScanRate rate2)
    {
        // Defined through == so the two operators always agree, null handling included.
        return !(rate1 == rate2);
    }

    /// <summary>
    /// Hash function for ScanRate.
    /// </summary>
    public override int GetHashCode()
    {
        return this.fringesPerFrame.GetHashCode();
    }

    /// <summary>
    /// Convert ScanRate to display string
    /// </summary>
    public override string ToString()
    {
        // Prints Rate, not fringes per frame, with an X suffix: 1.25 fringes per frame gives Rate
        // 5 and "5X".
        return this.Rate.ToString() + "X";
    }

#endregion Methods

#region Properties

    /// <summary>
    /// Scan rate as a relative value of standard 1X scan rate.
    /// Note, this has no calibration factor; its based on frequency
    /// </summary>
    public double Rate
    {
        get
        {
            // Divides by the 1X constant: 0.25 gives 1, 0.75 gives 3, and 0.125 gives 0.5.
            return this.fringesPerFrame / StandardFringesPerFrame;
        }
    }

    /// <summary>
    /// Scanning rate: number of fringes per frame.
    /// </summary>
    public double FringesPerFrame
    {
        get { return this.fringesPerFrame; }
    }

    /// <summary>
    /// Sub-Nyquist sample factor.
    /// </summary>
    public SubNyquistFactor SubNyquistRate
    {
        get { return SubNyquistFactor.None; }
    }

#endregion // Properties
}

#endregion ScanRate



#region ScanRampSpecification

/// <summary>
/// The container class that holds the specifications for a scan sequence.
/// </summary>
[Serializable]
public class ScanRampSpecification : IRampSpecification
{
#region Constants

    /// <summary>
    /// Camera Rate Epsilon value used for tolerance comparison
    /// </summary>
    public const float CameraRateEpsilon = 1.0f;      // MHz

#endregion

#region Private member fields

    /// <summary>
    /// Camera Rate in Mhz
    /// </summary>
    private double cameraRate;

    /// <summary>
    /// Scan distance traveled.
    /// </summary>
    private double scanLength;

    /// <summary>
    /// Sawtooth ramp rate in MHz/micron. This value is negative to indicate
    /// that the scan will cover a negative displacement.
    /// </summary>
    private double rampSlope;

    /// <summary>
    /// Objective magnification.
    /// </summary>
    private double objectiveMagnification;

    /// <summary>
    /// Polarity indicating negative or positive ramp.
    /// </summary>
    private RampPolarity polarity;

    /// <summary>
    /// Direction indicating up ramp or down ramp.
    /// </summary>
    private RampDirection direction;

    /// <summary>
    /// Camera scan rate.
    /// </summary>
    private ScanRate scanRate;

    /// <summary>
    /// Scanning ramp type.
    /// </summary>
    private ScanRampType scanRampType;

#endregion

#region Methods

    /// <summary>
    /// Overrides Equals() for ScanRampSpecification.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        if (this.GetType() != obj.GetType())
        {
            return false;
        }

        ScanRampSpecification comparison = obj as ScanRampSpecification;
        if (comparison == null)
        {
            return false;
        }

        // Fields are compared in turn and the first mismatch returns false. Doubles go through
        // NumberComparer.ValueEquals and the enums through Equals.
        if (NumberComparer.ValueEquals(this.cameraRate, comparison.CameraRate) == false)
        {
            return false;
        }

        if (this.Direction.Equals(comparison.Direction) == false)
        {
            return false;
        }

        if (this.Polarity.Equals(comparison.Polarity) == false)
        {
            return false;
        }

        if (NumberComparer.ValueEquals(this.rampSlope, comparison.RampSlope) == false)
        {
            return false;
        }

        if (NumberComparer.ValueEquals(this.scanLength, comparison.ScanLength) == false)
        {
            return false;
        }

        // Uses ScanRate's overloaded !=. Two null scan rates therefore count as equal, and a null
        // against a set rate as unequal, with no null dereference here.
        if (this.scanRate != comparison.ScanRate)
        {
            return false;
        }

        // Only compare objective magnification if the values are not default
        if (this.objectiveMagnification > 0 && comparison.ObjectiveMagnification > 0)
        {
            // Allow for fractional differences
            if (!NumberComparer.ValueEqualsAbs(this.objectiveMagnification, comparison.objectiveMagnification, 1.0d))
            {
                // Reached only when both magnifications are positive and ValueEqualsAbs with
                // tolerance 1.0 reports them unequal. A zero or negative magnification on either
                // side skips the check, so a specification left at the default 0 matches any
                // magnification.
                return false;
            }
        }

        // Reaching here means every compared field matched. ScanRampType never affects the result,
        // and neither does ObjectiveMagnification when either side is not positive.
        return true;
    }

    /// <summary>
    /// Overrides == operator for ScanRampSpecification.
    /// </summary>
    public static bool operator ==(ScanRampSpecification specification1, ScanRampSpecification specification2)
    {
        // A null left side equals only a null right side. A non-null left side hands a possibly
        // null right side to Equals, which returns false for null.
        if ((object)specification1 == null)
        {
            return (object)specification2 == null;
        }
        return specification1.Equals(specification2);
    }

    /// <summary>
    /// Overrides != operator for ScanRampSpecification.
    /// </summary>
    public static bool operator !=(ScanRampSpecification specification1, ScanRampSpecification specification2)
    {
        // Negation of ==, so null handling matches it exactly.
        return !(specification1 == specification2);
    }

    /// <summary>
    /// Hash function for ScanRampSpecification.
    /// </summary>
    public override int GetHashCode()
    {
        // Sums scan length, ramp slope and the integer values of polarity and direction, truncates
        // the sum toward zero, then hashes the int. For example, length 100.7 and slope -2.5 with
        // enums summing to 0 gives (int)98.2 = 98. Camera rate, scan rate, magnification and ramp
        // type do not enter.
        return ((int)(this.scanLength +
                      this.rampSlope +
                      Convert.ToInt32(this.polarity) +
                      Convert.ToInt32(this.direction))).GetHashCode();
    }

#endregion Methods

#region Properties

    /// <summary>
    /// The camera sample rate in MHz.
    /// </summary>
    public double CameraRate
    {
        get
        {
            return this.cameraRate;
        }
        set
        {
            // None of these setters validates its value; zero and negative values are stored as
            // given.
            this.cameraRate = value;
        }
    }

    /// <summary>
    /// The length of the optical path traveled.
    /// </summary>
    public double ScanLength
    {
        get
        {
            return this.scanLength;
        }
        set
        {
            this.scanLength = value;
        }
    }

    /// <summary>
    /// Sawtooth ramp rate in MHz/micron. The constant also maintains the
    /// ramp direction/polarity. A positive value indicates a positive
    /// displacement, while a negative value indicates a negative
    /// displacement.
    /// </summary>
    public double RampSlope
    {
        get
        {
            return this.rampSlope;
        }
        set
        {
            // The slope's sign carries the displacement direction. The setter does not reconcile
            // it with Polarity or Direction, which are stored separately and compared separately
            // in Equals.
            this.rampSlope = value;
        }
    }

    /// <summary>
    /// The optics magnification of the system.
    /// </summary>
    public double ObjectiveMagnification
    {
        get
        {
            return this.objectiveMagnification;
        }
        set
        {
            this.objectiveMagnification = value;
        }
    }

    /// <summary>
    /// The polarity representing a negative or positive ramping function.
    /// A negative ramp has a negative sloping rate and is sent to negative
    /// reference mirror command. A positive ramp has a positive sloping and
    /// is sent to a positive reference mirror command.
    /// </summary>
    public RampPolarity Polarity
    {
        get
        {
            return this.polarity;
        }
        set
        {
            this.polarity = value;
        }
    }

    /// <summary>
    /// The direction to move the object.
    /// </summary>
    public RampDirection Direction
    {
        get
        {
            return this.direction;
        }
        set
        {
            this.direction = value;
        }
    }

    /// <summary>
    /// The scanning rate of the camera.
    /// </summary>
    public ScanRate ScanRate
    {
        get
        {
            return this.scanRate;
        }
        set
        {
            // Stores the given reference, and null is allowed. ScanRate exposes no way to change
            // its rate after construction, so a shared instance keeps its value.
            this.scanRate = value;
        }
    }

    /// <summary>
    /// The scanning ramp type.
    /// </summary>
    public ScanRampType ScanRampType
    {
        get
        {
            return this.scanRampType;
        }
        set
        {
            this.scanRampType = value;
        }
    }

    /// <summary>
    /// Gets the Ramp Type of the ramp specification.
    /// </summary>
    public RampType RampType
    {
        // Always Scanning, whatever the settings. FtpsiRampSpecification reports Ftpsi instead,
        // which lets IRampSpecification holders tell the two apart.
        get { return RampType.Scanning; }
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public ScanRampSpecification()
    {
        // Do nothing.
    }

#endregion Properties
}

#endregion Classes
}
