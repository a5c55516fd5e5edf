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

            String tempСonvertedValue = "";
            if (value is String)
            {
                switch (value as String)
                {
                    case "0":  // Immediately
                        tempСonvertedValue = "Immediately";   
                        break;
                    case "15":
                        tempСonvertedValue = "15 min";
                        break;
                    case "30":
                        tempСonvertedValue = "30 min";
                        break;
                    case "60":
                        tempСonvertedValue = "60 min";
                        break;
                    // 65 is the stored value for "Never".
                    case "65":
                        tempСonvertedValue = "Never";
                        break;
                    default: // Immediately
                        tempСonvertedValue = "Immediately";
                        break;
                }
            }

            return tempСonvertedValue;
        }

        /// <summary>
        /// The inverse mapping. An unrecognised label is stored as "0", and a non-string value
        /// gives "".
        /// </summary>
        public Object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String tempСonvertedValue = "";
            if (value is String)
            {
                switch (value as String)
                {
                    case "Immediately":  // Immediately
                        tempСonvertedValue = "0";
                        break;
                    case "15 min":
                        tempСonvertedValue = "15";
                        break;
                    case "30 min":
                        tempСonvertedValue = "30";
                        break;
                    case "60 min":
                        tempСonvertedValue = "60";
                        break;
                    case "Never":
                        tempСonvertedValue = "65";
                        break;
                    default: // Immediately
                        tempСonvertedValue = "0";
                        break;
                }
            }

            return tempСonvertedValue;
        }
    }
}
