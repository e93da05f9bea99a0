using System;

using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    /// <summary>
    /// Class EllalinCanDS301ProgrammingProfile.
    /// </summary>
    internal class EllalinCanDS301ProgrammingProfile : IDS301ProgrammingProfile
    {
        private const ushort VerifyConfigurationIndex = 0x1020;

        private IDS301Device ds301Device;
        private DeviceConfiguration deviceConfiguration;

        /// <summary>
        /// Gets the dictionary.
        /// </summary>
        /// <value>The dictionary.</value>
        public ObjectDictionary Dictionary
        {
            get { return (deviceConfiguration.Dictionary); }
        }

        /// <summary>
        /// Gets the node id.
        /// </summary>
        /// <value>The node id.</value>
        public byte NodeId
        {
            get
            {
                if(ds301Device != null)
                {
                    return (ds301Device.NodeId);
                }

                return (0);
            }
        }

        /// <summary>
        /// Initializes the specified node.
        /// </summary>
        /// <param name="node">The node.</param>
        public void Initialize(IDS301Device node)
        {
            ds301Device = node;
            deviceConfiguration = node.Configuration;
        }

        #region IDS301ProgrammingProfile Members

        /// <summary>
        /// Determines whether the specified programming profile feature is supported. Only verify configuration is recognized,
        /// and only when the dictionary holds its array object.
        /// </summary>
        /// <param name="feature">The programming profile feature.</param>
        /// <returns>
        /// 	<c>true</c> if the specified programming profile feature is supported; otherwise, <c>false</c>.
        /// </returns>
        public bool IsProgrammingProfileFeatureSupported(ProgrammingProfileFeature feature)
        {
            if(feature == ProgrammingProfileFeature.VerifyConfiguration
               && Dictionary[VerifyConfigurationIndex] is ArrayObject)
            {
                return true;
            }

            return (false);
        }

        /// <summary>
        /// Creates the feature not supported exception.
        /// </summary>
        /// <param name="communicationProfileObject">The communication profile object.</param>
        /// <returns></returns>
        private ProgrammingProfileFeatureNotSupportedException NewCpFeatureNotSupportedException(string communicationProfileObject)
        {
            string info = string.Format(
                "{0} object is not supported by node ({1})",
                communicationProfileObject,
                NodeId.ToString("X"));

            return (new ProgrammingProfileFeatureNotSupportedException(info));
        }

        /// <summary>
        /// Gets a value indicating whether verify configuration is supported.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if verify configuration is supported; otherwise, <c>false</c>.
        /// </value>
        public bool IsVerifyConfigurationSupported
        {
            get { return (IsProgrammingProfileFeatureSupported(ProgrammingProfileFeature.VerifyConfiguration)); }
        }

        /// <summary>
        /// Gets or sets the verify configuration date time.
        /// </summary>
        /// <value>The verify configuration date time.</value>
        public DateTime VerifyConfigurationDateTime
        {
            get
            {
                if(!IsVerifyConfigurationSupported)
                {
                    throw (NewCpFeatureNotSupportedException("Verify Configuration"));
                }

                Sdo sdo = new Sdo(NodeId, VerifyConfigurationIndex, 1, 4);

                ds301Device.SdoRead(sdo);

                // 4 byte days
                uint value1 = BitConverter.ToUInt32(sdo.Data, 0);

                // 4 byte ms
                sdo.SubIndex = 2;
                ds301Device.SdoRead(sdo);

                uint value2 = BitConverter.ToUInt32(sdo.Data, 0);

                TimeOfDay time =
                    new TimeOfDay(Convert.ToInt32(value2), Convert.ToInt32(value1));

                return (time.ToDateTime());
            }

            set
            {
                if(!IsVerifyConfigurationSupported)
                {
                    throw (NewCpFeatureNotSupportedException("Verify Configuration"));
                }

                TimeOfDay time = new TimeOfDay(value);

                Sdo sdo = new Sdo(NodeId, VerifyConfigurationIndex, 1, BitConverter.GetBytes(Convert.ToUInt32(time.Days)));

                ds301Device.SdoWrite(sdo);

                sdo = new Sdo(NodeId, VerifyConfigurationIndex, 2, BitConverter.GetBytes(Convert.ToUInt32(time.Milliseconds)));

                ds301Device.SdoWrite(sdo);
            }
        }

        #endregion
    }
}
