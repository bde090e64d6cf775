/*
 * Maps an article ID to a risk-status icon for a binding: the value is parsed as a long, the
 * article is fetched from ArticleManager, and its RiskStatus picks a static circle picture. For
 * the CHECKING status it instead attaches an animated wait image to the article's Image control
 * through ArticleGrid and WpfAnimatedGif, and returns that image. A null value, an unknown ID or
 * any other status yields null, and ConvertBack always returns null.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using WpfAnimatedGif;
using JalbeFen.Entity;
using JalbeFen.Tools;

namespace JalbeFen.ZennoVo
{
    [ValueConversion(typeof(string), typeof(BitmapImage))]
    public class StatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string imgPath = "/Resources/Pictures/green_circle.png";
            string imgPath1 = "/Resources/Pictures/yellow_circle.png";
            string imgPath2 = "/Resources/Pictures/red_circle.png";
            string imgAnimatePath = "/Resources/Pictures/wait.gif";
            string status = "";
            if (value != null)
            {
                BitmapImage img = null;
                BitmapImage bitImg = null;
                status = value.ToString();
                // A value whose text is not a whole number throws FormatException here, so the
                // binding has to supply the article ID.
                long articleID = long.Parse(status);

                Article article = ArticleManager.Instance.getArticleById(articleID);
                
                System.Windows.Controls.Image iamgeControl = null;

                if (article != null)
                {
                    status = article.RiskStatus;
                    if (status == "SAFE")
                    {
                        img = new BitmapImage(new Uri(imgPath, UriKind.RelativeOrAbsolute));
                    }
                    else if (status == "PENDING")
                    {
                        img = new BitmapImage(new Uri(imgPath1, UriKind.RelativeOrAbsolute));
                    }
                    else if (status == "RISK")
                    {
                        img = new BitmapImage(new Uri(imgPath2, UriKind.RelativeOrAbsolute));
                    }
                    else if (status == "CHECKING")
                    {
                        // The animated source is attached to the row's Image control as a side
                        // effect, each time a checking article is converted.
                        iamgeControl = ArticleGrid.Instance.GetImageControl(article);
                        img = new BitmapImage();
                        bitImg = new BitmapImage();
                        bitImg.BeginInit();
                        bitImg.UriSource = new Uri(imgAnimatePath, UriKind.RelativeOrAbsolute);
                        bitImg.EndInit();
                        ImageBehavior.SetAnimatedSource(iamgeControl, bitImg);
                    }
                }
                // bitImg is non-null only in the CHECKING branch, so the wait image wins there;
                // otherwise the static picture is returned, or null when no status matched.
                return bitImg ?? img;
            }
            return null;
        }

        private BitmapImage ShowSelectedIMG(byte[] img)
        {
            if (img != null)
            {
                MemoryStream ms = new System.IO.MemoryStream(img);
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


        /// <summary>
        /// Encodes the System.Drawing bitmap as BMP into memory, rewinds, and decodes it as a WPF
        /// BitmapImage; the stream is left open as the image's source.
        /// </summary>
        public BitmapImage ConvertBitmap(Bitmap bitmap)
        {
            // Stream  
            MemoryStream ms = new MemoryStream();
            bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);

            // BitmapImage  
            BitmapImage bitImg = new BitmapImage();
            bitImg.BeginInit();
            ms.Seek(0, SeekOrigin.Begin);

            // Set Momory Stream to BitmapImage  
            bitImg.StreamSource = ms;
            bitImg.EndInit();
            return bitImg;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
