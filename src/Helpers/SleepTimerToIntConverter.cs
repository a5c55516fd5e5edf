using System;
using System.Globalization;
using System.Windows.Data;

namespace SpanHWService.Helpers
{

    /// <summary>
    /// Converter sleep timer comboBox value to int in dropdown list Sleep Timer
    /// </summary>
    public class SleepTimerToIntConverter : IValueConverter
    {
        /// <summary>
        /// Function <c>Convert</c> that converts value to int
        /// </summary>
        /// <param name="value">value that is the data from the binding source</param>
        /// <param name="targetType">targetType is the type to convert value to</param>
        /// <param name="parameter">parameter Is the converter parameter to use</param>
        /// <param name="culture">culture is the culture to use in converter</param>
        /// <returns></returns>
        public Object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            String tempConvertedValue = "";
            if (value is String)
            {
                switch (value as String)
                {
                    case "0":  // Immediately
                        tempConvertedValue = "Immediately";   
                        break;
                    case "15":
                        tempConvertedValue = "15 min";
                        break;
                    case "30":
                        tempConvertedValue = "30 min";
                        break;
                    case "60":
                        tempConvertedValue = "60 min";
                        break;
                    // 65 is the stored value for "Never".
                    case "65":
                        tempConvertedValue = "Never";
                        break;
                    default: // Immediately
                        tempConvertedValue = "Immediately";
                        break;
                }
            }

            return tempConvertedValue;
        }

        /// <summary>
        /// The inverse mapping. An unrecognised label is stored as "0", and a non-string value
        /// gives "".
        /// </summary>
        public Object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String tempConvertedValue = "";
            if (value is String)
            {
                switch (value as String)
                {
                    case "Immediately":  // Immediately
                        tempConvertedValue = "0";
                        break;
                    case "15 min":
                        tempConvertedValue = "15";
                        break;
                    case "30 min":
                        tempConvertedValue = "30";
                        break;
                    case "60 min":
                        tempConvertedValue = "60";
                        break;
                    case "Never":
                        tempConvertedValue = "65";
                        break;
                    default: // Immediately
                        tempConvertedValue = "0";
                        break;
                }
            }

            return tempConvertedValue;
        }
    }
}
