// Stand-in for Talnonex.WPF.Converters (outside library, not available): the members this program
// calls, written from its callers.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Talnonex.WPF.Converters
{
    /// <summary>
    /// One-way converter from TSource to TTarget. A value that is not a TSource throws when
    /// throwOnWrongType is set, and otherwise gives DependencyProperty.UnsetValue.
    /// </summary>
    public abstract class SimpleOneWayValueConverter<TSource, TTarget> : IValueConverter
    {
        private readonly bool throwOnWrongType;

        protected SimpleOneWayValueConverter(bool throwOnWrongType)
        {
            this.throwOnWrongType = throwOnWrongType;
        }

        protected abstract TTarget Convert(TSource value);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TSource source)
                return Convert(source);
            if (throwOnWrongType)
                throw new ArgumentException($"{value} is not a {typeof(TSource).Name}.", nameof(value));
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }

    /// <summary>
    /// Enum converter whose text is the value's Description (LocalizedDescription), or its name.
    /// </summary>
    public class EnumCommonConverter : EnumConverter
    {
        public EnumCommonConverter(Type type) : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null)
            {
                var field = EnumType.GetField(Enum.GetName(EnumType, value) ?? string.Empty);
                if (field != null && Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute description)
                    return description.Description;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Gives the application resource whose key is the value, or null.
    /// </summary>
    public class StaticResourceConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value == null ? null : Application.Current?.TryFindResource(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
