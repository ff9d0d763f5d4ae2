/*
 * Holds the layout values a bar indicator is drawn with. For circular bars these are radii, start
 * and end angles in radians, and a center point. For linear bars they are minimum and maximum
 * pixel values, a left or top offset, and a thermometer width or height. Computed points are
 * stored by integer key in two dictionaries, a current one and an old one, and each PointInfo
 * pairs a point with its angle.
 */
using System.Windows;
using System.Collections.Generic;

namespace Visifire.Gauges
{
    internal class BarParams
    {
        internal BarParams()
        {
            // Only the current dictionary is created here, so DictionaryOfOldPointsCollection is
            // null until something assigns it.
            DictionaryOfPointsCollection = new Dictionary<int, List<PointInfo>>();
        }
        internal double ActualRadius
        {
            get;
            set;
        }
        internal double OuterRadius
        {
            get;
            set;
        }
        internal double InnerRadius
        {
            get;
            set;
        }
        internal double StartAngleInRadian
        {
            get;
            set;
        }

        internal double EndAngleInRadian
        {
            get;
            set;
        }

        internal Point Center
        {
            get;
            set;
        }

        internal double MinPixelValue4LinearBar
        {
            get;
            set;
        }
        internal double MaxPixelValue4LinearBar
        {
            get;
            set;
        }
        internal double LeftPosition4VerticalBar
        {
            get;
            set;
        }

        internal double TopPosition4HorizontalBar
        {
            get;
            set;
        }
        internal double ThermometerWidthInPixel4VerticalBar
        {
            get;
            set;
        }
        internal double ThermometerHeightInPixel4HorizontalBar
        {
            get;
            set;
        }
        internal Dictionary<int, List<PointInfo>> DictionaryOfPointsCollection
        {
            get;
            set;
        }
        internal Dictionary<int, List<PointInfo>> DictionaryOfOldPointsCollection
        {
            get;
            set;
        }
    }

    /// <summary>
    /// PointInfo is a struct, so copying it out of a list copies the point and angle together, and
    /// changing the copy leaves the list entry unchanged.
    /// </summary>
    internal struct PointInfo
    {
        internal Point Point { get; set; }
        internal double Angle { get; set; }
    }
}
