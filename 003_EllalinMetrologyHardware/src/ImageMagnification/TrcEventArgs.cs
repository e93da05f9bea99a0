/*
 * Event data that wraps one TrcPoint, fixed at construction and returned unchanged by the
 * read-only Trc property.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    public class TrcEventArgs : EventArgs
    {
        private TrcPoint point;

        public TrcEventArgs(TrcPoint trc)
        {
            point = trc;
        }

        public TrcPoint Trc
        {
            get { return point; }
        }
    }
}
