using System;
using Ellalin.Metrology.Analysis.Interop;

namespace Ellalin.Metrology.Hardware.RadiusScale
{
    /// <summary>
    /// A dummy position instrument implementation for testing.
    /// </summary>
    public class DummyPositionInstrument :
        BasePi
    {
        private Double pos;

        public DummyPositionInstrument( Double currentPos, Unit unit )
        {
            this.SetIsOperational(true);
            this.SetStatus(PositionInstrumentStatus.NoError);

            this.Unit = Unit.Meters;
            this.IndexOfAir = 1.0;
            this.pos = this.UnitConverter.ConvertToBaseUnit(currentPos, unit);
        }

        public void SwitchStatus( PositionInstrumentStatus newStatus )
        {
            this.SetStatus(newStatus);
        }

        /// <summary>
        /// Currently the position instrument is based on metric units only
        /// </summary>   
        public Unit BaseUnit
        {
            get
            {
                return this.Unit;
            }
            set
            {
                this.Unit = value;
            }
        }

        /// <summary>
        /// The default value for refraction index or XIoA
        /// </summary>   
        public static Double DefaultIndexOfAir
        {
            get
            {
                return 1.0;
            }
        }

        public void SetOperationalStatus(Boolean val)
            {
                this.SetIsOperational(val);
            }

            public void SetReportedPosition(Double position, Unit unit)
            {
                this.pos = this.UnitConverter.ConvertToBaseUnit(position, unit);
            }

        public override Double GetCurrentZAxisPosition(Unit unit)
        {
            return this.UnitConverter.ConvertFromBaseUnit(this.pos, unit);
        }

        #region Error handling and recovery

        /// <summary>
        /// Detailed recovery instructions.
        /// </summary>
        public override String RecoveryAction
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Indicates that this is possible to recover.
        /// </summary>
        public override Boolean CanRecoverAutomatically
        {
            get { return true; }
        }

        /// <summary>
        /// Recovers the instrument if possible.
        /// i.e. if refence signal is manageable with beam blocks, etc.
        /// </summary>
        /// <returns>
        /// True if it an be recovered (does happen asynchronously usually.)
        /// </returns>
        public override Boolean Recover()
        {
            return true;
        }
        #endregion
    }
}
