/*
 * A test double for an input bit whose value a test sets directly through ExpectedValue, while
 * Value simply reports the stored value. Each real change flips a pair of manual-reset wait
 * handles and then raises Changed. Exactly one handle is signaled after every completed change, so
 * code under test can block on either level. Dispose closes both handles.
 */
using System;
using System.Threading;

using Ellalin.Metrology.Instrument.Interfaces;

namespace Ellalin.Metrology.Can
{
	/// <summary>
	/// Implementation of <see cref="IInputBit" /> used for testing classes that depend on asynchronous input events.
	/// </summary>
	public class MockInputBit : IInputBit, IDisposable
	{
		#region Private Data Members
		/// <summary>
		/// Starts unsignaled while its partner starts signaled, which matches the initial false
		/// value.
		/// </summary>
		private WaitHandle expectedHighWaitHandle = new ManualResetEvent(false);
		private WaitHandle expectedLowWaitHandle = new ManualResetEvent(true);
		bool expectedValue = false;
		private bool isDisposed = false;
		#endregion

		#region Constructors
		/// <summary>
		/// Default constructor; the bit starts out low.
		/// </summary>
		public MockInputBit()
		{
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets/sets the value that would have been read from hardware.
		/// </summary>
		public bool ExpectedValue
		{
			get
			{
				return this.expectedValue;
			}
			set
			{
				// Setting the same value again does nothing: no handle changes and no event is
				// raised.
				if (this.expectedValue != value)
				{
					this.expectedValue = value;
					// The handle for the old state is reset before the new one is set, so for a
					// brief moment neither handle is signaled, but never both.
					if (value)
					{
						((ManualResetEvent)this.expectedLowWaitHandle).Reset();
						((ManualResetEvent)this.expectedHighWaitHandle).Set();
					}
					else
					{
						((ManualResetEvent)this.expectedHighWaitHandle).Reset();
						((ManualResetEvent)this.expectedLowWaitHandle).Set();
					}
					// Raised synchronously on the setter's thread after the handles are updated,
					// so a handler that checks a wait handle sees the new state.
					if (this.Changed != null)
					{
						this.Changed(
							this, 
							new BitChangedEventArgs(value)
							);
					}
				}
			}
		}
        #endregion

        #region IInputBit Members
        /// <summary>
		/// Gets the current <see cref="IInputBit" /> value.
		/// </summary>
		public bool Value
        {
			get
			{
				return this.expectedValue;
			}
        }

		/// <summary>
		/// Raised when the <see cref="IInputBit" /> changes.
		/// </summary>
		public event EventHandler<BitChangedEventArgs> Changed;

		/// <summary>
		/// Gets the wait handle that is signaled while this bit is high.
		/// </summary>
        public WaitHandle HighWaitHandle
        {
			get
			{
				return this.expectedHighWaitHandle;
			}
        }

		/// <summary>
		/// Gets the wait handle that is signaled while this bit is low.
		/// </summary>
		public WaitHandle LowWaitHandle
        {
			get
			{
				return this.expectedLowWaitHandle;
			}
        }
		#endregion

		#region IDisposable Members
		protected virtual void Dispose(bool disposeManagedResources)
		{
			if ( ! this.isDisposed )
			{
				if (disposeManagedResources)
				{
					// Cleanup managed resources here.
					((ManualResetEvent)this.expectedHighWaitHandle).Close();
					((ManualResetEvent)this.expectedLowWaitHandle).Close();
				}
				// Cleanup unmanaged resources here.
			}
			this.isDisposed = true;
		}

		public void Dispose()
		{
			// Get rid of managed and unmanaged resources.
			this.Dispose(true);

			// Tell GC not to finalize after Dispose, since it's already taken care of.
			GC.SuppressFinalize(this);
		}

		~MockInputBit()
		{
			// Get rid of unmanaged resources, but let GC clean up managed resources.
			this.Dispose(false);
		}
		#endregion
	}
}
