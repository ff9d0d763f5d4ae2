using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Visifire.Gauges
{
    /// <summary>
    /// The value labels of a circular scale: one text at each major step, inside the band at the
    /// step's angle.
    /// </summary>
    public class ScaleLabels : ScaleElement
    {
        internal ScaleLabels()
        {
            IsHitTestVisible = false;
        }

        /// <summary>
        /// Makes one text for each major step of the scale
        /// </summary>
        internal void CreateLabels()
        {
            _values.Clear();
            _texts.Clear();
            if (Scale == null || Scale.Interval <= 0)
                return;

            Typeface typeface = new Typeface(Scale.FontFamily, Scale.FontStyle, Scale.FontWeight, Scale.FontStretch);
            double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            foreach (double value in GetStepValues(Scale.Interval))
            {
                _values.Add(value);
                _texts.Add(new FormattedText(value.ToString(CultureInfo.CurrentCulture), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                                             typeface, Scale.FontSize, Scale.Foreground, pixelsPerDip));
            }
        }

        /// <summary>
        /// Places each text just inside the band at the angle of its value, and redraws them
        /// </summary>
        internal void UpdateLabelPosition()
        {
            _positions.Clear();
            if (IsScaleLaidOut)
            {
                for (int i = 0; i < _texts.Count; i++)
                {
                    FormattedText text = _texts[i];
                    double radius = Scale.InnerRadius - Math.Max(text.Width, text.Height) / 2 - LabelMargin;
                    Point center = GetPoint(GetAngle(_values[i]), radius);
                    _positions.Add(new Point(center.X - text.Width / 2, center.Y - text.Height / 2));
                }
            }
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            for (int i = 0; i < _positions.Count; i++)
                drawingContext.DrawText(_texts[i], _positions[i]);
        }

        private const double LabelMargin = 2;
        private readonly List<double> _values = new List<double>();
        private readonly List<FormattedText> _texts = new List<FormattedText>();
        private readonly List<Point> _positions = new List<Point>();
    }
}
