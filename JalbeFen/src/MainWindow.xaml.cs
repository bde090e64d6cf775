using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using JalbeFen.Entity;
using JalbeFen.Properties;
using JalbeFen.Tools;
using JalbeFen.ZennoVo;

namespace JalbeFen
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        System.Windows.Threading.DispatcherTimer dispatcherTimer = null;

        public MainWindow()
        {
            StartTimer();

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Width = 1330;
            this.Height = 801;

            QualeLor.Instance.MainWindow = this;

            InitializeComponent();
        }

        private CheckHistoryWindow cn = null;

        private void StartTimer()
        {
            dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);

            if (QualeLor.Instance.IsTesting == 2)
            {
                dispatcherTimer.Interval = new TimeSpan((int)0, (int)0, (int)10);
            }
            else
            {
                dispatcherTimer.Interval = new TimeSpan((int)0, (int)0, (int)2);
            }
            dispatcherTimer.Start();
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (QualeLor.Instance.UserLoggedIn)
            {
                var result = System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    CheckLicenseTask();
                }));

                result.Completed += new EventHandler(task_Completed);
            }
            else
            {
                QualeLor.Instance.Logout();
            }
        }

        /// <summary>
        /// 守护使用者登录状态
        /// </summary>
        public void CheckLicenseTask()
        {
            if (QualeLor.Instance.CurrentMobileNo != "")
            {
                string mobileNo = QualeLor.Instance.CurrentMobileNo;

                Task mytask = new Task(() => CheckLicenseByMobileNo(mobileNo));
                mytask.Start();
            }
        }

        private void task_Completed(object sender, EventArgs e)
        {
            RefreshUI();
        }

        private void CheckLicenseByMobileNo(string mobileNo)
        {
            QualeLor.Instance.CurrentUser = LicenseManager.Instance.CheckLicenseEncrytByMobileNo(mobileNo);
            if (QualeLor.Instance.CurrentUser == null)
            {
                QualeLor.Instance.UserLoggedIn = false;
            }
        }

 
        /// <summary>
        /// 在连接成功后刷新UI
        /// </summary>
        public void RefreshUI()
        {
            User user = QualeLor.Instance.CurrentUser;

            if (QualeLor.Instance.YiTopBar != null)
                QualeLor.Instance.YiTopBar.RefreshUserStatus();

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (user != null)
                {
                    if (user.IsActive == "0")
                    {
                        if (QualeLor.Instance.lblVersionBuyBar != null)
                            QualeLor.Instance.lblVersionBuyBar.Content = "体验版";
                        if (QualeLor.Instance.lblVersionLicWin != null)
                            QualeLor.Instance.lblVersionLicWin.Content = "体验版";
                        if (QualeLor.Instance.lblExpireDateBuyBar != null)
                            QualeLor.Instance.lblExpireDateBuyBar.Content = user.ExpireDate.ToString("yyyy年MM月dd日 HH:mm:ss");
                        if (QualeLor.Instance.lblExpireDateLicWin != null)
                            QualeLor.Instance.lblExpireDateLicWin.Content = user.ExpireDate.ToString("yyyy年MM月dd日 HH:mm:ss");
                        if (QualeLor.Instance.lblLeftCheckTimesBuyBar != null)
                            QualeLor.Instance.lblLeftCheckTimesBuyBar.Content = user.LeftCheckTimes.ToString();
                        if (QualeLor.Instance.lblLeftCheckTimesLicWin != null)
                            QualeLor.Instance.lblLeftCheckTimesLicWin.Content = user.LeftCheckTimes.ToString();
                    }
                    else
                    {
                        if (QualeLor.Instance.lblVersionBuyBar != null)
                            QualeLor.Instance.lblVersionBuyBar.Content = "专业版";
                        if (QualeLor.Instance.lblVersionLicWin != null)
                            QualeLor.Instance.lblVersionLicWin.Content = "专业版";
                        if (QualeLor.Instance.lblExpireDateBuyBar != null)
                            QualeLor.Instance.lblExpireDateBuyBar.Content = user.ExpireDate.ToString("yyyy年MM月dd日 HH:mm:ss");
                        if (QualeLor.Instance.lblExpireDateLicWin != null)
                            QualeLor.Instance.lblExpireDateLicWin.Content = user.ExpireDate.ToString("yyyy年MM月dd日 HH:mm:ss");
                        if (QualeLor.Instance.lblLeftCheckTimesBuyBar != null)
                            QualeLor.Instance.lblLeftCheckTimesBuyBar.Content = user.LeftCheckTimes.ToString();
                        if (QualeLor.Instance.lblLeftCheckTimesLicWin != null)
                            QualeLor.Instance.lblLeftCheckTimesLicWin.Content = user.LeftCheckTimes.ToString();
                    }
                }
                else
                {
                    if (QualeLor.Instance.lblVersionBuyBar != null)
                        QualeLor.Instance.lblVersionBuyBar.Content = "体验版";
                    if (QualeLor.Instance.lblVersionLicWin != null)
                        QualeLor.Instance.lblVersionLicWin.Content = "体验版";
                    if (QualeLor.Instance.lblExpireDateBuyBar != null)
                        QualeLor.Instance.lblExpireDateBuyBar.Content = QualeLor.Instance.FreeVersionExpireDate.ToString();
                    if (QualeLor.Instance.lblExpireDateLicWin != null)
                        QualeLor.Instance.lblExpireDateLicWin.Content = QualeLor.Instance.FreeVersionExpireDate.ToString();
                    if (QualeLor.Instance.lblLeftCheckTimesBuyBar != null)
                        QualeLor.Instance.lblLeftCheckTimesBuyBar.Content = QualeLor.Instance.TotalFreeCheckTimes.ToString();
                    if (QualeLor.Instance.lblLeftCheckTimesLicWin != null)
                        QualeLor.Instance.lblLeftCheckTimesLicWin.Content = QualeLor.Instance.TotalFreeCheckTimes.ToString();
                }
            }));

        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            QualeLor.Instance.FramePages = this.framePages;

            QualeLor.Instance.WelcomePage = new WelcomePage();
            QualeLor.Instance.WelcomePage.Margin = new Thickness(3, 3, 3, 3);

            QualeLor.Instance.CheckPage = new CheckPage();
            QualeLor.Instance.WeekArticleGrid = QualeLor.Instance.CheckPage.gridArticles;
            QualeLor.Instance.CheckRiskViewer = QualeLor.Instance.CheckPage.detailPage.RiskCheckPage.scrollRiskCheck;

            QualeLor.Instance.CheckPage.Margin = new Thickness(3, 3, 3, 3);

            QualeLor.Instance.HistoryArticlesPage = new HistoryArticlesPage();
            QualeLor.Instance.HistoryArticleGrid = QualeLor.Instance.HistoryArticlesPage.gridArticles;
            QualeLor.Instance.HistoryRiskViewer = QualeLor.Instance.CheckPage.detailPage.RiskCheckPage.scrollRiskCheck;

            QualeLor.Instance.HistoryArticlesPage.Margin = new Thickness(3, 3, 3, 3);

            QualeLor.Instance.ToolsPage = new ToolsPage();
            QualeLor.Instance.ToolsPage.Margin = new Thickness(3, 3, 3, 3);

            QualeLor.Instance.ArticleCheckLogPage = new Pages.ArticleCheckLog();
            QualeLor.Instance.CheckLogGrid = QualeLor.Instance.ArticleCheckLogPage.gridArticleCheckLog;

            QualeLor.Instance.ArticleCheckLogPage.Margin = new Thickness(3, 3, 3, 3);

            QualeLor.Instance.ArticleCheckExportPage = new Pages.ArticleCheckExportPage();
            QualeLor.Instance.ArticleCheckExportPage.Margin = new Thickness(3, 3, 3, 3);


            QualeLor.Instance.SwitchToWelcomePage();

            QualeLor.Instance.LeftPanel = this.leftPanelMain;


            UserLogin window = new UserLogin();
            window.ResizeMode = ResizeMode.NoResize;
            window.ShowDialog();

            if (QualeLor.Instance.UserLoggedIn)
            {
                QualeLor.Instance.WeekArticleGrid.LoadArticles();
            }
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var mousePos = Mouse.GetPosition(this);
                bool inDragArea = false;

                if (QualeLor.Instance.YiTopBar != null)
                {
                    var repositonedPoint = QualeLor.Instance.YiTopBar.TranslatePoint(new Point(0, 0), this);
                    var dragArea = new Rect(repositonedPoint.X, repositonedPoint.Y, QualeLor.Instance.YiTopBar.ActualWidth, QualeLor.Instance.YiTopBar.ActualHeight);

                    if (dragArea.Contains(mousePos))
                    {
                        inDragArea = true;
                    }
                    else
                    {
                        inDragArea = false;
                    }
                }

                if (inDragArea)
                    DragMove();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            dispatcherTimer.Stop();
        }
 
        #region 检查进度是否显示

        public CheckHistoryWindow WindowCheckProgress { get => cn; set => cn = value; }

        public void ShowCheckProgressWindow()
        {
            if (QualeLor.Instance.WindowCheckProgress != null)
            {
                QualeLor.Instance.WindowCheckProgress.Close();
            }

            this.WindowCheckProgress = new CheckHistoryWindow();
            QualeLor.Instance.WindowCheckProgress = this.WindowCheckProgress;

            double x = this.Left + this.Width - 15 - this.WindowCheckProgress.Width;
            double y = this.Top + this.Height - 15 - this.WindowCheckProgress.Height;

            this.WindowCheckProgress.Left = x;
            this.WindowCheckProgress.Top = y;

            this.WindowCheckProgress.Topmost = true;
            this.WindowCheckProgress.Show();
        }
        #endregion

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                Rect workArea = System.Windows.SystemParameters.WorkArea; //绘制依据是整个工作区(无任务栏)

                this.Left = 0;
                this.Top = 0;
                this.Width = workArea.Width;
                this.Height = workArea.Height - 40;
            }
        }
        
    }
}
