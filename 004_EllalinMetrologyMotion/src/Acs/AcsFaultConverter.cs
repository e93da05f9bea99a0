/*
 * Translates between single-bit controller fault masks and the shared Fault enumeration, in both
 * directions. FaultFromMask compares the whole mask against one exact value, so it decodes only a
 * mask with exactly one recognised bit set. MaskFromFault reverses that mapping for the same set
 * of faults. Both return a neutral value (Fault.None or 0) when nothing matches, so unrecognised
 * input never throws.
 */
namespace Ellalin.Metrology.Motion.Acs
{
    using Ellalin.Metrology.Motion.Interfaces;

    public static class AcsFaultConverter
    {
        /// <summary>
        /// The entire mask is compared with each single-bit value rather than tested bit by bit. A
        /// combined mask such as 3 (bits 0 and 1 both set) therefore matches no case and yields
        /// Fault.None rather than either travel limit. A caller holding a multi-bit status word
        /// must isolate one bit at a time before calling.
        /// </summary>
        public static Fault FaultFromMask(uint mask)
        {
            // Fault.None is the result for zero, for any combined mask, and for single bits with
            // no case below: bits 18, 19, 21 through 24, and 31.
            Fault fault = Fault.None;

            switch (mask)
            {
                // positive hard travel limit
                case 1:
                    fault = Fault.PositiveHardTravelLimit;
                    break;

                // negative hard travel limit
                case 2:
                    fault = Fault.NegativeHardTravelLimit;
                    break;

                // encoder failure
                case 4:
                    // The mask labelled as encoder failure maps to Fault.PositionError rather than
                    // to one of the feedback faults. MaskFromFault maps PositionError back to 4,
                    // so the two methods stay consistent.
                    fault = Fault.PositionError;
                    break;

                // amplifier fault
                case 8:
                    fault = Fault.AmplifierFault;
                    break;

                // amplifier temperature fault
                case 16:
                    fault = Fault.AmplifierTemperature;
                    break;

                // following error
                case 32:
                    fault = Fault.FollowingErrorLimit;
                    break;

                // positive software limit
                case 64:
                    fault = Fault.PositiveSoftwareTravelLimit;
                    break;

                // negative software limit
                case 128:
                    fault = Fault.NegativeSoftwareTravelLimit;
                    break;

                // software end limit
                case 256:
                    fault = Fault.SoftwareTravelLimitError;
                    break;

                // PC input period error
                case 512:
                    fault = Fault.CommandPeriodError;
                    break;

                // commuication error
                case 1024:
                    fault = Fault.CommunicationError;
                    break;

                // feedback error
                case 2048:
                    fault = Fault.FeedbackError;
                    break;

                // resolver feedback error
                case 4096:
                    fault = Fault.ResolverFeedbackError;
                    break;

                // encoder 2 error
                case 8192:
                    fault = Fault.SecondaryEncoderError;
                    break;

                // hall feedback error
                case 16384:
                    fault = Fault.HallFeedbackError;
                    break;

                // motor overheat
                case 32768:
                    fault = Fault.MotorOverheating;
                    break;

                // user
                case 65536:
                    fault = Fault.User;
                    break;

                // Response Time Exceeded
                case 131072:
                    fault = Fault.ResponseTimeExceeded;
                    break;

                // ACSPL+ error
                case 1048576:
                    // 1048576 is bit 20. The cases jump here from bit 17, so 262144 and 524288
                    // fall through to None.
                    fault = Fault.AcsplError;
                    break;

                // position tracking limit
                case 33554432:
                    // 33554432 is bit 25, so bits 21 through 24 have no case and decode to
                    // Fault.None.
                    fault = Fault.PositionTrackingLimit;
                    break;

                // Memory Error
                case 67108864:
                    fault = Fault.MemoryError;
                    break;

                // Instability
                case 134217728:
                    fault = Fault.Instability;
                    break;

                // Unexpected Motion
                case 268435456:
                    fault = Fault.UnexpectedMotion;
                    break;

                // Peak Current Error
                case 536870912:
                    fault = Fault.PeakCurrentError;
                    break;

                // Power Error
                case 1073741824:
                    // Bit 30 is the highest mapped value, so 2147483648 (bit 31 of the uint)
                    // decodes to None.
                    fault = Fault.PowerError;
                    break;
            }

            // Every case ends with break, so at most one assignment runs and the result is either
            // the single matched fault or None.
            return fault;
        }

        /// <summary>
        /// For every fault listed here, FaultFromMask(MaskFromFault(f)) returns f. For example,
        /// Fault.CommunicationError gives 1024, and 1024 gives back CommunicationError. Each result
        /// has exactly one bit set, so results for several faults can be OR-ed into one word, but
        /// that combined word decodes to None if passed back whole.
        /// </summary>
        public static uint MaskFromFault(Fault fault)
        {
            // Zero remains the result for Fault.None and for any enum value without a case, so a 0
            // return means the fault has no bit in this mapping.
            uint mask = 0;

            switch (fault)
            {
                // positive hard travel limit
                case Fault.PositiveHardTravelLimit:
                    mask = 1;
                    break;

                // negative hard travel limit
                case Fault.NegativeHardTravelLimit:
                    mask = 2;
                    break;

                // encoder failure
                case Fault.PositionError:
                    mask = 4;
                    break;

                // amplifier fault
                case Fault.AmplifierFault:
                    mask = 8;
                    break;

                // amplifier temperature fault
                case Fault.AmplifierTemperature:
                    mask = 16;
                    break;

                // following error
                case Fault.FollowingErrorLimit:
                    mask = 32;
                    break;

                // positive software limit
                case Fault.PositiveSoftwareTravelLimit:
                    mask = 64;
                    break;

                // negative software limit
                case Fault.NegativeSoftwareTravelLimit:
                    mask = 128;
                    break;

                // software end limit
                case Fault.SoftwareTravelLimitError:
                    mask = 256;
                    break;

                // PC input period error
                case Fault.CommandPeriodError:
                    mask = 512;
                    break;

                // commuication error
                case Fault.CommunicationError:
                    mask = 1024;
                    break;

                // feedback error
                case Fault.FeedbackError:
                    mask = 2048;
                    break;

                // resolver feedback error
                case Fault.ResolverFeedbackError:
                    mask = 4096;
                    break;

                // encoder 2 error
                case Fault.SecondaryEncoderError:
                    mask = 8192;
                    break;

                // hall feedback error
                case Fault.HallFeedbackError:
                    mask = 16384;
                    break;

                // motor overheat
                case Fault.MotorOverheating:
                    mask = 32768;
                    break;

                // user
                case Fault.User:
                    mask = 65536;
                    break;

                // Response Time Exceeded
                case Fault.ResponseTimeExceeded:
                    mask = 131072;
                    break;

                // ACSPL+ error
                case Fault.AcsplError:
                    mask = 1048576;
                    break;

                // position tracking limit
                case Fault.PositionTrackingLimit:
                    mask = 33554432;
                    break;

                // Memory Error
                case Fault.MemoryError:
                    mask = 67108864;
                    break;

                // Instability
                case Fault.Instability:
                    mask = 134217728;
                    break;

                // Unexpected Motion
                case Fault.UnexpectedMotion:
                    mask = 268435456;
                    break;

                // Peak Current Error
                case Fault.PeakCurrentError:
                    mask = 536870912;
                    break;

                // Power Error
                case Fault.PowerError:
                    mask = 1073741824;
                    break;
            }

            // A value added to the Fault enumeration needs a case in both methods. Otherwise it
            // maps to 0 here and FaultFromMask never returns it.
            return mask;
        }
    }
}
