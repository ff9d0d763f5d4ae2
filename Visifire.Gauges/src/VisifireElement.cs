using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Visifire.Commons;

namespace Visifire.Gauges
{
    /// <summary>
    /// Base class of the elements a gauge hosts: scales and indicators
    /// </summary>
    public class VisifireElement : Control
    {
        #region Public Properties

        public static readonly DependencyProperty ToolTipTextProperty =
            DependencyProperty.Register("ToolTipText",
                                        typeof(string),
                                        typeof(VisifireElement),
                                        new PropertyMetadata(OnToolTipTextPropertyChanged));

        public static readonly DependencyProperty ShadowEnabledProperty =
            DependencyProperty.Register("ShadowEnabled",
                                        typeof(bool),
                                        typeof(VisifireElement),
                                        new PropertyMetadata(false, OnShadowEnabledPropertyChanged));

        /// <summary>
        /// Gets or sets the text of the gauge's tooltip shown while the mouse is over the element
        /// </summary>
        public string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the element casts a shadow
        /// </summary>
        public bool ShadowEnabled
        {
            get { return (bool)GetValue(ShadowEnabledProperty); }
            set { SetValue(ShadowEnabledProperty, value); }
        }

        /// <summary>
        /// The gauge that hosts this element; it is set before the element joins the gauge.
        /// </summary>
        public Gauge Gauge { get; internal set; }

        #endregion Public Properties

        #region Internal Methods

        /// <summary>
        /// Shows the gauge's tooltip with this element's parsed tooltip text while the mouse is
        /// over the element, and hides it when the mouse leaves.
        /// </summary>
        internal void AttachToolTip(Gauge gauge, FrameworkElement element)
        {
            if (gauge == null)
                return;

            element.MouseEnter -= Element_MouseMove;
            element.MouseMove -= Element_MouseMove;
            element.MouseLeave -= Element_MouseLeave;
            element.MouseEnter += Element_MouseMove;
            element.MouseMove += Element_MouseMove;
            element.MouseLeave += Element_MouseLeave;
        }

        /// <summary>
        /// Applies or removes the shadow of the element as ShadowEnabled says
        /// </summary>
        internal virtual void ApplyOrRemoveShadow()
        {
            if (VisifireControl.IsMediaEffectsEnabled)
                Effect = ShadowEnabled ? Graphics.GetShadowEffect(4) : null;
        }

        /// <summary>
        /// Sets the tooltip text shown for the element from ToolTipText
        /// </summary>
        internal virtual void UpdateToolTipText()
        {
            _parsedToolTipText = ToolTipText;
        }

        #endregion Internal Methods

        #region Private Methods

        private void Element_MouseMove(object sender, MouseEventArgs e)
        {
            if (string.IsNullOrEmpty(_parsedToolTipText))
                Gauge._toolTip.Hide();
            else
                Gauge._toolTip.Show(_parsedToolTipText);
        }

        private void Element_MouseLeave(object sender, MouseEventArgs e)
        {
            Gauge._toolTip.Hide();
        }

        private static void OnToolTipTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as VisifireElement).UpdateToolTipText();
        }

        private static void OnShadowEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as VisifireElement).ApplyOrRemoveShadow();
        }

        #endregion Private Methods

        #region Internal Fields

        /// <summary>
        /// ToolTipText with its placeholders replaced
        /// </summary>
        internal string _parsedToolTipText;

        #endregion Internal Fields
    }
}
