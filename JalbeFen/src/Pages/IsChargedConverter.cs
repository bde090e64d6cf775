/*
 * Turns a status value into an image path for a one-way binding: the texts "检测中" and "免费" each
 * select an icon, any other value gives an empty string, and null gives null.
 */
using System;
using System.Windows.Data;

namespace JalbeFen.Pages {
    [ValueConversion(typeof(string), typeof(string))]
    public class IsChargedConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var status = "";
            if (value != null) {
                status = value.ToString();
                if (status == "检测中") {
                    return "Images/interest_2.png";
                } else if (status == "免费") {
                    return "Images/interest.png";
                } else {
                    return "";
                }
            } else {
                return null;
            }
        }

        /// <summary>
        /// Returns null, so the binding cannot write a value back to the source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return null;
        }
    }
}
