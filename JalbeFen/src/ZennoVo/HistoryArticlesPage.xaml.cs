/*
 * Hosts the history-articles view and, once loaded, hands its detail page and article grid to the
 * shared GlobalData instance.
 */
using System.Windows;
using System.Windows.Controls;
using JalbeFen.Tools;

namespace JalbeFen.ZennoVo
{
    /// <summary>
    /// 历史文章页
    /// </summary>
    public partial class HistoryArticlesPage : UserControl
    {
        public HistoryArticlesPage()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each load overwrites the earlier references, so the most recently loaded page's
            // controls are the ones shared.
            GlobalData.Instance.CheckDetailPage = detailPage;
            GlobalData.Instance.HistoryArticleGrid = gridArticles;
        }
    }
}
