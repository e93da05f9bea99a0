/*
 * Immutable value returned from a parameter transfer. The constructor sets its three fields once,
 * and Equals, GetHashCode and the operators read them through the properties at the end.
 */
using System;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.ErrorHandling;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    /// <summary>
    /// Wraps CiA ResultCode and SdoAbortCode
    /// </summary>
    public struct EllalinSdoResult
    {
        readonly int size;
        readonly EllalinSdoResultCode ellalinResultcode;
        readonly SdoAbortCode sdoAbortcode;

        public EllalinSdoResult(int size, EllalinSdoResultCode resultCode, SdoAbortCode abortCode)
        {
            this.size = size;
            this.ellalinResultcode = resultCode;
            this.sdoAbortcode = abortCode;
        }

        public override string ToString()
        {
            return String.Format("EllalinResult: {0}, AbortCode: {1}, Size: {2}",
                ellalinResultcode,
                sdoAbortcode,
                size);
        }

        /// <summary>
        /// Any object that is not a boxed EllalinSdoResult, including null, gives false; otherwise
        /// it unboxes and uses the typed overload.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is EllalinSdoResult == false)
            {
                return false;
            }

            return Equals((EllalinSdoResult)obj);
        }

        /// <summary>
        /// Size is not compared, so two results that differ only in transferred size are equal.
        /// </summary>
        public bool Equals(EllalinSdoResult obj)
        {
            if (AbortCode.Equals(obj.AbortCode) == false)
            {
                return false;
            }

            if (ResultCode.Equals(obj.ResultCode) == false)
            {
                return false;
            }

            return true;
        }

        public static Boolean operator == (EllalinSdoResult id1, EllalinSdoResult id2)
        {
            return id1.Equals(id2);
        }

        public static Boolean operator != (EllalinSdoResult id1, EllalinSdoResult id2)
        {
            // Defined through == so the two operators always agree.
            return (id1 == id2) == false;
        }

        public override int GetHashCode()
        {
            // Hashes only the two compared codes and leaves Size out, so equal values always get
            // equal hashes.
            return ResultCode.GetHashCode() ^ AbortCode.GetHashCode();
        }

        public int Size { get {return size; } }
        public EllalinSdoResultCode ResultCode { get { return ellalinResultcode; } }
        public SdoAbortCode AbortCode { get { return sdoAbortcode; } }
    };
}
