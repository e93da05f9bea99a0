/*
 * Checks equality on region shapes: polygons with different point counts must compare unequal in
 * both directions, and lines built from the same points must match as hash set keys.
 */
using System;
using System.Collections.Generic;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.Regions;
using Xunit;

namespace Ellalin.Metrology.Tests.AnalysisInterop
{
    public class RegionShapeTests
    {
        [Fact]
        public void PolygonsWithMorePointsAreNotEqual()
        {
            using (var triangle = new PolygonShape())
            using (var square = new PolygonShape())
            {
                foreach (var p in new[] { new Point2D(0.0, 0.0), new Point2D(4.0, 0.0), new Point2D(4.0, 3.0) })
                {
                    triangle.Points.Add(p);
                    // The square gets new points built from the triangle's points, so any match
                    // has to come from values rather than shared objects.
                    square.Points.Add(new Point2D(p));
                }
                square.Points.Add(new Point2D(0.0, 3.0));
                // Both orders are asserted because the two lists share their first three points
                // and differ only in length.
                Assert.False(triangle.Equals(square));
                Assert.False(square.Equals(triangle));
            }
        }

        [Fact]
        public void EqualLinesFindEachOtherAsKeys()
        {
            // Lookup in a HashSet needs equal lines to give equal hash codes as well as compare
            // equal.
            var lines = new HashSet<Line2D> { new Line2D(new Point2D(0.0, 0.0), new Point2D(4.0, 3.0)) };
            Assert.Contains(new Line2D(new Point2D(0.0, 0.0), new Point2D(4.0, 3.0)), lines);
        }
    }
}
