using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace SpanHWService.Helpers
{
    /// <summary>
    /// Converter that converts string value to visibility
    /// This is the converter is used to hide fields that are not connected to master server IP and password,
    /// If it is single monitor system that it would be good approach to remove IP field and password field
    /// </summary>
    public class StringNotEmptyToVisibilityConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Function <c>Convert</c> that converts value to visibility by some condition
        /// </summary>
        /// <param name="value">value that is the data from the binding source</param>
        /// <param name="targetType">targetType is the type to convert value to</param>
        /// <param name="parameter">parameter Is the converter parameter to use</param>
        /// <param name="culture">culture is the culture to use in converter</param>
        /// <returns>
        /// Function returns Visiblity.Visible if master server IP is null or empty otherwise it returns Visiblity.Collapsed
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value counts as empty and makes the element Visible.
            return string.IsNullOrEmpty(value as string) ? Visibility.Visible : Visibility.Collapsed;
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
            // One-way only.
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
            return this;
        }
    }
}
