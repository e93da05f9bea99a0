using System;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Automation
{
    /// <summary>
    /// This interface provides methods for control of a field aperture
    /// </summary>
		public interface IApertureController : Ellalin.Metrology.Instrument.Interfaces.Component.IHardwareDevice
    {
			/// <summary>
			/// Gets The Collection of Aperture Stop Positions available
			/// </summary>
			/// <value></value>
			ReadOnlyApertureStopPositionCollection Apertures { get;  }

			/// <summary>
			/// Selected Aperture Stop Position
			/// </summary>
			/// <value></value>
        AperturePosition SelectedAperture { get;  }

        /// <summary>
        /// Current aperture setting.
        /// </summary>
        AperturePosition CurrentAperture {get;}

        /// <summary>
        /// When true, this aperture can be moved electronically.
        /// When false, this aperture cannot be moved electronically.
        /// Also known as motorized or manual.
        /// </summary>
        bool IsMotorized { get;  }

				/// <summary>
				/// Retrieves the Number of Stop Positions Available
				/// </summary>
				/// <value></value>
			  int NumberOfPositions { get;  }
			

				/// <summary>
				///True if the aperture controller is encoded, otherwise false.
				/// </summary>
				/// <value></value>
			  bool IsEncoded { get;  }
						
              /// <summary>
              /// Moves the aperture to the specified position
              /// </summary>
              /// <param name="position"></param>
				void Move(AperturePosition position);

          /// <summary>
          /// Begins an asynchronous operation to move the field aperture.
          /// </summary>
          /// <param name="position">The target aperture position.</param>
          /// <param name="callback">A function delegate called when the operation completes.</param>
          /// <param name="asyncState">An object provided by the client that represents the status.</param>
          /// <returns>An asynchronous operation instance.</returns>
          IAsyncResult BeginMove(AperturePosition position, AsyncCallback callback, object asyncState);

          /// <summary>
          /// Ends an asynchronous field aperture operation.
          /// </summary>
          /// <param name="asyncResult">The asynchronous operation instance.</param>
          void EndMove(IAsyncResult asyncResult);

        /// <summary>
        /// Notifies the listeners that an position has just been changed.
        /// </summary>
        event EventHandler ApertureChanged;

        /// <summary>
        /// Notifies listeners of the hardware layer that an aperture position is about to be changed.
        /// </summary>
        /// <remarks>Exceptions thrown by listeners will be ignored.</remarks>
        event EventHandler ApertureChanging;
		}
}
