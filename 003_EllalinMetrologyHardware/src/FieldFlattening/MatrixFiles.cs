using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Hardware.FieldFlattening
{
    /// <summary>
    /// MatrixFiles stores the files used to do Field Flattening Calculations
    /// scale factor and file names.
    /// </summary>
    public class MatrixFiles
    {
        #region private variables

        private string idrFileLocation;     // the idr file, the correction map
        private string iseFileLocation;     // the ise file, the surface shape map
        private string scalarFileLocation;  // the Intensity Map

        #endregion private variables

        /// <summary>
        /// Initializes a new instance of the <see cref="MatrixFiles"/> class.
        /// </summary>
        /// <param name="iseFileLocation">The ise file location.</param>
        /// <param name="idrFileLocation">The idr file location.</param>
        /// <param name="scalarFileLocation">The scalar file location.</param>
        public MatrixFiles(string iseFileLocation, string idrFileLocation, string scalarFileLocation)
        {
            this.iseFileLocation = iseFileLocation;
            this.idrFileLocation = idrFileLocation;
            this.scalarFileLocation = scalarFileLocation;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MatrixFiles"/> class.
        /// </summary>
        public MatrixFiles()
        {
            iseFileLocation = string.Empty;
            idrFileLocation = string.Empty;
            scalarFileLocation = string.Empty;
        }

        /// <summary>
        /// Gets or sets the IDR file location.
        /// </summary>
        /// <value>The IDR file location.</value>
        public string IdrFileLocation
        {
            get { return this.idrFileLocation; }
            set { this.idrFileLocation = value; }
        }

        /// <summary>
        /// Gets or sets the ISE file location.
        /// </summary>
        /// <value>The ISE file location.</value>
        public string IseFileLocation
        {
            get { return this.iseFileLocation; }
            set { this.iseFileLocation = value; }
        }

        /// <summary>
        /// Gets or sets the scalar file location.
        /// </summary>
        /// <value>The scalar file location.</value>
        public string ScalarFileLocation
        {
            get { return this.scalarFileLocation; }
            set { this.scalarFileLocation = value; }
        }
    }
}
