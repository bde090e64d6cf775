/*
 * Code-behind for a custom window title bar that closes, minimizes and toggles maximize on its
 * host window, swapping the maximize icon to match the current state. It also shows the login
 * state with the user's phone number masked, and opens modal login, license and about dialogs. On
 * Loaded it registers itself on the shared GlobalData singleton and fills its labels;
 * RefreshUserStatus is public, so the labels can be refreshed again later. The license dialog is
 * only shown when a current user is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using JalbeFen.Tools;

namespace JalbeFen.ZennoVo
{
    /// <summary>
    /// YiTopBar.xaml 的交互逻辑
    /// </summary>
    public partial class YiTopBar : UserControl
    {
        /// <summary>
        /// Window bounds saved just before the button maximizes the window, and written back when
        /// the same button restores it.
        /// </summary>
        private double normaltop, normalleft, normalwidth, normalheight;//当前窗口时为还原图片时的场景属性

        public YiTopBar()
        {
            InitializeComponent();
        }
        #region  按钮 

        private void BtnActivate_Click(object sender, RoutedEventArgs e)
        {
          
        }

        /// <summary>
        /// Closes whichever window hosts this control, which is not necessarily the main one.
        /// </summary>
        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Window.GetWindow(this).Close();
        }

        /// <summary>
        /// Toggles maximize: from Normal it saves the bounds before maximizing, and from Maximized
        /// it restores and then writes those bounds back explicitly; any other state does nothing.
        /// </summary>
        private void ImgMax_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Window window = Window.GetWindow(this);
            WindowState state = window.WindowState;
            switch (state)
            {
                case WindowState.Normal:
                    normaltop = window.Top;
                    normalleft = window.Left;
                    normalwidth = window.Width;
                    normalheight = window.Height;
                    window.WindowState = WindowState.Maximized;
                    // Once maximized, the button shows the restore icon; the image path comes from
                    // the localized string resources.
                    GlobalData.Instance.ChangeImage(imgMax, src: @JalbeFen.Language.Strings.RestoreIcon);
                    break;
                case WindowState.Maximized:
                    window.WindowState = WindowState.Normal;
                    window.Top = 0;
                    window.Left = 0;
                    window.Width = 0;//注这3行是为了解决屏幕放大后如125%打开文章查看界面后最大化时return到列表界面的窗口大小会变小而无法覆盖整个屏幕
                    window.Height = 0;
                    window.Top = normaltop - 0;
                    window.Left = normalleft - 0;
                    window.Width = normalwidth;
                    window.Height = normalheight;
                    GlobalData.Instance.ChangeImage(imgMax, src: @JalbeFen.Language.Strings.MaxIcon);
                    break;
            }
        }

        private void ImgMin_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Window.GetWindow(this).WindowState = WindowState.Minimized;
        }

        #endregion based
      

        #region 激活码功能
        private void LblActivate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
           ShowLicenseWindow();
        }

        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowLicenseWindow();
        }

        /// <summary>
        /// Requires a current user: without one it warns, opens the login dialog and returns
        /// without showing the license dialog, even if that login succeeds.
        /// </summary>
        private void ShowLicenseWindow()
       {
           //未登录时显示登录窗口 
           if (GlobalData.Instance.CurrentUser == null)
           {
                MessageBox.Show(JalbeFen.Language.Strings.PlzLoginFirst);
               ShowUserLoginWindow();
               return;
           }
           // ShowDialog blocks until the license window closes.
           LicenseWindow licenseWindow = new LicenseWindow();
           licenseWindow.ResizeMode = System.Windows.ResizeMode.NoResize;
           licenseWindow.ShowDialog();
       } 
        #endregion
       
        private void LblAbout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AboutWindow w=new AboutWindow();
            w.ShowDialog();
        }

        private void ImgKefu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string url = JalbeFen.Language.Strings.KefuUrl;
            // Hands the support URL from the string resources to Process.Start, which opens it
            // outside the app.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url));
        }

        private void ShowUserLoginWindow()
        {
            UserLogin userLogin=new UserLogin();
            userLogin.ResizeMode = System.Windows.ResizeMode.NoResize;
            userLogin.ShowDialog();
        }

        private void LblRegister_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShowUserLoginWindow();
        }

        private void ImgRegister_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShowUserLoginWindow();
        }


        /// <summary>
        /// Syncs the login-related labels: UserLoggedIn decides which controls are visible, and
        /// CurrentUser supplies the label text; if the flag is set but no user object exists, the
        /// label is blanked.
        /// </summary>
        public void RefreshUserStatus()
        {
            String MobileNo = "";
            if (GlobalData.Instance.UserLoggedIn)
            {
                lblMobileNo.Visibility = Visibility.Visible;
                lblExit.Visibility = Visibility.Visible;
                lblExit.Content = JalbeFen.Language.Strings.ExitCount;
                lblRegister.Visibility = Visibility.Hidden;
                imgRegister.Visibility = Visibility.Hidden;
       
                if (GlobalData.Instance.CurrentUser != null)
                {
                    MobileNo = GlobalData.Instance.CurrentUser.MobileNo;

                    // Only numbers longer than 8 characters are masked; for example, an 11-digit
                    // number becomes its first two digits, seven asterisks and its last two
                    // digits.
                    if (MobileNo.Length > 8)
                        MobileNo = GetxxxString(MobileNo);

                    // A UserFrom of exactly "QQ" picks a different suffix resource for the label.
                    if (GlobalData.Instance.CurrentUser.UserFrom == "QQ")
                        lblMobileNo.Content = $"{MobileNo}{JalbeFen.Language.Strings.CurrentLoginUserQQ}";
                    else
                        lblMobileNo.Content = $"{MobileNo}{JalbeFen.Language.Strings.CurrentLoginUser}";
                }
                else
                    lblMobileNo.Content = "";
            }
            else
            {
                // Logged out: hide the user and exit labels and show the register entry points.
                lblMobileNo.Visibility = Visibility.Hidden;
                lblExit.Visibility = Visibility.Hidden;
                lblRegister.Visibility = Visibility.Visible;
                imgRegister.Visibility = Visibility.Visible; ;
                lblMobileNo.Content = "";
            }
        }

        /// <summary>
        /// Masks a string by keeping its first and last two characters and putting one asterisk per
        /// hidden character, with short inputs special-cased. Example: "13812345678" (11 chars)
        /// gives "13" + 7 asterisks + "78".
        /// </summary>
        public static string GetxxxString(string Input)
        {
            string outStr = "";

            int length = Input.Length;
            switch (length)
            {
                case 1:
                    outStr = "*";

                    break;

                // Two characters keep the first and mask the second, so "ab" becomes "a*"; adding
                // a char to a string concatenates here.
                case 2:
                    outStr = Input[0] + "*";

                    break;

                case 0:
                    outStr = "";
                    break;

                // At length 4 nothing is masked ("abcd" stays "abcd"), and each extra character
                // adds one asterisk.
                default:

                    outStr = Input.Substring(0,2);

                    for (int i = 0; i < Input.Length - 4; i++)
                    {
                        outStr += "*";
                    }

                    outStr += Input.Substring(Input.Length-2,2);
                    break;
            }

            return outStr;
        }

        /// <summary>
        /// Publishes this instance on the GlobalData singleton, then fills the labels from the
        /// current login state.
        /// </summary>
        private void TopBarUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            GlobalData.Instance.YiTopBar = this;
            RefreshUserStatus();
        }

        private void LblMobileNo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShowUserLoginWindow();
        }

        /// <summary>
        /// Only on Yes: logs out through GlobalData, then immediately opens the modal login dialog.
        /// </summary>
        private void LblExit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (MessageBox.Show(JalbeFen.Language.Strings.ExitLoginConfirm, "",MessageBoxButton.YesNo)==MessageBoxResult.Yes)
            {
                GlobalData.Instance.Logout();
                //退出登录后显示登录界面.
                UserLogin userLogin = new UserLogin();
                userLogin.ResizeMode = System.Windows.ResizeMode.NoResize;
                userLogin.ShowDialog();
            }
        }

        private void topBarUserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
           
        }

        /// <summary>
        /// Hovering shows the mouse-over variant of the icon that matches the current state; a
        /// minimized state changes nothing.
        /// </summary>
        private void ImgMax_MouseEnter(object sender, MouseEventArgs e)
        {
            Window window = Window.GetWindow(this);
            WindowState state = window.WindowState;
            switch (state)
            {
                case WindowState.Maximized:
                    GlobalData.Instance.ChangeImage(imgMax, src: @JalbeFen.Language.Strings.RestoreIconMouseOver);
                    break;
                case WindowState.Normal:
                    GlobalData.Instance.ChangeImage(imgMax, src: @JalbeFen.Language.Strings.MaxIconMouseOver);
                    break;
            }
        }

        /// <summary>
        /// Swaps back to the plain icon for the current state, matching the icons chosen on click
        /// so hover and click agree.
        /// </summary>
        private void ImgMax_MouseLeave(object sender, MouseEventArgs e)
        {
            Window window = Window.GetWindow(this);
            WindowState state = window.WindowState;
            switch (state)
            {
                case WindowState.Maximized:
                    GlobalData.Instance.ChangeImage(imgMax, src: @JalbeFen.Language.Strings.RestoreIcon);
                    break;
                case WindowState.Normal:
                    GlobalData.Instance.ChangeImage(imgMax, src: @JalbeFen.Language.Strings.MaxIcon);
                    break;
            }
        }
    }
}
