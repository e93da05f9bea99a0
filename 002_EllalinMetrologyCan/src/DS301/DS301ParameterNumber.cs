using System;

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// Subindex ranges of the DS301 store (0x1010) and restore (0x1011) parameter objects.
    /// </summary>
    public static class DS301ParameterNumber
    {
        /// <summary>
        /// Subindexes 4 to 127: parameter groups defined by the manufacturer.
        /// </summary>
        public static readonly ParameterNumberRange CompletelyManufacturerSpecificFunction = new ParameterNumberRange(4, 127);

        /// <summary>
        /// An inclusive range of subindexes.
        /// </summary>
        public struct ParameterNumberRange
        {
            private readonly byte min;
            private readonly byte max;

            public ParameterNumberRange(byte min, byte max)
            {
                this.min = min;
                this.max = max;
            }

            public byte Min
            {
                get { return this.min; }
            }

            public byte Max
            {
                get { return this.max; }
            }
        }
    }
}
