/*
 * Abstract base for radius-scale position instruments that keeps the position unit, a lazily built
 * unit converter, the index of air, a status and an operational flag, leaving position reading and
 * recovery to derived classes. SetStatus and SetIsOperational are the only writers of status and
 * flag, and raise their events only when the value actually changes.
 */
using System;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.UnitConverters;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Hardware.RadiusScale
{
    public abstract class BasePi : IRadiusScalePositionInstrument
    {
        protected BasePi()
        {
        }
        public event EventHandler<PositionInstrumentStatusChangedEventArgs> PositionInstrumentStatusChanged;
        public event EventHandler<BooleanValueChangedEventArgs> OperationalStatusChanged;

        public abstract string RecoveryAction { get; }
        public abstract bool CanRecoverAutomatically { get; }

        #region Public and Protected Properties and Methods
        protected Unit Unit
        {
            get { return _baseUnit; }
            set { _baseUnit = value; }
        }

        protected LinearConverter UnitConverter
        {
            get
            {
                if (_unitConverter == null)
                {
                    // The converter is built from the unit current at first access; later changes
                    // to Unit do not rebuild it unless UnitConverter is set to null or replaced.
                    _unitConverter = new LinearConverter(_baseUnit);
                }
                return _unitConverter;
            }
            set { _unitConverter = value; }
        }

        protected void SetStatus(PositionInstrumentStatus newStatus)
        {
            if (_status != newStatus)
            {
                PositionInstrumentStatus old = _status;
                _status = newStatus;
                if (PositionInstrumentStatusChanged != null)
                {
                  // Subscribers receive the previous status together with the new one.
                  PositionInstrumentStatusChanged(this, new PositionInstrumentStatusChangedEventArgs(old, _status));
                }
            }
        }

        protected void SetIsOperational(bool operational)
        {
            if (_isOperational != operational)
            {
                _isOperational = operational;
                if (OperationalStatusChanged != null)
                {
                    OperationalStatusChanged(this, new BooleanValueChangedEventArgs(_isOperational));
                }
            }
        }

        public double IndexOfAir
        {
            get { return _indexOfAir; }
            set { _indexOfAir = value; }
        }

        public Unit PositionUnit { get { return _baseUnit; } }
        public PositionInstrumentStatus Status { get { return _status; } }
        public bool IsOperational { get { return _isOperational; } }



        #endregion
        #region Function Declarations
        public abstract double GetCurrentZAxisPosition(Unit unit);
        #endregion

        #region Recovery
        public abstract bool Recover();
        #endregion

        #region Private Fields
        /// <summary>
        /// The position unit starts as enum value 4 until a derived class assigns Unit.
        /// </summary>
        Unit _baseUnit = (Unit)4;
        private bool _isOperational = false;
        /// <summary>
        /// Starts at the enum's default zero value, so a first SetStatus with that value raises no
        /// event.
        /// </summary>
        PositionInstrumentStatus _status;
        LinearConverter _unitConverter = null;
        double _indexOfAir;
        #endregion
    }
}
