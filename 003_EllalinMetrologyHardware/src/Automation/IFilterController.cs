using System;

using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Automation
{
	/// <summary>
	/// This interface provides methods for control of a filter controller.
	/// </summary>
    public interface IFilterController : Ellalin.Metrology.Instrument.Interfaces.Component.IHardwareDevice
    {
		/// <summary>
		/// Gets The Collection of Filter Positions available
		/// </summary>
		/// <value></value>
		ReadOnlyFilterPositionCollection Filters { get;  }


		/// <summary>
		/// Selected Filter Position
		/// </summary>
		/// <value></value>
		FilterPosition SelectedFilter { get;  }
			

		/// <summary>
		/// Retrieves the Current Filter Position
		/// </summary>
		FilterPosition CurrentFilter { get;  }
			
		/// <summary>
		/// Gets True if the controller is motorized, otherwise false
		/// </summary>
		/// <value></value>
		bool IsMotorized { get;  }

		/// <summary>
		/// Retrieves the Number of Filter Positions Available
		/// </summary>
		/// <value></value>
		int NumberOfPositions { get;  }
			

		/// <summary>
		///True if the Filter controller is encoded, otherwise false.
		/// </summary>
		/// <value></value>
		bool IsEncoded { get;  }
						
        /// <summary>
        /// Moves the filter to the specified position
        /// </summary>
        /// <param name="position"></param>
        void Move(FilterPosition position);

        /// <summary>
        /// Begins an asynchronous operation to move the filter.
        /// </summary>
        /// <param name="position">The target filter position.</param>
        /// <param name="callback">A function delegate called when the operation completes.</param>
        /// <param name="asyncState">An object provided by the client that represents the status.</param>
        /// <returns>An asynchronous operation instance.</returns>
        IAsyncResult BeginMove(FilterPosition position, AsyncCallback callback, object asyncState);

        /// <summary>
        /// Ends an asynchronous filter operation.
        /// </summary>
        /// <param name="asyncResult">The asynchronous operation instance.</param>
        void EndMove(IAsyncResult asyncResult);

		/// <summary>
		/// Notifies the listeners that an position has just been changed.
		/// </summary>	
		event EventHandler FilterChanged;


        /// <summary>
        /// Notifies listeners of the hardware layer that an filter position is about to be changed.
        /// </summary>
        /// <remarks>Exceptions thrown by listeners will be ignored.</remarks>
        event EventHandler FilterChanging;

	}
}
