using System;
using Ellalin.Metrology.Can.DS301;

namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary>
    /// Represents a communication object dictionary
    /// </summary>
    public class CommunicationVarObject
    {
        #region FIELD

        readonly VarObject varObject;

        PdoMap rPdoMap;
        PdoVarObject rPdoVar;

        PdoMap tPdoMap;
        PdoVarObject tPdoVar;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationVarObject"/> class.
        /// </summary>
        /// <param name="transmitMaps">The transmit maps.</param>
        /// <param name="receiveMaps">The receive maps.</param>
        /// <param name="varObj">The var obj.</param>
        public CommunicationVarObject(ReadOnlyPdoMapCollection transmitMaps, ReadOnlyPdoMapCollection receiveMaps, VarObject varObj)
        {
            #region Validate Input

            if (transmitMaps == null)
            {
                throw new ArgumentNullException("transmitMaps", "Transmit pdo map collection is a null reference.");
            }

            if (receiveMaps == null)
            {
                throw new ArgumentNullException("receiveMaps", "Receive pdo map collection is a null reference.");
            }

            if (varObj == null)
            {
                throw new ArgumentNullException("varObj", "Var object is a null reference.");
            }
            #endregion

            varObject = varObj;

            SetPdoMapping(transmitMaps, receiveMaps);
        }

        public VarObject DictionaryObject
        {
            get { return varObject; }
        }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>The index.</value>
        [CLSCompliant(false)]
        public ushort Index
        {
            get { return varObject.Index; }
        }

        /// <summary>
        /// Gets the sub index.
        /// </summary>
        /// <value>The sub index.</value>
        public byte SubIndex
        {
            get { return varObject.SubIndex; }
        }

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>The type of the data.</value>
        [CLSCompliant(false)]
        public ushort DataType
        {
            get { return varObject.DataType; }
        }

        /// <summary>
        /// Gets the high limit.
        /// </summary>
        /// <value>The high limit.</value>
        public string HighLimit
        {
            get { return varObject.HighLimit; }
        }

        /// <summary>
        /// Gets the low limit.
        /// </summary>
        /// <value>The low limit.</value>
        public string LowLimit
        {
            get { return varObject.LowLimit; }
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <value>The default value.</value>
        public string DefaultValue
        {
            get { return varObject.DefaultValue; }
        }

        /// <summary>
        /// Gets the parameter value.
        /// </summary>
        /// <value>The parameter value.</value>
        public string ParameterValue
        {
            get { return varObject.ParameterValue; }
        }

        /// <summary>
        /// Gets the type of the object access.
        /// </summary>
        /// <value>The type of the object access.</value>
        public DictionaryEntryAccessType AccessType
        {
            get { return varObject.AccessType; }
        }

        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <value>The size.</value>
        public int Size
        {
            get
            {
                return varObject.SizeInBytes;
            }
        }

        /// <summary>
        /// Gets the name of the parameter.
        /// </summary>
        /// <value>The name of the parameter.</value>
        public string ParameterName
        {
            get { return varObject.ParameterName; }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return varObject.Name; }
        }

        /// <summary>
        /// Gets the receive PDO Cob id.
        /// </summary>
        /// <value>The receive PDO cob id.</value>
        [CLSCompliant(false)]
        public uint ReceivePdoCobId
        {
            get
            {
                if (rPdoMap != null)
                {
                    return rPdoMap.CobId;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets the position of the receive PDO.
        /// </summary>
        /// <value>The position of the receive PDO.</value>
        public int ReceivePdoPosition
        {
            get
            {
                if (rPdoMap != null && rPdoVar != null)
                {
                    return rPdoVar.BytePosition;
                }

                return -1;
            }
        }

        /// <summary>
        /// Gets the size of the receive PDO.
        /// </summary>
        /// <value>The size of the receive PDO.</value>
        public int ReceivePdoSize
        {
            get
            {
                if (rPdoMap != null && rPdoVar != null)
                {
                    return rPdoVar.SizeInBytes;
                }

                return -1;
            }
        }

        /// <summary>
        /// Gets he number of receive PDO mapped objects.
        /// </summary>
        /// <value>The receive PDO mapped objects.</value>
        public int NumberOfReceivePdoMappedObjects
        {
            get
            {
                if (rPdoMap != null && rPdoMap.IsEnabled)
                {
                    return rPdoMap.NumberOfMappedObjects;
                }

                return -1;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is recive PDO mapped].
        /// </summary>
        /// <value><c>true</c> if [is recive PDO mapped]; otherwise, <c>false</c>.</value>
        public bool IsReceivePdoMapped
        {
            get
            {
                if (rPdoVar != null && rPdoMap.IsEnabled)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the transmit PDO Cob id.
        /// </summary>
        /// <value>The transmit PDO cob id.</value>
        [CLSCompliant(false)]
        public uint TransmitPdoCobId
        {
            get
            {
                if (tPdoMap != null)
                {
                    return tPdoMap.CobId;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets the position of the transmit PDO.
        /// </summary>
        /// <value>The position of the transmit PDO.</value>
        public int TransmitPdoPosition
        {
            get
            {
                if (tPdoMap != null && tPdoVar != null)
                {
                    return tPdoVar.BytePosition;
                }

                return -1;
            }
        }

        /// <summary>
        /// Gets the size of the transmit PDO.
        /// </summary>
        /// <value>The size of the transmit PDO.</value>
        public int TransmitPdoSize
        {
            get
            {
                if (tPdoMap != null && tPdoVar != null)
                {
                    return tPdoVar.SizeInBytes;
                }

                return -1;
            }
        }

        /// <summary>
        /// Gets he number of transmit PDO mapped objects.
        /// </summary>
        /// <value>The transmit PDO mapped objects.</value>
        public int NumberOfTransmitPdoMappedObjects
        {
            get
            {
                if (tPdoMap != null)
                {
                    return tPdoMap.NumberOfMappedObjects;
                }

                return -1;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is trasmit PDO mapped].
        /// </summary>
        /// <value><c>true</c> if [is trasmit PDO mapped]; otherwise, <c>false</c>.</value>
        public bool IsTransmitPdoMapped
        {
            get
            {
                if (tPdoVar != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is transmit PDO RTR allowed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is transmit PDO RTR allowed; otherwise, <c>false</c>.
        /// </value>
        public bool IsTransmitPdoRtrAllowed
        {
            get
            {
                if (tPdoMap != null && tPdoMap.RtrAllowed)
                {
                    return true;
                }

                return false;
            }
        }

        private void SetPdoMapping(ReadOnlyPdoMapCollection transmitMaps, ReadOnlyPdoMapCollection receiveMaps)
        {
            //rpdo            
            rPdoMap = receiveMaps[varObject.Name];

            if (rPdoMap != null)
            {
                rPdoVar = rPdoMap.GetPdoVar(varObject.Name);
            }

            //tpdo
            tPdoMap = transmitMaps[varObject.Name];

            if (tPdoMap != null)
            {
                tPdoVar = tPdoMap.GetPdoVar(varObject.Name);
            }
        }
    }
}
