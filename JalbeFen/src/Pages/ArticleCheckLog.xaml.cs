/*
 * Shows article check log records in a grid, filtered by title text, a charged status and a time
 * range. The grid is registered in GlobalData when the page is constructed. When the page loads,
 * both combos are reset to their first item and the records are loaded only if a user is logged
 * in. Each change to the title box or either combo rebuilds the query through
 * getFilteredArticleChecks with title, start date, end date and charged code, and replaces the
 * grid's DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JalbeFen.Tools;
using JalbeFen.Entity;
using System.Collections.ObjectModel;

namespace JalbeFen.Pages
{
    //文件：ArticleCheckLog.xaml.cs
    //功能：查看文章质检日志
    /// <summary>
    /// ArticleCheckLog.xaml 的交互逻辑
    /// </summary>
    public partial class ArticleCheckLog : Page
    {
        private ObservableCollection<ArticleCheck> articleChecks;

        public ArticleCheckLog()
        {
            InitializeComponent();
            // Unlike the export page, the grid is registered only here and not again in the Loaded
            // handler.
            GlobalData.Instance.CheckLogGrid = this.gridArticleCheckLog;
        }

        public void LoadArticleChecks()
        {
            // Empty title, dates and charged code are the same values the filter handler sends for
            // its "all" choices.
            articleChecks = ArticleManager.Instance.getFilteredArticleChecks("", "", "", "");
            gridArticleCheckLog.DataContext = articleChecks;
        }

        private void PageArticleCheckLog_Loaded(object sender, RoutedEventArgs e)
        {
            cbxFilter.SelectedIndex = 0;
            cbxCharged.SelectedIndex = 0;
            if (GlobalData.Instance.UserLoggedIn)
            {
                LoadArticleChecks();
            }
        }

        /// <summary>
        /// 仍然采用该函数实现GridItemSource的Index号功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridArticleCheckLog_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void TxtTitle_KeyUp(object sender, KeyEventArgs e)
        {
            // The handler never reads the event argument, so passing null is fine; every keystroke
            // reruns the query.
            CbxFilter_SelectionChanged(sender, null);
        }

        private void CbxCharged_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CbxFilter_SelectionChanged(sender, e);
        }

        private void CbxFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!GlobalData.Instance.UserLoggedIn)
            {
                return;
            }

            string title = "";
            string time1 = "";
            string time2 = "";
            title = txtTitle.Text.ToString().Trim();
            string charged = "";
            // Index 1 sends the code "0" and index 2 sends "1"; index 0 or any other index sends
            // an empty code.
            switch (cbxCharged.SelectedIndex)
            {
                case 0:
                    charged = "";
                    break;
                case 1:
                    charged = "0";
                    break;
                case 2:
                    charged = "1";
                    break;
            }
            // Each range goes from time1 to time2 as yyyy-MM-dd. On day D, "today" sends D and
            // D+1, "yesterday" sends D-1 and D, and "this week" sends D-6 and D+1. An index
            // outside 0–5 keeps the current DataContext.
            switch (cbxFilter.SelectedIndex)
            {
                //全部信息
                case 0:
                    gridArticleCheckLog.DataContext = ArticleManager.Instance.getFilteredArticleChecks(title, "", "", charged);
                    break;
                //今日发布的信息
                case 1:
                    time2 = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                    time1 = DateTime.Now.ToString("yyyy-MM-dd");
                    gridArticleCheckLog.DataContext = ArticleManager.Instance.getFilteredArticleChecks(title, time1, time2, charged);
                    break;
                //昨日发布的信息
                case 2:
                    time2 = DateTime.Now.ToString("yyyy-MM-dd");
                    time1 = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                    gridArticleCheckLog.DataContext = ArticleManager.Instance.getFilteredArticleChecks(title, time1, time2, charged);
                    break;
                //本周发布的信息
                case 3:
                    time2 = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                    time1 = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
                    gridArticleCheckLog.DataContext = ArticleManager.Instance.getFilteredArticleChecks(title, time1, time2, charged);
                    break;
                //一个月内发布的信息
                case 4:
                    time2 = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                    time1 = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
                    gridArticleCheckLog.DataContext = ArticleManager.Instance.getFilteredArticleChecks(title, time1, time2, charged);
                    break;
                //两个月内发布的信息
                case 5:
                    time2 = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                    // AddMonths(-2) goes back two calendar months, so the window ends at
                    // tomorrow's date, as in the other ranges.
                    time1 = DateTime.Now.AddMonths(-2).ToString("yyyy-MM-dd");
                    gridArticleCheckLog.DataContext = ArticleManager.Instance.getFilteredArticleChecks(title, time1, time2, charged);
                    break;
                default:
                    break;
            }
        }
    }//public partial class ArticleCheckLog : Page
}
