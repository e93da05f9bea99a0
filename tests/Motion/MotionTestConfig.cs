/*
 * Locates the config/Motion folder and builds controllers from its files for the motion tests.
 * Directory searches upward from the test run's base directory; if that fails, it searches from
 * the folder this source file was compiled in. This lets tests run both from build output and from
 * the source tree. Axis and CoordinateSystem find members by label and throw ArgumentException
 * when nothing matches.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Factory;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Tests.Motion
{
    /// <summary>
    /// Finds the sample motion configurations (config/Motion) and builds controllers from them.
    /// </summary>
    internal static class MotionTestConfig
    {
        public static string Directory
        {
            get
            {
                // The search is repeated on every access; nothing is cached.
                string found = Find(AppDomain.CurrentDomain.BaseDirectory) ?? Find(SourceDirectory());
                if (found == null)
                {
                    throw new DirectoryNotFoundException("config/Motion not found");
                }

                return found;
            }
        }

        public static string PathOf(string fileName)
        {
            return Path.Combine(Directory, fileName);
        }

        public static ConfigurationSettings Load(string fileName)
        {
            return new ConfigurationSettings(PathOf(fileName));
        }

        public static IController Build(string fileName)
        {
            // The file overload also passes Directory to the builder; the settings overload below
            // passes only settings and devices.
            return new MotionBuilder().BuildController(PathOf(fileName), Directory, new HardwareDeviceCollection());
        }

        public static IController Build(ConfigurationSettings settings)
        {
            return new MotionBuilder().BuildController(settings, new HardwareDeviceCollection());
        }

        /// <summary>
        /// A linear search that returns the first axis whose label matches exactly (ordinal,
        /// case-sensitive ==).
        /// </summary>
        public static IAxis Axis(IController controller, string label)
        {
            foreach (IAxis axis in controller.Axes)
            {
                if (axis.Label == label)
                {
                    return axis;
                }
            }

            throw new ArgumentException("No axis " + label);
        }

        public static IAxisCoordinateSystem CoordinateSystem(IAxis axis, string label)
        {
            foreach (IAxisCoordinateSystem cs in axis.CoordinateSystems)
            {
                if (cs.Label == label)
                {
                    return cs;
                }
            }

            throw new ArgumentException("No coordinate system " + label);
        }

        private static string Find(string start)
        {
            // Walks from start up to the filesystem root and returns the nearest folder, start
            // included, that has a config/Motion subfolder.
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "config", "Motion");
                if (System.IO.Directory.Exists(candidate))
                {
                    return candidate;
                }
            }

            return null;
        }

        /// <summary>
        /// CallerFilePath fills path with this file's compile-time path, so the search can start in
        /// the source tree.
        /// </summary>
        private static string SourceDirectory([CallerFilePath] string path = "")
        {
            return Path.GetDirectoryName(path);
        }
    }
}
