namespace Ellalin.Metrology.Common
{
    using System;

    /// <summary>
    /// Carries the new value of a Boolean that changed.
    /// </summary>
    public class BooleanValueChangedEventArgs : EventArgs
    {
        private readonly bool value;

        public BooleanValueChangedEventArgs(bool value)
        {
            this.value = value;
        }

        /// <summary>Gets the new value.</summary>
        public bool Value
        {
            get { return this.value; }
        }
    }

    /// <summary>
    /// Carries the new value of a double that changed.
    /// </summary>
    public class DoubleValueChangedEventArgs : EventArgs
    {
        private readonly double value;

        public DoubleValueChangedEventArgs(double value)
        {
            this.value = value;
        }

        /// <summary>Gets the new value.</summary>
        public double Value
        {
            get { return this.value; }
        }
    }

    /// <summary>
    /// Carries a double value.
    /// </summary>
    public class DoubleValueEventArgs : EventArgs
    {
        private readonly double value;

        public DoubleValueEventArgs(double value)
        {
            this.value = value;
        }

        /// <summary>Gets the value.</summary>
        public double Value
        {
            get { return this.value; }
        }
    }

    /// <summary>
    /// Carries a 32-bit integer value.
    /// </summary>
    public class Int32ValueEventArgs : EventArgs
    {
        private readonly int value;

        public Int32ValueEventArgs(int value)
        {
            this.value = value;
        }

        /// <summary>Gets the value.</summary>
        public int Value
        {
            get { return this.value; }
        }
    }

    /// <summary>
    /// Carries the new state of something whose state changed.
    /// </summary>
    public class StateChangedEventArgs<T> : EventArgs
    {
        private readonly T state;

        public StateChangedEventArgs(T state)
        {
            this.state = state;
        }

        /// <summary>Gets the new state.</summary>
        public T State
        {
            get { return this.state; }
        }
    }

    /// <summary>
    /// Carries the old and the new value of something that changed.
    /// </summary>
    public class ValueChangedEventArgs<T> : EventArgs
    {
        private readonly T oldValue;
        private readonly T newValue;

        public ValueChangedEventArgs(T oldValue, T newValue)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        /// <summary>Gets the value before the change.</summary>
        public T OldValue
        {
            get { return this.oldValue; }
        }

        /// <summary>Gets the value after the change.</summary>
        public T NewValue
        {
            get { return this.newValue; }
        }
    }
}
