/*
 * Declares FtpsiRampStoreQuery, a class with only a public parameterless constructor.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    public class FtpsiRampStoreQuery
    {
        public FtpsiRampStoreQuery()
        {
        }
    }
}
