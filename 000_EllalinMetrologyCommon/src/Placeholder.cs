namespace Ellalin.Metrology.Common
{
}
