using Ellalin.Metrology.Analysis.Core.NShear;

namespace Ellalin.Metrology.Analysis.Interop.NShear
{
    public unsafe partial class RIRadii : FuncOfXY
    {
        #region Declarations

        protected RiRadii* riradii;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the center x location in world units.
        /// </summary>
        public double CenterX
        {
            get
            {
                return Ellalin.Metrology.Analysis.Interop.NativeMethods.RadiiCenterX(this.riradii);
            }
        }

        /// <summary>
        /// Gets the center y location in world units.
        /// </summary>
        public double CenterY
        {
            get
            {
                return Ellalin.Metrology.Analysis.Interop.NativeMethods.RadiiCenterY(this.riradii);
            }
        }
        #endregion Properties

        #region Dispose

        private void SetIIsToNull()
        {
            this.riradii = null;
        }

        /// <summary>
        /// Releases all managed and unmanaged resources used by this instance.
        /// </summary>
        /// <param name="isDisposing"><c>true</c> if called from a dispose method; false if called from a deconstructor.</param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                try
                {
                    this.SetIIsToNull();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        #endregion Dispose
    }
}
