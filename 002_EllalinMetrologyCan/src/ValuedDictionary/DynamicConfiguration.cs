using System;
using System.Collections.Generic;
using Ellalin.Metrology.Common.Settings;

namespace Ellalin.Metrology.Can.ValuedDictionary
{
    /// <summary>
    /// Sets an object's properties from the keys of a configuration section.
    /// </summary>
    public static class DynamicConfiguration
    {
        /// <summary>
        /// Each key of <paramref name="section"/> not in <paramref name="excludedKeys"/> is set on
        /// <paramref name="target"/> as the property (or one-argument method) of that name. Keys
        /// naming no such member are left for other readers of the section (ErrorTracker, ...).
        /// A null section sets nothing.
        /// </summary>
        public static void Configure(ConfigurationSection section, object target, ICollection<string> excludedKeys)
        {
            if (section == null || target == null)
            {
                return;
            }

            foreach (ConfigurationKey parameter in section.Parameters)
            {
                if (excludedKeys != null && excludedKeys.Contains(parameter.Key))
                {
                    continue;
                }

                object result;
                DynamicCall.TryInvoke(target, parameter.Key, parameter.Value, out result);
            }
        }
    }
}
