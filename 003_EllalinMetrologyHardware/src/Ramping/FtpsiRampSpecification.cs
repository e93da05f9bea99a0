/*
 * Holds the settings of a wavelength-tuning ramp: shape, tuning range, bucket count, velocity and
 * acceleration. All of them are set through plain properties with no checks. Equality compares all
 * five, with doubles going through NumberComparer.ValueEquals. The operators route through the
 * static object.Equals, so nulls are handled before the instance Equals runs.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
#region Using Statements
using System;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Hardware.LightSource;
#endregion Using Statements
#region Classes
public class FtpsiRampSpecification : IRampSpecification {
    #region Fields
    private RampShape shape;
    private double tuningRange;
    private int nBuckets;
    private double velocity;
    private double acceleration;
    #endregion Fields
    #region Properties
    public RampShape Shape {
        get { return shape; } 
        set { shape = value; }
    }
    public double TuningRange {
        get { return tuningRange; } 
            set { tuningRange = value; }
    }
    public int Buckets {
        get { return nBuckets; }
        set { nBuckets = value; }
    }
    public double Velocity {
        get { return velocity; }
        set { velocity = value; }
    }
    public double Acceleration {
        get { return acceleration; }
        set { acceleration = value; }
    }
    #endregion Properties
    #region Methods
    /// <summary>
    /// Override Equals of this class so that it can reasonable defined 
    /// comparison.
    /// </summary>
    /// <param name="obj">object to be compared with</param>
    /// <returns>True or False: depends on comparison result</returns>
    ///
    public override bool Equals(object obj)
    {
        if (obj == null) {
            return false;
        }
        if (this.GetType() != obj.GetType()) {
            return false;
        }
        // A direct cast cannot fail here, because the type check above guarantees obj is exactly
        // this type.
        FtpsiRampSpecification s = (FtpsiRampSpecification)obj;
        if (!this.nBuckets.Equals(s.Buckets)) {
            return false;
        }
        if (!NumberComparer.ValueEquals(this.tuningRange, s.TuningRange)) {
            return false;
        }
        if (!NumberComparer.ValueEquals(this.Acceleration, s.Acceleration)) {
            return false;
        }
        if (!NumberComparer.ValueEquals(this.Velocity, s.Velocity)) {
            return false;
        }
        if (this.Shape != s.Shape) {
            return false;
        }  
        return true;
    }
    /// <summary>
    /// Override == operator
    /// </summary>
    /// <param name="s1">left side object</param>
    /// <param name="s2">right side object</param>
    /// <returns>True or False</returns>
    public static bool operator ==(FtpsiRampSpecification s1, 
        FtpsiRampSpecification s2)
    {
        // Resolves to the static object.Equals(object, object). Two nulls or the same reference
        // give true, and one null gives false; otherwise s1's overridden Equals decides.
        return FtpsiRampSpecification.Equals(s1, s2);        
    }
    /// <summary>
    /// Override != operator
    /// </summary>
    /// <param name="s1">left side object</param>
    /// <param name="s2">right side object</param>
    /// <returns>True or False</returns>
    public static bool operator !=(FtpsiRampSpecification s1, 
        FtpsiRampSpecification s2)
    {
        return !(s1 == s2);
    }
    /// <summary>
    /// Override GetHashCode method
    /// </summary>
    /// <returns>Hash code value</returns>
    public override int GetHashCode()
    {
        // Adds the truncated acceleration, Buckets, the truncated tuning range and the shape's
        // integer value, then XORs the sum with Buckets; Velocity does not enter. For Buckets 4,
        // Acceleration 2.9, TuningRange 10.5 and a shape converting to 1: 4 ^ (2 + 4 + 10 + 1) = 4
        // ^ 17 = 21.
        return (Buckets ^ ((int) Acceleration 
                     + System.Convert.ToInt32(Buckets)
                     + (int) TuningRange
                     + (int) Shape ));
    }
    #endregion Methods
    #region IRampSpecification Members
    public RampType RampType {
        // Always Ftpsi, which sets this type apart from ScanRampSpecification, which reports
        // Scanning.
        get { return RampType.Ftpsi; }
    }
    #endregion IRampSpecification Members
}
#endregion Classes
}
