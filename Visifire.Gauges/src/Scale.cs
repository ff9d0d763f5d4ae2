using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Visifire.Commons.Converters;

namespace Visifire.Gauges
{
    /// <summary>
    /// Base class of the scales of a gauge: a band from Minimum to Maximum with its ticks, labels
    /// and ranges.
    /// </summary>
    [TemplatePart(Name = ScaleGridName, Type = typeof(Grid))]
    [TemplatePart(Name = PathName, Type = typeof(Path))]
    public abstract class Scale : VisifireElement
    {
        #region Public Properties

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(Scale),
                                        new PropertyMetadata(0.0, OnMinimumOrMaximumPropertyChanged));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(Scale),
                                        new PropertyMetadata(100.0, OnMinimumOrMaximumPropertyChanged));

        public static readonly DependencyProperty ScaleThicknessProperty =
            DependencyProperty.Register("ScaleThickness", typeof(Nullable<double>), typeof(Scale),
                                        new PropertyMetadata(new Nullable<double>(0.1), OnScaleThicknessPropertyChanged));

        public static readonly DependencyProperty GeometryProperty =
            DependencyProperty.Register("Geometry", typeof(Geometry), typeof(Scale), null);

        /// <summary>
        /// Gets or sets the value at the start of the scale
        /// </summary>
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value at the end of the scale
        /// </summary>
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Gets or sets the thickness of the band as a fraction of its outer radius
        /// </summary>
        [TypeConverter(typeof(NullableDoubleConverter))]
        public Nullable<double> ScaleThickness
        {
            get { return (Nullable<double>)GetValue(ScaleThicknessProperty); }
            set { SetValue(ScaleThicknessProperty, value); }
        }

        /// <summary>
        /// The outline of the band, shown by the template's path
        /// </summary>
        public Geometry Geometry
        {
            get { return (Geometry)GetValue(GeometryProperty); }
            set { SetValue(GeometryProperty, value); }
        }

        /// <summary>
        /// Gets the ranges drawn on the band
        /// </summary>
        public RangeCollection Ranges { get; }

        #endregion Public Properties

        #region Constructors

        protected Scale()
        {
            Ranges = new RangeCollection();
            Ranges.CollectionChanged += Ranges_CollectionChanged;
        }

        #endregion Constructors

        #region Internal Properties

        /// <summary>
        /// The elements drawn on the scale's grid: ranges, ticks and labels
        /// </summary>
        internal ObservableCollection<UIElement> ScaleChildren { get; set; }

        internal Ticks MajorTicks { get; set; }

        internal Ticks MinorTicks { get; set; }

        internal ScaleLabels ScaleLabels { get; set; }

        /// <summary>
        /// The value step between two major ticks, set by UpdateScaleManager
        /// </summary>
        internal double Interval { get; private set; }

        #endregion Internal Properties

        #region Internal Methods

        internal abstract void UpdateScaleVisual();

        internal abstract void UpdateMinorTicksVisual();

        internal abstract void UpdateMajorTicksVisual();

        internal abstract void UpdateScaleLabelsVisual(bool creatNewLabels);

        /// <summary>
        /// Puts the ranges, the ticks and the labels into the given collection, in drawing order
        /// </summary>
        internal void AddScaleElements(ObservableCollection<UIElement> scaleChildren)
        {
            CircularScale scale = this as CircularScale;
            if (MajorTicks == null)
            {
                MajorTicks = new Ticks(true) { Scale = scale };
                MinorTicks = new Ticks(false) { Scale = scale };
                ScaleLabels = new ScaleLabels { Scale = scale };
            }

            scaleChildren.Clear();
            foreach (Range range in Ranges)
            {
                range.Scale = scale;
                scaleChildren.Add(range);
            }
            scaleChildren.Add(MinorTicks);
            scaleChildren.Add(MajorTicks);
            scaleChildren.Add(ScaleLabels);
        }

        /// <summary>
        /// Sets Interval to a round step (1, 2 or 5 times a power of ten) that divides the scale
        /// into about ten parts
        /// </summary>
        internal void UpdateScaleManager()
        {
            double roughInterval = (Maximum - Minimum) / 10;
            if (roughInterval <= 0)
            {
                Interval = 0;
                return;
            }

            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(roughInterval)));
            double residual = roughInterval / magnitude;
            if (residual > 5)
                Interval = 10 * magnitude;
            else if (residual > 2)
                Interval = 5 * magnitude;
            else if (residual > 1)
                Interval = 2 * magnitude;
            else
                Interval = magnitude;
        }

        /// <summary>
        /// Lays out the indicators of the gauge again
        /// </summary>
        internal void UpdateIndicators()
        {
            if (Gauge == null)
                return;

            foreach (Indicator indicator in Gauge.Indicators)
                indicator.UpdateIndicatorLayout();
        }

        /// <summary>
        /// Redraws the ranges on the band
        /// </summary>
        internal void UpdateRanges()
        {
            foreach (Range range in Ranges)
                range.UpdateRange();
        }

        /// <summary>
        /// Redraws the scale and everything that stands on it
        /// </summary>
        internal void UpdateElementsWithRespectToScale(bool createNewLabels)
        {
            if (_path == null)
                return;

            UpdateScaleVisual();
            UpdateMajorTicksVisual();
            UpdateMinorTicksVisual();
            UpdateScaleLabelsVisual(createNewLabels);
            UpdateRanges();
            UpdateIndicators();
        }

        internal static double GetRadians(double angle)
        {
            return angle * Math.PI / 180;
        }

        #endregion Internal Methods

        #region Protected Methods

        /// <summary>
        /// The base raises SizeChanged, whose handler lays out the band, its ranges and the
        /// indicators for the new size; the ticks and labels then follow.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            UpdateMajorTicksVisual();
            UpdateMinorTicksVisual();
            UpdateScaleLabelsVisual(true);
        }

        #endregion Protected Methods

        #region Private Methods

        private void Ranges_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            AddScaleElements(ScaleChildren);
            UpdateRanges();
        }

        private static void OnMinimumOrMaximumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateScaleManager();
            scale.UpdateElementsWithRespectToScale(true);
        }

        private static void OnScaleThicknessPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Scale).UpdateElementsWithRespectToScale(false);
        }

        #endregion Private Methods

        #region Internal Fields

        internal const string ScaleGridName = "ScaleGrid";
        internal Grid _ScaleGrid;
        internal const string PathName = "ScalePath";
        internal Path _path;

        #endregion Internal Fields
    }
}
