/*
 * Outlines and fills one band segment of a circular scale. Changing StartValue, EndValue or
 * Background calls UpdateRange, and Scale.UpdateRanges calls it too when the scale's radii or
 * angles change. UpdateRange turns the two values into angles through GetAngle and into points
 * through GetPoint, then caches a closed PathGeometry. OnRender fills that cached outline with
 * Background and draws no stroke.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Visifire.Gauges
{
    /// <summary>
    /// A part of a circular scale's band between the angles of StartValue and EndValue, filled with
    /// Background
    /// </summary>
    public class Range : ScaleElement
    {
        #region Public Properties

        public static readonly DependencyProperty StartValueProperty =
            DependencyProperty.Register("StartValue", typeof(double), typeof(Range),
                                        new PropertyMetadata(0.0, OnRangePropertyChanged));

        public static readonly DependencyProperty EndValueProperty =
            DependencyProperty.Register("EndValue", typeof(double), typeof(Range),
                                        new PropertyMetadata(0.0, OnRangePropertyChanged));

        public static readonly DependencyProperty BackgroundProperty =
            DependencyProperty.Register("Background", typeof(Brush), typeof(Range),
                                        new PropertyMetadata(OnRangePropertyChanged));

        /// <summary>
        /// Gets or sets the value where the range starts
        /// </summary>
        public double StartValue
        {
            get { return (double)GetValue(StartValueProperty); }
            set { SetValue(StartValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value where the range ends
        /// </summary>
        public double EndValue
        {
            get { return (double)GetValue(EndValueProperty); }
            set { SetValue(EndValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the fill of the range
        /// </summary>
        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        #endregion Public Properties

        #region Internal Methods

        /// <summary>
        /// Builds the outline of the range from the scale's current radii and angles, and redraws it
        /// </summary>
        internal void UpdateRange()
        {
            // Cleared first so that a range whose scale has no radius yet draws nothing instead of
            // a stale outline.
            _geometry = null;
            if (IsScaleLaidOut)
            {
                // With Minimum 0, Maximum 100, StartAngle 135 and SweepAngle 270, a StartValue of
                // 50 maps to 135 + 0.5 * 270 = 270 degrees.
                double startAngle = GetAngle(StartValue);
                double endAngle = GetAngle(EndValue);
                // Each arc spans the same angle, so one flag serves both. From 135 to 405 degrees
                // the difference is 270, so the arcs take the long way round.
                bool isLargeArc = Math.Abs(endAngle - startAngle) > 180;
                // Screen y grows downward, so a growing angle turns clockwise. The outer arc
                // follows the value order and the inner arc returns against it, so the outline
                // never crosses itself.
                SweepDirection outward = endAngle >= startAngle ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
                SweepDirection backward = endAngle >= startAngle ? SweepDirection.Counterclockwise : SweepDirection.Clockwise;

                PathFigure figure = new PathFigure { StartPoint = GetPoint(startAngle, Scale.OuterRadius), IsClosed = true };
                figure.Segments.Add(new ArcSegment(GetPoint(endAngle, Scale.OuterRadius), new Size(Scale.OuterRadius, Scale.OuterRadius), 0, isLargeArc, outward, true));
                // This radial edge joins the two arcs, and IsClosed adds the edge from the inner
                // start back to the outer start.
                figure.Segments.Add(new LineSegment(GetPoint(endAngle, Scale.InnerRadius), true));
                figure.Segments.Add(new ArcSegment(GetPoint(startAngle, Scale.InnerRadius), new Size(Scale.InnerRadius, Scale.InnerRadius), 0, isLargeArc, backward, true));

                PathGeometry geometry = new PathGeometry();
                geometry.Figures.Add(figure);
                _geometry = geometry;
            }
            // Runs in both branches, so a cleared geometry also erases the old drawing.
            InvalidateVisual();
        }

        #endregion Internal Methods

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (_geometry != null)
                drawingContext.DrawGeometry(Background, null, _geometry);
        }

        private static void OnRangePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Range).UpdateRange();
        }

        private Geometry _geometry;
    }
}
