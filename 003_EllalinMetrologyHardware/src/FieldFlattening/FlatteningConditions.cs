using System;

namespace Ellalin.Metrology.Hardware.FieldFlattening
{
    /// <summary>
    /// Encapsulate the conditions used for flattening a field of view.
    /// </summary>
    public class FlatteningConditions
    {
        private string objective;
        private string zoom;
        private int width;
        private int height;
        private int dataScaleX;
        private int dataScaleY;

        #region Public methods

        /// <summary>
        /// Constructor that takes in all elements of the flattening conditions
        /// </summary>
        /// <param name="objective">Objective of conditions</param>
        /// <param name="zoom">The zoom of conditions</param>
        /// <param name="width">The width of conditions</param>
        /// <param name="height">The height of the conditions</param>
        /// <param name="dataScaleX">The x scale of conditions</param>
        /// <param name="dataScaleY">The y scale of conditions</param>
        public FlatteningConditions(string objective, string zoom, int width, int height,
                                    int dataScaleX, int dataScaleY)
        {
            if (objective == null)
            {
                throw new ArgumentException("Can not create a flattening conditions " +
                                            "object with a null objective.");
            }

            if (zoom == null)
            {
                throw new ArgumentException("Can not create a flattening conditions " +
                                            "object with a null zoom.");
            }

            this.objective = objective;
            this.zoom = zoom;
            this.width = width;
            this.height = height;
            this.dataScaleX = dataScaleX;
            this.dataScaleY = dataScaleY;
        }

        /// <summary>
        /// Constructor that takes in no elements
        /// </summary>
        public FlatteningConditions()
        {
            width = -1;
            height = -1;
            dataScaleX = -1;
            dataScaleY = -1;
        }

        /// <summary>
        /// Property that get or sets the objective
        /// used in conditions
        /// </summary>
        public string Objective
        {
            get { return objective; }
            set { objective = value; }
        }

        /// <summary>
        /// Property that gets or sets the zoom used by conditions
        /// </summary>
        public string Zoom
        {
            get { return zoom; }
            set { zoom = value; }
        }

        /// <summary>
        /// Property that gets or sets the field flattening mask width matching these conditions.
        /// </summary>
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// Property that gets or sets the field flattening mask height matching these conditions.
        /// </summary>
        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>
        /// Property that gets or sets the data scale x matching these conditions
        /// </summary>
        public int DataScaleX
        {
            get { return dataScaleX; }
            set { dataScaleX = value; }
        }

        /// <summary>
        /// Property that gets or sets the data scaley matching these conditions.
        /// </summary>
        public int DataScaleY
        {
            get { return dataScaleY; }
            set { dataScaleY = value; }
        }

        /// <summary>
        /// Returns the string representation of the flattening conditions object.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Cam[({0}x{1})@{2},{3}]-Obj[{4}]-Zoom[{5}]",
                                 width,
                                 height,
                                 dataScaleX,
                                 dataScaleY,
                                 objective,
                                 zoom);
        }

        /// <summary>
        /// Compares the current instance of the flattening conditions object to
        /// a flattening conditions object passed in and returns a boolean.
        /// </summary>
        /// <param name="obj">Flattening Conditions object</param>
        /// <returns>bool</returns>
        public override bool Equals(object obj)
        {
            FlatteningConditions fc = obj as FlatteningConditions;

            if (fc != null)
            {
                return string.Equals(Objective, fc.Objective, StringComparison.InvariantCultureIgnoreCase) &&
                       string.Equals(Zoom, fc.Zoom, StringComparison.InvariantCultureIgnoreCase) &&
                       Width == fc.Width && Height == fc.Height &&
                       DataScaleX == fc.DataScaleX && DataScaleY == fc.DataScaleY;
            }
            return false;
        }

        /// <summary>
        /// Returns a hash for the current flattening conditions object.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(objective ?? string.Empty) ^
                   StringComparer.InvariantCultureIgnoreCase.GetHashCode(zoom ?? string.Empty) ^
                   width ^ height ^ dataScaleX ^ dataScaleY;
        }

        #endregion
    }
}
