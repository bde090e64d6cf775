/*
 * Shows the About dialog centred on the screen, with its version label filled from
 * GlobalData.GetAppVersion for JalbeFen.exe; the close button only closes the window.
 */
using System.Windows;
using JalbeFen.Tools;

namespace JalbeFen
{
    /// <summary>
    /// AboutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            lblVersion.Content = "版本：" + GlobalData.Instance.GetAppVersion("JalbeFen.exe");
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
