/*
 * Motion contract (Ellalin.Metrology.Motion.Interfaces): looks localized strings up by key in the
 * named resources of the motion assembly. The assembly ships no resources, so a missing table
 * or key gives back the key itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;

namespace Ellalin.Metrology.Motion.Interfaces
{
    public static class MotionResources
    {
        private static readonly Dictionary<string, ResourceManager> managers = new Dictionary<string, ResourceManager>();

        public static string GetString(string baseName, string key)
        {
            ResourceManager manager;
            lock (managers)
            {
                if (!managers.TryGetValue(baseName, out manager))
                {
                    manager = new ResourceManager(baseName, typeof(MotionResources).Assembly);
                    managers.Add(baseName, manager);
                }
            }

            try
            {
                return manager.GetString(key, CultureInfo.CurrentUICulture) ?? key;
            }
            catch (MissingManifestResourceException)
            {
                return key;
            }
        }
    }
}
