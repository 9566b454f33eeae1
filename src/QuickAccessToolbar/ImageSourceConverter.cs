/*
 * Passes an ImageSource value straight through and hands any other value to the
 * StaticResourceConverter base conversion.
 */
using Talnonex.WPF.Converters;
using System;
using System.Globalization;
using System.Windows.Media;

namespace WPFUserControlLibrary.QuickAccessToolbar
{
    ///<summary>
    ///Converts an ImageSource to itself.
    ///</summary>
    public class ImageSourceConverter : StaticResourceConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is ImageSource) ? value : base.Convert(value, targetType, parameter, culture);
        }
    }
}
