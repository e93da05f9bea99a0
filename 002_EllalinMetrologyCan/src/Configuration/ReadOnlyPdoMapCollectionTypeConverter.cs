using System;
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration
{
  /// <summary>
  /// Type converter for a ReadOnlyPdoMapCollection.
  /// </summary>
  public class ReadOnlyPdoMapCollectionTypeConverter : ExpandableObjectConverter
  {
    /// <summary>
    /// Converts to the specified destination type.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="culture"></param>
    /// <param name="value"></param>
    /// <param name="destinationType"></param>
    /// <returns></returns>
    public override object ConvertTo(
      ITypeDescriptorContext context,
      System.Globalization.CultureInfo culture,
      object value,
      Type destinationType)
    {
      if (destinationType == null)
        throw new ArgumentNullException("destinationType");

      if (destinationType == typeof(string))
      {
        ReadOnlyPdoMapCollection rop = (ReadOnlyPdoMapCollection)value;
        if (rop == null)
          return string.Empty;
        else
          return "PdoMaps, count - " + rop.Count;

      }
      else
        return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
