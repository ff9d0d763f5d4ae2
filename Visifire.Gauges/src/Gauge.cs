using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Visifire.Commons;

namespace Visifire.Gauges
{
    /// <summary>
    /// A gauge: the control that hosts circular scales and indicators over its background
    /// </summary>
    [TemplatePart(Name = RootElementName, Type = typeof(Grid))]
    [TemplatePart(Name = BackgroundName, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = PanelName, Type = typeof(Grid))]
    public class Gauge : VisifireControl
    {
        #region Public Properties

        public static readonly DependencyProperty TypeProperty =
            DependencyProperty.Register("Type", typeof(GaugeTypes), typeof(Gauge),
                                        new PropertyMetadata(GaugeTypes.Circular));

        public static readonly DependencyProperty DefaultTemplateProperty =
            DependencyProperty.Register("DefaultTemplate", typeof(DefaultTemplates), typeof(Gauge),
                                        new PropertyMetadata(DefaultTemplates.CircularGaugeDefaultStyle));

        /// <summary>
        /// Gets or sets the type of the gauge
        /// </summary>
        public GaugeTypes Type
        {
            get { return (GaugeTypes)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the look of the gauge, which gives its circular scales their default
        /// center, radius and angles
        /// </summary>
        public DefaultTemplates DefaultTemplate
        {
            get { return (DefaultTemplates)GetValue(DefaultTemplateProperty); }
            set { SetValue(DefaultTemplateProperty, value); }
        }

        /// <summary>
        /// Gets the indicators of the gauge
        /// </summary>
        public IndicatorCollection Indicators { get; }

        /// <summary>
        /// Gets the circular scales of the gauge
        /// </summary>
        public CircularScaleCollection CircularScales { get; }

        #endregion Public Properties

        #region Constructors

        static Gauge()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Gauge), new FrameworkPropertyMetadata(typeof(Gauge)));
        }

        public Gauge()
        {
            // Indicators register the targets of their animations here.
            NameScope.SetNameScope(this, new NameScope());

            _toolTip = new ToolTip();

            // Elements_CollectionChanged is subscribed before the adapters, so an added item gets
            // its Gauge before it joins the panel.
            CircularScales = new CircularScaleCollection();
            CircularScales.CollectionChanged += Elements_CollectionChanged;
            _scalesAdapter.Collection = CircularScales;

            Indicators = new IndicatorCollection();
            Indicators.CollectionChanged += Elements_CollectionChanged;
            _indicatorsAdapter.Collection = Indicators;
        }

        #endregion Constructors

        #region Public Methods

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _contentControlBackground = GetTemplateChild(BackgroundName) as FrameworkElement;

            // The panel lies over the background in the same cell, so both share one origin. The
            // scales come first, so the indicators are drawn over them.
            Grid panel = GetTemplateChild(PanelName) as Grid;
            if (panel != null)
            {
                _scalesAdapter.TargetList = panel.Children;
                _scalesAdapter.Populate();
                _indicatorsAdapter.TargetList = panel.Children;
                _indicatorsAdapter.Populate();
            }

            Grid root = GetTemplateChild(RootElementName) as Grid;
            if (root != null && _toolTip.Parent == null)
                root.Children.Add(_toolTip);
        }

        #endregion Public Methods

        #region Private Methods

        private void Elements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (VisifireElement element in e.NewItems)
                    element.Gauge = this;
        }

        #endregion Private Methods

        #region Internal Fields

        /// <summary>
        /// The template's background element; indicators are placed against its size.
        /// </summary>
        internal FrameworkElement _contentControlBackground;

        /// <summary>
        /// The tooltip the gauge's elements show
        /// </summary>
        internal ToolTip _toolTip;

        private const string RootElementName = "RootElement";
        private const string BackgroundName = "GaugeBackground";
        private const string PanelName = "GaugePanel";

        private ObservableCollectionListAdapter<CircularScale> _scalesAdapter = new ObservableCollectionListAdapter<CircularScale>();
        private ObservableCollectionListAdapter<Indicator> _indicatorsAdapter = new ObservableCollectionListAdapter<Indicator>();

        #endregion Internal Fields
    }
}
