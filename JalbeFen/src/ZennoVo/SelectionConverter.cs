/*
 * Turns a bound byte array into a BitmapImage for display; a null value or an empty-string value
 * yields a placeholder picture path instead of an image. Conversion runs one way, since
 * ConvertBack always returns null.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace JalbeFen.ZennoVo
{
    [ValueConversion(typeof(byte[]), typeof(BitmapImage))]
    public class SelectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strSelectedIMGPath = "/Resources/Pictures/noImage.jpg";
            byte[] img = null;
            if(value == null)
            {
                return strSelectedIMGPath;
            }
            // A non-null value whose text is not empty is cast to byte[], so a value of any other
            // type throws InvalidCastException here.
            if(!string.IsNullOrEmpty(value.ToString()))
            {
                img = (byte[])value;
            }
            if (img == null)
            {
                return strSelectedIMGPath;
            }
            return ShowSelectedIMG(img);
        }

        private BitmapImage ShowSelectedIMG(byte[] img)
        {
            if (img != null)
            {
                MemoryStream ms = new System.IO.MemoryStream(img);
                // Rewinds the stream so decoding starts at its first byte.
                ms.Seek(0, System.IO.SeekOrigin.Begin);

                // BitmapImage  
                BitmapImage bitImg = new BitmapImage();
                bitImg.BeginInit();

                // Set Momory Stream to BitmapImage  
                bitImg.StreamSource = ms;
                bitImg.EndInit();
                return bitImg;
            }
            return null;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
