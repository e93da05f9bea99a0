using System;
using System.Collections.Generic;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.ValuedDictionary;
using Ellalin.Metrology.Can.EllalinCan;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;

namespace Ellalin.Metrology.Can.Network
{
    /// <summary>
    /// This static class encapsulates the steps that are required to create fully initialized 
    /// instances of classes derived from the CanOpenNetwork class. 
    /// The CanOpenNetwork class is the central controlling class for the CanOpen network.
    /// This factory class should be called to create instances that those CanOpenNetwork 
    /// classes rather than having the user call the CanOpenNetwork class constructor directly.
    /// Doing so will require the user to configure the instances returned. The default 
    /// configuration that is included with this factory will have proper default values that
    /// are sufficient for most use cases.
    /// </summary>

    public static class CanOpenNetworkFactory
    {
        #region Public enums

        /// <summary>
        /// This enum describes the possible CAN network types.
        /// </summary>
        public enum CanOpenNetworkType
        {
            /// <summary>
            /// An invalid CAN network type.
            /// </summary>
            Invalid = 0,

            /// <summary>
            /// A hardware Ellalin CAN network that uses Ellalin PCI CAN cards to communicate with the CAN devices.
            /// </summary>
            EllalinCan = 1,

            /// <summary>
            /// A Virtual CAN network that is has implementation for an OSGATE device.
            /// </summary>
            Virtual = 2,
        }
        #endregion

        #region Public methods

        #region MakeCanOpenNetwork Methods
        /// <summary>
        /// This method is called to create and initialize a CAN Open Network object.
        /// </summary>
        /// <param name="networkSection">ConfigurationSection instance containing the configuration information to be applied to the CanOpenNetwork instance that is created and returned. </param>
        /// <param name="configurationFilePath">The path the configuration file. </param>
        /// <returns>A fully initialized CanOpenNetwork instance.</returns>
        public static CanOpenNetwork MakeCanOpenNetwork(ConfigurationSection networkSection, string configurationFilePath)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Making CANOpen network.");
            }


            CanOpenNetwork network = null;

            // get a string that describes the type of CanOpenNetwork to create
            CanOpenNetworkType ct;
            string style = networkSection.GetValue("NetworkType");
            switch (style)
            {
                case "EllalinCan":
                    ct = CanOpenNetworkType.EllalinCan;
                    break;
                case "Virtual":
                    ct = CanOpenNetworkType.Virtual;
                    break;
                default:
                    ct = CanOpenNetworkType.EllalinCan;
                    break;
            }

            switch (ct)
            {

                case CanOpenNetworkType.EllalinCan:
                    network = EllalinCan.EllalinCanOpenNetworkFactory.MakeCanOpenNetwork(networkSection, configurationFilePath);
                    break;
                case CanOpenNetworkType.Virtual:
                    network = Virtual.VirtualCanOpenNetworkFactory.MakeCanOpenNetwork(networkSection, configurationFilePath);
                    break;

                
                default:
                    break;
            }

            return network;
        }
        #endregion
        
        
        /// <summary>
        /// This method returns an array of default directories that will be searched for DCF files by the creator of the CANOpenNetwork object.
        /// </summary>
        /// <returns>An array of default directories.</returns>
        public static string[] GetDefaultDcfDirectories()
        {
            return (string[]) DefaultDcfDirectories.Clone();
        }

        /// <summary>
        /// This method is called by the factory to set the parameters on a node if the node element specifies them.
        /// </summary>
        /// <param name="nodeSection">Configuration section for the node to create.</param>
        /// <param name="node">The implemented node</param>
        internal static void SetParameters(ConfigurationSection nodeSection, CanNode node)
        {
            if (nodeSection == null || node == null) return;

            //
            // We want to exclude the "Parameters" element, because those have not
            // been setup yet and will throw arguments when we try to configure
            // them.  We want to come back to them later after the node has been completly
            // setup.
            //
            List<string> excludedProperties = new List<string>();
            excludedProperties.Add("Type");
            excludedProperties.Add("CustomType");
            excludedProperties.Add("ConfigureOnInitialize");
            excludedProperties.Add("SleepModeSupported");
            excludedProperties.Add("ProfileNumber");
            excludedProperties.Add("CanNodeType");
            excludedProperties.Add("DCF");
            excludedProperties.Add("DS301Type");
            excludedProperties.Add("CustomType");
            excludedProperties.Add("NodeId");

            DynamicConfiguration.Configure(nodeSection, node, excludedProperties);

            ConfigurationSection paramSection = nodeSection.GetSection("Parameters");
            DynamicConfiguration.Configure(paramSection, node, excludedProperties);
        }

        #endregion

        #region Private vars
        private static readonly Ellalin.Metrology.Common.Logging.ILog log = Ellalin.Metrology.Common.Logging.LogManager.GetLogger(typeof(CanOpenNetworkFactory));
        private static readonly string[] DefaultDcfDirectories = { "Dcf", "Dcfs" };
        /// <summary>
        /// This property contains the default directory that holds DCFs.
        /// </summary>
        public static readonly string DefaultDcfDirectory = DefaultDcfDirectories[0];
        #endregion
    }
}
