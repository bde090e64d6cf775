// Stand-in for WpfAnimatedGif (animated GIF images in WPF): sets the image source, frames do not move. Not the real package.
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfAnimatedGif
{
    public static class ImageBehavior
    {
        public static void SetAnimatedSource(Image image, ImageSource value)
        {
            image.Source = value;
        }
    }
}
