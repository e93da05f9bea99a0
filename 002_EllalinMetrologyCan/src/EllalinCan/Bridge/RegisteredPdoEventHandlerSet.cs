/*
 * Maps each process data object to the chain of handlers registered for its identifier, so that a
 * received message can reach all of its listeners in one call. Adding and removing build and
 * shrink multicast delegates held in one hashtable. Every member checks the disposed flag first.
 * The nested wrapper forwards each call to a wrapped set while holding a lock on itself.
 */
using System;
using System.Collections;
using Pdo = Ellalin.Metrology.Can.DS301.Pdo;
using PdoReceivedEventArgs = Ellalin.Metrology.Can.DS301.PdoReceivedEventArgs;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    /*!
	  This mirrors System.ComponentModel.EventHandlerList to facilitate potential objects that are useable in a multi-threaded environment.
	*/
    public class RegisteredPdoEventHandlerSet : IDisposable
    {
        bool isDisposed;
        /// <summary>
        /// Keyed by the numeric identifier, not the Pdo object, so two Pdo instances with the same
        /// identifier share one chain; values are multicast delegates or null.
        /// </summary>
        private Hashtable events;
        public RegisteredPdoEventHandlerSet()
        {
            events = new Hashtable();
        }

        public virtual void AddHandler(Pdo eventKey, EventHandler<PdoReceivedEventArgs> handler)
        {
            if (CleanedUp)
                throw new ObjectDisposedException(GetType().FullName);

            // A missing key reads as null, and combining null with a handler yields that handler
            // alone; adding h1 then h2 under one identifier stores h1+h2, called in that order.
            events[eventKey.CobId.Id] = (EventHandler<PdoReceivedEventArgs>) 
                Delegate.Combine((EventHandler<PdoReceivedEventArgs>) events[eventKey.CobId.Id], handler);
        }

        public virtual void RemoveHandler(Pdo eventKey, EventHandler<PdoReceivedEventArgs> handler)
        {
            if (CleanedUp)
                throw new ObjectDisposedException(GetType().FullName);

            // Removing the last handler stores null rather than deleting the key: from h1+h2,
            // removing h1 leaves h2, and removing h2 leaves a null entry that Invoke treats as
            // having no listeners.
            events[eventKey.CobId.Id] = 
                (EventHandler<PdoReceivedEventArgs>) Delegate.Remove((EventHandler<PdoReceivedEventArgs>) events[eventKey.CobId.Id], handler);
        }

        public virtual void Invoke(Pdo eventKey, object sender, PdoReceivedEventArgs e)
        {
            if (CleanedUp)
                throw new ObjectDisposedException(GetType().FullName);

            // The chain is read into a local before the null check, so the chain called is the one
            // present at lookup; a handler that throws stops the handlers after it.
            var handler = (EventHandler<PdoReceivedEventArgs>) events[eventKey.CobId.Id];

            if (handler != null)
                handler(sender, e);
        }

        public virtual void BeginInvoke(Pdo eventKey, object sender, PdoReceivedEventArgs e)
        {
            if (CleanedUp)
                throw new ObjectDisposedException(GetType().FullName);
        }

        public virtual void Clear()
        {
            if (CleanedUp)
                throw new ObjectDisposedException(GetType().FullName);

            events.Clear();
        }

        /// <summary>
        /// Checked before any access, so the ObjectDisposedException comes before the nulled table
        /// is reached.
        /// </summary>
        internal bool CleanedUp
        {
            get
            {
                return isDisposed;
            }
        }
        
        public virtual EventHandler<PdoReceivedEventArgs> this[Pdo eventKey]
        {
            get
            {
                if (CleanedUp)
                    throw new ObjectDisposedException(GetType().FullName);

                return (EventHandler<PdoReceivedEventArgs>) events[eventKey.CobId.Id];
            }

            set
            {
                if (CleanedUp)
                    throw new ObjectDisposedException(GetType().FullName);

                // Replaces the whole chain for the identifier; assigning null drops every handler
                // for it.
                events[eventKey.CobId.Id] = value;
            }
        }
        
        protected virtual void Dispose(bool disposeManagedResources)
        {
            if (!isDisposed)
            {
                // Only the explicit Dispose path releases the table; the finalizer path only sets
                // the flag.
                if (disposeManagedResources)
                {
                    events = null;
                }
                isDisposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        ~RegisteredPdoEventHandlerSet()
        {
            Dispose(false);
        }
        
        public static RegisteredPdoEventHandlerSet Synchronized(RegisteredPdoEventHandlerSet eventHandlerSet)
        {
            if (eventHandlerSet == null)
                throw new ArgumentNullException("eventHandlerSet");

            return new SynchronizedEventHandlerSet(eventHandlerSet);
        }

        /// <summary>
        /// Each override is marked Synchronized, which locks the wrapper instance, so calls through
        /// one wrapper run one at a time; calls made straight on the wrapped set take no such lock.
        /// </summary>
        private class SynchronizedEventHandlerSet : RegisteredPdoEventHandlerSet
        {
            RegisteredPdoEventHandlerSet eventHandlerSet;
            public SynchronizedEventHandlerSet(RegisteredPdoEventHandlerSet eventHandlerSet)
            {
                this.eventHandlerSet = eventHandlerSet;

                // Marks the wrapper's own inherited table as disposed and leaves the wrapped set
                // untouched; the overrides forward to that set, so its disposed check is the one
                // that applies.
                this.Dispose(); // this will dispose the cloned event handler set to free memory.
            }
            public override EventHandler<PdoReceivedEventArgs> this[Pdo eventKey]
            {
                // Getter and setter lock separately, so a read followed by a write is two locked
                // steps, not one.
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                get
                {
                    return eventHandlerSet[eventKey];
                }

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                set
                {
                    eventHandlerSet[eventKey] = value;
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            public override void AddHandler(Pdo eventKey, EventHandler<PdoReceivedEventArgs> handler)
            {
                eventHandlerSet.AddHandler(eventKey, handler);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            public override void RemoveHandler(Pdo eventKey, EventHandler<PdoReceivedEventArgs> handler)
            {
                eventHandlerSet.RemoveHandler(eventKey, handler);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            public override void Invoke(Pdo eventKey, object sender, PdoReceivedEventArgs e)
            {
                eventHandlerSet.Invoke(eventKey, sender, e);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            public override void BeginInvoke(Pdo eventKey, object sender, PdoReceivedEventArgs e)
            {
                eventHandlerSet.BeginInvoke(eventKey, sender, e);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            public override void Clear()
            {
                eventHandlerSet.Clear();
            }
        }
	}
}
