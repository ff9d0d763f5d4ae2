using System.Windows.Media;

namespace Visifire.Gauges
{
    /// <summary>
    /// The major or minor ticks of a circular scale: marks drawn across the band at each value
    /// step, major ones across the whole band and minor ones across its outer half.
    /// </summary>
    public class Ticks : ScaleElement
    {
        internal Ticks(bool isMajor)
        {
            _isMajor = isMajor;
            IsHitTestVisible = false;
        }

        /// <summary>
        /// Builds the marks for the scale's current radii and interval, and redraws them
        /// </summary>
        internal void UpdateTicksVisual()
        {
            GeometryGroup ticks = new GeometryGroup();
            if (IsScaleLaidOut && Scale.Interval > 0)
            {
                double step = _isMajor ? Scale.Interval : Scale.Interval / MinorTicksPerInterval;
                double innerRadius = _isMajor ? Scale.InnerRadius : (Scale.OuterRadius + Scale.InnerRadius) / 2;
                foreach (double value in GetStepValues(step))
                {
                    double angle = GetAngle(value);
                    ticks.Children.Add(new LineGeometry(GetPoint(angle, Scale.OuterRadius), GetPoint(angle, innerRadius)));
                }
            }
            _ticks = ticks;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (_ticks != null)
                drawingContext.DrawGeometry(null, new Pen(Scale.Foreground, _isMajor ? 2 : 1), _ticks);
        }

        private const int MinorTicksPerInterval = 5;
        private readonly bool _isMajor;
        private Geometry _ticks;
    }
}
