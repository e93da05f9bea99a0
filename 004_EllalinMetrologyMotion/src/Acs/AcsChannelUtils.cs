/*
 * Typed read helpers for variables on a SPIIPLUSCOM450Lib channel. Every public overload forwards
 * to the generic ReadScalar or ReadMatrix, filling any omitted buffer or index with the channel's
 * ACSC_NONE value. Only the five-argument ReadScalar and the buffer form of ReadMatrix call the
 * channel. Both take the same static lock, so scalar and matrix reads made through this class
 * never overlap across threads. A null channel yields default(T), which is 0 for the numeric
 * reads, or null for a matrix.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Motion.Acs
{
    public static class AcsChannelUtils
    {
        #region Constants (1) 

        //lock object - ReadVariableAsMatrix uses an internal buffer which must be synchronized
        private static readonly object lockObject = new object();

        #endregion Constants 

        #region Methods (24) 

        // Public Methods (12) 

        public static double ReadDouble(SPIIPLUSCOM450Lib.IChannel channel, string variable)
        {
            // Without a buffer argument, ACSC_NONE is sent as the buffer and as both indices.
            return ReadScalar<double>(channel, variable);
        }
        
        public static double ReadDouble(SPIIPLUSCOM450Lib.IChannel channel, int buffer, string variable)
        {
            return ReadScalar<double>(channel, buffer, variable);
        }

        /// <summary>
        /// The single index fills the first index slot, and the second slot is sent as ACSC_NONE.
        /// </summary>
        public static double ReadDouble(SPIIPLUSCOM450Lib.IChannel channel, string variable, int index)
        {
            return ReadScalar<double>(channel, variable, index);
        }

        public static double ReadDouble(SPIIPLUSCOM450Lib.IChannel channel, int buffer, string variable, int index)
        {
            return ReadScalar<double>(channel, buffer, variable, index);
        }

        public static double ReadDouble(SPIIPLUSCOM450Lib.IChannel channel, string variable, int index1, int index2)
        {
            return ReadScalar<double>(channel, variable, index1, index2);
        }

        public static double ReadDouble(SPIIPLUSCOM450Lib.IChannel channel, int buffer, string variable, int index1, int index2)
        {
            return ReadScalar<double>(channel, buffer, variable, index1, index2);
        }

        /// <summary>
        /// Returns null when the channel is null or when the result is neither a T[,] nor an
        /// object[,].
        /// </summary>
        public static double[,] ReadDoubleMatrix(SPIIPLUSCOM450Lib.IChannel channel, string variable)
        {
            return ReadMatrix<double>(channel, variable);
        }
 
        public static double[,] ReadDoubleMatrix(SPIIPLUSCOM450Lib.IChannel channel, int buffer, string variable)
        {
            return ReadMatrix<double>(channel, buffer, variable);
        }

        public static int ReadInt32(SPIIPLUSCOM450Lib.IChannel channel, string variable)
        {
            return ReadScalar<int>(channel, variable);
        }

        public static int ReadInt32(SPIIPLUSCOM450Lib.IChannel channel, int buffer, string variable)
        {
            return ReadScalar<int>(channel, buffer, variable);
        }

        public static int ReadInt32(SPIIPLUSCOM450Lib.IChannel channel, string variable, int index)
        {
            return ReadScalar<int>(channel, variable, index);
        }

        public static int ReadInt32(SPIIPLUSCOM450Lib.IChannel channel, int buffer, string variable, int index)
        {
            return ReadScalar<int>(channel, buffer, variable, index);
        }

        public static int ReadInt32(SPIIPLUSCOM450Lib.IChannel channel, string variable, int index1, int index2)
        {
            return ReadScalar<int>(channel, variable, index1, index2);
        }

        public static int ReadInt32(SPIIPLUSCOM450Lib.IChannel channel, int buffer, string variable, int index1, int index2)
        {
            return ReadScalar<int>(channel, buffer, variable, index1, index2);
        }

        // Private Methods (12) 

        [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
        private static T[,] ReadMatrix<T>(SPIIPLUSCOM450Lib.IChannel channel, string variable)
        {
            if (channel == null)
            {
                return null;
            }

            // ACSC_NONE is read from the channel itself and used as the buffer value for a
            // buffer-less matrix read.
            int None = channel.ACSC_NONE;
            return ReadMatrix<T>(channel, None, variable);
        }

        [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
        private static T[,] ReadMatrix<T>(SPIIPLUSCOM450Lib.IChannel channel, int buffer, string variable)
        {
            if (channel == null)
            {
                return null;
            }

            int None = channel.ACSC_NONE;
            object data;
            // The lock is held only around the COM call; the conversion below works on the
            // returned object and needs no lock.
            lock (lockObject)
            {
                data = channel.ReadVariableAsMatrix(variable, buffer, None, None, None, None);
            }

            //because of casting problems with converting the return value to a
            //T[,], convert the return value to T[,] first
            T[,] result = data as T[,];
            // If the call returns an object[,] instead of a T[,], the elements are copied into a
            // new T[,] of the same shape. Array.Copy walks both arrays in row-major order and
            // unboxes each element, so each must be a boxed T or the copy throws
            // InvalidCastException.
            if (result == null)
            {
                object[,] tmpData = data as object[,];
                if (tmpData != null)
                {
                    result = new T[tmpData.GetLength(0), tmpData.GetLength(1)];
                    Array.Copy(tmpData, result, tmpData.Length);
                }
            }
            return result;
        }

        [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
        private static T ReadScalar<T>(SPIIPLUSCOM450Lib.IChannel channel, string variable)
        {
            if (channel == null)
            {
                return default(T);
            }

            int None = channel.ACSC_NONE;
            // Both indices become ACSC_NONE for a plain scalar.
            return ReadScalar<T>(channel, None, variable, None, None);
        }

        [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
        private static T ReadScalar<T>(SPIIPLUSCOM450Lib.IChannel channel, string variable, int index1)
        {
            if (channel == null)
            {
                return default(T);
            }

            int None = channel.ACSC_NONE;
            return ReadScalar<T>(channel, None, variable, index1, None);
        }

        [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
        private static T ReadScalar<T>(SPIIPLUSCOM450Lib.IChannel channel, string variable, int index1, int index2)
        {
            if (channel == null)
            {
                return default(T);
            }

            int None = channel.ACSC_NONE;
            return ReadScalar<T>(channel, None, variable, index1, index2);
        }

        [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
        private static T ReadScalar<T>(SPIIPLUSCOM450Lib.IChannel channel, int buffer, string variable)
        {
            if (channel == null)
            {
                return default(T);
            }

            int None = channel.ACSC_NONE;
            return ReadScalar<T>(channel, buffer, variable, None, None);
        }

        [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
        private static T ReadScalar<T>(SPIIPLUSCOM450Lib.IChannel channel, int buffer, string variable, int index1)
        {
            if (channel == null)
            {
                return default(T);
            }

            int None = channel.ACSC_NONE;
            return ReadScalar<T>(channel, buffer, variable, index1, None);
        }

        private static T ReadScalar<T>(SPIIPLUSCOM450Lib.IChannel channel, int buffer, string variable, int index1, int index2)
        {
            if (channel == null)
            {
                return default(T);
            }

            object scalar;
            // Uses the same lock as ReadMatrix, so a scalar read waits for any matrix read in
            // progress.
            lock (lockObject)
            {
                scalar = channel.ReadVariableAsScalar(variable, buffer, index1, index2);
            }
            // This is an unboxing cast, so T must match the boxed type exactly. A boxed double
            // read through ReadInt32, for instance, throws InvalidCastException rather than being
            // converted.
            return (T)scalar;
        }

        #endregion Methods 
    }
}
