using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Visifire.Commons
{
    /// <summary>
    /// Brushes and effects shared by the Visifire controls
    /// </summary>
    public static class Graphics
    {
        /// <summary>
        /// A drop shadow that falls down and right by the given depth in pixels
        /// </summary>
        public static Effect GetShadowEffect(double depth)
        {
            return new DropShadowEffect { ShadowDepth = depth, BlurRadius = depth * 2, Direction = 315, Color = Colors.Black, Opacity = 0.5 };
        }

        /// <summary>
        /// A lit version of a solid brush: a "Linear" or "Radial" gradient from the given start
        /// point, whose stops are the brush's color scaled by each intensity in turn. Other brushes
        /// are returned as they are.
        /// </summary>
        public static Brush GetLightingEnabledBrush(Brush brush, string type, double[] intensities, Point start)
        {
            SolidColorBrush solidBrush = brush as SolidColorBrush;
            if (solidBrush == null)
                return brush;

            GradientBrush gradient = CreateGradient(type, start, new Point(1 - start.X, 1 - start.Y));
            Color color = solidBrush.Color;
            for (int i = 0; i < intensities.Length; i++)
            {
                Color stopColor = Color.FromArgb(color.A, Scale(color.R, intensities[i]), Scale(color.G, intensities[i]), Scale(color.B, intensities[i]));
                gradient.GradientStops.Add(new GradientStop(stopColor, intensities.Length > 1 ? (double)i / (intensities.Length - 1) : 0));
            }
            return gradient;
        }

        /// <summary>
        /// A shading brush for one side of a bevel: a gradient of black from start to end whose
        /// opacity at each offset is given.
        /// </summary>
        public static Brush GetLightingSideBrush(string type, Point start, Point end, double[] offsets, double[] opacities)
        {
            GradientBrush gradient = CreateGradient(type, start, end);
            for (int i = 0; i < offsets.Length; i++)
                gradient.GradientStops.Add(new GradientStop(Color.FromArgb((byte)(opacities[i] * 255), 0, 0, 0), offsets[i]));
            return gradient;
        }

        private static GradientBrush CreateGradient(string type, Point start, Point end)
        {
            if (type == "Radial")
                return new RadialGradientBrush { GradientOrigin = start };
            return new LinearGradientBrush { StartPoint = start, EndPoint = end };
        }

        private static byte Scale(byte value, double intensity)
        {
            return (byte)System.Math.Min(255, value * intensity);
        }
    }
}
