/*
 * Wraps a native peak finder. Each property is a pass-through to a getter or setter routine on the
 * native object, and Find searches a sample vector, writing the peaks it locates into a
 * caller-supplied PeakInfoList. The static Default fields are public and writable, so changing one
 * affects every later reader. After each Find, the finder's own status is checked and turned into
 * an exception. Configuration is therefore set through the properties first, then Find is called
 * with the data and an output list.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    /// <summary>
    /// This class creates at the minimum a base peak finder, which uses no processing
    /// (pass-thru).
    /// </summary>
    public unsafe partial class PeakFinder : IDisposable
    {
        // Several parameters required for peak finding.

        /// <summary>
        /// Default value for InterpolatePeakPosition property. If this property is set true, 
        /// the peak estimate will be interpolated; otherwise the peak estimate will be 
        /// equal to the index location of the peak.
        /// </summary>
        public static bool DefaultInterpolatePeakPosition = true;
        /// <summary>
        /// Default value for SlopeWindowSize property.  This is the number of points to the 
        /// left and right of each sample point to use when calculating the mean slope at each
        /// sample location.
        /// </summary>
        public static int DefaultSlopeWindowSize = 1;
        /// <summary>
        /// Default value for NumberOfExpectedPeaks property.  This specifies the number of 
        /// peaks that are expected.  If this is a non-negative number, the number of peaks that
        /// are returned will be limited to at most N.
        ///</summary>
        public static int DefaultNumberOfExpectedPeaks = -1;
        /// <summary>
        /// Default value for PeakDetectionThreshold property.  This value is in the same units as 
        /// the data in the vector.
        /// </summary>
        public static double DefaultThreshold = 0.0;
        /// <summary>
        /// Default value for MinimumPeakSeperation property.  This represents a lower limit on 
        /// how close two adjacent peaks can be.
        /// </summary>
        public static double DefaultMinimumSeperation = 0.0;

        /// <summary>
        /// The minimum peak position required for a peak to be valid.  This should 
        /// usually be set to 0.
        /// </summary>
        public static double DefaultMinimumPeakLocation = 0.0;
        /// <summary>Default value for MaximumPeakLocation property.</summary>
        public static double DefaultMaximumPeakLocation = -1.0;

        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Protected Members
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>Pointer to the actual class.</summary>
        protected Core.PeakFinder* basePeakFinder;

        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Protected Methods
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>Class Constructor.</summary>
        /// <param name="finder">Pointer to the native finder.</param>
        protected PeakFinder(Core.PeakFinder* finder)
        {
            // The constructor is protected: a derived wrapper creates the native finder and passes
            // it in.
            basePeakFinder = finder;
        }

        /* ***** ***** ***** ***** ***** ***** ***** ***** 
         * Public Methods
         * ***** ***** ***** ***** ***** ***** ***** ***** */

        /// <summary>
        /// If true, interpolate subpixel peak estimate (centroid), else use the 
        /// pixel index of the peak location.
        /// </summary>
        public bool InterpolatePeakPosition
        {
            get
            {
                // Read back from the native finder on every access, so the value is whatever was
                // last set on that native object.
                return Module1.fjx(basePeakFinder);
            }
            set
            {
                Module1.fjw(basePeakFinder, value);
            }
        }

        /// <summary>
        /// If this is a non-negative number, the max number of peaks that
        /// are returned will be limited to the number specified.
        /// </summary>
        public int NumberOfExpectedPeaks
        {
            get
            {
                // A negative count, such as the default of -1, leaves the number of returned peaks
                // unlimited. A value of 3 caps the result at three peaks.
                return Module1.fjz(basePeakFinder);
            }
            set
            {
                Module1.fjy(basePeakFinder, value);
            }
        }

        /// <summary>The threshold level to use for peak detection.  This 
        /// is in the same units as the data to be analyzed.</summary>
        public double PeakDetectionThreshold
        {
            get
            {
                // Compared against the sample values themselves, so the threshold must use the
                // same units as the vector given to Find.
                return Module1.fkb(basePeakFinder);
            }
            set
            {
                Module1.fka(basePeakFinder, value);
            }
        }

        /// <summary>
        /// A lower limit on how close two adjacent peaks can be.  Units
        /// are in pixels.
        /// </summary>
        public double MinimumPeakSeperation
        {
            get
            {
                // The separation is measured in pixels. It is not in the data's units, unlike
                // PeakDetectionThreshold.
                return Module1.fkd(basePeakFinder);
            }
            set
            {
                Module1.fkc(basePeakFinder, value);
            }
        }

        /// <summary>
        /// The minimum peak position required for a peak to be valid.  This should usually be set to 0.
        /// </summary>
        public double MinimumPeakLocation
        {
            get
            {
                return Module1.fkf(basePeakFinder);
            }
            set
            {
                Module1.fke(basePeakFinder, value);
            }
        }

        /// <summary>
        /// Sets and gets the maximum peak position required for a peak to be valid. 
        /// If set to a negative value, the maximum peak position will be equal to the
        /// size of the data in pixels.
        /// </summary>
        public double MaximumPeakLocation
        {
            get
            {
                // With the default of -1.0, a 512-sample vector gets an effective upper bound of
                // 512 pixels. A non-negative value is used as given.
                return Module1.fkh(basePeakFinder);
            }
            set
            {
                Module1.fkg(basePeakFinder, value);
            }
        }

        /// <summary>
        /// Sets and gets the number of points to the left and right of each 
        /// sample point, to use when calculating the mean slope at each 
        /// sample location.
        /// </summary>
        public int SlopeWindowSize
        {
            get
            {
                // A window of 1 uses one neighbour on each side, three samples in all. A window of
                // 2 uses five samples.
                return Module1.fkj(basePeakFinder);
            }
            set
            {
                Module1.fki(basePeakFinder, value);
            }
        }

        /// <summary>
        /// Looks for narrow (unresolved) peaks whose amplitude 
        /// exceeds a specified threshold in a list of 3D points.
        /// </summary>
        public void Find(Point3DArray vector, PeakInfoList list)
        {
            // Both overloads call Module1.fjv with the same finder and output list and differ only
            // in the input vector type. A disposed list throws from GetInternal before the search
            // starts.
            Module1.fjv(basePeakFinder, vector.GetInternal(), list.GetInternal());
            // The finder's status, not the list's, decides whether the search is reported as
            // failed.
            if (Module1.dod(Module1.ecu(basePeakFinder)))
            {
                throw Module1.cuw(Module1.ecu(basePeakFinder));
            }
        } /* Find() */

        /// <summary>
        /// Looks for narrow (unresolved) peaks whose amplitude 
        /// exceeds a specified threshold in a vector of values.
        /// </summary>
        public void Find(DoubleArray vector, PeakInfoList list)
        {
            // Same flow as the Point3DArray overload, applied to a plain vector of values.
            Module1.fjv(basePeakFinder, vector.GetInternal(), list.GetInternal());
            if (Module1.dod(Module1.ecu(basePeakFinder)))
            {
                throw Module1.cuw(Module1.ecu(basePeakFinder));
            }
        } /* Find() */

        /// <summary>Access to the base peak finder native pointer.</summary>
        /// <returns>The native pointer</returns>
        public Core.PeakFinder* GetInternalPeakFinder()
        {
            Core.PeakFinder* tmp = basePeakFinder;
            // A null pointer is reported as disposal, so native calls never receive it through
            // this accessor.
            if (null == tmp)
            {
                throw new ObjectDisposedException(
                    "PeakFinder has already been disposed.");
            }

            return tmp;
        }


        /// <summary>
        /// Releases all managed and umnmanged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    } /* class PeakFinder */
} /* Ellalin.Metrology.Analysis.Interop namespace*/
