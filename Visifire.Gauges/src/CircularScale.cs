/*
 * Draws a circular scale band as a WPF path and supplies default placement for it. When Center,
 * Radius, StartAngle or SweepAngle is unset, it comes from the parent gauge's default template.
 * Changing any of them calls UpdateElementsWithRespectToScale, and only the two angle properties
 * pass true. OnApplyTemplate finds the template grid and path, fills the grid with scale children,
 * hooks size changes and binds the stroke thickness. On each resize UpdateScaleLayout computes the
 * end angle, pixel center, outer and inner radii, then builds either an outer arc plus an inner
 * closed outline or, for sweeps of 360 degrees or more, two concentric circles.
 */
using System;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.ComponentModel;
using Visifire.Commons.Converters;
using System.Windows;
using System.Windows.Data;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Collections.Generic;

// Windows.Media is two-dimensional graphics support in Windows Presentation Foundation (WPF)
// Supports drawing using predefined shapes, custom shapes, images, and text
// Arbitrary shapes must be drawn using the Path element object
using System.Windows.Media;

namespace Visifire.Gauges
{
    /// <summary>
    /// Circular Scale Class
    /// </summary>
    public class CircularScale : Scale
    {
        #region Public Properties

        #region Center
        /// <summary>
        /// Gets or sets center of circular scale as two-dimensional point within gauge
        /// </summary>
        [TypeConverter(typeof(NullablePointConverter))]
        public Nullable<Point> Center
        {
            // An unset Center is a relative point, as fractions of width and height, chosen by the
            // gauge's default template. For HalfN it is (0.5, 0.82), which on a 200 by 100 scale
            // gives the pixel center (100, 82). Without a gauge it is (0.5, 0.5).
            get
            {
                // Value of Center property is taken as default value according to default gauge template
                if (!(this.GetValue(CenterProperty) as Nullable<Point>).HasValue)
                {
                    if (this.Gauge != null)
                    {
                        if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfNStyle)
                            return new Nullable<Point>(new Point(0.5, 0.82));
                        else if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfEStyle)
                            return new Nullable<Point>(new Point(0.18, 0.50));
                        else if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfWStyle)
                            return new Nullable<Point>(new Point(0.82, 0.50));
                        else if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfSStyle)
                            return new Nullable<Point>(new Point(0.5, 0.18));
                        else if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle)
                            return new Nullable<Point>(new Point(0.18, 0.82));
                        else if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle)
                            return new Nullable<Point>(new Point(0.18, 0.18));
                        else if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                            return new Nullable<Point>(new Point(0.82, 0.18));
                        else if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle)
                            return new Nullable<Point>(new Point(0.82, 0.82));
                        else
                            return new Nullable<Point>(new Point(0.5, 0.5));
                    }
                    return new Nullable<Point>(new Point(0.5, 0.5));
                }

                // A set value is returned as stored, and the template default is never written
                // back into the property, so clearing the value brings the default back.
                return (Nullable<Point>)this.GetValue(CenterProperty);
            }

            set { this.SetValue(CenterProperty, value); }
        } 
        #endregion

        #region Radius
        /// <summary>
        /// Gets or sets radius of circular scale as a double value. Radius value specifies the size of scale.
        /// </summary>
        [TypeConverter(typeof(NullableDoubleConverter))]
        public Nullable<double> Radius
        {
            // An unset Radius is a fraction of half the smaller side: 1.3 for the quarter
            // templates and 0.8 otherwise. For example, a 200 by 100 scale with 0.8 gets
            // OuterRadius 50 × 0.8 = 40, and 1.3 gives 65, which reaches past the shorter half.
            get
            {
                // Value of Radius property is taken as default value according to default gauge template
                if (!(this.GetValue(RadiusProperty) as Nullable<double>).HasValue)
                {
                    if (this.Gauge != null)
                    {
                        if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle ||
                            this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                            this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
                            this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                            return new Nullable<double>(1.3);
                    }
                    return new Nullable<double>(0.8);
                }

                return (Nullable<double>)this.GetValue(RadiusProperty);
            }

            set { this.SetValue(RadiusProperty, value); }
        } 
        #endregion

        #region StartAngle
        /// <summary>
        /// Gets or sets start angle of circular scale as double value. Angle is specified in degree
        /// </summary>
        [TypeConverter(typeof(NullableDoubleConverter))]
        public Nullable<double> StartAngle
        {
            // Angles are in degrees. Points are placed with Cos for X and Sin for Y in screen
            // coordinates, where Y grows downward, so 0 points right, 90 points down and angles
            // grow clockwise. An unset StartAngle takes the template default, or 120 otherwise.
            get
            {
                // Value of StartAngle property is taken as default value according to default gauge template
                if (!(this.GetValue(StartAngleProperty) as Nullable<double>).HasValue)
                {
                    if (this.Gauge != null)
                    {
                        if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfNStyle)
                            return new Nullable<double>(178);
                        else if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfEStyle)
                            return new Nullable<double>(268);
                        else if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfWStyle)
                            return new Nullable<double>(88);
                        else if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfSStyle)
                            return new Nullable<double>(358);
                        else if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle)
                            return new Nullable<double>(265);
                        else if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle)
                            return new Nullable<double>(355);
                        else if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                            return new Nullable<double>(85);
                        else if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle)
                            return new Nullable<double>(175);
                        else
                            return new Nullable<double>(120);
                    }
                    return new Nullable<double>(120);
                }

                return (Nullable<double>)this.GetValue(StartAngleProperty);
            }

            set { this.SetValue(StartAngleProperty, value); }
        } 
        #endregion

        #region SweepAngle
        /// <summary>
        /// Gets or sets sweep angle of radular scale as double value. Angle is specified in degree
        /// </summary>
        [TypeConverter(typeof(NullableDoubleConverter))]
        public Nullable<double> SweepAngle
        {
            // An unset SweepAngle is 184 for the half templates, 99 for the quarter templates and
            // 300 otherwise. With the default start of 120, EndAngle becomes 120 + 300 = 420, the
            // same direction as 60 degrees.
            get
            {
                // Value of SweepAngle property is taken as default value according to default gauge template
                if (!(this.GetValue(SweepAngleProperty) as Nullable<double>).HasValue)
                {
                    if (this.Gauge != null)
                    {
                        if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfNStyle ||
                            this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfEStyle ||
                            this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfWStyle ||
                            this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfSStyle)
                            return new Nullable<double>(184);
                        else if (this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle ||
                                this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                                this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
                                this.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                            return new Nullable<double>(99);
                        else
                            return new Nullable<double>(300);
                    }
                    return new Nullable<double>(300);
                }

                return (Nullable<double>)this.GetValue(SweepAngleProperty);
            }

            set { this.SetValue(SweepAngleProperty, value); }
        } 
        #endregion

        /// <summary>
        /// CircularScales is a collection of CircularScale object
        /// </summary>
        public CircularScaleCollection CircularScales { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of CircularScale
        /// </summary>
        public CircularScale()
        {
            // The collection must exist before the adapter receives it. The adapter's target list
            // is only set in OnApplyTemplate, once the template grid is known.
            ScaleChildren = new ObservableCollection<UIElement>();
            _scaleChildrenAdapter.Collection = ScaleChildren;
        } 
        #endregion

        #region Static Constructors

        /// <summary>
        /// Static constructor of CircularScale object
        /// </summary>
        static CircularScale()
        {
            // Each property change callback re-lays out elements that depend on the scale.
            CenterProperty = DependencyProperty.Register("Center", typeof(Nullable<Point>), typeof(CircularScale),
               new PropertyMetadata(new PropertyChangedCallback(OnCenterPropertyChanged)));

            RadiusProperty = DependencyProperty.Register("Radius", typeof(Nullable<double>), typeof(CircularScale),
                new PropertyMetadata(new PropertyChangedCallback(OnRadiusPropertyChanged)));

            StartAngleProperty = DependencyProperty.Register("StartAngle", typeof(Nullable<double>), typeof(CircularScale),
                new PropertyMetadata(new PropertyChangedCallback(OnStartAnglePropertyChanged)));

            SweepAngleProperty = DependencyProperty.Register("SweepAngle", typeof(Nullable<double>), typeof(CircularScale),
                new PropertyMetadata(new PropertyChangedCallback(OnSweepAnglePropertyChanged)));

            // Makes the control look up its own default style keyed by CircularScale; the flag
            // stops the override from being applied a second time.
            if (!_defaultStyleKeyApplied)
            {
                DefaultStyleKeyProperty.OverrideMetadata(typeof(CircularScale), new FrameworkPropertyMetadata(typeof(CircularScale)));
                _defaultStyleKeyApplied = true;
            }            
        }
        #endregion Static Constructors

        #region Public Methods
        /// <summary>
        /// Called when ApplyTemplate is called.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Both template parts may be missing: with no grid the children are not populated, and
            // with no path UpdateScaleLayout draws nothing.
            _ScaleGrid = GetTemplateChild(ScaleGridName) as Grid;
            _path = GetTemplateChild(PathName) as Path;
            AddScaleElements(ScaleChildren);
            // Populate scale
            if (_ScaleGrid != null)
            {
                // The adapter copies ScaleChildren into the grid's Children, so elements added to
                // ScaleChildren appear inside the scale grid.
                _scaleChildrenAdapter.TargetList = _ScaleGrid.Children;
                _scaleChildrenAdapter.Populate();
            }
            // Update Scale Manager
            UpdateScaleManager();

            // The band geometry is built on resize because ActualWidth and ActualHeight feed both
            // the pixel center and the radii.
            SizeChanged += new SizeChangedEventHandler(Scale_SizeChanged);

            ApplyOrRemoveShadow();

            AttachToolTip(Gauge, this);

            // Bind path shape with properties of CircularScale element
            Bind(_path);
        }
        #endregion Public Methods

        #region Internal Methods
        /// <summary>
        /// Update scale visual
        /// </summary>
        internal override void UpdateScaleVisual()
        {
            UpdateScaleLayout();
        }

        /// <summary>
        /// Update Minor Ticks visual
        /// </summary>
        internal override void UpdateMinorTicksVisual()
        {
            if (MinorTicks != null)
                MinorTicks.UpdateTicksVisual();
        }

        /// <summary>
        /// Update Major Ticks visual
        /// </summary>
        internal override void UpdateMajorTicksVisual()
        {
            if (MajorTicks != null)
                MajorTicks.UpdateTicksVisual();
        }

        /// <summary>
        /// Update scale labels visual
        /// </summary>
        internal override void UpdateScaleLabelsVisual(bool creatNewLabels)
        {
            if (ScaleLabels != null)
            {
                if (creatNewLabels)
                    ScaleLabels.CreateLabels();
                ScaleLabels.UpdateLabelPosition();
            }
        } 
        #endregion

        #region Private Methods

        /// <summary>
        /// Bind path
        /// </summary>
        private void Bind(Shape shape)
        {
            if (shape != null)
            {
                // StrokeThickness of the path follows this scale's BorderThickness through
                // BorderThicknessConverter, in two-way mode.
                Binding bg = new Binding("BorderThickness");
                bg.Source = this;
                BorderThicknessConverter ltc = new BorderThicknessConverter();
                ltc.Convert(BorderThickness, null, null, CultureInfo.InvariantCulture);
                bg.Converter = ltc;
                bg.Mode = BindingMode.TwoWay;
                shape.SetBinding(Shape.StrokeThicknessProperty, bg);
            }
        }

        /// <summary>
        /// Scale size changed event handler
        /// </summary>
        private void Scale_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Linear gauges skip this handler. Otherwise the band is redrawn first, so
            // InnerRadius, OuterRadius and CenterInPixel are already updated when indicators and
            // ranges are updated.
            if (Gauge.Type == GaugeTypes.Linear)
                return;
            UpdateScaleVisual();
            UpdateIndicators();
            UpdateRanges();
        }

        /// <summary>
        /// Action for Radius Dependency Property
        /// </summary>
        private static void OnRadiusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as CircularScale).UpdateElementsWithRespectToScale(false);
        }

        /// <summary>
        /// Action for StartAngle Dependency Property
        /// </summary>
        private static void OnStartAnglePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as CircularScale).UpdateElementsWithRespectToScale(true);
        }

        /// <summary>
        /// Action for Center Dependency Property
        /// </summary>
        private static void OnCenterPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as CircularScale).UpdateElementsWithRespectToScale(false);
        }

        /// <summary>
        /// Action for SweepAngle Dependency Property
        /// </summary>
        private static void OnSweepAnglePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Update position of labels with respect to new Sweep Angle
            (d as CircularScale).UpdateElementsWithRespectToScale(true);
        }

        /// <summary>
        /// Does nothing without a template path. Otherwise it makes the scale visible, computes the
        /// endpoint lists and assigns the resulting geometry to the Geometry property.
        /// </summary>
        private void UpdateScaleLayout()
        {
            if (_path != null)
            {
                Visibility = Visibility.Visible;

                // The call also sets EndAngle, OuterRadius, InnerRadius and CenterInPixel, which
                // GetPathGeometry reads next.
                List<List<Point>> listOfOuterAndInnerPointsList = GetStartAndEndCoordinates();

                Geometry = GetPathGeometry(listOfOuterAndInnerPointsList);
            }
        }
        /// <summary>
        /// Returns two points on a circle of the given radius: first the StartAngle point, then the
        /// EndAngle point. EndAngle must already be set. For example, radius 40, center (100, 82)
        /// and start 180 gives (60, 82).
        /// </summary>
        private List<Point> GetListOfPoints4CircularScale(double radius, Point center)
        {
            List<Point> listOfCircularPoints = new List<Point>();

            double x1 = radius * Math.Cos(GetRadians(this.StartAngle.Value)) + center.X;
            double y1 = radius * Math.Sin(GetRadians(this.StartAngle.Value)) + center.Y;
            listOfCircularPoints.Add(new Point(x1, y1));

            double x2 = radius * Math.Cos(GetRadians(EndAngle)) + center.X;
            double y2 = radius * Math.Sin(GetRadians(EndAngle)) + center.Y;
            listOfCircularPoints.Add(new Point(x2, y2));

            return listOfCircularPoints;
        }
        /// <summary>
        /// Returns the outer list first and the inner list second. GetPathGeometry and
        /// GetPathFigure rely on this order, because index 0 is treated as the outer curve.
        /// </summary>
        private List<List<Point>> GetStartAndEndCoordinates()
        {
            EndAngle = (double)this.StartAngle + (double)this.SweepAngle;

            // The radius is relative to half the smaller side, so the band stays circular whatever
            // the aspect ratio; a 200 by 100 scale gives 50.
            double minimumSide = Math.Min(ActualWidth, ActualHeight) / 2;
            OuterRadius = minimumSide * (double)Radius;
            // Converts the relative Center into pixels; the same value is stored in CenterInPixel
            // for code outside this method.
            Point center = new Point(this.ActualWidth * this.Center.Value.X, this.ActualHeight * this.Center.Value.Y);
            CenterInPixel = center;

            List<List<Point>> listOfOuterAndInnerPointsList = new List<List<Point>>();

            List<Point> outerPoints = GetListOfPoints4CircularScale(OuterRadius, center);
            listOfOuterAndInnerPointsList.Add(outerPoints);

            // ScaleThickness is a fraction of the outer radius, and it must have a value here. For
            // example, 40 with 0.1 gives an inner radius of 36, and 1 collapses the inner radius
            // to 0.
            InnerRadius = OuterRadius - (OuterRadius * ScaleThickness.Value);
            List<Point> listOfCirularPoints = GetListOfPoints4CircularScale(InnerRadius, center);
            listOfOuterAndInnerPointsList.Add(listOfCirularPoints);

            return listOfOuterAndInnerPointsList;
        }
        /// <summary>
        /// Sweeps below 360 become one PathFigure per point list. At 360 or more, both endpoints of
        /// an arc fall on the same spot, so two full ellipses around the pixel center are used
        /// instead.
        /// </summary>
        private Geometry GetPathGeometry(List<List<Point>> listOfOuterAndInnerPointsList)
        {
            if (SweepAngle < 360)
            {
                //Creating the path for the drawn sector and creating the PathGeometry.
                PathGeometry path = new PathGeometry();
                PathFigureCollection figureCollection = new PathFigureCollection();
                foreach (List<Point> listOfCircularPoints in listOfOuterAndInnerPointsList)
                {
                    double radius;
                    bool isOuterCurve;
                    // The lists are told apart by position. IndexOf compares List instances by
                    // reference, so the second list always gets index 1.
                    if (listOfOuterAndInnerPointsList.IndexOf(listOfCircularPoints) == 0)
                    {
                        radius = OuterRadius;
                        isOuterCurve = true;
                    }
                    else
                    {
                        radius = InnerRadius;
                        isOuterCurve = false;
                    }
                    PathFigure pathFigure = GetPathFigure(listOfCircularPoints, radius, isOuterCurve);

                    figureCollection.Add(pathFigure);
                }

                path.Figures = figureCollection;

                return path;
            }
            GeometryGroup geoGrp = new GeometryGroup();
            foreach (List<Point> listOfCircularPoints in listOfOuterAndInnerPointsList)
            {
                EllipseGeometry eg = new EllipseGeometry();
                // Computed with the same formula as CenterInPixel, so both circles share the arc's
                // center.
                eg.Center = new Point(this.ActualWidth * this.Center.Value.X, this.ActualHeight * this.Center.Value.Y);
                double radius;
                if (listOfOuterAndInnerPointsList.IndexOf(listOfCircularPoints) == 0)
                    radius = OuterRadius;
                else
                    radius = InnerRadius;
                eg.RadiusX = radius;
                eg.RadiusY = radius;
                geoGrp.Children.Add(eg);
            }
            return geoGrp;
        }
        /// <summary>
        /// The outer list must be passed in first, because that pass saves its points in
        /// _listOfOuterScalePoints for the inner pass to use. With two points the loop runs once.
        /// The outer figure is a single clockwise arc from start to end. The inner figure starts at
        /// the outer start point, draws a line to the inner start, a clockwise arc to the inner
        /// end, then a line to the outer end.
        /// </summary>
        private PathFigure GetPathFigure(List<Point> listOfCircularPoints, double radius, bool isOuterCurve)
        {

            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = listOfCircularPoints[0];
            for (int index = 1; index < listOfCircularPoints.Count; index++)
            {
                if (isOuterCurve)
                {
                    _listOfOuterScalePoints = new List<Point>();
                    _listOfOuterScalePoints = listOfCircularPoints;
                }
                else
                {
                    // The inner figure's start is moved to the outer start point so that its lines
                    // join up with the outer arc's ends.
                    pathFigure.StartPoint = _listOfOuterScalePoints[0];
                    LineSegment line = new LineSegment();
                    line.Point = listOfCircularPoints[0];
                    pathFigure.Segments.Add(line);
                }

                ArcSegment arcsegment = new ArcSegment();
                arcsegment.Point = listOfCircularPoints[index];
                arcsegment.Size = new Size(radius, radius);
                // Needed because two endpoints alone allow both a short and a long arc. A 300
                // degree sweep must take the long way round.
                arcsegment.IsLargeArc = IsLargeArc;
                // Clockwise matches angles growing clockwise on screen, so each arc runs from the
                // start angle to the end angle.
                arcsegment.SweepDirection = SweepDirection.Clockwise;
                pathFigure.Segments.Add(arcsegment);

                if (!isOuterCurve)
                {
                    LineSegment line = new LineSegment();
                    // Ends the inner figure at the outer end point, joining both ends of the band.
                    line.Point = _listOfOuterScalePoints[_listOfOuterScalePoints.Count - 1];
                    pathFigure.Segments.Add(line);
                }
            }
            return pathFigure;
        }
        #endregion Private Methods

        #region Private Properties

        internal double InnerRadius { get; set; }        
        internal double OuterRadius { get; set; }
        internal Point CenterInPixel { get; set; }
        private double EndAngle { get; set; }
        /// <summary>
        /// True only for sweeps above 180, so exactly 180 uses the small-arc flag. For example, 184
        /// gives true and 99 gives false.
        /// </summary>
        private bool IsLargeArc
        {
            get
            {
                if (SweepAngle > 180)
                    return true;

                return false;
            }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Set in the static constructor once the default style key override has been applied.
        /// </summary>
        private static bool _defaultStyleKeyApplied;
        /// <summary>
        /// Written by the outer pass of GetPathFigure and read by the inner pass, which fails if it
        /// runs before any outer pass.
        /// </summary>
        private List<Point> _listOfOuterScalePoints;

        // A static list of dependency properties
        public static readonly DependencyProperty CenterProperty;
        public static readonly DependencyProperty RadiusProperty;
        public static readonly DependencyProperty StartAngleProperty;
        public static readonly DependencyProperty SweepAngleProperty;

        // ObservableCollectionListAdapter is the adapter to bind CircularScaleElements to ObservableCollection object
        private ObservableCollectionListAdapter<UIElement> _scaleChildrenAdapter = new ObservableCollectionListAdapter<UIElement>();
        #endregion Private Fields
    } 
}
