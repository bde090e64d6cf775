/*
 * Plain window with no behaviour beyond its markup, other than opening centred on the screen.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace JalbeFen
{
    /// <summary>
    /// UpdateDataWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateDataWindow : Window
    {
        public UpdateDataWindow()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

    }
}
