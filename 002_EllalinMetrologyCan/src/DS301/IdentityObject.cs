/*
 * Represents a CANopen node's identity record, fixed at construction with no setters. The vendor
 * id is always readable. Product code, revision number and serial number are returned only when
 * the matching flag is set in the features value passed to the constructor. Reading an unsupported
 * part throws InvalidOperationException, so callers test the matching Is...Supported property
 * first, as IsEmpty does. Empty and IsEmpty give an all-zero identity and a test for one.
 */
using System;

namespace Ellalin.Metrology.Can.DS301
{
    public class IdentityObject
    {
        private IdentityObjectFeatures identityFeatures;
        private uint vendorId;
        private uint productCode;
        private uint revisionNumber;
        private uint serialNumber;

        /// <summary>
        /// All five values are stored even when their feature flag is absent, but the getters then
        /// refuse to return them.
        /// </summary>
        [CLSCompliant(false)]
        public IdentityObject(IdentityObjectFeatures features,
                              uint vendorId,
                              uint productCode,
                              uint revisionNumber,
                              uint serialNumber)
        {
            this.identityFeatures = features;
            this.vendorId = vendorId;
            this.productCode = productCode;
            this.revisionNumber = revisionNumber;
            this.serialNumber = serialNumber;
        }

        [CLSCompliant(false)]
        public uint VendorId
        {
            get { return this.vendorId; }
        }

        [CLSCompliant(false)]
        public uint ProductCode
        {
            get 
            {
                // Every bit of the ProductCode flag must be present. Any other features value
                // makes this read throw rather than return the stored number.
                if ((this.identityFeatures & IdentityObjectFeatures.ProductCode) != IdentityObjectFeatures.ProductCode)
                    throw new InvalidOperationException("IdentityObject.get_ProductCode product code is not supported.");
                return this.productCode; 
            }
        }

        [CLSCompliant(false)]
        public uint RevisionNumber
        {
            get 
            {
                if ((this.identityFeatures & IdentityObjectFeatures.RevisionNumber) != IdentityObjectFeatures.RevisionNumber)
                    throw new InvalidOperationException("IdentityObject.get_RevisionNumber revision number is not supported.");
                return this.revisionNumber; 
            }
        }

        [CLSCompliant(false)]
        public uint SerialNumber
        {
            get 
            {
                if ((this.identityFeatures & IdentityObjectFeatures.SerialNumber) != IdentityObjectFeatures.SerialNumber)
                    throw new InvalidOperationException("IdentityObject.get_SerialNumber serial number is not supported.");
                return this.serialNumber; 
            }
        }

        public bool IsProductCodeSupported
        {
            get 
            {
                return (this.identityFeatures & IdentityObjectFeatures.ProductCode) == IdentityObjectFeatures.ProductCode; 
            }
        }

        public bool IsRevisionNumberSupported
        {
            get 
            {
                return (this.identityFeatures & IdentityObjectFeatures.RevisionNumber) == IdentityObjectFeatures.RevisionNumber; 
            }
        }

        public bool IsSerialNumberSupported
        {
            get 
            {
                return (this.identityFeatures & IdentityObjectFeatures.SerialNumber) == IdentityObjectFeatures.SerialNumber; 
            }
        }

        public IdentityObjectFeatures IdentityFeatures
        {
            get { return this.identityFeatures; }
        }

        /// <summary>
        /// Reads through RevisionNumber, so it throws as well when revision numbers are
        /// unsupported. For example, 0x00010002 gives major 1.
        /// </summary>
        [CLSCompliant(false)]
        public ushort MajorRevisionNumber
        {
            get
            {
                return (ushort)((RevisionNumber & 0xFFFF0000) >> 16);
            }
        }

        [CLSCompliant(false)]
        public ushort MinorRevisionNumber
        {
            // Same path as the major part. 0x00010002 gives minor 2.
            get
            {
                return (ushort)(RevisionNumber & 0x0000FFFF);
            }
        }
         
        public static IdentityObject Empty
        {
            // Each call builds a new instance with no features. Only VendorId is readable on it,
            // and IsEmpty returns true.
            get { return new IdentityObject(0,0,0,0,0); }
        }

        public bool IsEmpty
        {
            get 
            {
                // Starts as empty and turns false at the first non-zero value found. Each optional
                // field is checked only when supported, and the && short-circuits before the
                // getter that would throw. For example, with no SerialNumber flag and every other
                // value zero the result is true, even if a non-zero serial number was stored.
                bool returnValue = true;
                if (this.VendorId != 0)
                {
                    returnValue = false;
                }
                else if (this.IsProductCodeSupported && this.ProductCode != 0)
                {
                    returnValue = false;
                }
                else if (this.IsRevisionNumberSupported && this.RevisionNumber != 0)
                {
                    returnValue = false;
                }
                else if (this.IsSerialNumberSupported && this.SerialNumber != 0)
                {
                    returnValue = false;
                }
                return returnValue;
            }
        }
    }
}
