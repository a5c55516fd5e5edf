using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace SpanHWService.Helpers
{
    /// <summary>
    /// Converter that converts string value to visibility.
    /// </summary>
    public class StringNullOrEmptyToVisibilityConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Function <c>Convert</c> that converts value to visibility by some condition
        /// </summary>
        /// <param name="value">value that is the data from the binding source</param>
        /// <param name="targetType">targetType is the type to convert value to</param>
        /// <param name="parameter">parameter Is the converter parameter to use</param>
        /// <param name="culture">culture is the culture to use in converter</param>
        /// <returns>
        /// Function returns Visiblity.Collapsed if string is null or empty otherwise it returns Visiblity.Visible
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value as string) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Function <c>ConvertBack</c> that converts visibility to value.
        /// </summary>
        /// <param name="value">value that is visibility to convert to bool</param>
        /// <param name="targetType">targetType is the type to convert visibility to</param>
        /// <param name="parameter">parameter Is the converter parameter to use</param>
        /// <param name="culture">culture is the culture to use in converter</param>
        /// <returns>
        /// Function returns Visiblity by some logic, but In our case not used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns null, so TwoWay bindings are not supported.
            return null;
        }

        /// <summary>
        /// Function <c>ProvideValue</c> that returns an object that is set on the property on the
        /// object to which this markup extension is applied.
        /// </summary>
        /// <param name="serviceProvider">Object that can provide services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied. 
        /// </returns>
        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            // Being a MarkupExtension, it can be used inline in XAML without a resource entry.
            return this;
        }
    }
}
