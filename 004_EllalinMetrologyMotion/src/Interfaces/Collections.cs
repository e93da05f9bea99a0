/*
 * Motion contract (Ellalin.Metrology.Motion.Interfaces): the typed collections of axes,
 * coordinate systems, pendent and joystick objects and numbers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Motion.Interfaces
{
    /// <summary>
    /// The axes of a controller.
    /// </summary>
    public class AxisCollection : Collection<IAxis>
    {
        /// <summary>
        /// Returns the axis whose DeviceId is <paramref name="id"/>, or null when none has it.
        /// </summary>
        public IAxis GetAxisById(int id)
        {
            foreach (IAxis axis in this)
            {
                if (axis != null && axis.DeviceId == id)
                {
                    return axis;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// The axes (or coordinate systems) of a multi-axis motion, in stage order.
    /// </summary>
    public class AxisBaseCollection : CollectionWithEvents<IAxisBase>
    {
        /// <summary>
        /// Copies every axis into <paramref name="target"/> from <paramref name="index"/> on,
        /// replacing the entries there and appending past its end.
        /// </summary>
        public void CopyTo(AxisBaseCollection target, int index)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (index < 0 || index > target.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            for (int i = 0; i < this.Count; i++)
            {
                if (index + i < target.Count)
                {
                    target[index + i] = this[i];
                }
                else
                {
                    target.Add(this[i]);
                }
            }
        }
    }

    public class AxisCoordinateSystemCollection : Collection<IAxisCoordinateSystem>
    {
    }

    public class PendentAxisCollection : Collection<IPendentAxis>
    {
    }

    public class PendentButtonCollection : Collection<IPendentButton>
    {
    }

    public class JoystickButtonCollection : Collection<IJoystickButton>
    {
    }

    /// <summary>
    /// A list of numbers, one per axis.
    /// </summary>
    public class DoubleCollection : Collection<double>
    {
        public DoubleCollection()
        {
        }

        public DoubleCollection(IList<double> values)
            : base(new List<double>(values))
        {
        }

        /// <summary>
        /// Wraps a copy of the given numbers.
        /// </summary>
        public static explicit operator DoubleCollection(double[] values)
        {
            return values == null ? null : new DoubleCollection(values);
        }

        public double[] AsArray()
        {
            double[] values = new double[this.Count];
            this.CopyTo(values, 0);
            return values;
        }
    }
}
