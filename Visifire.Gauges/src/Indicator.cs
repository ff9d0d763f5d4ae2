using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Visifire.Gauges
{
    /// <summary>
    /// Base class of the indicators that show a value on a gauge
    /// </summary>
    public abstract class Indicator : VisifireElement
    {
        #region Public Properties

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(Indicator),
                                        new PropertyMetadata(0.0, OnValuePropertyChanged));

        public static readonly DependencyProperty LabelEnabledProperty =
            DependencyProperty.Register("LabelEnabled", typeof(bool), typeof(Indicator),
                                        new PropertyMetadata(false, OnLabelPropertyChanged));

        public static readonly DependencyProperty LabelTextProperty =
            DependencyProperty.Register("LabelText", typeof(string), typeof(Indicator),
                                        new PropertyMetadata(ValuePlaceholder, OnLabelPropertyChanged));

        public static readonly DependencyProperty LabelStyleProperty =
            DependencyProperty.Register("LabelStyle", typeof(LabelStyles), typeof(Indicator),
                                        new PropertyMetadata(LabelStyles.OutSide, OnLabelPropertyChanged));

        public static readonly DependencyProperty LabelBackgroundProperty =
            DependencyProperty.Register("LabelBackground", typeof(Brush), typeof(Indicator),
                                        new PropertyMetadata(OnLabelColorPropertyChanged));

        public static readonly DependencyProperty LabelFontColorProperty =
            DependencyProperty.Register("LabelFontColor", typeof(Brush), typeof(Indicator),
                                        new PropertyMetadata(OnLabelColorPropertyChanged));

        /// <summary>
        /// Gets or sets the value the indicator shows
        /// </summary>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the label is shown
        /// </summary>
        public bool LabelEnabled
        {
            get { return (bool)GetValue(LabelEnabledProperty); }
            set { SetValue(LabelEnabledProperty, value); }
        }

        /// <summary>
        /// Gets or sets the label text; "#Value" in it stands for Value.
        /// </summary>
        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets where the label stands
        /// </summary>
        public LabelStyles LabelStyle
        {
            get { return (LabelStyles)GetValue(LabelStyleProperty); }
            set { SetValue(LabelStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the label
        /// </summary>
        public Brush LabelBackground
        {
            get { return (Brush)GetValue(LabelBackgroundProperty); }
            set { SetValue(LabelBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font color of the label; when null it is chosen against the
        /// background.
        /// </summary>
        public Brush LabelFontColor
        {
            get { return (Brush)GetValue(LabelFontColorProperty); }
            set { SetValue(LabelFontColorProperty, value); }
        }

        #endregion Public Properties

        #region Internal Properties

        internal Storyboard Storyboard { get; set; }

        #endregion Internal Properties

        #region Internal Methods

        internal abstract void UpdateIndicatorLayout();

        internal abstract void SetIndicatorPosition();

        internal abstract void UpdateLabelFontColor(Brush fontColor);

        internal abstract void UpdateLabelPosition();

        internal override void UpdateToolTipText()
        {
            _parsedToolTipText = TextParser(ToolTipText);
        }

        /// <summary>
        /// Replaces "#Value" in a label or tooltip text with the indicator's Value
        /// </summary>
        internal string TextParser(string text)
        {
            if (text == null)
                return null;
            return text.Replace(ValuePlaceholder, Value.ToString(CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// The label's font color: labelFontColor when set, else black on a light and white on a
        /// dark background, the label's own or, when it has none, the gauge's.
        /// </summary>
        internal Brush GetAutoFontColor(Brush gaugeBackground, Brush labelBackground, Brush labelFontColor)
        {
            if (labelFontColor != null)
                return labelFontColor;

            Brush background = labelBackground ?? gaugeBackground;
            return GetBrightness(background) < 0.5 ? Brushes.White : Brushes.Black;
        }

        /// <summary>
        /// A font size that grows with the gauge: 5% of its smaller side, at least 8 pixels
        /// </summary>
        internal double GetDefaultFontSize()
        {
            return Math.Max(Math.Min(Gauge.ActualWidth, Gauge.ActualHeight) * 0.05, 8);
        }

        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// Brightness from 0 (black) to 1 (white) of a solid or gradient brush, taken as light for
        /// any other brush
        /// </summary>
        private static double GetBrightness(Brush brush)
        {
            Color[] colors;
            if (brush is SolidColorBrush)
                colors = new Color[] { (brush as SolidColorBrush).Color };
            else if (brush is GradientBrush && (brush as GradientBrush).GradientStops.Count > 0)
                colors = (brush as GradientBrush).GradientStops.Select(stop => stop.Color).ToArray();
            else
                return 1;

            return colors.Average(color => (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255);
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Indicator).SetIndicatorPosition();
        }

        private static void OnLabelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Indicator).UpdateLabelPosition();
        }

        private static void OnLabelColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Indicator indicator = d as Indicator;
            indicator.UpdateLabelFontColor(indicator.LabelFontColor);
        }

        #endregion Private Methods

        #region Internal Fields

        /// <summary>
        /// False while the indicator lays itself out, so that the size changes it causes are not
        /// handled again
        /// </summary>
        internal bool _isNotificationEnabled = true;

        private const string ValuePlaceholder = "#Value";

        #endregion Internal Fields
    }
}
