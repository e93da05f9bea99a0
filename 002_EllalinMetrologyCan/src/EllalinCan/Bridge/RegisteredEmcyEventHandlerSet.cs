//External
using System;
using System.Collections;
using System.Runtime.CompilerServices;

//Ellalin.Metrology.Can
using Ellalin.Metrology.Can.DS301;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
	/// <summary>
	/// Maps event keys to delegates that "reference" (as opposed to contain) event handlers.
	/// </summary>
	/// <remarks>
	/// <para>This class should effectively mirror 
	/// <see cref="System.ComponentModel.EventHandlerList" />, but is probably safer since it doesn't 
	/// maintain event handlers directly (via an internal array implementation).  If 
	/// ComponentModel.EventHandlerList were implemented directly, we wouldn't be 
	/// messing around with this at all.</para>
	/// <para>Since this is not a <b>direct</b> redesign of ComponentModel.EventHandlerList, it is 
	/// IDisposable to enable protection against memory leaks.</para> 
	/// </remarks>
	public class RegisteredEmcyEventHandlerSet : IDisposable
	{
		#region Private Data Members
		/// <summary>
		/// Set once by Dispose(bool) and never cleared; every public member checks it through
		/// CleanedUp before touching the events table.
		/// </summary>
		private bool isDisposed;
		/// <summary>
		/// Maps boxed byte keys to multicast delegates. A missing key reads as null, and a key
		/// whose last handler was removed stays in the table holding null.
		/// </summary>
		private Hashtable events;
		#endregion

		#region Construction
		/// <summary>
		/// Default constructor.
		/// </summary>
		public RegisteredEmcyEventHandlerSet()
		{
			this.events = new Hashtable();
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Accepts a delegate reference, referenced by the event key.
		/// </summary>
		/// <param name="eventKey">The identifier for the specific event.</param>
		/// <param name="handler">The delegate to add as a handler.</param>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object has been 
		/// cleaned up through a prior call to <see cref="Dispose()" />.</exception>
		public virtual void AddHandler(byte eventKey, EventHandler<CanEmcyReceivedEventArgs> handler)
		{
            // Each public member begins with this same disposal check, so once Dispose has run
            // every call throws instead of reaching the nulled events table.
            if (CleanedUp)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }

			// Delegate combining treats a null entry as empty, so the first add stores the handler
			// itself and later adds append to its invocation list. For example, adding h1 and then
			// h2 under key 5 leaves h1+h2, which is invoked in that order. Adding a null handler
			// leaves the entry unchanged.
			this.events[eventKey] = 
				(
				(EventHandler<CanEmcyReceivedEventArgs>)events[eventKey] 
				+ handler
				);
		}

		/// <summary>
		/// Removes a delegate reference, referenced by the event key.
		/// </summary>
		/// <param name="eventKey">The identifier for the specific event.</param>
		/// <param name="handler">The delegate to remove from the event handler.</param>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object has been 
		/// cleaned up through a prior call to <see cref="Dispose()" />.</exception>
		public virtual void RemoveHandler(byte eventKey, EventHandler<CanEmcyReceivedEventArgs> handler)
		{
			if (CleanedUp)
			{
				throw new ObjectDisposedException(this.GetType().FullName);
			}

			// Delegate removal drops the last matching occurrence of the handler and leaves the
			// list unchanged if the handler is absent. Removing h1 and then h2 from h1+h2 under
			// key 5 leaves h2 and then null, which Invoke treats as having no handlers.
			this.events[eventKey] = 
				(
				(EventHandler<CanEmcyReceivedEventArgs>)events[eventKey] 
				- handler
				);
		}

		/// <summary>
		/// Invokes the specified delegate that is mapped to the event key.
		/// </summary>
		/// <param name="eventKey">The identifier that specifies which delegate 
		/// is to be invoked.</param>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The emergency event arguments.</param>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object has been 
		/// cleaned up through a prior call to <see cref="Dispose()" />.</exception>
		public virtual void Invoke(byte eventKey, object sender, CanEmcyReceivedEventArgs e)
		{
			if (CleanedUp)
			{
				throw new ObjectDisposedException(this.GetType().FullName);
			}

			// The entry is read once into a local, so the null test and the call use the same
			// delegate even if another call replaces the entry in between.
			EventHandler<CanEmcyReceivedEventArgs> handler = 
				this.events[eventKey] as EventHandler<CanEmcyReceivedEventArgs>;
			if (handler != null)
			{
				// Handlers run synchronously on the caller's thread in the order they were added.
				// An exception from one propagates to the caller, and the remaining handlers in
				// the list are skipped.
				handler(sender, e);
			}
		}

		/// <summary>
		/// Invokes the specified delegate that is mapped to the event key 
		/// asynchronously.
		/// </summary>
		/// <param name="eventKey">The identifier that specifies which delegate 
		/// is to be asynchronously invoked.</param>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The emergency event arguments.</param>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object has been 
		/// cleaned up through a prior call to <see cref="Dispose()" />.</exception>
		public virtual void BeginInvoke(byte eventKey, object sender, CanEmcyReceivedEventArgs e)
		{
			if (CleanedUp)
			{
				throw new ObjectDisposedException(this.GetType().FullName);
			}
			//Not currently implemented.
		}

		/// <summary>
		/// Clears out the mapping of event keys to delegates.
		/// </summary>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object has been 
		/// cleaned up through a prior call to <see cref="Dispose()" />.</exception>
		public virtual void Clear()
		{
			if (CleanedUp)
			{
				throw new ObjectDisposedException(this.GetType().FullName);
			}
			// Removes every key at once, unlike RemoveHandler, which leaves the key in the table.
			events.Clear();
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// The synchronized wrapper below is disposed during its own construction, so for that type
		/// this is always true while its forwarding overrides keep working.
		/// </summary>
		internal bool CleanedUp
		{
			get
			{
				return this.isDisposed;
			}
		}

		/// <summary>
		/// Gets/sets the delegate for the specified event key.
		/// </summary>
		public virtual EventHandler<CanEmcyReceivedEventArgs> this[byte eventKey]
		{
			get
			{
				if (CleanedUp)
				{
					throw new ObjectDisposedException(this.GetType().FullName);
				}
				// Returns null both for a key that was never added and for one whose handlers were
				// all removed.
				return this.events[eventKey] as EventHandler<CanEmcyReceivedEventArgs>;
			}
			set
			{
                if (CleanedUp)
				{
					throw new ObjectDisposedException(this.GetType().FullName);
				}
				// Replaces the whole invocation list for the key; assigning null discards all of
				// its handlers but keeps the key.
				this.events[eventKey] = value;
			}
		}
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Internal cleanup method used for implementation of IDisposable.
		/// </summary>
		/// <param name="disposeManagedResources">Indicates whether or not managed resources 
		/// should be disposed of.</param>
		/// <remarks>
		/// Should clean up managed resources if <paramref name="disposeManagedResources" /> is 
		/// <see langword="true" />, otherwise only unmanaged resources should be freed.
		/// </remarks>
		protected virtual void Dispose(bool disposeManagedResources)
		{
			// Repeated calls are harmless, and only the first call with disposeManagedResources
			// true releases the table. The finalizer path passes false and leaves events set,
			// because the table is managed memory that the collector reclaims anyway.
			if ( ! this.isDisposed )
			{
				if (disposeManagedResources)
				{
					//Clean up managed resources.
					this.events = null;
				}
				//Always clean up unmanaged resources.
				//No unmanaged resources to clean up yet.
			}
			//Done cleaning up.
			this.isDisposed = true;
		}

		/// <summary>
		/// Disposes of the object - removing all delegates and disabling further use.
		/// </summary>
		public void Dispose()
		{
			//Release managed and unmanaged resources.
			this.Dispose(true);

			//Make sure we don't get finalized after releasing resources.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Finalizer - disposes resources if this object is being cleaned up by 
		/// the garbage collector.
		/// </summary>
		~RegisteredEmcyEventHandlerSet()
		{
			//Release only unmanaged resources - the garbage 
			//collector is taking care of the managed resources.
			this.Dispose(false);
		}

		/// <summary>
		/// Creates a wrapper that synchronizes access to the specified object.
		/// </summary>
		/// <param name="eventHandlerSet">The object to synchronize.</param>
		/// <returns>A new synchronized <see cref="RegisteredEmcyEventHandlerSet" /> 
		/// object.</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if 
		/// <paramref name="eventHandlerSet" /> is <see langword="null" />.</exception>
		public static RegisteredEmcyEventHandlerSet Synchronized(
			RegisteredEmcyEventHandlerSet eventHandlerSet)
		{
			if (eventHandlerSet == null)
			{
				throw new ArgumentNullException("eventHandlerSet");
			}
			// The returned object forwards every call to eventHandlerSet. Only calls made through
			// the wrapper take its lock; direct calls on the wrapped set do not.
			return new SynchronizedEventHandlerSet(eventHandlerSet);
		}
		#endregion

		#region Private Class Declarations
		//This class is designed to synchronize access to the RegisteredEmcyEventHandlerSet class.
		private class SynchronizedEventHandlerSet : RegisteredEmcyEventHandlerSet
		{
			/// <summary>
			/// The wrapped set holds the actual delegates; the table this wrapper inherits is never
			/// read.
			/// </summary>
			private RegisteredEmcyEventHandlerSet eventHandlerSet;

			/// <summary>
			/// The Dispose call below also suppresses this wrapper's finalizer and marks it
			/// CleanedUp, but it never disposes the wrapped set, and neither does disposing the
			/// wrapper later.
			/// </summary>
			public SynchronizedEventHandlerSet(RegisteredEmcyEventHandlerSet eventHandlerSet)
			{
				this.eventHandlerSet = eventHandlerSet;
				//The wrapper's own event table is never used, so release it.
				Dispose();
			}

			/// <summary>
			/// Each accessor locks the wrapper instance itself, so get, set and every method below
			/// exclude one another across threads.
			/// </summary>
			public override EventHandler<CanEmcyReceivedEventArgs> this[byte eventKey]
			{
				[MethodImpl(MethodImplOptions.Synchronized)]
				get
				{
					return this.eventHandlerSet[eventKey];
				}
				[MethodImpl(MethodImplOptions.Synchronized)]
				set
				{
					this.eventHandlerSet[eventKey] = value;
				}
			}

			/// <summary>
			/// MethodImplOptions.Synchronized locks on this instance, so the read-modify-write in
			/// the wrapped AddHandler cannot interleave with another add or remove made through the
			/// same wrapper.
			/// </summary>
			[MethodImpl(MethodImplOptions.Synchronized)]
			public override void AddHandler(byte eventKey, EventHandler<CanEmcyReceivedEventArgs> handler)
			{
				this.eventHandlerSet.AddHandler(eventKey, handler);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			public override void RemoveHandler(byte eventKey, EventHandler<CanEmcyReceivedEventArgs> handler)
			{
				this.eventHandlerSet.RemoveHandler(eventKey, handler);
			}

			/// <summary>
			/// Handlers run while the wrapper's lock is held. Other threads using the wrapper wait
			/// until the handlers return, while a handler that calls back into the wrapper on the
			/// same thread re-enters the lock.
			/// </summary>
			[MethodImpl(MethodImplOptions.Synchronized)]
			public override void Invoke(byte eventKey, object sender, CanEmcyReceivedEventArgs e)
			{
				this.eventHandlerSet.Invoke(eventKey, sender, e);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			public override void BeginInvoke(byte eventKey, object sender, CanEmcyReceivedEventArgs e)
			{
				this.eventHandlerSet.BeginInvoke(eventKey, sender, e);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			public override void Clear()
			{
				this.eventHandlerSet.Clear();
			}
		}
		#endregion
	}
}
