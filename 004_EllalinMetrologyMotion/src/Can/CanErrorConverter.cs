/*
 * Translates CAN error codes into the motion layer's Fault values with a single switch, letting
 * many codes collapse onto one broader fault. Several faults are reached from more than one code,
 * so a fault cannot be turned back into the code that caused it. Codes without a case fall to
 * Fault.None.
 */
using Ellalin.Metrology.Can.ErrorTracking;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Can
{
    public static class CanErrorConverter
    {
        /// <summary>
        /// Keeps no state; the result depends only on the code passed in.
        /// </summary>
        public static Fault ErrorToFault(CanErrorCode code)
        {
            Fault tempFault;
            switch (code)
            {
                // Both antigravity codes report as the same torque fault.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.AnitGravityDAC:
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.AntigravityTorque:
                    tempFault = Fault.AntigravityTorque;
                    break;

                // BadBrkSgn reports only as the general AxisFaulted.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.BadBrkSgn:
                    tempFault = Fault.AxisFaulted;
                    break;

                // PC and PLC hardware failures stay separate faults.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.BifFailHwPc:
                    tempFault = Fault.HardwareFailurePc;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.BifFailHwPlc:
                    tempFault = Fault.HardwareFailurePlc;
                    break;

                // BifFailNew gets its own fault, while BifFailOld, BasisFailure and
                // HardWareInterface all share BasisFailure.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.BifFailNew:
                    tempFault = Fault.BasisFailureNew;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.BifFailOld:
                    tempFault = Fault.BasisFailure;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.BasisFailure:
                    tempFault = Fault.BasisFailure;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.HardWareInterface:
                    tempFault = Fault.BasisFailure;
                    break;

                // All four BifInit codes report as one HardwareFailure, so which init step failed
                // is not carried forward.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.BifInitErr:
                    tempFault = Fault.HardwareFailure;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.BifInitPG:
                    tempFault = Fault.HardwareFailure;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.BifInitSTO:
                    tempFault = Fault.HardwareFailure;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.BifInitZI:
                    tempFault = Fault.HardwareFailure;
                    break;

                // The three BifInProg codes all report as CommunicationFailure.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.BifInProgIds:
                    tempFault = Fault.CommunicationFailure;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.BifInProgOds:
                    tempFault = Fault.CommunicationFailure;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.BifInProgPg:
                    tempFault = Fault.CommunicationFailure;
                    break;

                // The four CbOpDisabled codes and LowClosedLoopGain share ClosedLoopFailure.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.CbOpDisabledCon:
                    tempFault = Fault.ClosedLoopFailure;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.CbOpDisabledDs:
                    tempFault = Fault.ClosedLoopFailure;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.CbOpDisabledErr:
                    tempFault = Fault.ClosedLoopFailure;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.CbOpDisabledPg:
                    tempFault = Fault.ClosedLoopFailure;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.LowClosedLoopGain:
                    tempFault = Fault.ClosedLoopFailure;
                    break;

                // Eight codes land on the negative limit fault, including ones such as
                // MoveOutOfRange, MoveBeyondLim, SoftWareLimit and CmndrMoveErr whose names give
                // no direction, so this fault alone does not show which side was reached.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.CmdOutsideMinPos:
                    tempFault = Fault.SoftwareLimitNegativeHit;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.CmndrMoveErr:
                    tempFault = Fault.SoftwareLimitNegativeHit;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.MoveBeyondLim:
                    tempFault = Fault.SoftwareLimitNegativeHit;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.MoveBeyondMin:
                    tempFault = Fault.SoftwareLimitNegativeHit;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.MoveOutOfRange:
                    tempFault = Fault.SoftwareLimitNegativeHit;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.NegSwLimitActive:
                    tempFault = Fault.SoftwareLimitNegativeHit;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.SoftWareLimit:
                    tempFault = Fault.SoftwareLimitNegativeHit;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.AxisFractallyOutOfRange:
                    tempFault = Fault.SoftwareLimitNegativeHit;
                    break;

                // Five codes land on the positive limit fault; SWLimit goes here while
                // SoftWareLimit goes to the negative fault, so the two spellings give opposite
                // results.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.CmdOutsideMaxPos:
                    tempFault = Fault.SoftwareLimitPositiveHit;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.MoveBeyondMax:
                    tempFault = Fault.SoftwareLimitPositiveHit;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.PosSwLimitActive:
                    tempFault = Fault.SoftwareLimitPositiveHit;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.PosnMoveErr:
                    tempFault = Fault.SoftwareLimitPositiveHit;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.SWLimit:
                    tempFault = Fault.SoftwareLimitPositiveHit;
                    break;

                // Both the amp slot and bang profile codes report as a bang-bang command failure.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.InvalidAmpSlot:
                    tempFault = Fault.BangBangCommandFailure;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.InvalidBangProfile:
                    tempFault = Fault.BangBangCommandFailure;
                    break;

                // The inverter init timeout is a drive failure, unlike CodeInverterNotInit further
                // down, which reports as bad feedback.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.InverterInitTimeout:
                    tempFault = Fault.DriveFailure;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.SinusoidalCommutation:
                    tempFault = Fault.SinusoidalCommutationFailure;
                    break;

                // The CD and DE signal codes keep distinct amp hardware faults.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.InvalidCdSignal:
                    tempFault = Fault.AmpHardwareFailureInvalidCDSignal;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.InvalidDesgnSgnl:
                    tempFault = Fault.AmpHardwareFailureInvalidDESignal;
                    break;

                // Start-position checks keep their direction, one fault per side.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.StrtPostnGtThanMax:
                    tempFault = Fault.StartPositionGreaterThanMaxPosition;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.StrtPostnLessThanMin:
                    tempFault = Fault.StartPositionLessThanMinPosition;
                    break;

                // Both I2TDelta codes report as the DAC fault.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.I2TDelta1:
                    tempFault = Fault.DAC;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.I2TDelta2:
                    tempFault = Fault.DAC;
                    break;

                // Invalid min and max positions are a configuration error, not a limit hit.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.InvalidMinMaxPositions:
                    tempFault = Fault.ConfigurationError;
                    break;

                // Four codes share BadFeedback, including HardwareInterfaceFail, which differs
                // from HardWareInterface above that maps to BasisFailure.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.MinFeedback:
                    tempFault = Fault.BadFeedback;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.CodeInverterNotInit:
                    tempFault = Fault.BadFeedback;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.HardwareInterfaceFail:
                    tempFault = Fault.BadFeedback;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.FeedbackTimedOut:
                    tempFault = Fault.BadFeedback;
                    break;

                // Both position-error limit codes, absolute and per-second, report as
                // ServoFailure.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.ExceededThePositionErrorLimit:
                    tempFault = Fault.ServoFailure;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.ExceededTheTimedPositionErrorPerSecondLimit:
                    tempFault = Fault.ServoFailure;
                    break;

                // InvalidCommand1 reports as HeaderFailure.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.InvalidCommand1:
                    tempFault = Fault.HeaderFailure;
                    break;

                // InvalidateDsp reports as the general ErrorState.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.InvalidateDsp:
                    tempFault = Fault.ErrorState;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.SwErr:
                    tempFault = Fault.SoftwareError;
                    break;

                // Hardware and user emergency stops stay apart; only HardEStopSignaled maps to
                // HardwareEStop.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.HardEStopSignaled:
                    tempFault = Fault.HardwareEStop;
                    break;

                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.EStopUser1:
                    tempFault = Fault.UserEStop;
                    break;

                // PsdTimeOut is grouped with EStopUser1 as a user emergency stop.
                case Ellalin.Metrology.Can.ErrorTracking.CanErrorCode.PsdTimeOut:
                    tempFault = Fault.UserEStop;
                    break;

                // Any code without a case, including members later added to CanErrorCode, falls
                // through to Fault.None without raising an error.
                default:
                    tempFault = Fault.None;
                    break;
            }

            // Each path assigns tempFault exactly once before this single return.
            return tempFault;
        }
    }
}
