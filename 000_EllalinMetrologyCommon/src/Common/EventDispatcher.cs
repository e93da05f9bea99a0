namespace Ellalin.Metrology.Common
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Threading;

    /// <summary>
    /// Raises events. Each subscriber of the event delegate is called on its own, so an exception
    /// thrown by one subscriber is written to the trace and does not keep the others from running.
    /// </summary>
    public static class EventDispatcher
    {
        /// <summary>
        /// Calls every subscriber of the handler (an EventHandler or EventHandler&lt;T&gt;) on the
        /// calling thread. A null handler (no subscribers) does nothing.
        /// </summary>
        public static void Fire(Delegate handler, object sender, EventArgs e)
        {
            if (handler == null)
            {
                return;
            }

            foreach (Delegate subscriber in handler.GetInvocationList())
            {
                Invoke(subscriber, sender, e);
            }
        }

        /// <summary>
        /// Calls every subscriber of the handler on a thread-pool thread and returns at once.
        /// </summary>
        public static void FireAsync(Delegate handler, object sender, EventArgs e)
        {
            if (handler == null)
            {
                return;
            }

            foreach (Delegate subscriber in handler.GetInvocationList())
            {
                Delegate target = subscriber;
                ThreadPool.QueueUserWorkItem(state => Invoke(target, sender, e));
            }
        }

        private static void Invoke(Delegate subscriber, object sender, EventArgs e)
        {
            try
            {
                EventHandler plain = subscriber as EventHandler;
                if (plain != null)
                {
                    plain(sender, e);
                }
                else
                {
                    subscriber.DynamicInvoke(sender, e);
                }
            }
            catch (Exception ex)
            {
                Exception reported = (ex is TargetInvocationException && ex.InnerException != null) ? ex.InnerException : ex;
                Trace.TraceError(ExceptionFormatter.FormatDescription(
                    "Event subscriber " + subscriber.Method.DeclaringType + "." + subscriber.Method.Name + " threw an exception.",
                    reported));
            }
        }
    }
}
