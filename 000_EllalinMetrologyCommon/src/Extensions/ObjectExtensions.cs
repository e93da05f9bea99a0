namespace Ellalin.Metrology.Common.Extensions
{
  /// <summary>
  /// Extension methods on any object.
  /// </summary>
  public static class ObjectExtensions
  {
    /// <summary>
    /// True when the reference is null.
    /// </summary>
    public static bool IsNull(this object value)
    {
      return value == null;
    }
  }
}
