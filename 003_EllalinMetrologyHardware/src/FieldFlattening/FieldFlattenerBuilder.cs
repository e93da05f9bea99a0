using System;
using System.IO;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;

namespace Ellalin.Metrology.Hardware.FieldFlattening
{
	/// <summary>
	/// Builds a field flattener based upon a configuration file.
	/// </summary>
	public static class FieldFlattenerBuilder
	{
		private static readonly ILog log = LogManager.GetLogger(typeof (FieldFlattenerBuilder));
		/// <summary>
		/// Builds the field flattener.
		/// </summary>
		/// <param name="config">The configuration file settings.</param>
		/// <returns>Field Flattener to use</returns>
		public static FieldFlattener BuildFieldFlattener(ConfigurationSettings config)
		{
			ConfigurationSection fieldFlatteningSection = config.GetSection(@"\FieldFlattening");
			if (fieldFlatteningSection != null)
			{
				if (log.IsInfoEnabled)
				{
					log.Info("Building Field Flattening Matrix Dictionary");
				}
				string fullPath = Path.GetFullPath(fieldFlatteningSection.GetValue("ConfigFile"));
				var dictionary = new MatrixFileMap();
				dictionary.DictionaryFilePath = fullPath;
				dictionary.SyncDictionaryToFile();
				var fieldFlattener = new FieldFlattener(dictionary);
				bool filterRatios;
				Boolean.TryParse(fieldFlatteningSection.GetValue("FilterRatioArrays"), out filterRatios);
				fieldFlattener.FilterRatioArrays = filterRatios;
				return fieldFlattener;
			}
			return null;
		}
	}
}
