/*
 * Two settable members: a flag and a register name for register-based configuration verification.
 */
namespace Ellalin.Metrology.Can.Network
{
    public interface IVerifyConfigurationByRegister
    {
        bool VerifyConfigurationByComparingRegister
        {
            get;
            set;
        }

        string VerifyConfigurationRegister
        {
            get;
            set;
        }
    }
}
