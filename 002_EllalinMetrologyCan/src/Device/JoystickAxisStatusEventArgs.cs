/*
 * Event arguments that name a joystick axis by index and give handlers a thread-safe queue of axis
 * status values.
 */
namespace Ellalin.Metrology.Can.Device
{
    using System;
    using DS301;
    using EllalinCan.Interop;
    using Ellalin.Metrology.Common.Collections;

    public class JoystickAxisStatusEventArgs : EventArgs
    {
        private readonly int index;
        /// <summary>
        /// Both fields are readonly, so the arguments keep the same index and queue after
        /// construction.
        /// </summary>
        private readonly ThreadSafeQueue<Joystick.AxisStatus> statusQueue;

        public JoystickAxisStatusEventArgs(int index, ThreadSafeQueue<Joystick.AxisStatus> statusQueue)
        {
            this.index = index;
            this.statusQueue = statusQueue;
        }

        public int Index
        {
            get
            {
                return index;
            }
        }

        public ThreadSafeQueue<Joystick.AxisStatus> StatusQueue
        {
            get
            {
                return statusQueue;
            }
        }
    }
}
