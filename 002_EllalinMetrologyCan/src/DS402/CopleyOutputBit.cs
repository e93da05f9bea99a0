/*
 * Routes the base output bit's digital-output reads and writes to the device's Copley-specific
 * calls. The output number and inversion flag are passed unchanged to DS402OutputBit.
 */
namespace Ellalin.Metrology.Can.DS402
{
    public class CopleyOutputBit : DS402OutputBit
    {
        public CopleyOutputBit(DS402Device device, int outputNumber, bool invert) 
            : base(device, outputNumber, invert)
        {
        }

        [System.CLSCompliant(false)]
        protected override uint ReadDigitalOutputs()
        {
            return device.ReadCopleyDigitalOutputs();
        }

        [System.CLSCompliant(false)]
        protected override void WriteDigitalOutputs(uint outputs)
        {
            device.WriteCopleyDigitalOutputs(outputs);
        }
    }
}
