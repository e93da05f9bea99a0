/*
 * Holds the baud rate, connect retry count and connect retry delay for a simulated CANopen network
 * as plain read-write values with no range checks.
 */
namespace Ellalin.Metrology.Can.Network.Virtual {
	public class VirtualCanOpenNetworkSettings {
		#region Fields

		public const int DefaultBaudRate = 1000;
		public const int DefaultConnectRetryCount = 3;
		public const int DefaultConnectRetryDelay = 2000;

		private int baudRate;
		private int connectRetryCount;
		private int connectRetryDelay;

		#endregion

		#region Constructors

		/// <summary>
		/// Only the baud rate is set here, so the retry count and delay stay at the int default of
		/// zero until a caller assigns them.
		/// </summary>
		public VirtualCanOpenNetworkSettings() {
			baudRate = DefaultBaudRate;
		}

		#endregion

		public int BaudRate {
			get { return baudRate; }
			set { baudRate = value; }
		}
		public int ConnectRetryCount {
			get { return connectRetryCount; }
			set { connectRetryCount = value; }
		}
		public int ConnectRetryDelay {
			get { return connectRetryDelay; }
			set { connectRetryDelay = value; }
		}
	}
}
