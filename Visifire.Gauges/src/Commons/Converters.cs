using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Visifire.Commons.Converters
{
    /// <summary>
    /// Converts a string to a nullable value for XAML; an empty string gives null.
    /// </summary>
    public abstract class NullableValueConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            if (text.Trim().Length == 0)
                return null;
            return Parse(text);
        }

        protected abstract object Parse(string text);
    }

    /// <summary>
    /// Converts a string such as "0.5,0.5" to a Nullable&lt;Point&gt;
    /// </summary>
    public class NullablePointConverter : NullableValueConverter
    {
        protected override object Parse(string text)
        {
            return new Nullable<Point>(Point.Parse(text));
        }
    }

    /// <summary>
    /// Converts a string such as "0.8" to a Nullable&lt;double&gt;
    /// </summary>
    public class NullableDoubleConverter : NullableValueConverter
    {
        protected override object Parse(string text)
        {
            return new Nullable<double>(double.Parse(text, CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Converts a Thickness to the double width of a shape's stroke (its left side), and back.
    /// </summary>
    public class BorderThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((Thickness)value).Left;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new Thickness((double)value);
        }
    }

    /// <summary>
    /// Converts a CornerRadius to the double radius of a rectangle's corners (its top left), and
    /// back.
    /// </summary>
    public class CornerRadiusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((CornerRadius)value).TopLeft;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new CornerRadius((double)value);
        }
    }
}
