using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Visifire.Gauges
{
    /// <summary>
    /// This class represents the State entity of StateIndicator control
    /// </summary>
    public class State : DependencyObject
    {
        #region Public Properties
        
        /// <summary>
        /// Gets or sets the start value of this State
        /// </summary>
        public Double StartValue
        {
            get
            {
                // The metadata gives no default value, so an unset StartValue reads as 0.0.
                return (Double)GetValue(StartValueProperty);
            }
            set
            {
                // XAML and bindings call SetValue on the dependency property directly and skip
                // this setter. Any reaction to a change therefore has to stay in the change
                // callback, not here.
                SetValue(StartValueProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the end value of this State
        /// </summary>
        public Double EndValue
        {
            get
            {
                // An unset EndValue also reads as 0.0. This class does not check that StartValue
                // is at most EndValue, so a reversed or empty range is stored as given.
                return (Double)GetValue(EndValueProperty);
            }
            set
            {
                // Like every setter here, this only stores the value; OnEndValuePropertyChanged
                // does the refresh.
                SetValue(EndValueProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the background of this State
        /// </summary>
        public Brush Background
        {
            get
            {
                // With no default in the metadata, an unset Background reads as null.
                return (Brush)GetValue(BackgroundProperty);
            }
            set
            {
                // Null is accepted and still triggers a refresh of the owning indicator.
                SetValue(BackgroundProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the BorderBrush of this State
        /// </summary>
        public Brush BorderBrush
        {
            get
            {
                // An unset BorderBrush reads as null.
                return (Brush)GetValue(BorderBrushProperty);
            }
            set
            {
                SetValue(BorderBrushProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the BorderThickness of this State
        /// </summary>
        public Thickness BorderThickness
        {
            get
            {
                // Thickness is a struct, so an unset BorderThickness reads as a Thickness with all
                // four sides 0, never null.
                return (Thickness)GetValue(BorderThicknessProperty);
            }
            set
            {
                // Negative or non-uniform thicknesses are stored as given; no validation callback
                // is registered for this property.
                SetValue(BorderThicknessProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Text of this State
        /// </summary>
        public String Text
        {
            get
            {
                // An unset Text reads as null rather than an empty string.
                return (String)GetValue(TextProperty);
            }
            set
            {
                // Setting Text to null or to an empty string counts as a change whenever it
                // differs from the stored value, so the indicator re-applies its state.
                SetValue(TextProperty, value);
            }
        }

        #endregion Public Properties

        #region Internal Properties

        /// <summary>
        /// Gets or sets the parent object of this State instance
        /// </summary>
        internal StateIndicator Parent { get; set; }

        #endregion Internal Properties
        
        #region DependencyProperties

        /// <summary>
        /// DependencyProperty definition for StartValueProperty
        /// </summary>
        public static readonly DependencyProperty StartValueProperty = DependencyProperty.Register("StartValue",
                                                                                            typeof(Double), 
                                                                                            typeof(State),
                                                                                            new PropertyMetadata(OnStartValuePropertyChanged));


        /// <summary>
        /// DependencyProperty definition for EndValueProperty
        /// </summary>
        public static readonly DependencyProperty EndValueProperty = DependencyProperty.Register("EndValue",
                                                                                            typeof(Double), 
                                                                                            typeof(State),
                                                                                            new PropertyMetadata(OnEndValuePropertyChanged));

        /// <summary>
        /// DependencyProperty definition for BackgroundProperty
        /// </summary>
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background",
                                                                                            typeof(Brush), 
                                                                                            typeof(State),
                                                                                            new PropertyMetadata(OnBackgroundPropertyChanged));

        /// <summary>
        /// DependencyProperty definition for BorderBrushProperty
        /// </summary>
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush",
                                                                                            typeof(Brush), 
                                                                                            typeof(State),
                                                                                            new PropertyMetadata(OnBorderBrushPropertyChanged));

        /// <summary>
        /// DependencyProperty definition for BorderThicknessProperty
        /// </summary>
        public static readonly DependencyProperty BorderThicknessProperty = DependencyProperty.Register("BorderThickness",
                                                                                            typeof(System.Windows.Thickness), 
                                                                                            typeof(State),
                                                                                            new PropertyMetadata(OnBorderThicknessPropertyChanged));

        /// <summary>
        /// DependencyProperty definition for TextProperty
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text",
                                                                                            typeof(String), 
                                                                                            typeof(State),
                                                                                            new PropertyMetadata(OnTextPropertyChanged));
        #endregion

        #region Private Methods

        /// <summary>
        /// Apply state when a specific State element is changed
        /// </summary>
        private void UpdateIndicator()
        {
            // A State that has not been given a Parent yet only stores the new value. No indicator
            // is refreshed for a change made while Parent is null.
            if (Parent == null)
                return;

            // The whole indicator re-applies its state for each property change, so setting
            // several properties in a row calls ApplyState once per property. WPF invokes the
            // change callbacks only when the stored value really differs, so assigning an equal
            // value does not reach this call.
            Parent.ApplyState();            
        }

        /// <summary>
        /// DependencyProperty changed callback handler for StartValueProperty
        /// </summary>
        /// <param name="d">DependencyObject where the property has changed</param>
        /// <param name="e">Event arguments for OnStartValuePropertyChanged</param>
        private static void OnStartValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {                        
            (d as State).UpdateIndicator();             
        }

        /// <summary>
        /// DependencyProperty changed callback handler for EndValueProperty
        /// </summary>
        /// <param name="d">DependencyObject where the property has changed</param>
        /// <param name="e">Event arguments for OnEndValuePropertyChanged</param>
        private static void OnEndValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {                        
            (d as State).UpdateIndicator();            
        }


        /// <summary>
        /// DependencyProperty changed callback handler for TextProperty
        /// </summary>
        /// <param name="d">DependencyObject where the property has changed</param>
        /// <param name="e">Event arguments for OnTextPropertyChanged</param>
        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {                        
            (d as State).UpdateIndicator();            
        }

        /// <summary>
        /// DependencyProperty changed callback handler for BackgroundProperty
        /// </summary>
        /// <param name="d">DependencyObject where the property has changed</param>
        /// <param name="e">Event arguments for OnBackgroundPropertyChanged</param>
        private static void OnBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {                        
            (d as State).UpdateIndicator();            
        }

        /// <summary>
        /// DependencyProperty changed callback handler for BorderBrushProperty
        /// </summary>
        /// <param name="d">DependencyObject where the property has changed</param>
        /// <param name="e">Event arguments for OnBorderBrushPropertyChanged</param>
        private static void OnBorderBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {                        
            (d as State).UpdateIndicator();            
        }

        /// <summary>
        /// DependencyProperty changed callback handler for BorderThicknessProperty
        /// </summary>
        /// <param name="d">DependencyObject where the property has changed</param>
        /// <param name="e">Event arguments for OnBorderThicknessPropertyChanged</param>
        private static void OnBorderThicknessPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {                        
            (d as State).UpdateIndicator();            
        }
        #endregion Private Methods
    }
}
