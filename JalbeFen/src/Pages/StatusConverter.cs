/*
 * Turns a check status into the path of an animated status image for binding; four known status
 * strings each select a picture, and null gives null.
 */
using System;
using System.Windows.Data;

namespace JalbeFen.Pages {
    [ValueConversion(typeof(string), typeof(string))]
    public class StatusConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var status = "";
            if (value != null) {
                status = value.ToString();
                if (status == "检测中") {
                    return "Images/检测中.gif";
                } else if (status == "检测通过") {
                    return "Images/检测通过.gif";
                } else if (status == "非原创文章") {
                    return "Images/红-非原创.gif";
                } else if (status == "存在疑似相似度") {
                    return "Images/黄-疑似.gif";
                } else {
                    return "Images/红-非原创.gif";
                }
            } else {
                return null;
            }
        }

        /// <summary>
        /// Returns null, so the conversion works in one direction only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return null;
        }
    }
}
