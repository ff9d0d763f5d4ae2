/*
 * Renders a gauge indicator whose fill, border and text are picked by finding which State range
 * contains the current Value. It can be drawn as a circle, a rectangle or plain text, and uses the
 * parts its control template supplies. The Loaded and SizeChanged handlers funnel into
 * UpdateStateIndicatorLayout, which picks the visible shape container, toggles bevel parts and
 * calls SetIndicatorPosition. SetIndicatorPosition sizes and centres the shape, runs ApplyState,
 * places the label and clips the root canvas. ApplyState writes its result into the Internal*
 * properties, and the shapes' stroke thickness and corner radii are bound to these properties and
 * to CornerRadius. Nothing is drawn until OnApplyTemplate has fetched the parts and the control
 * has loaded; these two steps are tracked by _isTemplateApplied and _isLoaded.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Data;
using System.ComponentModel;

using System.Windows.Media.Effects;
using System.Windows.Media.Animation;

using Visifire.Commons;
using Visifire.Commons.Converters;
using CornerRadiusConverter = Visifire.Commons.Converters.CornerRadiusConverter;
namespace Visifire.Gauges
{
    /// <summary>
    /// This control displays current state of some data value.
    /// </summary>
    [TemplatePart(Name = StateIndicatorRootName, Type = typeof(Canvas))]
    [TemplatePart(Name = StateIndicatorShapeName, Type = typeof(Grid))]
    [TemplatePart(Name = EllipseContainerName, Type = typeof(Grid))]
    [TemplatePart(Name = RectangleContainerName, Type = typeof(Grid))]
    [TemplatePart(Name = EllipseShapeName, Type = typeof(Shape))]
    [TemplatePart(Name = RectangleShapeName, Type = typeof(Shape))]
    [TemplatePart(Name = EllipseBevelPathName, Type = typeof(Shape))]
    [TemplatePart(Name = EllipseGlossyLayerName, Type = typeof(Shape))]
    [TemplatePart(Name = RectangleBevelCanvasName, Type = typeof(Canvas))]
    [TemplatePart(Name = TextContainerName, Type = typeof(Grid))]
    [TemplatePart(Name = TextBlockName, Type = typeof(TextBlock))]
    [TemplatePart(Name = LabelCanvasName, Type = typeof(Canvas))]
    [TemplatePart(Name = LabelBorderName, Type = typeof(Border))]
    [TemplatePart(Name = LabelTextBlockName, Type = typeof(TextBlock))]
    
    
    public class StateIndicator : Indicator
    {
        #region Public Properties

        /// <summary>Defines the style of state indicator</summary>
        public static readonly DependencyProperty IndicatorStyleProperty =
            DependencyProperty.Register("IndicatorStyle",
                                        typeof(StateIndicatorShapes),
                                        typeof(StateIndicator),
                                        new PropertyMetadata(StateIndicatorShapes.Circular, new PropertyChangedCallback(OnIndicatorStylePropertyChanged)));
        
        /// <summary>Defines the indicator width</summary>
        public static readonly DependencyProperty IndicatorWidthProperty =
            DependencyProperty.Register("IndicatorWidth",
                                        typeof(double),
                                        typeof(StateIndicator),
                                        new PropertyMetadata(0.06, new PropertyChangedCallback(OnIndicatorWidthPropertyChanged)));

        /// <summary>Defines the indicator height</summary>
        public static readonly DependencyProperty IndicatorLengthProperty =
            DependencyProperty.Register("IndicatorLength",
                                        typeof(double),
                                        typeof(StateIndicator),
                                        new PropertyMetadata(0.06, new PropertyChangedCallback(OnIndicatorLengthPropertyChanged)));
                
        /// <summary>Defines the color of the indicator font</summary>
        public static readonly DependencyProperty FontColorProperty =
            DependencyProperty.Register("FontColor",
                                        typeof(System.Windows.Media.Brush),
                                        typeof(StateIndicator),
                                        null);
        /// <summary>Defines the radius of the corners for the indicator</summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius",
                                        typeof(CornerRadius),
                                        typeof(StateIndicator),
                                        null);

        /// <summary>Defines background color of indicator</summary>
        public static readonly DependencyProperty BackgroundProperty =
            DependencyProperty.Register("Background",
                                        typeof(Brush),
                                        typeof(StateIndicator),
                                        new PropertyMetadata(new SolidColorBrush(Colors.Red), null));

        /// <summary>
        /// Holds the brush ApplyState settles on for the current Value. Background only supplies
        /// the fallback when no state range matches, and this property is what ApplyState writes on
        /// every pass.
        /// </summary>
        public static readonly DependencyProperty InternalBackgroundProperty =
            DependencyProperty.Register("InternalBackground",
                                        typeof(Brush),
                                        typeof(StateIndicator),
                                        null);

        /// <summary>Defines BorderBrush color of indicator</summary>
        public static readonly DependencyProperty BorderBrushProperty =
            DependencyProperty.Register("BorderBrush",
                                        typeof(Brush),
                                        typeof(StateIndicator),
                                        null);

        /// <summary>
        /// Receives either the matched state's BorderBrush or, when no state matches, the control's
        /// own BorderBrush. ApplyState writes it on each pass, so setting it directly lasts only
        /// until the next ApplyState.
        /// </summary>
        public static readonly DependencyProperty InternalBorderBrushProperty =
            DependencyProperty.Register("InternalBorderBrush",
                                        typeof(Brush),
                                        typeof(StateIndicator),
                                        null);

        /// <summary>Defines Thickness of border.</summary>
        public static readonly DependencyProperty BorderThicknessProperty =
            DependencyProperty.Register("BorderThickness",
                                        typeof(Thickness),
                                        typeof(StateIndicator),
                                        null);

        /// <summary>
        /// Bind attaches each template shape's StrokeThickness to this property through
        /// BorderThicknessConverter, so every value ApplyState writes here reaches the ellipse and
        /// rectangle outlines.
        /// </summary>
        public static readonly DependencyProperty InternalBorderThicknessProperty =
            DependencyProperty.Register("InternalBorderThickness",
                                        typeof(Thickness),
                                        typeof(StateIndicator),
                                        null);

        /// <summary>Defines position of the indicator</summary>
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register(
                    "Position",
                    typeof(Point?),
                    typeof(StateIndicator),
                    new PropertyMetadata(OnPositionPropertyChanged));

        /// <summary>
        /// Fallback text for the text block, shown only when Value falls inside no state range. Its
        /// change callback reruns ApplyState so the shown text follows at once.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text",
                                        typeof(string),
                                        typeof(StateIndicator),
                                        new PropertyMetadata(OnTextPropertyChanged));

        /// <summary>
        /// When true, the circular shape shows its glossy layer and the rectangular shape gets a
        /// centre highlight. Without bevel, the rectangular shape also gets a lit fill brush.
        /// Defaults to true.
        /// </summary>
        public static readonly DependencyProperty LightingEnabledProperty =
            DependencyProperty.Register("LightingEnabled",
                                        typeof(bool),
                                        typeof(StateIndicator),
                                        new PropertyMetadata(true, new PropertyChangedCallback(OnLightingEnabledPropertyChanged)));

        /// <summary>
        /// Controls whether the ellipse bevel path and the rectangle bevel canvas are shown.
        /// ApplyBevel4Rectangle also draws its side polygons only when this is true. Defaults to
        /// true.
        /// </summary>
        public static readonly DependencyProperty BevelProperty =
            DependencyProperty.Register("Bevel",
                                        typeof(bool),
                                        typeof(StateIndicator),
                                        new PropertyMetadata(true, new PropertyChangedCallback(OnBevelPropertyChanged)));
        
        /// <summary>Gets or sets the style of state indicator</summary>
        public StateIndicatorShapes IndicatorStyle
        {
            get
            {
                return (StateIndicatorShapes)GetValue(IndicatorStyleProperty);
            }

            set 
            {
                SetValue(IndicatorStyleProperty, value);
            }
        }

        /// <summary>Gets or sets the indicator width</summary>
        public double IndicatorWidth
        {
            get 
            {
                return (double)GetValue(IndicatorWidthProperty);
            }

            set 
            {
                SetValue(IndicatorWidthProperty, value);
            }
        }

        /// <summary>Gets or sets the indicator length</summary>
        public double IndicatorLength
        {
            get
            {
                return (double)GetValue(IndicatorLengthProperty);
            }
            
            set 
            {
                SetValue(IndicatorLengthProperty, value);                
            }
        }

        /// <summary>
        /// Gets or sets the font color
        /// </summary>
        public Brush FontColor
        {
            get 
            {
                return (Brush)GetValue(FontColorProperty);
            }

            set
            {
                SetValue(FontColorProperty, value);
                // The refresh below runs only when the CLR setter is used. WPF bindings, styles
                // and XAML attribute values set the dependency property directly and skip it,
                // because FontColorProperty has no change callback.
                if (Gauge != null)
                    ApplyState();
            }
        }

        /// <summary>
        /// Gets or sets the corner radii used to specify the radii for the bottom-left, bottom-right, top-left, and top-right corners of a Border.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get 
            {
                return (CornerRadius)GetValue(CornerRadiusProperty);
            }

            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }

        /// <summary>Gets or sets the background color</summary>
        public Brush Background
        {
            get 
            {
                return (Brush)GetValue(BackgroundProperty);
            }

            set
            {
                SetValue(BackgroundProperty, value);
                // As with FontColor, only direct code assignments refresh the state here. A bound
                // or styled Background takes effect at the next ApplyState triggered elsewhere.
                if (Gauge != null)
                    ApplyState();
            }
        }

        internal Brush InternalBackground
        {
            get 
            {
                return (Brush)GetValue(InternalBackgroundProperty);
            }

            set
            {
                SetValue(InternalBackgroundProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a brush that describes the border background of a control
        /// </summary>
        public Brush BorderBrush
        {
            get
            {
                return (Brush)GetValue(BorderBrushProperty);
            }
            set
            {
                SetValue(BorderBrushProperty, value);
                if (Gauge != null)
                    ApplyState();
            }
        }

        public Brush InternalBorderBrush
        {
            get
            {
                return (Brush)GetValue(InternalBorderBrushProperty);
            }
            set
            {
                SetValue(InternalBorderBrushProperty, value);
            }
        }

        /// <summary>
        /// Get or set the border thickness.
        /// </summary>
        public Thickness BorderThickness
        {
            get 
            {
                return (Thickness)GetValue(BorderThicknessProperty);
            }

            set
            {
                SetValue(BorderThicknessProperty, value);
                if (Gauge != null)
                    ApplyState();
            }
        }

        /// <summary>
        /// Get or set the border thickness.
        /// </summary>
        public Thickness InternalBorderThickness
        {
            get
            {
                return (Thickness)GetValue(InternalBorderThicknessProperty);
            }

            set
            {
                SetValue(InternalBorderThicknessProperty, value);
            }
        }
        
        /// <summary>Gets or sets position of the indicator</summary>
        [TypeConverter(typeof(NullablePointConverter))]
        public Point? Position
        {
            get
            {
                // A null stored value reads back as (0.5, 0.8), that is, horizontally centred and
                // 80% of the way down the gauge background. Callers can therefore use
                // Position.Value without a null check.
                return (Point?)GetValue(PositionProperty) == null ? new Point(0.5, 0.8) : (Point?)GetValue(PositionProperty);
            }

            set 
            {
                SetValue(PositionProperty, value);
            }
        }

        /// <summary>Gets or sets the state indicator value</summary>
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }

            set
            {
                SetValue(TextProperty, value); 
            }
        }

        /// <summary>Gets or sets whether the lighting effect is enabled</summary>
        public bool LightingEnabled
        {
            get 
            {
                return (bool)GetValue(LightingEnabledProperty);
            }

            set
            {
                SetValue(LightingEnabledProperty, value);
            }
        }

        /// <summary>Gets or sets whether the bevel effect is enabled</summary>
        public bool Bevel
        {
            get 
            {
                return (bool)GetValue(BevelProperty);
            }

            set 
            {
                SetValue(BevelProperty, value);
            }
        }

        /// <summary>Gets or sets the state collection for the indicator</summary>
        public StateCollection States { get; set; }
        #endregion Public Properties

        #region Private Fileds

        /// <summary>
        /// Set by the Loaded handler, or by SizeChanged when the gauge has no parent.
        /// UpdateStateIndicatorLayout does nothing until it is true.
        /// </summary>
        private bool _isLoaded = false;        
        /// <summary>
        /// Brush chosen by the latest ApplyState pass. It is kept as a field, so a pass that
        /// matches nothing still overwrites it with the fallback before InternalBackground is set.
        /// </summary>
        private Brush _newBrush = null;
        /// <summary>
        /// Set at the end of OnApplyTemplate. ApplyState returns at once while it is false, because
        /// it dereferences the template parts fetched there.
        /// </summary>
        private bool _isTemplateApplied = false;
        private Canvas _stateIndicatorRoot = null;
        private const string StateIndicatorRootName = "StateIndicatorRoot";
        private Grid _stateIndicatorShape = null;
        private const string StateIndicatorShapeName = "StateIndicatorShape";

        private Grid _ellipseContainer = null;
        private const string EllipseContainerName = "EllipseContainer";
        private Shape _ellipseShape = null;
        private const string EllipseShapeName = "EllipseShape";
        private Shape _ellipseBevelPath = null;
        private const string EllipseBevelPathName = "EllipseBevelPath";
        private Shape _ellipseGlossyLayer = null;
        private const string EllipseGlossyLayerName = "EllipseGlossyLayer";

        private Grid _rectangleContainer = null;
        private const string RectangleContainerName = "RectangleContainer";
        private Shape _rectangleShape = null;
        private const string RectangleShapeName = "RectangleShape";
        private Canvas _rectangleBevelCanvas = null;
        private const string RectangleBevelCanvasName = "RectangleBevelCanvas";

        private Grid _textContainer = null;
        private const string TextContainerName = "TextContainer";
        /// <summary>
        /// The text block of the text-style container. It is internal, so code outside this class
        /// in the assembly can reach it; ApplyState fills it from the matched state or from Text.
        /// </summary>
        internal TextBlock _textBlock = null;
        private const string TextBlockName = "TextBlock";

        private Canvas _labelCanvas = null;
        private const string LabelCanvasName = "LabelCanvas";
        private Border _labelBorder = null;
        private const string LabelBorderName = "LabelBorder";
        private TextBlock _labelTextBlock = null;
        private const string LabelTextBlockName = "LabelTextBlock";

        /// <summary>
        /// Guards the one-time default style key override made in the static constructor.
        /// </summary>
        private static bool _defaultStyleKeyApplied;
        #endregion Private Fileds

        #region Public Methods
        /// <summary>
        /// Create an instance of StateIndicator
        /// </summary>
        public StateIndicator()
        {
            // Layout work is deferred to Loaded because it needs the gauge's actual sizes. Init
            // runs here so States exists before any XAML content adds items to it.
            Loaded += new RoutedEventHandler(StateIndicator_Loaded);
            Init();
        }
        #endregion Public Methods

        #region Static Constructor

        static StateIndicator()
        {
            if (!_defaultStyleKeyApplied)
            {
                // Makes WPF look up the theme style keyed by StateIndicator, which supplies the
                // template whose named parts OnApplyTemplate fetches.
                DefaultStyleKeyProperty.OverrideMetadata(typeof(StateIndicator), new FrameworkPropertyMetadata(typeof(StateIndicator)));
                _defaultStyleKeyApplied = true;
            }            
        }

        #endregion Static Constructor

        #region Event Handlers
        
        private void StateIndicator_Loaded(object sender, RoutedEventArgs e)
        {
            // Marks the control as loaded before the layout update, since
            // UpdateStateIndicatorLayout returns early while _isLoaded is false.
            _isLoaded = true;            
            UpdateStateIndicatorLayout();            
        }        

        #endregion Event Handlers

        #region Overrides

        /// <summary>
        /// OnApplyTemplate
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each part is fetched with "as", so a missing or wrongly typed part yields null. Most
            // methods below test their part for null before use; ApplyState does not check the
            // bevel parts it uses.
            _stateIndicatorRoot = GetTemplateChild(StateIndicatorRootName) as Canvas;
            _stateIndicatorShape = GetTemplateChild(StateIndicatorShapeName) as Grid;
            _ellipseContainer = GetTemplateChild(EllipseContainerName) as Grid;
            _ellipseShape = GetTemplateChild(EllipseShapeName) as Shape;
            _ellipseBevelPath = GetTemplateChild(EllipseBevelPathName) as Shape;
            _ellipseGlossyLayer = GetTemplateChild(EllipseGlossyLayerName) as Shape;
            _rectangleContainer = GetTemplateChild(RectangleContainerName) as Grid;
            _rectangleBevelCanvas = GetTemplateChild(RectangleBevelCanvasName) as Canvas;
            _rectangleShape = GetTemplateChild(RectangleShapeName) as Shape;
            _textContainer = GetTemplateChild(TextContainerName) as Grid;
            _textBlock = GetTemplateChild(TextBlockName) as TextBlock;

            _labelCanvas = GetTemplateChild(LabelCanvasName) as Canvas;
            _labelBorder = GetTemplateChild(LabelBorderName) as Border;
            _labelTextBlock = GetTemplateChild(LabelTextBlockName) as TextBlock;

            // Size changes after this point trigger a full layout pass through
            // StateIndicator_SizeChanged, subject to the _isNotificationEnabled guard.
            SizeChanged += new SizeChangedEventHandler(StateIndicator_SizeChanged);
            ApplyOrRemoveShadow();
            AttachToolTip(Gauge, this);

            // Binds stroke thickness, and for rectangles the corner radii, once the shapes are
            // known. The binding source is this control, so later Internal* writes flow into the
            // shapes.
            Bind(_ellipseShape);
            Bind(_rectangleShape);
            
            // Set last so that ApplyState, which may be triggered by property callbacks, does not
            // run against parts that are still unfetched.
            _isTemplateApplied = true;
        }
        #endregion Overrides

        #region Internal Methods

        /// <summary>
        /// Update state indicator layout in grid
        /// </summary>
        internal override void UpdateIndicatorLayout()
        {
            UpdateStateIndicatorLayout();
        }

        internal override void ApplyOrRemoveShadow()
        {
            // The shadow is applied only when the shared media-effects switch is on. When the
            // switch is off, any existing effect is left as it is rather than removed.
            if (_stateIndicatorShape != null && Visifire.Commons.VisifireControl.IsMediaEffectsEnabled)
            {
                if (ShadowEnabled)
                    _stateIndicatorShape.Effect = Graphics.GetShadowEffect(4);
                else
                    _stateIndicatorShape.Effect = null;
            }
        }
        /// <summary>
        /// Set state indicator position
        /// </summary>
        internal override void SetIndicatorPosition()
        {
            // Check whether template has been applied or not
            if (_stateIndicatorShape == null)
                return;

            // The tooltip text is reparsed on each positioning pass, because the parsed form can
            // change whenever Value or ToolTipText changes.
            _parsedToolTipText = TextParser(ToolTipText);

            Gauge._toolTip.Hide();

            // The storyboard is created lazily on the first call and stopped on later calls before
            // the new layout is computed.
            if (Storyboard == null)
                Storyboard = new Storyboard();
            else
                Storyboard.Stop();

            // Calculate and set indicator position
            CalculateAndSetIndicatorPosition();
            
            // Update state description
            ApplyState();

            // Set label position
            SetLabelPosition();

            // The steps above run in a fixed order: position first, then ApplyState, then the
            // label, because ApplyBevel and the label placement read the shape's Width, Height and
            // Canvas offsets set by CalculateAndSetIndicatorPosition.
            if (_stateIndicatorRoot != null)
            {
                
                RectangleGeometry clip = new RectangleGeometry();
                // For the four quarter-circle templates, the clip is a square anchored at the
                // origin whose side is the smaller gauge dimension. A 300 by 200 gauge gets a 200
                // by 200 clip, while other templates clip to the full 300 by 200.
                if (Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                    Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                {
                    double rectWidth = Math.Min(Gauge.ActualWidth, Gauge.ActualHeight) / 2.0;
                    clip.Rect = new Rect(0, 0, rectWidth * 2.0, rectWidth * 2.0);
                }
                else
                    clip.Rect = new Rect(0, 0, Gauge.ActualWidth, Gauge.ActualHeight);

                // The clip stops an indicator positioned near or past the edge from drawing
                // outside the gauge area.
                _stateIndicatorRoot.Clip = clip;                
            }
        }

        /// <summary>
        /// Update label font color
        /// </summary>
        /// <param name="fontColor">Brush</param>
        internal override void UpdateLabelFontColor(Brush fontColor)
        {
            // An explicit brush wins. When the brush is null, the colour is derived by
            // GetAutoFontColor from the gauge background, the label background and LabelFontColor.
            if (_labelTextBlock != null)
            {
                if (fontColor != null)
                    _labelTextBlock.Foreground = fontColor;
                else
                    _labelTextBlock.Foreground = GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
            }
        }

        /// <summary>
        /// Update label position of the StateIndicator
        /// </summary>
        internal override void UpdateLabelPosition()
        {
            if (Gauge != null && _labelBorder != null && _labelTextBlock != null)
            {
                // Unlike SetLabelPosition, this path does not set the label foreground, and it
                // hides the border when the label is disabled.
                if (LabelEnabled)
                {
                    _labelBorder.Visibility = Visibility.Visible;

                    _labelTextBlock.Text = TextParser(LabelText);
                    _labelTextBlock.FontSize = GetDefaultFontSize();

                    // Forces layout so the text block's ActualWidth and ActualHeight reflect the
                    // new text and font size before they are used for centring.
                    _labelTextBlock.UpdateLayout();
                    double indicatorCanvasLeft;
                    double indicatorCanvasTop;
                    // In the LabelStyles.OutSide branch, the label centre is placed on the shape
                    // centre. For example, with shape left 95.5, width 9 and label width 30, the
                    // label left is 95.5 + 4.5 - 15 = 85.
                    if (LabelStyle == LabelStyles.OutSide)
                    {
                        indicatorCanvasLeft = (double)_stateIndicatorShape.GetValue(Canvas.LeftProperty);
                        indicatorCanvasTop = (double)_stateIndicatorShape.GetValue(Canvas.TopProperty);

                        _labelBorder.SetValue(Canvas.LeftProperty, (indicatorCanvasLeft + _stateIndicatorShape.Width / 2 - _labelTextBlock.ActualWidth / 2));
                        _labelBorder.SetValue(Canvas.TopProperty, (indicatorCanvasTop + _stateIndicatorShape.Height / 2 - _labelTextBlock.ActualHeight / 2));
                    }
                    else
                    {
                        // In the other branch, the label is centred horizontally and placed 3
                        // pixels below the shape's bottom edge.
                        double topMargin = 3;
                        indicatorCanvasLeft = (double)_stateIndicatorShape.GetValue(Canvas.LeftProperty);
                        indicatorCanvasTop = (double)_stateIndicatorShape.GetValue(Canvas.TopProperty);
                            
                        _labelBorder.SetValue(Canvas.LeftProperty, (indicatorCanvasLeft + _stateIndicatorShape.Width / 2 - _labelTextBlock.ActualWidth / 2));
                        _labelBorder.SetValue(Canvas.TopProperty, (indicatorCanvasTop + _stateIndicatorShape.Height + topMargin));
                    }
                }
                else
                    _labelBorder.Visibility = Visibility.Collapsed;
            }
        }      

        /// <summary>
        /// Apply State style with animation
        /// </summary>
        internal void ApplyState()
        {
            // Check whether 'ApplyTemplate called or not
            if (!_isTemplateApplied)
                return;

            // The text is cleared first so a previous state's text does not survive when the new
            // Value matches nothing.
            if (_textBlock != null)
                _textBlock.Text = null;

            bool isStateFound = false;
            // Ranges are inclusive at both ends, and the loop does not stop at the first match.
            // When ranges overlap, the last matching state in collection order wins. With ranges 0
            // to 50 and 40 to 100, a Value of 45 takes the second state.
            foreach (State s in States)
            {
                // Find the state value from the state collection
                if (Value <= s.EndValue && Value >= s.StartValue)
                {
                    isStateFound = true;
                    // Circular and text styles use the state's Background as it is. Rectangular
                    // without bevel but with lighting gets a lit linear variant of that brush.
                    if (IndicatorStyle == StateIndicatorShapes.Circular)
                        _newBrush = s.Background;

                    else if (IndicatorStyle == StateIndicatorShapes.Rectangular)
                        _newBrush = (!Bevel && LightingEnabled) ? Graphics.GetLightingEnabledBrush(s.Background, "Linear", new double[] { 0.7, 0.9 }, new Point(0, 0)) : s.Background;

                    else
                        _newBrush = s.Background;
                    
                    // The border settings come from the winning state; a later matching state
                    // overwrites the values set by an earlier one.
                    InternalBorderBrush = s.BorderBrush;
                    InternalBorderThickness = s.BorderThickness;                                

                    if (_textBlock != null)
                        _textBlock.Text = s.Text;
                }
            }            
            
            // Fallback path, taken when Value lies outside every range, including when States is
            // empty.
            if(!isStateFound)
            {
                // If no state is found then we have to apply the default properties defined
                if (_textBlock != null && string.IsNullOrEmpty(_textBlock.Text))
                    _textBlock.Text = Text;

                if (IndicatorStyle == StateIndicatorShapes.Circular)
                    _newBrush = Background;

                else if (IndicatorStyle == StateIndicatorShapes.Rectangular)
                    _newBrush = (!Bevel && LightingEnabled) ? Graphics.GetLightingEnabledBrush(Background, "Linear", new double[] { 0.9, 0.6 }, new Point(0, 0)) : Background;

                else
                {
                    // In the text style, FontColor takes precedence over Background for the brush.
                    // Only this fallback path consults FontColor.
                    if (FontColor != null)
                        _newBrush = FontColor;
                    else
                        _newBrush = Background;
                }                
                
                InternalBorderBrush = BorderBrush;
                InternalBorderThickness = BorderThickness;                
            }
            
            // Bevel overlays are hidden for null or image brushes regardless of the Bevel setting.
            // Otherwise they are shown only when Bevel is true; when Bevel is false their
            // visibility stays as EnableBevelElements left it.
            if (_newBrush == null || _newBrush.GetType().Equals(typeof(ImageBrush)))
            {
                _ellipseBevelPath.Visibility = Visibility.Collapsed;
                _rectangleBevelCanvas.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (Bevel)
                {
                    _ellipseBevelPath.Visibility = Visibility.Visible;
                    _rectangleBevelCanvas.Visibility = Visibility.Visible;
                }
            }

            // Rectangular shapes get their bevel polygons rebuilt, since they depend on the
            // current size and lighting. Other styles only toggle the circular glossy layer.
            if (IndicatorStyle == StateIndicatorShapes.Rectangular)
            {
                ApplyBevel();
            }
            else
            {
                EnableLightingElement4CircularStateIndicator();
            }

            // Written last, after the bevel and lighting parts have been updated, so the new fill
            // arrives together with its overlays.
            InternalBackground = _newBrush;
        }

        #endregion Internal Methods

        #region Private Methods

        private bool ApplyAnimation(Brush from, Brush to)
        {
            if (from == null || to == null) return false;

            bool isAnimation = false;
            Storyboard.SkipToFill();
            Storyboard.Stop();

            Storyboard.Children.Clear();
                        
            // Create animation for SolidColorBrush
            if (from.GetType().Equals(typeof(SolidColorBrush)) && to.GetType().Equals(typeof(SolidColorBrush)))
            {

                CreateTimeLine(((from as SolidColorBrush).Color), ((to as SolidColorBrush).Color), "Color", InternalBackground, this);
                isAnimation = true;
            }
            // Create animation for lineargradientbrush
            else if (from.GetType().Equals(typeof(LinearGradientBrush)) && to.GetType().Equals(typeof(LinearGradientBrush)) &&
                    (from as LinearGradientBrush).GradientStops.Count == (to as LinearGradientBrush).GradientStops.Count)
            {
                for (int i = 0; i < (from as LinearGradientBrush).GradientStops.Count; i++)
                {

                    CreateTimeLine(((from as LinearGradientBrush).GradientStops[i].Color),
                                       ((to as LinearGradientBrush).GradientStops[i].Color),
                                       "GradientStops[" + i + "].Color",
                                       InternalBackground,
                                       this);
                }
                isAnimation = true;
            }
            // Create animation for radialgradientbrush
            else if (from.GetType().Equals(typeof(RadialGradientBrush)) && to.GetType().Equals(typeof(RadialGradientBrush)) &&
                    (from as RadialGradientBrush).GradientStops.Count == (to as RadialGradientBrush).GradientStops.Count)
            {
                for (int i = 0; i < (from as RadialGradientBrush).GradientStops.Count; i++)
                {
                    CreateTimeLine(((from as RadialGradientBrush).GradientStops[i].Color),
                                       ((to as RadialGradientBrush).GradientStops[i].Color),
                                       "GradientStops[" + i + "].Color",
                                       InternalBackground,
                                       this);
                }
                isAnimation = true;
            }
            else
            {
                isAnimation = false;
            }

            Storyboard.Begin(Gauge, true);

            return isAnimation;
        }

        private void CreateTimeLine(Color from, Color to, string property, DependencyObject target, FrameworkElement parentObj)
        {
            ColorAnimation anim = new ColorAnimation();
            string gaugeName = target.GetType().Name + Guid.NewGuid().ToString().Replace('-', '_');
            Storyboard.SetTargetName(anim, gaugeName);
            (parentObj as VisifireElement).Gauge.RegisterName(gaugeName, target);
            Storyboard.SetTargetProperty(anim, new PropertyPath(property));
            anim.From = from;
            anim.To = to;
            anim.Duration = new Duration(new TimeSpan(0, 0, 0, 1));
            Storyboard.Children.Add(anim);
        }

        private void ApplyBevel()
        {
            if (_stateIndicatorShape == null)
                return;

            double bevelX;

            // The bevel depth is 15% of the shape's shorter side, capped at 6 pixels. A 40 by 20
            // shape gets 3 pixels; a 100 by 60 shape would get 9, which is capped to 6.
            bevelX = Math.Min(_stateIndicatorShape.Width, _stateIndicatorShape.Height) * 0.15;

            if (bevelX > 6.0)
                bevelX = 6.0;

            double bevelY = bevelX;

            // Create linear gradient brushes for sides
            Brush topBrush = Graphics.GetLightingSideBrush("Linear", new Point(0.5, 0), new Point(0.5, 1), new double[2] { 0, 1 }, new double[2] { 0.24, 0 });
            // The lighting brushes differ only in gradient direction and the pair of values
            // passed. Each side gets its own pair so the four faces and the centre are shaded
            // differently.
            Brush leftBrush = Graphics.GetLightingSideBrush("Linear", new Point(0, 0.5), new Point(1, 0.5), new double[2] { 0, 1 }, new double[2] { 0.58, 0.24 });
            Brush rightBrush = Graphics.GetLightingSideBrush("Linear", new Point(0, 0.5), new Point(1, 0.5), new double[2] { 0, 1 }, new double[2] { 0.34, 0.58 });
            Brush bottomBrush = Graphics.GetLightingSideBrush("Linear", new Point(0, 0.5), new Point(1, 0.5), new double[2] { 0, 1 }, new double[2] { 0.7, 0.58 });
            Brush centerBrush = Graphics.GetLightingSideBrush("Linear", new Point(0.5, 0), new Point(0.5, 1), new double[2] { 0, 1 }, new double[2] { 0.14, 0.28 });

            ApplyBevel4Rectangle(_stateIndicatorShape.Width, _stateIndicatorShape.Height, bevelX, bevelY, topBrush, leftBrush, rightBrush, bottomBrush, centerBrush);
       }

        private void ApplyBevel4Rectangle(double width, double height, double bevelX, double bevelY, Brush topBrush, Brush leftBrush, Brush rightBrush, Brush bottomBrush, Brush centerBrush)
        {
            // Old polygons are always removed, so turning Bevel off or switching away from the
            // rectangular style leaves the canvas empty.
            _rectangleBevelCanvas.Children.Clear();

            if (Bevel && IndicatorStyle == StateIndicatorShapes.Rectangular)
            {
                // Create and Draw top polygon
                Polygon topPolygon = new Polygon();
                // Each side is a trapezoid running from an outer corner to the inset inner
                // rectangle. With width 40, height 20 and bevel 3, the top face is (0,0), (40,0),
                // (37,3) and (3,3).
                topPolygon.Points = new PointCollection();
                topPolygon.Points.Add(new Point(0, 0));
                topPolygon.Points.Add(new Point(width, 0));
                topPolygon.Points.Add(new Point(width - bevelX, bevelY));
                topPolygon.Points.Add(new Point(bevelX, bevelY));

                topPolygon.Fill = topBrush;
                _rectangleBevelCanvas.Children.Add(topPolygon);

                // Create and draw left polygon
                Polygon leftPolygon = new Polygon();
                // The left face uses x from 0 to bevelX, with the inner edge running from bevelY
                // down to height minus bevelY, for example (3,3) to (3,17).
                leftPolygon.Points = new PointCollection();
                leftPolygon.Points.Add(new Point(0, 0));
                leftPolygon.Points.Add(new Point(bevelX, bevelY));
                leftPolygon.Points.Add(new Point(bevelX, height - bevelY));
                leftPolygon.Points.Add(new Point(0, height));

                leftPolygon.Fill = leftBrush;
                _rectangleBevelCanvas.Children.Add(leftPolygon);

                // Create and draw right polygon
                Polygon rightPolygon = new Polygon();
                // The right face mirrors the left one, using the inner edge at width minus bevelX,
                // for example x = 37.
                rightPolygon.Points = new PointCollection();
                rightPolygon.Points.Add(new Point(width, 0));
                rightPolygon.Points.Add(new Point(width, height));
                rightPolygon.Points.Add(new Point(width - bevelX, height - bevelY));
                rightPolygon.Points.Add(new Point(width - bevelX, bevelY));

                rightPolygon.Fill = rightBrush;
                _rectangleBevelCanvas.Children.Add(rightPolygon);

                // Create and draw bottom polygon
                Polygon bottomPolygon = new Polygon();
                // The bottom face spans the full width at the bottom edge and narrows to the inner
                // rectangle, for example from (0,20) and (40,20) up to (3,17) and (37,17).
                bottomPolygon.Points = new PointCollection();
                bottomPolygon.Points.Add(new Point(0, height));
                bottomPolygon.Points.Add(new Point(bevelX, height - bevelY));
                bottomPolygon.Points.Add(new Point(width - bevelX, height - bevelY));
                bottomPolygon.Points.Add(new Point(width, height));

                bottomPolygon.Fill = bottomBrush;
                _rectangleBevelCanvas.Children.Add(bottomPolygon);                

                // The centre highlight is added only with lighting on, which is why
                // OnLightingEnabledPropertyChanged rebuilds the bevel.
                if(LightingEnabled)
                {
                    // Create and draw center polygon
                    Rectangle rectPolygon = new Rectangle();                    
                    // The centre rectangle fills the inset area. For a 40 by 20 shape with bevel
                    // 3, it is 34 by 14 at canvas offset (3,3).
                    rectPolygon.Width = width - bevelX * 2;
                    rectPolygon.Height = height - bevelY * 2;
                    rectPolygon.SetValue(Canvas.LeftProperty, bevelX);
                    rectPolygon.SetValue(Canvas.TopProperty, bevelY);

                    rectPolygon.Fill = centerBrush;
                    _rectangleBevelCanvas.Children.Add(rectPolygon);
                }
            }
        }

        private void Bind(Shape shape)
        {
            // Bind with border thickness
            if (shape != null)
            {
                // The TwoWay mode writes any change made on the shape's StrokeThickness back into
                // InternalBorderThickness through the converter.
                Binding borderThickness = new Binding("InternalBorderThickness");
                borderThickness.Source = this;
                BorderThicknessConverter bth = new BorderThicknessConverter();
                bth.Convert(BorderThickness, null, null, CultureInfo.InvariantCulture);
                borderThickness.Converter = bth;
                borderThickness.Mode = BindingMode.TwoWay;
                shape.SetBinding(Shape.StrokeThicknessProperty, borderThickness);
            }

            // Bind corner radii with Radiux and Radiusy properties of rectangle shape
            if (shape != null && shape.GetType().Equals(typeof(System.Windows.Shapes.Rectangle)))
            {
                // RadiusX and RadiusY each get their own binding and converter instance, both fed
                // from the CornerRadius property.
                Binding cornerRadius = new Binding("CornerRadius");
                cornerRadius.Source = this;
                CornerRadiusConverter crd = new CornerRadiusConverter();
                crd.Convert(CornerRadius, null, null, CultureInfo.InvariantCulture);
                cornerRadius.Converter = crd;
                cornerRadius.Mode = BindingMode.TwoWay;
                shape.SetBinding(Rectangle.RadiusXProperty, cornerRadius);

                cornerRadius = new Binding("CornerRadius");
                cornerRadius.Source = this;
                crd = new CornerRadiusConverter();
                crd.Convert(CornerRadius, null, null, CultureInfo.InvariantCulture);
                cornerRadius.Converter = crd;
                cornerRadius.Mode = BindingMode.TwoWay;
                shape.SetBinding(Rectangle.RadiusYProperty, cornerRadius);
            }
        }

        private double GetValueInPixel(double indicatorSize, double width, double height)
        {
            double size = indicatorSize;
            double min = Math.Min(width, height);
            double value;
            // A size given as a fraction of the shorter side. NaN falls back to 8%. For example,
            // 0.06 with a shorter side of 150 gives 9 pixels.
            if (double.IsNaN(size))
                value = min * 0.08;
            else
                value = min * size;
            return value;
        }

        private void SetLabelPosition()
        {
            if (_labelBorder != null && _labelTextBlock != null)
            {
                if (LabelEnabled)
                {
                    _labelBorder.Visibility = Visibility.Visible;
                    _labelTextBlock.Text = TextParser(LabelText);
                    // Unlike UpdateLabelPosition, this path always recomputes the auto font colour
                    // and ignores any explicit brush passed to UpdateLabelFontColor.
                    _labelTextBlock.Foreground = GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
                    _labelTextBlock.FontSize = GetDefaultFontSize();
                    _labelTextBlock.UpdateLayout();
                    // The label border is measured with unbounded space so its desired size
                    // reflects the full text before the text block's actual size is read.
                    _labelBorder.Measure(new Size(Double.MaxValue, Double.MaxValue));
                    
                    double indicatorCanvasLeft;
                    double indicatorCanvasTop;

                    // The placement follows the same two rules as UpdateLabelPosition: centred on
                    // the shape for OutSide, otherwise centred 3 pixels below it. When the label
                    // is disabled, its visibility is not changed here.
                    if (LabelStyle == LabelStyles.OutSide)
                    {
                        indicatorCanvasLeft = (double)_stateIndicatorShape.GetValue(Canvas.LeftProperty);
                        indicatorCanvasTop = (double)_stateIndicatorShape.GetValue(Canvas.TopProperty);

                        _labelBorder.SetValue(Canvas.LeftProperty, (indicatorCanvasLeft + _stateIndicatorShape.Width / 2 - _labelTextBlock.ActualWidth / 2));
                        _labelBorder.SetValue(Canvas.TopProperty, (indicatorCanvasTop + _stateIndicatorShape.Height / 2 - _labelTextBlock.ActualHeight / 2));
                    }
                    else
                    {
                        double topMargin = 3;                        
                        indicatorCanvasLeft = (double)_stateIndicatorShape.GetValue(Canvas.LeftProperty);
                        indicatorCanvasTop = (double)_stateIndicatorShape.GetValue(Canvas.TopProperty);

                        _labelBorder.SetValue(Canvas.LeftProperty, (indicatorCanvasLeft + _stateIndicatorShape.Width / 2 - _labelTextBlock.ActualWidth / 2));
                        _labelBorder.SetValue(Canvas.TopProperty, (indicatorCanvasTop + _stateIndicatorShape.Height + topMargin));
                    }
                }
            }
        }

        private void CalculateAndSetIndicatorPosition()
        {
            // Without the gauge's background content control there is no reference size, so the
            // shape keeps its previous size and position.
            if (Gauge._contentControlBackground == null)
                return;

            // Position is a fraction of the background size. A 200 by 100 background with the
            // default (0.5, 0.8) gives a centre of (100, 80).
            double x = Gauge._contentControlBackground.ActualWidth * Position.Value.X;
            double y = Gauge._contentControlBackground.ActualHeight * Position.Value.Y;

            // The width and length fractions are applied to the shorter of the background width
            // and the whole gauge height, with a floor of 1 pixel. With width 200, gauge height
            // 150 and the default 0.06, the shape is 9 by 9.
            _stateIndicatorShape.Width = Math.Max(GetValueInPixel(IndicatorWidth, Gauge._contentControlBackground.ActualWidth, Gauge.ActualHeight), 1);
            _stateIndicatorShape.Height = Math.Max(GetValueInPixel(IndicatorLength, Gauge._contentControlBackground.ActualWidth, Gauge.ActualHeight), 1);
            // The bottom margin of half the shape's height leaves the ellipse bevel path only the
            // upper half of the indicator box to lay out in.
            _ellipseBevelPath.Margin = new Thickness(0, 0, 0, _stateIndicatorShape.Height / 2.0);

            // The offsets subtract half the size so the computed point is the shape's centre. With
            // centre (100, 80) and size 9, the left is 95.5 and the top is 75.5.
            _stateIndicatorShape.SetValue(Canvas.LeftProperty, x - _stateIndicatorShape.Width / 2);
            _stateIndicatorShape.SetValue(Canvas.TopProperty, y - _stateIndicatorShape.Height / 2);
        }

        private void StateIndicator_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size changes caused by the layout pass itself arrive while this flag is false and
            // are ignored, which avoids recursive relayout.
            if (_isNotificationEnabled)
            {
                // A gauge with no parent is treated as loaded here, so layout can proceed even
                // when the Loaded event has not set the flag.
                if (Gauge != null && Gauge.Parent == null)
                    _isLoaded = true;

                UpdateStateIndicatorLayout();
            }
        }

        private void UpdateStateIndicatorLayout()
        {
            // All three conditions must hold: the control is loaded, it is attached to a gauge,
            // and the template shape has been found.
            if (!_isLoaded || Gauge == null || _stateIndicatorShape == null)
                return;

            // The flag stays cleared for the whole pass and is restored at the end. An exception
            // inside the pass would leave it false and block later size-driven updates.
            _isNotificationEnabled = false;

            // The order matters: container visibility and bevel visibility are set before
            // positioning, because ApplyState, called from SetIndicatorPosition, only turns bevel
            // parts on and never off when Bevel is true.
            OnIndicatorStyleChanged();
            EnableBevelElements();
            SetIndicatorPosition();
            
            _isNotificationEnabled = true;
        }

        private void Init()
        {
            // A fresh collection is created per instance and observed for changes. Replacing
            // States later through its setter leaves the new collection unobserved by this
            // handler.
            States = new StateCollection();
            States.CollectionChanged += new NotifyCollectionChangedEventHandler(States_CollectionChanged);
        }

        private void States_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Find out whether "old items" property has been set
            if (e.OldItems != null)
                foreach (State item in e.OldItems)
                {
                    // ApplyState is rerun once for each removed item, so the displayed state is
                    // recomputed after the removal, and the removed state's parent link is then
                    // cleared.
                    ApplyState();                    
                    item.Parent = null;
                }

            // Find out whether "new items" property has been set
            if (e.NewItems != null)
                foreach (object item in e.NewItems)
                {
                    ((State)item).Parent = this;
                    // Each added state is parented to this indicator before ApplyState runs, so
                    // the state can reach its owner during that pass.
                    ApplyState();                   
                }
        }

        /// <summary>
        /// Exactly one container is visible, the one matching IndicatorStyle; the other two are
        /// collapsed. Any missing container is skipped.
        /// </summary>
        private void OnIndicatorStyleChanged()
        {
            if (_ellipseContainer != null)
                _ellipseContainer.Visibility = IndicatorStyle == StateIndicatorShapes.Circular ? Visibility.Visible : Visibility.Collapsed;

            if (_rectangleContainer != null)
                _rectangleContainer.Visibility = IndicatorStyle == StateIndicatorShapes.Rectangular ? Visibility.Visible : Visibility.Collapsed;

            if (_textContainer != null)
                _textContainer.Visibility = IndicatorStyle == StateIndicatorShapes.Text ? Visibility.Visible : Visibility.Collapsed;
        }

        private void EnableBevelElements()
        {
            // Both bevel parts must exist. Otherwise neither is touched, so a template with only
            // one of them gets no bevel toggling here.
            if (_ellipseBevelPath == null || _rectangleBevelCanvas == null)
                return;

            if (Bevel)
            {
                _ellipseBevelPath.Visibility = Visibility.Visible;
                _rectangleBevelCanvas.Visibility = Visibility.Visible;
            }
            else
            {
                _ellipseBevelPath.Visibility = Visibility.Collapsed;
                _rectangleBevelCanvas.Visibility = Visibility.Collapsed;
            }
        }

        private void EnableLightingElement4CircularStateIndicator()
        {
            if (_ellipseGlossyLayer == null)
                return;

            // Only the circular glossy layer is toggled here; the rectangular lighting is drawn by
            // ApplyBevel4Rectangle instead.
            if (LightingEnabled)
            {
                _ellipseGlossyLayer.Visibility = Visibility.Visible;
            }
            else
            {
                _ellipseGlossyLayer.Visibility = Visibility.Collapsed;
            }
        }

        #endregion Private Methods

        #region Static Methods

        private static void OnIndicatorStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StateIndicator stateIndicator = d as StateIndicator;

            // Style changes swap the visible container and then recompute the brush, because the
            // rectangular and text styles derive their fill differently from the circular one.
            stateIndicator.OnIndicatorStyleChanged();
            stateIndicator.ApplyState();
        }

        private static void OnIndicatorWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StateIndicator stateIndicator = d as StateIndicator;            
            // Width changes go through a full reposition, which also reruns ApplyState and label
            // placement. Before the template is applied, the call returns early.
            stateIndicator.SetIndicatorPosition();
        }

        private static void OnIndicatorLengthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StateIndicator stateIndicator = d as StateIndicator;
            // Length is handled like width: it sets the shape height through the same
            // fraction-of-shorter-side rule.
            stateIndicator.SetIndicatorPosition();
        }

        private static void OnPositionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StateIndicator stateIndicator = d as StateIndicator;
            // Moving the indicator also moves its label and refreshes the clip, since
            // SetIndicatorPosition does all three.
            stateIndicator.SetIndicatorPosition();
        }

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StateIndicator stateIndicator = d as StateIndicator;
            // The new text shows only if Value currently matches no state; a matched state's text
            // takes precedence.
            stateIndicator.ApplyState();
        }

        private static void OnLightingEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StateIndicator stateIndicator = d as StateIndicator;
            // Only the rectangular bevel depends on lighting for its centre highlight. ApplyState
            // then also toggles the circular glossy layer and recomputes the lit rectangular fill.
            if (stateIndicator.IndicatorStyle == StateIndicatorShapes.Rectangular)
                stateIndicator.ApplyBevel();
            stateIndicator.ApplyState();
        }

        private static void OnBevelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StateIndicator stateIndicator = d as StateIndicator;

            // The bevel parts' visibility is set first, and ApplyState then redraws or hides them
            // according to the current brush.
            stateIndicator.EnableBevelElements();
            stateIndicator.ApplyState();
        }
        #endregion Static Methods
    }
}
