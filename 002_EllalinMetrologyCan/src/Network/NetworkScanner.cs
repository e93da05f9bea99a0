/*
 * Compares each configured entry of an object dictionary with the value a CANopen device returns
 * over SDO, and reports progress through events. DifferenceScan walks the dictionary's VarObjects.
 * Array sub-indexes must pass a flag check and an SDO existence check before VarDifferenceScan
 * reads and compares them. VarDifferenceScan turns the configured string into bytes, compares them
 * with the response and adds each differing entry to the result. All scan errors pass through
 * OnScanErrorEvent. It throws unless a handler sets IgnoreEvent, so one failed read ends the whole
 * scan by default. Three flags, shared by both scan methods, decide which entries are read and
 * whether difference events are raised.
 */
using System;

using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Can.Network {
	/// <summary>
	/// NetworkScanner is a class for scanning and reporting the differences found between devices in a CAN network.
	/// The class will report the differences using events to an application. This scanner class uses a 
	/// Device object that contains an object dictionary interface.
	/// </summary>
	public class NetworkScanner {
		#region Fields

		/// <summary>
		/// Only decides whether ParameterDifference is raised. The returned collection and the
		/// return values are the same either way.
		/// </summary>
		private bool generateDifferenceEvents;
		/// <summary>
		/// When true, PDO mapping sub-indexes past the number of mapped objects are not read.
		/// </summary>
		private bool skipUnusedPdoMappingObjects;
		/// <summary>
		/// Defaults to false, which skips every entry that has no configured value.
		/// </summary>
		private bool includeEmptyParameterValue;

		#region Events

		/// <summary>
		/// Backing delegates for the explicit add/remove event accessors. They are null until a
		/// handler subscribes.
		/// </summary>
		private EventHandler startScan;
		private EventHandler endScan;
		private EventHandler<ParameterValueDifferenceEventArgs> parameterDifference;
		private EventHandler<NetworkScanErrorEventArgs> scanError;
		private EventHandler<ScanEntryEventArgs> scanningEntry;

		#endregion

		#endregion

		#region Constructors

		public NetworkScanner() {
			generateDifferenceEvents = true;
			skipUnusedPdoMappingObjects = true;
		}

		#endregion

		#region Properties

		public bool DifferenceEventsEnabled {
			get { return generateDifferenceEvents; }
			set { generateDifferenceEvents = value; }
		}

		public bool SkipUnusedPdoMappingObjects {
			get { return skipUnusedPdoMappingObjects; }
			set { skipUnusedPdoMappingObjects = value; }
		}

		public bool IncludeEmptyParameterValue {
			get { return includeEmptyParameterValue; }
			set { includeEmptyParameterValue = value; }
		}

		#endregion

		#region Events

		public event EventHandler StartScan {
			add { startScan += value; }
			remove { startScan -= value; }
		}

		public event EventHandler EndScan {
			add { endScan += value; }
			remove { endScan -= value; }
		}

		public event EventHandler<ParameterValueDifferenceEventArgs> ParameterDifference {
			add { parameterDifference += value; }
			remove { parameterDifference -= value; }
		}

		public event EventHandler<NetworkScanErrorEventArgs> ScanError {
			add { scanError += value; }
			remove { scanError -= value; }
		}

		public event EventHandler<ScanEntryEventArgs> ScanningEntry {
			add { scanningEntry += value; }
			remove { scanningEntry -= value; }
		}

		#endregion

		#region Methods

		#region Public Methods

		[CLSCompliant(false)]
		public ReadOnlyDictionaryObjectCollection DifferenceScan(IDS301Device node) {
			// Uses the device's own dictionary for both the expected values and the entry list.
			return DifferenceScan(node, node.Dictionary);
		}

		[CLSCompliant(false)]
		public ReadOnlyDictionaryObjectCollection DifferenceScan(IDS301Device node, ObjectDictionary od) {
			if (node == null)
				throw new ArgumentNullException("node", "DS301 device is a null reference.");

			if (od == null)
				throw new ArgumentNullException("od", "Object dictionary is a null reference.");

			// Raise OnStartScan event
			OnStartScan();

			DictionaryObjectCollection result = new DictionaryObjectCollection();
			// Get list of current VarObjects from object dictionary and iterate over list
			ReadOnlyVarObjectCollection scanList = od.VarObjects;
			// Declared outside the loop so the data type taken from an array's sub-index 0 carries
			// over to that array's later sub-indexes. It stays 0 until a sub-index 0 is seen.
			ushort dcfDataType = 0;
			foreach( VarObject v in scanList ) {

				// Don't read array parameters unless sub-index is specified
				DictionaryObject objRef = node.Dictionary[v.Index];
				ArrayObject ary = objRef as ArrayObject;
				if( ary != null ) {

					if( v.SubIndex == 0 )
						dcfDataType = v.DataType;

					// A refusing array skips all of its sub-indexes.
					if( !DoesArrayAllowScanning(ary) )
						continue;

					// Does array index exist in the device array record?
					if( !DoesArrayIndexExistOnDevice(node, v, dcfDataType) ) {
						// OnScanErrorEvent throws unless a handler ignores the error, so the
						// continue below runs only for a suppressed error.
						string msg = String.Format("Network scanning error. Object [{0}sub{1}] does not exist on device 0x{2:X}.{3}",
							v.Index.ToString("X"), v.SubIndex.ToString("X"), node.NodeId, Environment.NewLine);
						NetworkScanException exception = new NetworkScanException(msg);
						OnScanErrorEvent(new NetworkScanErrorEventArgs(exception));
						continue;
					}
				}

				// Get the difference value
				bool diff = VarDifferenceScan(node, v);
				// VarDifferenceScan has already raised the entry and difference events, so this
				// step only gathers results.
				if( diff )
					result.Add(v);
			}

			// Raise the OnEndScan event
			OnEndScan();

			return new ReadOnlyDictionaryObjectCollection(result);
		}

		[CLSCompliant(false)]
		public bool VarDifferenceScan(IDS301Device node, VarObject v) {
			// diff stays false when the entry is filtered out, cancelled, or its read fails and
			// the error is ignored.
			bool diff = false;
			byte[] diffValue = null;
			// Determine if target can be read
			if( DoesVarAllowScanning(node.Dictionary, v) ) {
				// Notify of the scanning entry
				ScanEntryEventArgs entryArgs = new ScanEntryEventArgs(v);
				// A handler may set Cancel, which skips the SDO read and reports no difference for
				// this entry.
				OnScanningEntry(entryArgs);
				// Test for client cancel the scanning of this entry.
				if( !entryArgs.Cancel ) {
					Sdo response;
					try {
						// Asks for v.SizeInBytes. The number of bytes actually returned is
						// response.Result.Size.
						response = node.SdoRead(v.Index, v.SubIndex, v.SizeInBytes);
					}
					catch( SdoException exception ) {
						string msg = String.Format("Network scanning error reading entry [{0}sub{1}].{2}{2}{3}",
							v.Index.ToString("X"), v.SubIndex.ToString("X"), Environment.NewLine, exception.Message);
						NetworkScanException netException = new NetworkScanException(msg, exception);
						OnScanErrorEvent(new NetworkScanErrorEventArgs(netException));
						// Runs only after a handler suppressed the error. The failed read is
						// returned as no difference.
						return diff;
					}

					byte[] temp;
					// An empty configured value is reached only when IncludeEmptyParameterValue is
					// set. It becomes zero bytes, so any returned bytes count as a difference
					// unless the string rule below applies.
					if( v.ParameterValue == null || v.ParameterValue.Length == 0 )
						temp = new byte[0];
					else
						// Convert the ParameterValue string to a byte array for comparing and store difference
						temp = DictionaryEntryConverter.GetBytes(v.DataType, v.ParameterValue);

					// For example, an Unsigned16 value converts to 2 bytes. If the device returns
					// 2 bytes they are compared byte by byte; if it returns 4 bytes the entry
					// differs at once.
					if( response.Result.Size != temp.Length ) {
						// For VisibleString, a length mismatch falls back to comparing decoded
						// text, so a shorter device string can still match.
						if( v.DataType == (ushort)DictionaryEntryDataType.VisibleString ) {
							// Occurs when actual underlying data is less than string length
							string stringTemp = DictionaryEntryConverter.ToString(DictionaryEntryDataType.VisibleString, response.Data, null);
							if( stringTemp != v.ParameterValue )
								diff = true;
						}
						else
							diff = true;
					}
					else {
						// Sizes are equal here, so indexing temp is within range. The first
						// mismatch ends the loop.
						for( int i = 0; i < response.Result.Size; i++ ) {
							if( response.Data[i] != temp[i] ) {
								diff = true;
								break;
							}
						}
					}
					// The actual device bytes are captured for every read entry, but they are only
					// passed on through the difference event.
					diffValue = new byte[response.Result.Size];
					Array.Copy(response.Data, 0, diffValue, 0, response.Result.Size);
				}
			}
			// Turning events off does not change the return value.
			if( generateDifferenceEvents ) {
				if( diff )
					OnParameterDifference(new ParameterValueDifferenceEventArgs(v, diffValue));
			}
			
			return diff;
		}

		#endregion

		#region Protected Methods and Event Invokers

		/// <summary>
		/// Raised synchronously on the calling thread, after an optional debug log line.
		/// </summary>
		protected void OnStartScan() {
			if( log.IsDebugEnabled )
				log.Debug("OnStartScan");
			if( startScan != null )
				startScan(this, EventArgs.Empty);
		}

		protected void OnEndScan() {
			if( log.IsDebugEnabled )
				log.Debug("OnEndScan");
			if( endScan != null )
				endScan(this, EventArgs.Empty);
		}

		protected void OnParameterDifference(ParameterValueDifferenceEventArgs e) {
			if( parameterDifference != null )
				parameterDifference(this, e);
		}

		/// <summary>
		/// Handlers receive the same args object that VarDifferenceScan then checks for Cancel.
		/// </summary>
		protected void OnScanningEntry(ScanEntryEventArgs e) {
			if( scanningEntry != null )
				scanningEntry(this, e);
		}

		#endregion
		
		#region Private Methods

		/// <summary>
		/// The first three tests are exclusive. The PDO mapping test runs after them and can only
		/// turn a true into false.
		/// </summary>
		private bool DoesVarAllowScanning(ObjectDictionary od, VarObject v) {
			bool result = true;
			if( (v.ObjFlags & ObjectFlags.RefuseReadOnScan) == ObjectFlags.RefuseReadOnScan ) {
				result = false;
			}
			else if( (v.ParameterValue == null || v.ParameterValue.Length == 0) && !IncludeEmptyParameterValue ) {
				// Most likely a well known entry. Check the flag
				result = false;
			}
			else if( !v.IsReadAllowed ) {
				result = false;
			}
			// For example, with NumberOfMappedObjects = 2, sub-indexes 0 to 2 stay readable and 3
			// and above are skipped. When no PdoMap is found, nothing is skipped.
			if( SkipUnusedPdoMappingObjects && ObjectDictionary.IsPdoMapRecordIndex(v.Index) ) {
				PdoMap pdoMap = od.GetPdoMap(v.Index);
				if( !ReferenceEquals(pdoMap, null) && (v.SubIndex > pdoMap.NumberOfMappedObjects) )
					result = false;
			}
			return result;
		}

		/// <summary>
		/// Only the RefuseReadOnScan flag is consulted for arrays.
		/// </summary>
		private static bool DoesArrayAllowScanning(ArrayObject a) {
			bool result = true;
			if( (a.ObjFlags & ObjectFlags.RefuseReadOnScan) == ObjectFlags.RefuseReadOnScan )
				result = false;
			return result;
		}

		/// <summary>
		/// Returns true only when an SDO read shows the sub-index exists. Any SdoException counts
		/// as absent.
		/// </summary>
		private static bool DoesArrayIndexExistOnDevice(IDS301Device node, VarObject v, ushort dcfDataType) {
			// Get read sub-index value type size
			int rangeSize;
			switch( ObjectDictionary.IsPdoMapRecordIndex(v.Index) ? v.DataType : dcfDataType ) {
				case (ushort)DictionaryEntryDataType.Integer16:
				case (ushort)DictionaryEntryDataType.Unsigned16:
					rangeSize = 2;
					break;

				case (ushort)DictionaryEntryDataType.Integer24:
				case (ushort)DictionaryEntryDataType.Unsigned24:
					rangeSize = 3;
					break;

				case (ushort)DictionaryEntryDataType.Integer32:
				case (ushort)DictionaryEntryDataType.Unsigned32:
				case (ushort)DictionaryEntryDataType.Real32:
					rangeSize = 4;
					break;

				case (ushort)DictionaryEntryDataType.Integer40:
				case (ushort)DictionaryEntryDataType.Unsigned40:
					rangeSize = 5;
					break;

				case (ushort)DictionaryEntryDataType.Unsigned48:
					rangeSize = 6;
					break;

				case (ushort)DictionaryEntryDataType.Integer56:
				case (ushort)DictionaryEntryDataType.Unsigned56:
					rangeSize = 7;
					break;

				case (ushort)DictionaryEntryDataType.Real64:
				case (ushort)DictionaryEntryDataType.Integer64:
				case (ushort)DictionaryEntryDataType.Unsigned64:
					rangeSize = 8;
					break;

				default:
					// Every type not listed, such as 8-bit types, reads 1 byte. rangeSize is
					// therefore always positive and the block below always runs.
					rangeSize = 1;
					break;
			}

			if( rangeSize > 0 ) {
				ulong highestSubIndex = 0;

				// Read sub-index 0 of object
				Sdo sdoIndex = null;

				// Only need to read the single requested PDO record sub-index to test for exception.
				if( ObjectDictionary.IsPdoMapRecordIndex(v.Index) ) {
					try {
						sdoIndex = node.SdoRead(v.Index, v.SubIndex, rangeSize);
						// If reach this point, is valid.
						return true;
					}
					catch( SdoException ) {
						// returned otherwise
						return false;
					}
				}

				// All others get sub-index 0
				try {
					// Other arrays read sub-index 0, which holds the highest sub-index. The read
					// uses the byte width of sub-index 0's configured type.
					sdoIndex = node.SdoRead(v.Index, 0, rangeSize);
				}
				catch( SdoException ) {
					// returned otherwise
					return false;
				}

				// sub-index 0's value is stored LS to MS order
				for( int i = 0; i < rangeSize; i++ ) {
					switch( i ) {
						case 0:
							highestSubIndex += sdoIndex.Data[i];
							break;
						case 1:
							highestSubIndex += (ulong)sdoIndex.Data[i] << 8;
							break;
						case 2:
							highestSubIndex += (ulong)sdoIndex.Data[i] << 16;
							break;
						case 3:
							highestSubIndex += (ulong)sdoIndex.Data[i] << 24;
							break;
						case 4:
							highestSubIndex += (ulong)sdoIndex.Data[i] << 32;
							break;
						case 5:
							highestSubIndex += (ulong)sdoIndex.Data[i] << 40;
							break;
						case 6:
							highestSubIndex += (ulong)sdoIndex.Data[i] << 48;
							break;
						case 7:
							highestSubIndex += (ulong)sdoIndex.Data[i] << 56;
							break;
					}
				}
				if( v.SubIndex <= highestSubIndex )
					return true;
			}
			return false;
		}

		/// <summary>
		/// Used only for the debug lines in OnStartScan and OnEndScan.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(typeof(NetworkScanner));

		/// <summary>
		/// With no subscriber it always throws. With a subscriber it throws unless the handler sets
		/// IgnoreEvent, so callers continue past an error only when it is suppressed.
		/// </summary>
		private void OnScanErrorEvent(NetworkScanErrorEventArgs e) {
			// If no event registered, then don't suppress the exception
			if( scanError != null ) {
				// Raise the event only if a handler is present.
				scanError(this, e);

				// If this event's exception wasn't suppressed, then throw the exception up the call stack.
				if( !e.IgnoreEvent )
					throw e.Exception;
			}
			else {
				// Throw the exception up the stack.
				throw e.Exception;
			}
		}

		#endregion

		#endregion
	}
}
