/*
 * The landing page, which turns clicks on its images and labels into navigation through
 * GlobalData. Each action has an image handler and a label handler that do the same thing, so
 * either target works. The targets are the check page, the check page with file selection, the
 * history page and an external website.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JalbeFen.Tools;

namespace JalbeFen.ZennoVo
{
    /// <summary>
    /// WelcomePage.xaml 的交互逻辑
    /// </summary>
    public partial class WelcomePage : UserControl
    {
        public WelcomePage()
        {
            InitializeComponent();            
        }
               
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Switches to the check page and then asks it to open file selection.
            GlobalData.Instance.SwitchToCheckPage();
            GlobalData.Instance.OpenCheckPageFielSelection();
        }

        private void LblSelectBulk_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GlobalData.Instance.SwitchToCheckPage();
            GlobalData.Instance.OpenCheckPageFielSelection();
        }

        /// <summary>
        /// Unlike the handlers above, this switches pages without opening file selection.
        /// </summary>
        private void Image_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
			GlobalData.Instance.SwitchToCheckPage();
		}

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			GlobalData.Instance.SwitchToCheckPage();
		}

		private void ImgHistory_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The image and the label both lead to the history page.
			GlobalData.Instance.SwitchToHistoryPage();
		}

		private void LblHistory_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			GlobalData.Instance.SwitchToHistoryPage();
		}

        private void Image_MouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {

        }

		private void ImgCalnolin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Image image = sender as Image;
			// Opens the website through the operating system rather than inside the application.
			Process.Start(new ProcessStartInfo("https://writing-assistant.example"));
			// Marks the click handled so it doesn't bubble up to parent elements.
			e.Handled = true;
		}

		private void LblCalnolin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Same behaviour for the label as for the image handler above.
			Image image = sender as Image;
			Process.Start(new ProcessStartInfo("https://writing-assistant.example"));
			e.Handled = true;
		}
	}
}
