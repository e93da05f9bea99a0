using System;
using System.IO;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.Storage;

namespace Ellalin.Metrology.Hardware.FieldFlattening
{
    /// <summary>
    /// Class to  represents a field flatness matrix.
    /// </summary>
    public class FlatteningMatrix : Matrix
    {
        private FlatteningConditions conditions;
        private readonly FlatteningMatrixType type;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlatteningMatrix"/> class.
        /// </summary>
        /// <param name="matrix">The flattening matrix data.</param>
        /// <param name="conditions">The flattening conditions.</param>
        /// <param name="type">The type/technique used  to generate the flattening matrix.</param>
        public FlatteningMatrix(IntWindow2D matrix, FlatteningConditions conditions, FlatteningMatrixType type)
            : base(matrix)
        {
            if (conditions == null)
            {
                throw new ArgumentException("Can not generate a scalar flattening matrix with no flattening conditions.");
            }

            this.conditions = conditions;
            this.type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FlatteningMatrix"/> class.
        /// </summary>
        /// <param name="matrix">The flattening matrix data.</param>
        /// <param name="conditions">The flattening conditions.</param>
        /// <param name="type">The type/technique used  to generate the flattening matrix.</param>
        public FlatteningMatrix(DoubleWindow2D matrix, FlatteningConditions conditions, FlatteningMatrixType type)
            : base(matrix)
        {
            if (conditions == null)
            {
                throw new ArgumentException("Can not generate a scalar flattening matrix with no flattening conditions.");
            }

            this.conditions = conditions;
            this.type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FlatteningMatrix"/> class.
        /// </summary>
        /// <param name="iseMat">The compensated ISE matrix.</param>
        /// <param name="idrMat">The compensated IDR matrix.</param>
        /// <param name="conditions">The flattening conditions.</param>
        /// <param name="smooth">A flag to indicate whether the computed scalar matrix should be smoothed or not.</param>
        public FlatteningMatrix(FlatteningMatrix iseMat, FlatteningMatrix idrMat, FlatteningConditions conditions, bool smooth)
        {
            if (iseMat == null)
            {
                throw new ArgumentException("Can not generate a scalar flattening matrix with a null ISE matrix.");
            }

            if (idrMat == null)
            {
                throw new ArgumentException("Can not generate a scalar flattening matrix with a null IDR matrix.");
            }

            if (conditions == null)
            {
                throw new ArgumentException("Can not generate a scalar flattening matrix with no flattening conditions.");
            }

            if (iseMat.Type != FlatteningMatrixType.SystemError)
            {
                throw new ArgumentException("Can not generate a scalar flattening matrix. The specified ISE matrix is not an ISE matrix.");
            }

            if (idrMat.Type != FlatteningMatrixType.DarkReference)
            {
                throw new ArgumentException("Can not generate a scalar flattening matrix. The specified IDR matrix is not an IDR matrix.");
            }

            if (!iseMat.EqualSize(idrMat))
            {
                throw new ArgumentException("Can not generate a scalar flattening matrix from ISE and IDR matrices of different sizes");
            }

            dataMatrix.Resize(iseMat.Width, iseMat.Height);
            dataMatrix.CopyAll(iseMat.Data);

            // Subtract idr from ise. 
            SubtractMatrix(idrMat);

            // and scale for [-1, 1]
            surfaceStats.Calculate(dataMatrix);
            double scale = 1.0 / this.Peak;
            ScaleMatrix(scale);

            // optionally smooth
            if (smooth)
            {
                Apply5x5AverageFilter();
            }

            // and invert
            InvertMatrix();

            // set up conditions.
            this.conditions = conditions;

            surfaceStats.Calculate(dataMatrix);

            type = FlatteningMatrixType.Scalar;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FlatteningMatrix"/> class. This constructor will
        /// attempt to deserialize a flattening matrix from a serialized file.
        /// </summary>
        /// <param name="matrixPath">The full path to the matrix in datx format.</param>
        /// <param name="conditions">The flattening conditions.</param>
        /// <param name="type">The type/technique used  to generate the flattening matrix.</param>
        /// <exception cref="FileNotFoundException">If the specified file does not exist.</exception>
        /// <exception cref="InvalidDataException">If the flattening conditions in the data do not match the specified conditions.</exception>
        public FlatteningMatrix(string matrixPath, FlatteningConditions conditions, FlatteningMatrixType type)
        {
            if (matrixPath == null)
            {
                throw new ArgumentException("Can not load a flattening matrix from a null file.");
            }

            if (conditions == null)
            {
                throw new ArgumentException("Can not generate a scalar flattening matrix with no flattening conditions.");
            }

            var path = Path.GetFullPath(matrixPath);

            if (File.Exists(path))
            {
                DataFiler filer = null;

                try
                {
                    filer = DataFilerFactory.Open(path, DataFilerAccess.Read);
                    if (filer != null && filer.ContainsDataElement(DataElementCategory.Measurement))
                    {
                        var me = filer.GetDataElement(DataElementCategory.Measurement) as MeasurementElement;
                        if (me == null || !me.HasSurface)
                        {
                            throw new InvalidDataException("The file does not contain surface data");
                        }

                        var context = new DataContext();
                        me.GetDataContext(context);

                        var comment = context.DataAttributes.GetData("Comment", string.Empty);
                        if (comment.Equals(conditions.ToString()))
                        {
                            me.ReadSurface(dataMatrix);
                            this.conditions = conditions;
                            surfaceStats.Calculate(dataMatrix);

                            this.type = type;
                        }
                        else
                        {
                            throw new InvalidDataException();
                        }
                    }
                    else
                    {
                        throw new IOException("The file does not contain measurement data.");
                    }
                }
                catch (Exception ex)
                {
                    if (ex is InvalidDataException)
                    {
                        throw new InvalidDataException("Error loading flattening matrix: File's header information did not match the flattening conditions.");
                    }

                    throw new InvalidDataException("Error loading flattening matrix.", ex);
                }
                finally
                {
                    if (filer != null)
                    {
                        filer.Close();
                        filer.Dispose();
                    }
                }
            }
            else
            {
                throw new FileNotFoundException("Error loading flattening matrix from file: File does not exist [" + path + "]");
            }
        }

        /// <summary>
        /// Gets or sets the flattening conditions.
        /// </summary>
        public FlatteningConditions Conditions
        {
            get { return conditions; }
            set { conditions = value; }
        }

        /// <summary>
        /// Gets the flattening matrix type.
        /// </summary>
        public FlatteningMatrixType Type
        {
            get { return type; }
        }
        
        /// <summary>
        /// Save the matrix as a serialized .datx
        /// containing the flattening conditions in the 
        /// comment attribute.
        /// </summary>
        public void SaveMatrixAsDataFile(string filePath)
        {
            if (dataMatrix == null)
            {
                return;
            }

            var attributes = new DataContext();
            attributes.DataAttributes.SetData("Comment", conditions.ToString());

            DataFilerFactory.SaveMeas(filePath, dataMatrix, attributes);
        }

        /// <summary>
        /// Gets the flattening  matrix file name.
        /// </summary>
        public override string GetSerializedFileName()
        {
            return string.Format("{0}-Cond[{1}].datx", type, conditions);
        }
    }
}
