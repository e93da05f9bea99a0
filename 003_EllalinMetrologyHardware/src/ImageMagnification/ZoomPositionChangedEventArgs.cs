/*
 * Event data that carries the ZoomPosition reported by a zoom position change; the value is fixed
 * when the object is built and can only be read afterwards.
 */
using System;
using System.Configuration;

using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.MathCommon;
using Ellalin.Metrology.Hardware.MotionControl;
using Ellalin.Metrology.Hardware.MotionControl.Motors;
using Ellalin.Metrology.Hardware.MotionControl.PiezoelectricMotors;
using Ellalin.Metrology.Hardware.MotionControl.StepperMotors;
using Ellalin.Metrology.Can;


using Ellalin.Metrology.Hardware.Utility;

using Ellalin.Metrology.Profiler;

using Ellalin.Metrology.Hardware.ImageMagnification;
#pragma warning disable

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    public class ZoomPositionChangedEventArgs : EventArgs 
    {
        /// <summary>
        /// Assigned once in the constructor and never changed, so every handler of the same event
        /// sees the same value.
        /// </summary>
        ZoomPosition position;

        public ZoomPositionChangedEventArgs(ZoomPosition position)
        {
            this.position = position;
        }

        public ZoomPosition Position
        {
            get { return position; }
        }
    }
}
