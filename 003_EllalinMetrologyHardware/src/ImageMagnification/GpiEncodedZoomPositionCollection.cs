/*
 * Extends the zoom position collection with lookup by motor position and an in-place sort.
 * FindByMotorPosition stores the wanted value in a small matcher object and passes the matcher's
 * method to the base Find as the predicate. Sort copies the items to an array and sorts it with a
 * comparer. The comparer puts nulls first and orders by zoom type and nominal magnification. The
 * sorted items then refill the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    public class GpiEncodedZoomPositionCollection : ZoomPositionCollection
    {
        #region ZoomListSearchByMotorPosition Class
        /// <summary>
        /// Carries the searched motor position so that a method taking only a ZoomPosition can act
        /// as the predicate.
        /// </summary>
        private class ZoomListSearchByMotorPosition
        {
            private int motorPosition;

            public bool MatchesMotorPositionValue(ZoomPosition position)
            {
                return this.MatchesMotorPositionValue(position as GpiEncodedZoomPosition);
            }

            public bool MatchesMotorPositionValue(GpiEncodedZoomPosition position)
            {
                if (position.MotorPosition == this.MotorPosition)
                {
                    return true;
                }
                return false;
            }

            public int MotorPosition
            {
                get { return motorPosition; }
                set { motorPosition = value; }
            }
        }
        #endregion

        public GpiEncodedZoomPosition FindByMotorPosition(int motorPosition)
        {
            GpiEncodedZoomPositionCollection.ZoomListSearchByMotorPosition search = new ZoomListSearchByMotorPosition();
            search.MotorPosition = motorPosition;
            // The as-cast also gives null if the matched item is not a GpiEncodedZoomPosition.
            GpiEncodedZoomPosition position = base.Find(search.MatchesMotorPositionValue) as GpiEncodedZoomPosition;
            return position;
        }

        private class ZoomPositionComparer : IComparer<ZoomPosition>
        {
            /// <summary>
            /// Nulls sort before non-nulls. Two Zoom positions sort by ascending nominal
            /// magnification, e.g. 2.0 against 0.5 returns 1. A Prl position sorts before a
            /// position of another type. Two positions of the same non-Zoom type compare equal.
            /// </summary>
            public int Compare(ZoomPosition p1, ZoomPosition p2)
            {
                if (p1 == null)
                {
                    if (p2 == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }

                if (p2 == null)
                {
                    return 1;
                }

                if (p1.Zoom.ZoomType == ZoomPositionType.Zoom && p2.Zoom.ZoomType == ZoomPositionType.Zoom)
                {
                    double v1 = p1.NominalMagnification;
                    double v2 = p2.NominalMagnification;

                    if (v1 != v2)
                    {
                        if (v1 - v2 > 0.0)
                        {
                            return 1;
                        }
                        else
                        {
                            return -1;
                        }
                    }
                    else
                    {
                        return 0;
                    }
                }
                else if (p1.Zoom.ZoomType != p2.Zoom.ZoomType)
                {
                    if (p2.Zoom.ZoomType == ZoomPositionType.Prl)
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    return 0;
                }
            }
        }

        public void Sort()
        {
            // The array holds the items while Items is cleared and refilled in sorted order.
            ZoomPosition[] entries = new ZoomPosition[this.Count];

            this.Items.CopyTo(entries, 0);
            // Array.Sort is not stable, so entries that compare equal, such as two Prl positions,
            // may change their relative order.
            Array.Sort(entries, new ZoomPositionComparer());
            this.Items.Clear();
            foreach (ZoomPosition entry in entries)
            {
                this.Items.Add(entry);
            }
        }
    }
}
