using System;
using System.Security.Permissions;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Devices;
using Ellalin.Metrology.Instrument.Interfaces;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Threading;
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.DS402
{
    [ActivationFactory("DmiRenishaw", false)]
    public class DmiRenishawOnStepnet : DS402Device
    {
        #region Constructor
        [CLSCompliant(false)]
        public DmiRenishawOnStepnet(IDS301Device dev) : base(dev)
        {
        }

        #endregion

        #region DmiRenishaw OnStepnet implementation

        #region Object Dictionary
        private const string RenishawPositionDisplayName = "Renishaw Position Register";
        private static readonly CanIndex RenishawPositionIndex = new CanIndex(0x2240, 0x00, true, RenishawPositionDisplayName);
        private const string RenishawStatusDisplayName = "Renishaw Status Register";
        private static readonly CanIndex RenishawStatusIndex = new CanIndex(0x2190, 0x00, true, RenishawStatusDisplayName);
        private const string RenishawResetDisplayName = "Renishaw Reset Register";
        private static readonly CanIndex RenishawResetIndex = new CanIndex(0x2194, 0x00, true, RenishawResetDisplayName);
        #endregion

        #region Stepnet DMI logic

        /* Reset Renishaw hardware:
         *  - The Renishaw chip is reset by setting OSE_RenishawhReset to '1' of the bit Dmi.Reset.
         *  - Then set OSE_RenishawhReset to '0' of the bit Dmi.Reset.
         *  - Wait at least 1 ms.
         */
        private const ushort ResetDmiBit = 0x0004;

        /* The wavelength lambda = 632.992 (nm), -> 6.32992 E-7 (m)*/
        private const double Wavelength = 632.992e-9;  /* unit: meter */

        /* 512 bits in the quadrature = 64 counts per 1 guage fringe. */
        private const int CountsPerWave = 64;

        /// <summary>
        /// Special DMI reset
        /// </summary>
        protected override void ResetImplementation()
        {
            ushort value = GetDeviceDictionaryUInt16(RenishawResetIndex);
            ushort newValue = (ushort)(value | ResetDmiBit);
            SetDeviceDictionaryValue(RenishawResetIndex, newValue);
            Thread.Sleep(100);
            SetDeviceDictionaryValue(RenishawResetIndex, value);
            Thread.Sleep(1000);
            SetDeviceDictionaryValue(RenishawPositionIndex, 0);
            base.ResetImplementation();
        }

        /// <summary>
        /// Special config verification
        /// </summary>
        protected override void VerifyDeviceConfiguration()
        {
            VerifyCommunicationVarObject(RenishawPositionIndex);
            VerifyCommunicationVarObject(RenishawStatusIndex);
            VerifyCommunicationVarObject(RenishawResetIndex);
            base.VerifyDeviceConfiguration();
        }

        /// <summary>
        /// Get Renishaw status.
        /// </summary>
        public DmiRenishawStatus Status
        {
            get
            {
                ushort status = GetDeviceDictionaryUInt16(RenishawStatusIndex);
                if ((status & 0x80) != 0)
                {
                    return DmiRenishawStatus.AQuadBLost;
                }
                else if ((status & 0x20) != 0)
                {
                    return DmiRenishawStatus.Fault;
                }
                else
                {
                    return DmiRenishawStatus.NoError;
                }
            }
        }

        public void ResetRenishaw()
        {
            base.Reset();
        }

        /// <summary>
        /// Gets the raw position
        /// </summary>
        /// <returns>Position in encoder counts from start</returns>
        public double GetRawPosition()
        {
            // This check makes sense and meets expectations. Do not remove.
            if (Status == DmiRenishawStatus.NoError)
            {
                return GetDeviceDictionaryInt32(RenishawPositionIndex);
            }
            
            return Double.NaN;
        }


        /// <summary>
        /// Gets the position in millimeters.
        /// This method only supports synchronous listening of the position value
        /// </summary>
        /// <param name="indexOfAir">
        ///  index of refraction for air
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        public double GetPosition(double indexOfAir)
        {
            // This check makes sense and meets expectations. Do not remove.
            if (Status == DmiRenishawStatus.NoError)
            {
                int posEncCounts = GetDeviceDictionaryInt32(RenishawPositionIndex);
                double lambda1 = Wavelength / indexOfAir; 			// meter
                double deltaLambda = 2.0 * lambda1 * posEncCounts / CountsPerWave;			// meter
                deltaLambda *= 1000;					// millimeters
				return deltaLambda;
            }
            else
            {
                return Double.NaN;
            }
        }

        /// <summary>
        /// Gets the average position in millimeters.
        /// </summary>
        /// <param name="indexOfAir">
        ///  index of refraction for air
        /// </param>
        /// <param name="avgCount">
        ///  collection count for accuracted reading
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        public double GetAveragePosition(double indexOfAir, int avgCount)
        {
            // This check makes sense and meets expectations. Do not remove.
            if (Status == DmiRenishawStatus.NoError && avgCount > 0)
            {
                 
                double totalPosEncCounts = 0.0;
                for (int i = 0; i < avgCount; ++i)
                {
                    totalPosEncCounts += GetDeviceDictionaryInt32(RenishawPositionIndex);
                }
                totalPosEncCounts /= avgCount;
                 
                double lambda1 = Wavelength / indexOfAir; 			// meter
                double deltaLambda = 2.0 * lambda1 * totalPosEncCounts / CountsPerWave;		// meter
                deltaLambda *= 1000;					// in mm
				return deltaLambda;
            }
            else
            {
                return Double.NaN;
            }
        }

        #endregion
        #endregion
    }
}
