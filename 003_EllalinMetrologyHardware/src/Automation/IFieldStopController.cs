using System;

using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Automation
{
    /// <summary>
    /// This interface provides methods for control of a field Stop
    /// </summary>
		public interface IFieldStopController : Ellalin.Metrology.Instrument.Interfaces.Component.IHardwareDevice
    {
			/// <summary>
			/// Gets The Collection of Stop Positions available
			/// </summary>
			/// <value></value>
			ReadOnlyFieldStopPositionCollection FieldStops { get;  }

			/// <summary>
			/// Selected Stop Position
			/// </summary>
			/// <value></value>
			FieldStopPosition SelectedFieldStop { get;  }

			/// <summary>
			/// Retrieves the current FieldStop
			/// </summary>
			FieldStopPosition CurrentFieldStop { get;  }

			
			/// <summary>
			/// Gets True if the controller is motorized, otherwise false
			/// </summary>
			/// <value></value>
			bool IsMotorized { get;  }

			/// <summary>
			/// Retrieves the Number of Stop Positions Available
			/// </summary>
			/// <value></value>
			int NumberOfPositions { get;  }
			

			/// <summary>
			///True if the Stop controller is encoded, otherwise false.
			/// </summary>
			/// <value></value>
			bool IsEncoded { get;  }
						
            /// <summary>
            /// Moves the Stop to the specified position
            /// </summary>
            /// <param name="position"></param>
            void Move(FieldStopPosition position);

            /// <summary>
            /// Begins an asynchronous operation to move the field Stop.
            /// </summary>
            /// <param name="position">The target Stop position.</param>
            /// <param name="callback">A function delegate called when the operation completes.</param>
            /// <param name="asyncState">An object provided by the client that represents the status.</param>
            /// <returns>An asynchronous operation instance.</returns>
            IAsyncResult BeginMove(FieldStopPosition position, AsyncCallback callback, object asyncState);

            /// <summary>
            /// Ends an asynchronous field Stop operation.
            /// </summary>
            /// <param name="asyncResult">The asynchronous operation instance.</param>
            void EndMove(IAsyncResult asyncResult);

			/// <summary>
			/// Notifies the listeners that an position has just been changed.
			/// </summary>
			event EventHandler FieldStopChanged;


            /// <summary>
            /// Notifies listeners of the hardware layer that an Field Stop position is about to be changed.
            /// </summary>
            /// <remarks>Exceptions thrown by listeners will be ignored.</remarks>
            event EventHandler FieldStopChanging;
		}
}
