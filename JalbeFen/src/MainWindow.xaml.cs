/*
 * The main window starts a timer as soon as it is built, and each tick either re-checks the
 * logged-in user's license by mobile number on a background task or calls Logout. After each
 * queued check, RefreshUI updates the top bar and the edition, expiry and remaining-check labels
 * held in GlobalData. On load, the window creates the app's pages, registers them and their grids
 * in GlobalData, shows the welcome page, then opens a modal login dialog and loads articles only
 * if login succeeded. It also lets the user drag the window by the top bar, places a topmost
 * progress window in its bottom-right corner, and fits itself to the work area when maximized.
 */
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
        /// <summary>
        /// Created in StartTimer and stopped in Window_Closed, so it ticks for the whole life of
        /// the window.
        /// </summary>
        System.Windows.Threading.DispatcherTimer dispatcherTimer = null;

        public MainWindow()
        {
            // The timer is created on the UI thread, so its Tick handler also runs on the UI
            // thread.
            StartTimer();

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Width = 1330;
            this.Height = 801;

            // Registers this window in GlobalData before the XAML content is built.
            GlobalData.Instance.MainWindow = this;

            InitializeComponent();
        }

        private CheckHistoryWindow windowCheckProgress = null;

        private void StartTimer()
        {
            dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);

            // When IsTesting is 2 the timer ticks every 10 seconds; for any other value it ticks
            // every 2 seconds.
            if (GlobalData.Instance.IsTesting == 2)
            {
                dispatcherTimer.Interval = new TimeSpan(0, 0, 10);
            }
            else
            {
                dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            }
            dispatcherTimer.Start();
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // While the flag is false, every tick calls Logout again. With a 2 second interval
            // this repeats until login sets the flag, which includes the time the login dialog is
            // open.
            if (GlobalData.Instance.UserLoggedIn)
            {
                // Completed fires once CheckLicenseTask returns, and that happens as soon as the
                // background task is started. RefreshUI therefore shows whatever CurrentUser holds
                // at that moment, and a result that arrives later appears on a later tick.
                var result = System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    CheckLicenseTask();
                }));

                result.Completed += new EventHandler(task_Completed);
            }
            else
            {
                GlobalData.Instance.Logout();
            }
        }

        /// <summary>
        /// 守护使用者登录状态
        /// </summary>
        public void CheckLicenseTask()
        {
            // With an empty mobile number, no check is started and CurrentUser keeps its previous
            // value.
            if (GlobalData.Instance.CurrentMobileNo != "")
            {
                // The number is copied to a local so the task uses the value read here, even if
                // CurrentMobileNo changes before the task runs.
                string mobileNo = GlobalData.Instance.CurrentMobileNo;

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
            // Runs on a thread-pool thread and always overwrites CurrentUser, including with null.
            // A null result clears UserLoggedIn, so the next timer tick takes the Logout branch.
            GlobalData.Instance.CurrentUser = LicenseManager.Instance.CheckLicenseEncrytByMobileNo(mobileNo);
            if (GlobalData.Instance.CurrentUser == null)
            {
                GlobalData.Instance.UserLoggedIn = false;
            }
        }

 
        /// <summary>
        /// 在连接成功后刷新UI
        /// </summary>
        public void RefreshUI()
        {
            // The user is read once, so the queued lambda uses this value even if the background
            // check replaces CurrentUser in the meantime.
            User user = GlobalData.Instance.CurrentUser;

            // The top bar refreshes on the calling thread, and the labels are updated afterwards
            // through the dispatcher.
            if (GlobalData.Instance.YiTopBar != null)
                GlobalData.Instance.YiTopBar.RefreshUserStatus();

            // Each label is null-checked because it is only set in GlobalData once the bar or
            // window that owns it exists.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (user != null)
                {
                    // An IsActive value of "0" shows the trial edition; any other value, including
                    // null, shows the professional edition. The two branches write the same expiry
                    // and count values and differ only in the edition text.
                    if (user.IsActive == "0")
                    {
                        if (GlobalData.Instance.lblVersionBuyBar != null)
                            GlobalData.Instance.lblVersionBuyBar.Content = "体验版";
                        if (GlobalData.Instance.lblVersionLicWin != null)
                            GlobalData.Instance.lblVersionLicWin.Content = "体验版";
                        if (GlobalData.Instance.lblExpireDateBuyBar != null)
                            GlobalData.Instance.lblExpireDateBuyBar.Content = user.ExpireDate.ToString("yyyy年MM月dd日 HH:mm:ss");
                        if (GlobalData.Instance.lblExpireDateLicWin != null)
                            GlobalData.Instance.lblExpireDateLicWin.Content = user.ExpireDate.ToString("yyyy年MM月dd日 HH:mm:ss");
                        if (GlobalData.Instance.lblLeftCheckTimesBuyBar != null)
                            GlobalData.Instance.lblLeftCheckTimesBuyBar.Content = user.LeftCheckTimes.ToString();
                        if (GlobalData.Instance.lblLeftCheckTimesLicWin != null)
                            GlobalData.Instance.lblLeftCheckTimesLicWin.Content = user.LeftCheckTimes.ToString();
                    }
                    else
                    {
                        if (GlobalData.Instance.lblVersionBuyBar != null)
                            GlobalData.Instance.lblVersionBuyBar.Content = "专业版";
                        if (GlobalData.Instance.lblVersionLicWin != null)
                            GlobalData.Instance.lblVersionLicWin.Content = "专业版";
                        if (GlobalData.Instance.lblExpireDateBuyBar != null)
                            GlobalData.Instance.lblExpireDateBuyBar.Content = user.ExpireDate.ToString("yyyy年MM月dd日 HH:mm:ss");
                        if (GlobalData.Instance.lblExpireDateLicWin != null)
                            GlobalData.Instance.lblExpireDateLicWin.Content = user.ExpireDate.ToString("yyyy年MM月dd日 HH:mm:ss");
                        if (GlobalData.Instance.lblLeftCheckTimesBuyBar != null)
                            GlobalData.Instance.lblLeftCheckTimesBuyBar.Content = user.LeftCheckTimes.ToString();
                        if (GlobalData.Instance.lblLeftCheckTimesLicWin != null)
                            GlobalData.Instance.lblLeftCheckTimesLicWin.Content = user.LeftCheckTimes.ToString();
                    }
                }
                else
                {
                    // With no user, the trial defaults come from GlobalData. Here the expiry uses
                    // the default ToString, so it follows the current culture rather than the
                    // custom format used above.
                    if (GlobalData.Instance.lblVersionBuyBar != null)
                        GlobalData.Instance.lblVersionBuyBar.Content = "体验版";
                    if (GlobalData.Instance.lblVersionLicWin != null)
                        GlobalData.Instance.lblVersionLicWin.Content = "体验版";
                    if (GlobalData.Instance.lblExpireDateBuyBar != null)
                        GlobalData.Instance.lblExpireDateBuyBar.Content = GlobalData.Instance.FreeVersionExpireDate.ToString();
                    if (GlobalData.Instance.lblExpireDateLicWin != null)
                        GlobalData.Instance.lblExpireDateLicWin.Content = GlobalData.Instance.FreeVersionExpireDate.ToString();
                    if (GlobalData.Instance.lblLeftCheckTimesBuyBar != null)
                        GlobalData.Instance.lblLeftCheckTimesBuyBar.Content = GlobalData.Instance.TotalFreeCheckTimes.ToString();
                    if (GlobalData.Instance.lblLeftCheckTimesLicWin != null)
                        GlobalData.Instance.lblLeftCheckTimesLicWin.Content = GlobalData.Instance.TotalFreeCheckTimes.ToString();
                }
            }));

        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The frame is registered before any page is created, and SwitchToWelcomePage is only
            // called after every page exists.
            GlobalData.Instance.FramePages = this.framePages;

            GlobalData.Instance.WelcomePage = new WelcomePage();
            GlobalData.Instance.WelcomePage.Margin = new Thickness(3, 3, 3, 3);

            GlobalData.Instance.CheckPage = new CheckPage();
            GlobalData.Instance.WeekArticleGrid = GlobalData.Instance.CheckPage.gridArticles;
            GlobalData.Instance.CheckRiskViewer = GlobalData.Instance.CheckPage.detailPage.RiskCheckPage.scrollRiskCheck;

            GlobalData.Instance.CheckPage.Margin = new Thickness(3, 3, 3, 3);

            GlobalData.Instance.HistoryArticlesPage = new HistoryArticlesPage();
            GlobalData.Instance.HistoryArticleGrid = GlobalData.Instance.HistoryArticlesPage.gridArticles;
            GlobalData.Instance.HistoryRiskViewer = GlobalData.Instance.CheckPage.detailPage.RiskCheckPage.scrollRiskCheck;

            GlobalData.Instance.HistoryArticlesPage.Margin = new Thickness(3, 3, 3, 3);

            GlobalData.Instance.ToolsPage = new ToolsPage();
            GlobalData.Instance.ToolsPage.Margin = new Thickness(3, 3, 3, 3);

            GlobalData.Instance.ArticleCheckLogPage = new Pages.ArticleCheckLog();
            GlobalData.Instance.CheckLogGrid = GlobalData.Instance.ArticleCheckLogPage.gridArticleCheckLog;

            GlobalData.Instance.ArticleCheckLogPage.Margin = new Thickness(3, 3, 3, 3);

            GlobalData.Instance.ArticleCheckExportPage = new Pages.ArticleCheckExportPage();
            GlobalData.Instance.ArticleCheckExportPage.Margin = new Thickness(3, 3, 3, 3);


            GlobalData.Instance.SwitchToWelcomePage();

            GlobalData.Instance.LeftPanel = this.leftPanelMain;


            // ShowDialog blocks this handler until the login window closes, so articles are loaded
            // only when that dialog left UserLoggedIn set.
            UserLogin window = new UserLogin();
            window.ResizeMode = ResizeMode.NoResize;
            window.ShowDialog();

            if (GlobalData.Instance.UserLoggedIn)
            {
                GlobalData.Instance.WeekArticleGrid.LoadArticles();
            }
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove only works while the left button is down, so the position is tested only in
            // that state.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var mousePos = Mouse.GetPosition(this);
                bool inDragArea = false;

                if (GlobalData.Instance.YiTopBar != null)
                {
                    // The top bar's origin is mapped into window coordinates so its bounds can be
                    // compared with the mouse position, which is also relative to this window. If
                    // YiTopBar is null, the window is never dragged.
                    var repositonedPoint = GlobalData.Instance.YiTopBar.TranslatePoint(new Point(0, 0), this);
                    var dragArea = new Rect(repositonedPoint.X, repositonedPoint.Y, GlobalData.Instance.YiTopBar.ActualWidth, GlobalData.Instance.YiTopBar.ActualHeight);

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
            // Stopping the timer prevents further license checks and Logout calls after the window
            // has closed.
            dispatcherTimer.Stop();
        }
 
        #region 检查进度是否显示

        public CheckHistoryWindow WindowCheckProgress { get => windowCheckProgress; set => windowCheckProgress = value; }

        public void ShowCheckProgressWindow()
        {
            // Any earlier progress window is closed first, so at most one created here stays open.
            if (GlobalData.Instance.WindowCheckProgress != null)
            {
                GlobalData.Instance.WindowCheckProgress.Close();
            }

            this.WindowCheckProgress = new CheckHistoryWindow();
            GlobalData.Instance.WindowCheckProgress = this.WindowCheckProgress;

            // Corner placement with a 15 unit margin, for example Left 100, Width 1330 and a
            // progress width of 300 gives x = 100 + 1330 - 15 - 300 = 1115.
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
                // When maximized, the window is moved to the origin and sized to the work area,
                // minus 40 from the height. For example, a 1920 by 1040 work area gives a 1920 by
                // 1000 window.
                Rect workArea = System.Windows.SystemParameters.WorkArea; //绘制依据是整个工作区(无任务栏)

                this.Left = 0;
                this.Top = 0;
                this.Width = workArea.Width;
                this.Height = workArea.Height - 40;
            }
        }
        
    }
}
