/*
 * Holds one stage axis's calibration: its ID, label, home-index position and a grid error map. In
 * the grid, row 0 carries x positions, column 0 carries y positions and the inner cells carry
 * errors. UpdateErrorMap shifts those position headers by the live home-index positions of the
 * axes named by ErrorMapFirstAxisId and ErrorMapSecondAxisId. It then replays the CSV strings in
 * ErrorMapModifications on a copy to build the processed matrix, and RevertErrorMap subtracts the
 * same offsets again. The private errorMapUpdated flag makes update and revert alternate, and the
 * static Handle helpers let an XmlSerializer unknown-node handler recover integer IDs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Motion.Acs {
    /// <summary>
    /// Axis calibration for a single stage axis.
    /// </summary>
    public class AcsAxisCalibration {
        /// <summary>
        /// Shared logger; LogMatrix writes full matrix dumps only when trace is enabled, and the
        /// XML helpers use it to warn about values that fail to convert.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof (AcsAxisCalibration));

        private string label;
        private int axisId;
        private double homeIndexPosition;
        /// <summary>
        /// Stored error map. Row 0 holds x positions and column 0 holds y positions; UpdateErrorMap
        /// handles the two-column layout separately.
        /// </summary>
        private CDataMatrix errorMatrix;
        private string errorMapName;
        private int errorMapFirstAxisId;
        private int errorMapSecondAxisId;
        /// <summary>
        /// True between UpdateErrorMap and RevertErrorMap; it stops the home-index offsets from
        /// being applied or removed twice.
        /// </summary>
        private bool errorMapUpdated;
        /// <summary>
        /// Null until the first UpdateErrorMap, so GetProcessedErrorMatrix falls back to the raw
        /// matrix before then.
        /// </summary>
        private double[,] processedErrorMatrix;

        /// <summary>
        /// Initializes a new instance of the AcsAxisCalibration class.
        /// </summary>
        public AcsAxisCalibration() {
            // -1 for both error-map axis IDs means no axis, which UpdateErrorMap turns into a zero
            // offset.
            errorMatrix = new CDataMatrix();
            errorMapFirstAxisId = -1;
            errorMapSecondAxisId = -1;
            errorMapName = string.Empty;
            ErrorMapModifications = new List<string>();
        }

        #region Serializable properties

        /// <summary>
        /// Gets or sets the label for XML serialization.
        /// </summary>
        [XmlAttribute]
        public string Label {
            get { return label; }
            set {
                // A null label is stored as empty and other values are trimmed, so after any set
                // the getter never returns null; before any set it returns the field default,
                // null.
                if (value == null) {
                    label = string.Empty;
                }
                else {
                    label = value.Trim();
                }
            }
        }

        /// <summary>
        /// Gets or sets the axis ID for XML serialization.
        /// </summary>
        [XmlAttribute]
        public int AxisId {
            get { return axisId; }
            set {
                // Negative IDs are rejected here, so the conversion in HandleUnknownAttribute can
                // fail through this exception as well as through parsing.
                if (value < 0) {
                    throw new ArgumentException("Value must be greater than or equal to zero");
                }
                axisId = value;
            }
        }

        /// <summary>
        /// Gets or sets the error matrix for XML serialization.
        /// </summary>
        [XmlElement("ErrorMatrix", typeof (CDataMatrix))]
        public CDataMatrix CDataErrorMatrix {
            get { return errorMatrix; }
            set { errorMatrix = value; }
        }

        /// <summary>
        /// Gets or sets the absolute position, in machine units, of the axis when the home index is triggered.
        /// </summary>
        public double HomeIndexPosition {
            get { return homeIndexPosition; }
            set { homeIndexPosition = value; }
        }

        /// <summary>
        /// Gets or sets the name of the error map. This will be set by the MACRO providing the error map matrix.
        /// </summary>
        public string ErrorMapName {
            get { return errorMapName; }
            set {
                if (value == null) {
                    errorMapName = string.Empty;
                } else {
                    errorMapName = value.Trim();
                }
            }
        }

        /// <summary>
        /// Gets or sets the ID of the first axis used when an error map is updated.
        /// </summary>
        public int ErrorMapFirstAxisId {
            get { return errorMapFirstAxisId; }
            set {
                // -1 is the lowest accepted value and marks no axis. Any ID at or past the length
                // of the positions array passed to UpdateErrorMap also yields a zero offset.
                if (value < -1) {
                    throw new ArgumentException("Value must be greater than or equal to -1");
                }
                errorMapFirstAxisId = value;
            }
        }

        /// <summary>
        /// Gets or sets the ID of the second axis used when an error map is updated.
        /// </summary>
        public int ErrorMapSecondAxisId {
            get { return errorMapSecondAxisId; }
            set {
                if (value < -1) {
                    throw new ArgumentException("Value must be greater than or equal to -1");
                }
                errorMapSecondAxisId = value;
            }
        }

        /// <summary>
        /// Gets the modifications that will be applied to the error map.
        /// </summary>
        /// <remarks>
        /// The modifications are functions followed by the modification parameters in CSV format.
        /// For example; "ExpandMatrix,37.4,True".
        /// </remarks>
        [XmlIgnore]
        public IList<string> ErrorMapModifications { get; private set; }

        /// <summary>
        /// Gets serializable error map modifications for XML serialization.
        /// </summary>
        [XmlArray("ErrorMapModifications")]
        [XmlArrayItem("Modification", typeof (string))]
        public SerializableCollection<string> SerializedErrorMapModifications {
            // Builds a new SerializableCollection from the modification list on each read, so XML
            // output mirrors the list contents at that moment.
            get { return new SerializableCollection<string>(ErrorMapModifications); }
        }

        #endregion

        /// <summary>
        /// Gets the error matrix.
        /// </summary>
        /// <returns>A new double[,] clone of the matrix.</returns>
        public double[,] GetErrorMatrix() {
            // Reads the data held by the CDataMatrix wrapper; callers that need to edit their own
            // copy, like ProcessErrorMapModifications, clone the result first.
            return errorMatrix.GetData();
        }

        /// <summary>
        /// Gets the processed error matrix.
        /// </summary>
        /// <returns>
        /// If the matrix has not been processed; a new double[,] clone of the matrix from <see cref="GetErrorMatrix"/>.
        /// Otherwise if the matrix has been processed; the processed error map.
        /// </returns>
        public double[,] GetProcessedErrorMatrix() {
            // RevertErrorMap does not clear the processed matrix, so this keeps returning the
            // result built from the shifted headers until the next UpdateErrorMap replaces it.
            return processedErrorMatrix ?? GetErrorMatrix();
        }

        /// <summary>
        /// Sets the error matrix.
        /// </summary>
        /// <param name="value">The matrix.</param>
        public void SetErrorMatrix(double[,] value) {
            // Replaces the stored data but leaves errorMapUpdated and processedErrorMatrix
            // untouched.
            errorMatrix.SetData(value);
        }

        /// <summary>
        /// Updates the error map with the home-index values at the time of the calibration, in order to correct for relative zero.
        /// </summary>
        /// <param name="homeIndexPositions">The current home-index positions of all axes.</param>
        public void UpdateErrorMap(double[] homeIndexPositions) {
            // A second update without a revert in between is ignored, so offsets are never added
            // twice.
            if (errorMapUpdated) {
                return;
            }

            // Out-of-range or -1 IDs leave the offset at 0. For example, with ErrorMapFirstAxisId
            // 0, ErrorMapSecondAxisId -1 and positions {12.5, 3.0}, firstOffset is 12.5 and
            // secondOffset stays 0. Length is read only once an ID is at least 0.
            double firstOffset = 0;
            if (errorMapFirstAxisId >= 0 && errorMapFirstAxisId < homeIndexPositions.Length) {
                firstOffset = homeIndexPositions[errorMapFirstAxisId];
            }
            double secondOffset = 0;
            if (errorMapSecondAxisId >= 0 && errorMapSecondAxisId < homeIndexPositions.Length) {
                secondOffset = homeIndexPositions[errorMapSecondAxisId];
            }

            // A matrix with exactly two columns is treated as one-dimensional. Column 0 of every
            // row, row 0 included, is shifted by the first offset, and the second offset is not
            // used.
            if (errorMatrix.GetData().GetLength(1) == 2) {
                // Odd ball 1D case
                // Row 0 = current home index positions; row 1 = expected home index positions so they must correlate
                for (int col = 0; col < errorMatrix.GetData().GetLength(0); col++) {
                    errorMatrix.GetData()[col, 0] += firstOffset;
                }
            }
            else {
                // Row 0 is always the first axis values; column 0 is always the second axis values
                for (int col = 1; col < errorMatrix.GetData().GetLength(1); col++) {
                    // Both loops start at index 1, so cell [0,0] is never shifted. For example, x
                    // headers {-10, 0, 10} with firstOffset 12.5 become {2.5, 12.5, 22.5}.
                    errorMatrix.GetData()[0, col] += firstOffset;
                }
                for (int row = 1; row < errorMatrix.GetData().GetLength(0); row++) {
                    errorMatrix.GetData()[row, 0] += secondOffset;
                }
            }

            // The flag is set before the modifications run. If a modification string throws, the
            // header shift stays applied and a later RevertErrorMap still undoes it.
            errorMapUpdated = true;

            // Modifications run on a copy, so the stored matrix carries only the header shift and
            // can be reverted by subtraction.
            ProcessErrorMapModifications();
        }

        /// <summary>
        /// Reverts the error map with the home-index values at the time of the calibration.
        /// </summary>
        /// <param name="homeIndexPositions">The current home-index positions of all axes.</param>
        public void RevertErrorMap(double[] homeIndexPositions) {
            // Without a prior update there is nothing to undo, so the call is ignored.
            if (!errorMapUpdated) {
                return;
            }

            // The offsets must come from the same positions passed to UpdateErrorMap for the
            // headers to return to their stored values, up to floating-point rounding. Different
            // positions leave a residual shift equal to the difference.
            double firstOffset = 0;
            if (errorMapFirstAxisId >= 0 && errorMapFirstAxisId < homeIndexPositions.Length) {
                firstOffset = homeIndexPositions[errorMapFirstAxisId];
            }
            double secondOffset = 0;
            if (errorMapSecondAxisId >= 0 && errorMapSecondAxisId < homeIndexPositions.Length) {
                secondOffset = homeIndexPositions[errorMapSecondAxisId];
            }

            if (errorMatrix.GetData().GetLength(1) == 2) {
                // Odd ball 1D case
                // Row 0 = current home index positions; row 1 = expected home index positions so they must correlate
                for (int col = 0; col < errorMatrix.GetData().GetLength(0); col++) {
                    errorMatrix.GetData()[col, 0] -= firstOffset;
                }
            }
            else {
                // Row 0 is always the first axis values; column 0 is always the second axis values
                for (int col = 1; col < errorMatrix.GetData().GetLength(1); col++) {
                    errorMatrix.GetData()[0, col] -= firstOffset;
                }
                for (int row = 1; row < errorMatrix.GetData().GetLength(0); row++) {
                    errorMatrix.GetData()[row, 0] -= secondOffset;
                }
            }

            // Clearing the flag lets the next UpdateErrorMap apply offsets and rebuild the
            // processed matrix again.
            errorMapUpdated = false;
        }

        #region XML serialization

        /// <summary>
        /// Called with the name the caller matched for an unknown XML attribute. It returns true
        /// only when the target is an AcsAxisCalibration, the name is "AxisId", and the value is
        /// non-empty, converts and passes the AxisId setter. Conversion uses Convert.ToInt32 with
        /// the current culture, and a format, overflow or negative-value failure is logged as a
        /// warning and reported as false rather than thrown.
        /// </summary>
        internal static bool HandleUnknownAttribute(XmlAttributeEventArgs e, string matchingName) {
            var settings = e.ObjectBeingDeserialized as AcsAxisCalibration;
            if (settings == null) {
                return false;
            }

            if (matchingName == "AxisId" && !string.IsNullOrEmpty(e.Attr.Value)) {
                try {
                    settings.AxisId = Convert.ToInt32(e.Attr.Value);
                    return true;
                }
                catch (Exception ex) {
                    if (log.IsWarnEnabled) {
                        string message =
                            ExceptionFormatter.FormatDescription(
                                string.Format(
                                    "Error converting the attribute {0} value of {1} to an integer", e.Attr.Name, e.Attr.Value), ex);
                        log.Warn(message, ex);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same pattern for unknown elements, recovering ErrorMapFirstAxisId or
        /// ErrorMapSecondAxisId from the element's inner text. Values below -1 fail in the setter
        /// and are logged like parse errors.
        /// </summary>
        internal static bool HandleUnknownElement(XmlElementEventArgs e, string matchingName) {
            var settings = e.ObjectBeingDeserialized as AcsAxisCalibration;
            if (settings == null) {
                return false;
            }

            if (matchingName == "ErrorMapFirstAxisId" && !string.IsNullOrEmpty(e.Element.InnerText)) {
                try {
                    settings.ErrorMapFirstAxisId = Convert.ToInt32(e.Element.InnerText);
                    return true;
                }
                catch (Exception ex) {
                    if (log.IsWarnEnabled) {
                        string message =
                            ExceptionFormatter.FormatDescription(
                                string.Format("Error converting the element {0} value of {1} to an integer", e.Element.Name, e.Element.InnerText), ex);
                        log.Warn(message, ex);
                    }
                }
            }

            if (matchingName == "ErrorMapSecondAxisId" && !string.IsNullOrEmpty(e.Element.InnerText)) {
                try {
                    settings.ErrorMapSecondAxisId = Convert.ToInt32(e.Element.InnerText);
                    return true;
                }
                catch (Exception ex) {
                    if (log.IsWarnEnabled) {
                        string message =
                            ExceptionFormatter.FormatDescription(
                                string.Format("Error converting the element {0} value of {1} to an integer", e.Element.Name, e.Element.InnerText), ex);
                        log.Warn(message, ex);
                    }
                }
            }

            return false;
        }

        #endregion

        #region Error map modfications

        /// <summary>
        /// Replays ErrorMapModifications in list order on a clone of the stored matrix and keeps
        /// the result in processedErrorMatrix. Each entry is split on commas, and its trimmed first
        /// field picks the operation. The whole split array, name included, is passed on, which is
        /// why each handler counts the name among its expected parameters. Names that match no case
        /// leave the matrix unchanged but are still logged.
        /// </summary>
        private void ProcessErrorMapModifications() {
            double[,] matrix = (double[,]) GetErrorMatrix().Clone();
            LogMatrix(matrix, "Original");

            foreach (string modification in ErrorMapModifications) {
                string[] splitModification = modification.Split(',');
                if (splitModification.Length == 0) {
                    continue;
                }

                // Order matters: InsertRCByNoData and ExpandMatrix return a new, larger matrix,
                // while FitData, TrimData and OffsetData edit the current one in place.
                switch (splitModification[0].Trim()) {
                    case "InsertRCByNoData":
                        matrix = InsertRCByNoData(matrix, splitModification);
                        break;
                    case "ExpandMatrix":
                        matrix = ExpandMatrix(matrix, splitModification);
                        break;
                    case "FitData":
                        FitMatrix(matrix, splitModification);
                        break;
                    case "TrimData":
                        TrimData(matrix, splitModification);
                        break;
                    case "OffsetData":
                        OffsetData(matrix, splitModification);
                        break;
                }

                LogMatrix(matrix, "After \"" + modification + "\"");
            }

            // An exception from any handler skips this assignment, leaving processedErrorMatrix at
            // its previous value.
            processedErrorMatrix = matrix;
        }

        /// <summary>
        /// Finds gaps by looking only at the first data row for x and the first data column for y.
        /// Wherever either neighbour is NaN, it adds evenly spaced header values between the two
        /// neighbouring positions. With insertions 2 and neighbouring x headers 0 and 3, spacing is
        /// 3/3 = 1, so x values 1 and 2 are added. The matrix is then rebuilt through
        /// InsertIntoMatrix.
        /// </summary>
        private static double[,] InsertRCByNoData(double[,] matrix, string[] param) {
            if (param.Length != 2) {
                throw new ArgumentException("Expected two parameters; 'InsertRCByNoData', Number of rows/columns to insert next to no-data",
                                            "param");
            }
            // Parsed with the current culture. An insertion count of 0 adds nothing, since the
            // inner loops do not run.
            int insertions = Convert.ToInt32(param[1]);
            int cols = matrix.GetLength(1);
            int rows = matrix.GetLength(0);

            var xValues = new List<double>();
            var yValues = new List<double>();

            // Insert x-values along points with no data
            for (int colIndex = 2; colIndex < cols; colIndex++) {
                // The scan starts at column 2 so each pair compared is two data columns and never
                // includes header column 0; the row scan below does the same.
                double p1 = matrix[1, colIndex - 1];
                double p2 = matrix[1, colIndex];
                if (double.IsNaN(p1) || double.IsNaN(p2)) {
                    // At least one point has no data, so insert x values between the columns
                    p1 = matrix[0, colIndex - 1];
                    p2 = matrix[0, colIndex];
                    double spacing = (p2 - p1)/(insertions + 1);
                    for (int index = 0; index < insertions; index++) {
                        xValues.Add(p1 + spacing*(index + 1));
                    }
                }
            }

            // Insert y-values along points with no data
            for (int rowIndex = 2; rowIndex < rows; rowIndex++) {
                double p1 = matrix[rowIndex - 1, 1];
                double p2 = matrix[rowIndex, 1];
                if (double.IsNaN(p1) || double.IsNaN(p2)) {
                    // At least one point iss nan, so insert y values between the rows
                    p1 = matrix[rowIndex - 1, 0];
                    p2 = matrix[rowIndex, 0];
                    double spacing = (p2 - p1)/(insertions + 1);
                    for (int index = 0; index < insertions; index++) {
                        yValues.Add(p1 + spacing*(index + 1));
                    }
                }
            }

            if (xValues.Count > 0 || yValues.Count > 0) {
                matrix = InsertIntoMatrix(matrix, xValues, yValues);
            }
            return matrix;
        }

        /// <summary>
        /// Turns "ExpandMatrix,&lt;e&gt;,&lt;bool&gt;" into a symmetric expansion to ±e on both
        /// axes, so "ExpandMatrix,37.4,True" gives new headers -37.4 and 37.4 for x and y. The
        /// extent is parsed with the invariant culture, so the decimal separator is always a
        /// period.
        /// </summary>
        private static double[,] ExpandMatrix(double[,] matrix, string[] param) {
            if (param.Length != 3) {
                throw new ArgumentException("Expected three parameters; 'ExpandMatrix', Positive value to extend to, whether new data is set to no-data",
                                            "param");
            }

            double extend = Convert.ToDouble(param[1], CultureInfo.InvariantCulture);
            bool newIsNaN = Convert.ToBoolean(param[2]);

            return ExpandMatrix(matrix, -extend, extend, -extend, extend, newIsNaN);
        }

        /// <summary>
        /// Treats matrix[0,1] and the last row-0 header as the current x minimum and maximum, and
        /// column 0 likewise for y; the new limits must lie strictly outside them. The result is
        /// two rows and two columns larger, with the old data shifted one cell inward. The new
        /// border cells hold NaN when newIsNaN is true, or otherwise stay at 0, the array default.
        /// A 3 by 3 input with 2 by 2 data becomes 5 by 5 with 4 by 4 data.
        /// </summary>
        private static double[,] ExpandMatrix(double[,] matrix, double minX, double maxX, double minY, double maxY, bool newIsNaN) {
            if (matrix == null) {
                return null;
            }

            int numCols = matrix.GetLength(1);
            int numRows = matrix.GetLength(0);

            if (numCols < 2 || numRows < 2) {
                throw new ArgumentException("The matrix must have at least 2 rows and columns", "matrix");
            }
            if (minX >= matrix[0, 1]) {
                string message = string.Format("The new minimum X position ({0}) must be less than the current minimim X position ({1})",
                                               minX, matrix[0, 1]);
                throw new ArgumentException(message, "minX");
            }
            if (maxX <= matrix[0, numCols - 1]) {
                string message = string.Format("The new maximum X position ({0}) must be less than the current maximum X position ({1})",
                                               maxX, matrix[0, numCols - 1]);
                throw new ArgumentException(message, "maxX");
            }
            if (minY >= matrix[1, 0]) {
                string message = string.Format("The new minimum Y position ({0}) must be less than the current minimim Y position ({1})",
                                               minY, matrix[1, 0]);
                throw new ArgumentException(message, "minY");
            }
            if (maxY <= matrix[numRows - 1, 0]) {
                string message = string.Format("The new maximum Y position ({0}) must be less than the current maximum Y position ({1})",
                                               maxY, matrix[numRows - 1, 0]);
                throw new ArgumentException(message, "maxY");
            }

            // Extend all rows and columns by 2, to add space for the new minimum and maximum positions
            var newMatrix = new double[numRows + 2, numCols + 2];

            // Copy the original values into the new matrix
            for (int colIndex = 1; colIndex < numCols; colIndex++) {
                newMatrix[0, colIndex + 1] = matrix[0, colIndex];
            }
            for (int rowIndex = 1; rowIndex < numRows; rowIndex++) {
                newMatrix[rowIndex + 1, 0] = matrix[rowIndex, 0];
            }
            for (int rowIndex = 1; rowIndex < numRows; rowIndex++) {
                for (int colIndex = 1; colIndex < numCols; colIndex++) {
                    newMatrix[rowIndex + 1, colIndex + 1] = matrix[rowIndex, colIndex];
                }
            }

            if (newIsNaN) {
                // Fill the new top and bottom edges
                for (int colIndex = 1; colIndex < numCols; colIndex++) {
                    newMatrix[1, colIndex + 1] = double.NaN;
                    newMatrix[numRows + 1, colIndex + 1] = double.NaN;
                }
                // Fill the new left and right edges
                for (int rowIndex = 1; rowIndex < numRows; rowIndex++) {
                    newMatrix[rowIndex + 1, 1] = double.NaN;
                    newMatrix[rowIndex + 1, numCols + 1] = double.NaN;
                }
                // Fill the four corners
                newMatrix[1, 1] = double.NaN;
                newMatrix[1, numCols + 1] = double.NaN;
                newMatrix[numRows + 1, 1] = double.NaN;
                newMatrix[numRows + 1, numCols + 1] = double.NaN;
            }

            // The four new headers are written after the copy; cell [0,0] is never written and
            // stays 0.
            newMatrix[0, 1] = minX;
            newMatrix[1, 0] = minY;
            newMatrix[0, numCols + 1] = maxX;
            newMatrix[numRows + 1, 0] = maxY;

            return newMatrix;
        }

        /// <summary>
        /// Parses "FitData,&lt;surface type&gt;,&lt;bool&gt;". The type name goes through
        /// EnumUtil.Parse into PolyFitter.SurfType, and Curve and Phase are rejected before any
        /// fitting. The bool chooses between replacing every data cell with the fitted value and
        /// filling only NaN or no-data cells.
        /// </summary>
        private static void FitMatrix(double[,] matrix, string[] param) {
            if (param.Length != 3) {
                throw new ArgumentException("Expected three parameters; 'FitData', Plane or Sphere or Cylinder, whether data is replaced with the fit data",
                                            "param");
            }

            var fitType = EnumUtil.Parse<PolyFitter.SurfType>(param[1]);
            bool generateAllData = Convert.ToBoolean(param[2]);

            switch (fitType) {
                case PolyFitter.SurfType.Curve:
                    throw new ArgumentException("Fit type is not supported: " + param[1], "param");
                case PolyFitter.SurfType.Phase:
                    throw new ArgumentException("Fit type is not supported: " + param[1], "param");
                default:
                    FitMatrix(matrix, fitType, generateAllData);
                    break;
            }
        }

        /// <summary>
        /// Flattens the data cells into a Point3DArray, fits the chosen surface with PolyFitter,
        /// then generates points into the same array. Each cell to be written is matched to a
        /// generated point whose x and y both lie within XY_TOLERANCE of its headers. The match is
        /// a linear scan, so cost grows with the square of the cell count, and cells without a
        /// match keep their value. Both arrays are disposed in the finally block even if fitting
        /// throws.
        /// </summary>
        private static void FitMatrix(double[,] matrix, PolyFitter.SurfType fitType, bool generateAllData) {
            var dataPoints = new Point3DArray();
            var fittedPoints = new Point3DArray();
            try {

            int numCols = matrix.GetLength(1);
            int numRows = matrix.GetLength(0);

            for (int rowIndex = 1; rowIndex < numRows; rowIndex++) {
                for (int colIndex = 1; colIndex < numCols; colIndex++) {
                    double x = matrix[0, colIndex];
                    double y = matrix[rowIndex, 0];
                    double z = matrix[rowIndex, colIndex];

                    // NaN cells are passed on with Point3D.NoDataValue as their z, the same marker
                    // the later loop accepts as a cell to fill.
                    if (double.IsNaN(z)) {
                        dataPoints.Insert(dataPoints.Size, x, y, Point3D.NoDataValue);
                        fittedPoints.Insert(fittedPoints.Size, x, y, 0);
                        fittedPoints[fittedPoints.Size - 1] = dataPoints[dataPoints.Size - 1];
                    }
                    else {
                        dataPoints.Insert(dataPoints.Size, x, y, z);
                    }
                }
            }

            using (var polyFitter = new PolyFitter()) {
                polyFitter.FitType = fitType;
                polyFitter.FitPoints(dataPoints);
                polyFitter.GeneratePoints(dataPoints);

                for (int rowIndex = 1; rowIndex < numRows; rowIndex++) {
                    for (int colIndex = 1; colIndex < numCols; colIndex++) {
                        double z = matrix[rowIndex, colIndex];
                        // A cell is skipped only when generateAllData is false and the cell holds
                        // real data.
                        if (!(generateAllData || double.IsNaN(z) || Point3D.IsNoData(z))) {
                            continue;
                        }

                        for (int index = 0; index < dataPoints.Size; index++) {
                            Point3D point = dataPoints[index];
                            double xDist = Math.Abs(point.X - matrix[0, colIndex]);
                            double yDist = Math.Abs(point.Y - matrix[rowIndex, 0]);
                            if (xDist > ZemDataPoint.XY_TOLERANCE || yDist > ZemDataPoint.XY_TOLERANCE) {
                                continue;
                            }

                            matrix[rowIndex, colIndex] = point.Z;
                            break;
                        }
                    }
                }
            }

            }
            finally {
                dataPoints.Dispose();
                fittedPoints.Dispose();
            }
        }

        /// <summary>
        /// Parses "TrimData,&lt;distance&gt;" and sets to 0 every data cell whose header point lies
        /// farther than that distance from (0, 0). For distance 10, a cell at x 6, y 8 is exactly
        /// 10 away and kept, while x 8, y 8 is about 11.31 away and zeroed. Zeroed cells, including
        /// former NaN cells, become 0 rather than NaN, so a later OffsetData leaves them untouched.
        /// </summary>
        private static void TrimData(double[,] matrix, string[] param) {
            if (param.Length != 2) {
                throw new ArgumentException("Expected two parameters; 'TrimData', Distance from (0, 0) where data is set to zero", "param");
            }

            double dist = Convert.ToDouble(param[1], CultureInfo.InvariantCulture);
            int cols = matrix.GetLength(1);
            int rows = matrix.GetLength(0);

            for (int rowIndex = 1; rowIndex < rows; rowIndex++) {
                double y = matrix[rowIndex, 0];
                for (int colIndex = 1; colIndex < cols; colIndex++) {
                    double value = matrix[0, colIndex];
                    double dist2 = Math.Sqrt(value*value + y*y);
                    if (dist2 > dist) {
                        matrix[rowIndex, colIndex] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Parses "OffsetData,&lt;amount&gt;" and adds it to every data cell that is neither NaN
        /// nor exactly 0. With amount 0.5, cells 1.2, 0 and NaN become 1.7, 0 and NaN, and the
        /// header row and column are not changed.
        /// </summary>
        private static void OffsetData(double[,] matrix, string[] param) {
            if (param.Length != 2) {
                throw new ArgumentException("Expected two parameters; 'OffsetData', Amount to add to each valid, non-zero data point", "param");
            }

            double offset = Convert.ToDouble(param[1], CultureInfo.InvariantCulture);
            int cols = matrix.GetLength(1);
            int rows = matrix.GetLength(0);
            for (int rowIndex = 1; rowIndex < rows; rowIndex++) {
                for (int colIndex = 1; colIndex < cols; colIndex++) {
                    double value = matrix[rowIndex, colIndex];
                    if (double.IsNaN(value) || value == 0) {
                        continue;
                    }

                    matrix[rowIndex, colIndex] += offset;
                }
            }
        }

        /// <summary>
        /// Adds one NaN point per new x at muY, the first y header, and one per new y at muX, the
        /// first x header, to the existing matrix's points. It then rebuilds a full grid with
        /// ToMatrix, which fills with NaN first, so every cell in a new row or column ends up NaN.
        /// A new value within XY_TOLERANCE of an existing header adds no row or column.
        /// </summary>
        private static double[,] InsertIntoMatrix(double[,] matrix, List<double> xValues, List<double> yValues) {
            if (matrix == null) {
                return null;
            }
            if (((xValues == null || xValues.Count == 0)) && ((yValues == null || yValues.Count == 0))) {
                return matrix;
            }

            if (xValues == null) {
                xValues = new List<double>();
            }
            if (yValues == null) {
                yValues = new List<double>();
            }

            List<ZemDataPoint> pointList = ToZemDataPointList(matrix);
            double muX = matrix[0, 1];
            double muY = matrix[1, 0];

            foreach (double xVal in xValues) {
                double x = xVal;
                pointList.Add(new ZemDataPoint(x, muY, double.NaN));
            }
            foreach (double yVal in yValues) {
                double y = yVal;
                pointList.Add(new ZemDataPoint(muX, y, double.NaN));
            }

            return ToMatrix(pointList, true);
        }

        /// <summary>
        /// Collects the distinct x and y values, treating values within XY_TOLERANCE as the same,
        /// and sorts them into the header row and column. It then writes each point's z into its
        /// cell. Cells no point reaches stay NaN when fillWithNaN is true, or 0 otherwise, and the
        /// list passed in is sorted in place.
        /// </summary>
        private static double[,] ToMatrix(List<ZemDataPoint> list, bool fillWithNaN) {
            if (list == null) {
                return null;
            }

            var xList = new List<double>();
            var yList = new List<double>();
            foreach (ZemDataPoint point in list) {
                double xVal = point.X;
                double yVal = point.Y;
                if (ListContainsValue(xList, xVal, ZemDataPoint.XY_TOLERANCE) == false) {
                    xList.Add(xVal);
                }
                if (ListContainsValue(yList, yVal, ZemDataPoint.XY_TOLERANCE) == false) {
                    yList.Add(yVal);
                }
            }
            xList.Sort();
            yList.Sort();

            int numX = xList.Count;
            int numY = yList.Count;

            // Hold x and y values in first row and column
            var matrix = new double[numY + 1, numX + 1];
            if (fillWithNaN) {
                // If we are returning a regular matrix, then fill the z values with NaN
                for (int yIndex = 1; yIndex <= numY; yIndex++) {
                    for (int xIndex = 1; xIndex <= numX; xIndex++) {
                        matrix[yIndex, xIndex] = double.NaN;
                    }
                }
            }

            for (int xIndex = 0; xIndex < numX; xIndex++) {
                matrix[0, xIndex + 1] = xList[xIndex];
            }
            for (int yIndex = 0; yIndex < numY; yIndex++) {
                matrix[yIndex + 1, 0] = yList[yIndex];
            }

            // Sorting by y and then x follows the grid's row-major order, so the search position
            // carried over from the previous point usually finds the next cell in few steps. When
            // two points land in the same cell, the later one in sorted order wins, and List.Sort
            // does not keep the original order of points that compare equal.
            list.Sort();
            int xPos = 1;
            int yPos = 1;
            foreach (ZemDataPoint point in list) {
                if (FindPositionInMatrix(matrix, point, ref xPos, ref yPos) == false) {
                    log.WarnFormat("Could not find matrix position for XY ({0}, {1})",
                                   point.X.ToString(CultureInfo.CurrentCulture), point.Y.ToString(CultureInfo.CurrentCulture));
                    continue;
                }
                matrix[yPos, xPos] = point.Z;
            }

            return matrix;
        }

        /// <summary>
        /// Emits one point per data cell, row by row, reading x from row 0 and y from column 0;
        /// header cells produce no points.
        /// </summary>
        private static List<ZemDataPoint> ToZemDataPointList(double[,] matrix) {
            if (matrix == null) {
                return null;
            }

            int numCol = matrix.GetLength(1);
            int numRow = matrix.GetLength(0);

            var list = new List<ZemDataPoint>();
            for (int rowIndex = 1; rowIndex < numRow; rowIndex++) {
                for (int colIndex = 1; colIndex < numCol; colIndex++) {
                    list.Add(new ZemDataPoint(matrix[0, colIndex], matrix[rowIndex, 0], matrix[rowIndex, colIndex]));
                }
            }
            return list;
        }

        /// <summary>
        /// Searches for the point's column starting at xIndex and its row starting at yIndex,
        /// stepping forward and wrapping from the last index back to 1 so header index 0 is
        /// skipped. With xLimit 4, index 4 wraps to 4 % 4 + 1 = 1 and index 2 steps to 3. Each axis
        /// is tried xLimit or yLimit times, visiting each data index once. On success the ref
        /// indices hold the match and become the start for the next call.
        /// </summary>
        private static bool FindPositionInMatrix(double[,] matrix, ZemDataPoint point, ref int xIndex, ref int yIndex) {
            if (matrix == null) {
                return false;
            }

            int xLimit = matrix.GetLength(1) - 1;
            int yLimit = matrix.GetLength(0) - 1;

            bool found = false;
            for (int limit = 0; limit < xLimit; limit++) {
                found = point.MatchesX(matrix[0, xIndex], ZemDataPoint.XY_TOLERANCE);
                if (found) {
                    break;
                }
                xIndex = xIndex%xLimit + 1; // Wrap
            }
            if (!found) {
                return false;
            }

            found = false;
            for (int limit = 0; limit < yLimit; limit++) {
                found = point.MatchesY(matrix[yIndex, 0], ZemDataPoint.XY_TOLERANCE);
                if (found) {
                    break;
                }
                yIndex = yIndex%yLimit + 1; // Wrap
            }
            return found;
        }

        /// <summary>
        /// Tolerance check used by ToMatrix to keep header values distinct. Because the first value
        /// seen wins, a chain of close values can still yield headers closer than twice the
        /// tolerance: 0, 0.8e-6 and 1.6e-6 give headers 0 and 1.6e-6.
        /// </summary>
        private static bool ListContainsValue(IEnumerable<double> list, double value, double tolerance) {
            if (list == null) {
                return false;
            }
            foreach (double listValue in list) {
                double val = listValue;
                if (Math.Abs(val - value) <= tolerance) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the matrix as comma-separated rows, headers included, with numbers in the current
        /// culture. It returns at once unless trace logging is on, so no string is built otherwise.
        /// </summary>
        private static void LogMatrix(double[,] matrix, string title) {
            if (!log.IsTraceEnabled) {
                return;
            }

            CultureInfo culture = CultureInfo.CurrentCulture;
            var builder = new StringBuilder();
            if (title != null) {
                builder.Append(title);
                builder.AppendLine();
            }

            if (matrix == null) {
                builder.Append("no data");
                builder.AppendLine();
            }
            else {
                int numCol = matrix.GetLength(1);
                int numRow = matrix.GetLength(0);
                for (int rowIndex = 0; rowIndex < numRow; rowIndex++) {
                    for (int colIndex = 0; colIndex < numCol; colIndex++) {
                        if (colIndex != 0) {
                            builder.Append(',');
                        }
                        builder.Append(matrix[rowIndex, colIndex].ToString(culture));
                    }
                    builder.AppendLine();
                }
            }

            log.Trace(builder.ToString());
        }

        /// <summary>
        /// Immutable x/y/z value used while rebuilding grids; positions are compared with a
        /// tolerance of 1e-6, through XY_TOLERANCE or the same literal in CompareTo.
        /// </summary>
        private class ZemDataPoint : IComparable<ZemDataPoint> {
            /// <summary>
            /// Also used by FitMatrix to match generated points to grid cells.
            /// </summary>
            public static readonly double XY_TOLERANCE = 1e-6;

            private readonly double x;
            private readonly double y;
            private readonly double z;

            public ZemDataPoint(double x, double y, double z) {
                this.x = x;
                this.y = y;
                this.z = z;
            }

            public double X {
                get { return x; }
            }

            public double Y {
                get { return y; }
            }

            public double Z {
                get { return z; }
            }

            public bool MatchesX(double value, double tolerance) {
                return Math.Abs(x - value) <= tolerance;
            }

            public bool MatchesY(double value, double tolerance) {
                return Math.Abs(y - value) <= tolerance;
            }

            #region IComparable<ZemDataPoint> Members

            /// <summary>
            /// Orders by y first and x second, treating differences of at most 1e-6 as equal; a
            /// null other sorts before this point. For (5, 1) against (2, 3), the y difference of
            /// -2 decides and gives -1 even though x is larger.
            /// </summary>
            public int CompareTo(ZemDataPoint other) {
                if (other == null) {
                    return 1;
                }

                double xDiff = x - other.X;
                int xCompare = 0;
                if (Math.Abs(xDiff) > 1e-6) {
                    xCompare = Math.Sign(xDiff);
                }

                double yDiff = y - other.Y;
                int yCompare = 0;
                if (Math.Abs(yDiff) > 1e-6) {
                    yCompare = Math.Sign(yDiff);
                }

                if (yCompare == 0) {
                    return xCompare;
                }
                return yCompare;
            }

            #endregion
        }

        #endregion
    }
}
