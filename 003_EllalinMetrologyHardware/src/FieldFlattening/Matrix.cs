/*
 * Wraps a native double matrix together with its surface statistics so that field-flatness
 * correction data can be combined, scaled, inverted and smoothed in place. Every operation mutates
 * the wrapped data and reports success as a bool, logging an error when its operand or this
 * instance's data is null. The constructors copy a source window and compute statistics once. The
 * two-operand operations first try an exact size match and then fall back to the intersection of
 * the two matrices. Dispose releases both native members and leaves the size and peak accessors
 * returning their sentinel values.
 */
using System;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.Calculation;
using Ellalin.Metrology.Analysis.Interop.Filtering;
using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Hardware.FieldFlattening
{
    public class Matrix : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Matrix));

        /// <summary>
        /// Owned by this instance and replaced only by null on disposal; every operation modifies
        /// it in place.
        /// </summary>
        protected DoubleMatrix2D dataMatrix = null;

        /// <summary>
        /// Calculated only in the windowed constructors, so it describes the data as copied in and
        /// not after later arithmetic or filtering.
        /// </summary>
        protected SurfaceStats surfaceStats = null;

        private bool isDisposed = false;

        /// <summary>
        /// Chains to the parameterless constructor so both members exist before Resize; a null
        /// window leaves an empty matrix and uncalculated statistics.
        /// </summary>
        public Matrix(DoubleWindow2D matrix) : this()
        {
            if (matrix != null)
            {
                dataMatrix.Resize(matrix.RowStart, matrix.ColStart, matrix.Width, matrix.Height);
                // Resize must run first so the copy lands on the source's row and column origin
                // and size.
                dataMatrix.CopyAll(matrix);

                surfaceStats.Calculate(dataMatrix);
            }
        }

        public Matrix(IntWindow2D matrix) : this()
        {
            if (matrix != null)
            {
                dataMatrix.Resize(matrix.RowStart, matrix.ColStart, matrix.Width, matrix.Height);
                dataMatrix.CopyAll(matrix);

                surfaceStats.Calculate(dataMatrix);
            }
        }

        public Matrix()
        {
            dataMatrix = new DoubleMatrix2D();

            surfaceStats = new SurfaceStats();
        }

        public double Peak
        {
            get
            {
                if (surfaceStats != null)
                    return surfaceStats.Peak;

                // Sentinel after disposal, when the statistics object has been released.
                return double.MinValue;
            }
        }

        public int Height
        {
            get
            {
                if (dataMatrix != null)
                    return dataMatrix.Height;

                // -1 marks a disposed instance, which Width mirrors.
                return -1;
            }
        }

        public int Width
        {
            get
            {
                if (dataMatrix != null)
                    return dataMatrix.Width;

                return -1;
            }
        }

        public DoubleMatrix2D Data
        {
            get { return dataMatrix; }
        } 


        /// <summary>
        /// Returns a standard file name based on defaults.
        /// </summary>
        /// <returns></returns>
        public virtual string GetSerializedFileName()
        {
            // For example, Height 480 and Width 640 give "(480x640).dat"; after disposal it
            // becomes "(-1x-1).dat".
            return String.Format("({0}x{1}).dat", Height, Width);
        }

        /// <summary>
        /// Compares only height and width, not row or column origin; a null argument is logged and
        /// yields false.
        /// </summary>
        public bool EqualSize(Matrix matrix)
        {
            if (matrix != null)
            {
                if (Height == matrix.Height && Width == matrix.Width)
                {
                    return true;
                }
            }
            else
            {
                log.Error("Can not compare a null matrix.");
            }

            return false;
        }

        public bool Contains(Matrix matrix)
        {
            if (matrix != null)
            {
                // True only when the <= comparison between this data and the other's data is
                // false; the arithmetic methods call it as matrix.Contains(this), so the operands
                // are reversed there.
                if (!(dataMatrix <= matrix.Data))
                {
                    return true;
                }
            }
            else
            {
                log.Error("Can not compare a null matrix.");
            }

            return false;
        }

        public bool AddMatrix(Matrix matrix)
        {
            // Stays true only when this data, the argument or its data is null, so a size mismatch
            // without containment returns false with no log entry.
            bool error = true;

            if (dataMatrix != null && matrix != null && matrix.Data != null)
            {
                error = false;

                // An exact size match operates on the whole matrix; otherwise only the overlapping
                // region from Intersection is updated, and cells outside it keep their values.
                if (EqualSize(matrix))
                {
                    dataMatrix.Add(matrix.Data);
                    return true;
                }
                else if (matrix.Contains(this))
                {
                    dataMatrix.Add(matrix.Data, dataMatrix.Intersection(matrix.Data));
                    return true;
                }
            }

            if (error)
            {
                log.Error("Could not add a null matrix.");
            }

            return false;
        }

        /// <summary>
        /// Follows the same null, equal-size and intersection path as AddMatrix, subtracting the
        /// argument's values from this matrix.
        /// </summary>
        public bool SubtractMatrix(Matrix matrix)
        {
            bool error = true;

            if (dataMatrix != null && matrix != null && matrix.Data != null)
            {
                error = false;

                if (EqualSize(matrix))
                {
                    dataMatrix.Subtract(matrix.Data);
                    return true;
                }
                else if (matrix.Contains(this))
                {
                    dataMatrix.Subtract(matrix.Data, dataMatrix.Intersection(matrix.Data));
                    return true;
                }
            }

            if (error)
            {
                log.Error("Could not subtract a null matrix.");
            }

            return false;
        }

        /// <summary>
        /// Follows the same path as AddMatrix, combining values through Times rather than Add.
        /// </summary>
        public bool MultiplyMatrix(Matrix matrix)
        {
            bool error = true;

            if (dataMatrix != null && matrix != null && matrix.Data != null)
            {
                error = false;

                if (EqualSize(matrix))
                {
                    dataMatrix.Times(matrix.Data);
                    return true;
                }
                else if (matrix.Contains(this))
                {
                    dataMatrix.Times(matrix.Data, dataMatrix.Intersection(matrix.Data));
                    return true;
                }
            }

            if (error)
            {
                log.Error("Could not multiply a null matrix.");
            }

            return false;
        }

        /// <summary>
        /// Any scalar is accepted, including zero, and the result is written back into this matrix.
        /// </summary>
        public bool ScaleMatrix(double scalar)
        {
            if (dataMatrix != null)
            {
                dataMatrix.TimesEquals(scalar);

                return true;
            }
            else
            {
                log.Error("Could not scale a null matrix.");   
            }

            return false;
        }

        public bool InvertMatrix()
        {
            if (dataMatrix != null)
            {
                // Calls EqualsDiv with 1 on the data in place; the result is not checked for zero
                // cells.
                dataMatrix.EqualsDiv(1);

                return true;
            }
            else
            {
                log.Error("Could not invert a null matrix.");
            }

            return false;
        }

        public bool Apply5x5AverageFilter()
        {
            if (dataMatrix != null)
            {
                // The filter is disposed right after use, so its native resources never outlive
                // the call.
                using (ConvolveFilter filter = new ConvolveFilter())
                {
                    // AvgBad is set before Filter, together with a 5 by 5 box kernel, so every
                    // option is in place when Filter runs on the data.
                    filter.AvgBad = true;
                    filter.KernelHeight = 5;
                    filter.KernelWidth = 5;
                    filter.FilterType = ConvolveFilter.FilterMethod.Average;

                    filter.Filter(dataMatrix);
                }

                return true;
            }
            else
            {
                log.Error("Could not apply 5x5 average filter to a null matrix.");
            }

            return false;
        }

        /// <summary>
        /// The isDisposed guard makes repeated calls harmless, and nulling each member makes the
        /// accessors fall back to their sentinels.
        /// </summary>
        protected virtual void Dispose(Boolean disposeManagedResources)
        {
            // Check to see if Dispose has already been called.
            if (!isDisposed)
            {
                // If disposeManagedResources is true, dispose first level managed resources.
                if (disposeManagedResources)
                {
                    // Managed members are touched only on the explicit path, because during
                    // finalization they may already have been finalized.
                    if (dataMatrix != null)
                    {
                        dataMatrix.Dispose();
                        dataMatrix = null;
                    }

                    if (surfaceStats != null)
                    {
                        surfaceStats.Dispose();
                        surfaceStats = null;
                    }
                }

                // Mark as disposed so that on second dispose we don't do this
                isDisposed = true;
            }
        }

        /// <summary>
        /// Explicitly called by caller to handle resource release and garbage collection
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Cleanup has already run, so the finalizer would only repeat the guarded no-op.
            GC.SuppressFinalize(this); // tell garbage collector not to call the finalize
        }

        /// <summary>
        /// Called by garbage collector if caller does not call Dispose
        /// </summary>
        ~Matrix()
        {
            // Passing false skips the member objects and only marks this instance as disposed.
            this.Dispose(false);
        }
    }
}
