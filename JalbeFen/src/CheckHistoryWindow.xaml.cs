/*
 * Hosts a check-history page in a window. The page is created only once the window has loaded. At
 * that point the page and its rich text box are published through GlobalData so other code can
 * reach them, and DisplayMessag forwards text to the page.
 */
using System.Windows;
using System.Windows.Controls;

using JalbeFen.Pages;
using JalbeFen.Tools;

namespace JalbeFen
{
    /// <summary>
    /// CheckHistoryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CheckHistoryWindow : Window
    {
        /// <summary>
        /// Null until WindowCheckHistory_Loaded runs.
        /// </summary>
        private CheckHistoryPage checkHistoryPage;


        public CheckHistoryWindow()
        {
            InitializeComponent();
        }

        public CheckHistoryPage CheckHistoryPage { get => checkHistoryPage; set => checkHistoryPage = value; }

        private void WindowCheckHistory_Loaded(object sender, RoutedEventArgs e)
        {
            this.WindowStyle = WindowStyle.SingleBorderWindow;
            CheckHistoryPage = new CheckHistoryPage() { Margin = new Thickness(3) };
            windowCheckHistory.Content = this.CheckHistoryPage;
            GlobalData.Instance.CheckHistoryPage = this.CheckHistoryPage;
            GlobalData.Instance.richTextBoxCheckArticleInfo = this.CheckHistoryPage.richTextCheckHistory;


        }

        /// <summary>
        /// Messages sent before the Loaded handler has created the page are dropped rather than
        /// queued.
        /// </summary>
        public void DisplayMessag(string message)
        {
            if (this.CheckHistoryPage != null )
            {
                this.CheckHistoryPage.DisplayCheckMessage(message);
            }
        }

    }
}
