namespace Ellalin.Metrology.Can.ErrorTracking
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Metrology.Common.Logging;
    using Metrology.Can.DS301;

    /// <summary>
    /// Maintains a list of errors detect during a Canbus communication session.
    /// </summary>
    public class CanErrorTracker : ICanErrorTracker
    {
        Collection<ICanError> errorList = new Collection<ICanError>();
        private ReadOnlyCollection<ICanError> readOnlyErrorList;

        /// <summary>
        /// Initializes a new instance of the <see cref="CanErrorTracker"/> class.
        /// </summary>
        public CanErrorTracker()
        {
            this.readOnlyErrorList = new ReadOnlyCollection<ICanError>(errorList);
        }

        /// <summary>
        /// Gets the error list associated with this instance.
        /// </summary>
        public Collection<ICanError> ErrorList
        {
            get { return this.errorList; }
        }

        /// <summary>
        /// Adds the specified CAN error.
        /// </summary>
        /// <param name="error">The CAN error.</param>
        public void Add(ICanError error)
        {
            int errorCount = this.errorList.Count;
            if (!this.errorList.Contains(error))
            {
                this.errorList.Add(error);
                this.OnErrorAdded(new CanErrorEventArgs(error));
                //fire event errors are detected ?
                if (errorCount == 0)
                    this.OnErrorsDetected();
            }
        }

        /// <summary>
        /// Removes the specified CAN error,
        /// </summary>
        /// <param name="error">The CAN error.</param>
        public void Remove(ICanError error)
        {
            if (this.errorList.Contains(error))
            {
                this.errorList.Remove(error);
                this.OnErrorRemoved(new CanErrorEventArgs(error));
                //fire event errors are cleared ?
                if (this.errorList.Count == 0)
                    this.OnErrorsCleared();
            }
        }

        #region Events

        protected void OnErrorAdded(CanErrorEventArgs e)
        {
            if (this.ErrorAdded != null)
                this.ErrorAdded(this, e);
        }

        protected void OnErrorRemoved(CanErrorEventArgs e)
        {
            if (this.ErrorRemoved != null)
                this.ErrorRemoved(this, e);
        }

        protected void OnErrorsDetected()
        {
            if (this.ErrorsDetected != null)
                this.ErrorsDetected(this, EventArgs.Empty);
        }

        protected void OnErrorsCleared()
        {
            if (this.ErrorsCleared != null)
                this.ErrorsCleared(this, EventArgs.Empty);
        }

        public virtual bool AreErrorsDetected
        {
            get
            {
                return errorList.Count > 0;
            }
        }

        public bool AreCriticalOrFatalErrorsPending
        {
            get
            {
                return false;
            }
        }

        public ReadOnlyCollection<ICanError> Errors
        {
            get { return readOnlyErrorList; }
        }

        public event EventHandler<CanErrorEventArgs> ErrorAdded;
        public event EventHandler<CanErrorEventArgs> ErrorRemoved;
        public event EventHandler ErrorsDetected;
        public event EventHandler ErrorsCleared;
        #endregion
    }
}
