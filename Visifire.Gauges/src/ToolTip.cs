using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Visifire.Gauges
{
    /// <summary>
    /// The tooltip of a gauge: a small box with a text, shown beside the mouse
    /// </summary>
    public class ToolTip : Border
    {
        public ToolTip()
        {
            _textBlock = new TextBlock();
            Child = _textBlock;
            Background = new SolidColorBrush(Color.FromRgb(0xFF, 0xFF, 0xE1));
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
            Padding = new Thickness(4, 2, 4, 2);
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            IsHitTestVisible = false;
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the text below and to the right of the mouse
        /// </summary>
        public void Show(string text)
        {
            _textBlock.Text = text;
            IInputElement parent = Parent as IInputElement;
            if (parent != null)
            {
                Point position = Mouse.GetPosition(parent);
                Margin = new Thickness(position.X + MouseOffset, position.Y + MouseOffset, 0, 0);
            }
            Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            Visibility = Visibility.Collapsed;
        }

        private const double MouseOffset = 12;
        private readonly TextBlock _textBlock;
    }
}
