/*
 * Lets property grids show a mapped-object collection as a one-line summary while keeping it
 * expandable. String conversion gives the element count, or empty text for null, and other targets
 * fall to ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Ellalin.Metrology.Can.Configuration
{
	public class PdoVarObjectCollectionTypeConverter : ExpandableObjectConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			if (destinationType == typeof(string)) 
			{
				// This is a direct cast, so a non-null value of another type throws
				// InvalidCastException.
				PdoVarObjectCollection varObjCol = (PdoVarObjectCollection)value;
				if ( varObjCol == null)
				{
					return string.Empty;
				}
				else
				{
					return "Mapped Objects, count - " + varObjCol.Count;
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
