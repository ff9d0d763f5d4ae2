using System;
using System.Collections.Generic;
using System.Windows;

namespace Visifire.Gauges
{
    /// <summary>
    /// Base class of what is drawn on a circular scale: ranges, ticks and labels. It lies on the
    /// scale's grid, so it shares the scale's origin and pixel values.
    /// </summary>
    public abstract class ScaleElement : FrameworkElement
    {
        /// <summary>
        /// The scale this element is drawn on
        /// </summary>
        internal CircularScale Scale { get; set; }

        /// <summary>
        /// Whether the scale has been laid out, so that its radii and center can be used
        /// </summary>
        internal bool IsScaleLaidOut
        {
            get { return Scale != null && Scale.OuterRadius > 0; }
        }

        /// <summary>
        /// The angle in degrees at which a value stands: Minimum at StartAngle and Maximum at
        /// StartAngle + SweepAngle
        /// </summary>
        internal double GetAngle(double value)
        {
            return Scale.StartAngle.Value + (value - Scale.Minimum) / (Scale.Maximum - Scale.Minimum) * Scale.SweepAngle.Value;
        }

        /// <summary>
        /// The values from Minimum to Maximum, one step apart
        /// </summary>
        internal IEnumerable<double> GetStepValues(double step)
        {
            int count = (int)Math.Floor((Scale.Maximum - Scale.Minimum) / step + 1e-9);
            for (int i = 0; i <= count; i++)
                yield return Scale.Minimum + i * step;
        }

        /// <summary>
        /// The point at the given angle and radius around the scale's center
        /// </summary>
        internal Point GetPoint(double angle, double radius)
        {
            double radians = Visifire.Gauges.Scale.GetRadians(angle);
            return new Point(radius * Math.Cos(radians) + Scale.CenterInPixel.X, radius * Math.Sin(radians) + Scale.CenterInPixel.Y);
        }
    }
}
