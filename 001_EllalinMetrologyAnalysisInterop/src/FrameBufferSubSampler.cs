/*
 * Subsamples frame buffers through a native sampler. Its scale and its skip or bin mode are set
 * through properties before Sample is called. Both Sample overloads and the scale setter check the
 * sampler's last error and throw it as an exception.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class FrameBufferSubSampler : IDisposable
    {
        private Ellalin.Metrology.Analysis.Core.FrameBufferSubSampler* sampler;
        /// <summary>
        /// These values must match the native SampleMode, because the mode getter and setter
        /// convert between the two by numeric cast.
        /// </summary>
        public enum SampleMode : int
        {
            Bin = 1,
            Skip = 0,
        }
        /// <summary>
        /// Samples inputFrame of inputBuffer into destinationFrame of sampledBuffer. The other
        /// overload passes no frame indices.
        /// </summary>
        public void Sample(FrameBuffer inputBuffer, FrameBuffer sampledBuffer, int inputFrame, int destinationFrame)
        {
            Ellalin.Metrology.Analysis.Core.interop.Sample(sampler, inputBuffer.InternalFrameBuffer, sampledBuffer.InternalFrameBuffer, inputFrame, destinationFrame);
            if (!sampler->GetLastError().Success())
                throw sampler->GetLastError().CreateException();
        }
        public void Sample(FrameBuffer inputBuffer, FrameBuffer sampledBuffer)
        {
            Ellalin.Metrology.Analysis.Core.interop.Sample(sampler, inputBuffer.InternalFrameBuffer, sampledBuffer.InternalFrameBuffer);
            if (!sampler->GetLastError().Success())
                throw sampler->GetLastError().CreateException();
        }
        /// <summary>
        /// Reads come straight from the native sampler with no cache. A scale the native side
        /// rejects surfaces as an exception from the setter.
        /// </summary>
        public int SampleScale
        {
            get
            {
                return Ellalin.Metrology.Analysis.Core.FrameBufferSubSampler.interop.GetSampleScale(sampler);
            }
            set
            {
                Ellalin.Metrology.Analysis.Core.interop.SetSampleScale(sampler, value);
                if (!sampler->GetLastError().Success())
                    throw sampler->GetLastError().CreateException();
            }
        }
        public SampleMode SamplingMode
        {
            get
            {
                return (SampleMode)Ellalin.Metrology.Analysis.Core.FrameBufferSubSampler.interop.GetSamplingMode(sampler);
            }
            set
            {
                Ellalin.Metrology.Analysis.Core.interop.SetSamplingMode(sampler, (Ellalin.Metrology.Analysis.Core.FrameBufferSubSampler.SampleMode)value);
            }
        }
        public Ellalin.Metrology.Analysis.Core.FrameBufferSubSampler* GetInternalSampler()
        {
            var t = sampler;
            if (t == null)
                throw new ObjectDisposedException("FrameBufferSubSampler has already been disposed.");
            return t;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
