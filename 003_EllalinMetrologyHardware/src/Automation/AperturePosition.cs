#region Using Directives
#endregion

namespace Ellalin.Metrology.Hardware.Automation
{
    /// <summary>
    /// A aperture position is an aperture.
    /// </summary>
    public abstract class AperturePosition
    {
        #region Fields
        private ApertureInfo info;
        private string positionId;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs an aperture position.
        /// </summary>
        /// <param name="info"> Aperture Information. </param>
        protected AperturePosition(ApertureInfo info)
        {
            this.info = info;
        }
        #endregion // Constructors

        #region Properties
        /// <summary>
        /// Gets the aperture info.
        /// </summary>
        public ApertureInfo Aperture
        {
            get { return info; }
        }


        /// <summary>
        /// Gets or sets the position id.
        /// </summary>
        public string PositionId
        {
            get { return positionId; }
            set { positionId = value; }
        }
        #endregion // Properties
    }
}
