/*
 * Drives a login window that checks a mobile number and password through LicenseManager, then
 * hands the resulting user to GlobalData and closes. On load, unless a version upgrade is pending,
 * a remembered user is read from UserManager, and its number and a fixed placeholder password are
 * filled in. The login handler swaps that placeholder for the stored password before calling the
 * server. A successful login also runs the pending database and version upgrade, so registration
 * is refused until then. After a successful login, the remember checkbox decides whether the login
 * is saved or released.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using JalbeFen.Tools;
using JalbeFen.Entity;
using JalbeFen;

namespace JalbeFen
{
    /// <summary>
    /// UserLogin.xaml 的交互逻辑
    /// </summary>
    public partial class UserLogin : Window
    {
        /// <summary>
        /// Set only by the Loaded handler. It stays null when nothing was remembered or an upgrade
        /// was pending, and then the placeholder substitution in BtnLogin_Click cannot happen.
        /// </summary>
        User RememberedUser = null;

        public UserLogin()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            txtMobileNo.Focus();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ControlVisible()
        {
            if (GlobalData.Instance.CurrentUser == null ||
                GlobalData.Instance.CurrentUser.IsRegistered == null ||
                GlobalData.Instance.CurrentUser.IsRegistered == "false")
            {
                btnRegister.Visibility = Visibility.Visible;
                btnLogin.Visibility = Visibility.Hidden;
                LogManager.WriteLog(LogFile.Normal, "当前是护照登录，显示‘注册’按钮，隐藏‘登录’按钮");
                lblForget.Visibility = Visibility.Hidden;
                txtUserName.Focus();
            }
            else
            {
                lblUserName.Visibility = Visibility.Hidden;
                txtUserName.Visibility = Visibility.Hidden;

                btnRegister.Visibility = Visibility.Hidden;
                btnLogin.Visibility = Visibility.Visible;

                txtMobileNo.Focus();

                lblForget.Visibility = Visibility.Visible;

                LogManager.WriteLog(LogFile.Normal, "已经注册过用户号并保存过用户号，仅要求输入密码");
            }
        }

        /// <summary>
        /// 位数为1返回*
        /// 位数为2返回第一位*
        /// 位数大于2返回前两位*******最后两位
        /// </summary>
        /// <param name="Input"></param>
        /// <returns></returns>
        public static string GetxxxString(string Input)
        {
            string temp = "";
            int Length = Input.Length;
            // For three or more characters, the first and last two are kept and Length - 4 stars
            // fill the middle, e.g. "abcdef" gives "ab" + "**" + "ef" = "ab**ef". An empty input
            // gives an empty string, and a null input throws at Input.Length.
            switch (Length)
            {
                case 1:
                    temp = "*";
                    break;
                case 2:
                    temp = Input[0] + "*";
                    break;
                case 0:
                    temp = "";
                    break;
                default:
                    temp = Input.Substring(0, 2);
                    for (int i = 0; i < Input.Length - 4; i++)
                    {
                        temp += "*";
                    }
                    temp += Input.Substring(Input.Length - 2, 2);
                    break;
            }
            return temp;
        }

        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            // Both inputs are trimmed, so surrounding spaces in a password are dropped before any
            // check or comparison.
            string passWord = txtPassword.Password.Trim();
            string mobileNo = txtMobileNo.Text.Trim();

            if (String.IsNullOrEmpty(mobileNo))
            {
                MessageBox.Show("请输入手机号");
                txtMobileNo.Focus();
                return;
            }

            if (String.IsNullOrEmpty(passWord))
            {
                MessageBox.Show("请输入密码");
                txtPassword.Focus();
                return;
            }
            //是保存过的用户手机号
            if (chkRemember.IsChecked.Value == true && RememberedUser != null && mobileNo == RememberedUser.MobileNo && passWord == "password")
            {
                // The box holds the literal placeholder written by the Loaded handler, not the
                // real password. The stored password is sent instead only when the checkbox is
                // still checked, a remembered user exists and the number is unchanged; in every
                // other case the typed text goes to the server as is.
                passWord = RememberedUser.Password;
            }
            // A null result means the call failed and shows a fixed error text. Otherwise
            // ApiResult.Code picks the branch: 1 is full success, 2 is success with a local record
            // and a message, and any other code shows the message and leaves the window open.
            User loginUser = LicenseManager.Instance.Login(mobileNo, passWord);

            if (loginUser == null)
            {
                MessageBox.Show("登录错误，请重试52000106");
                return;
            }
            if (loginUser.ApiResult.Code == 1)
            {
                //判断，登录服务器验证成功，判断是否是升级后的新用户
                if (UpdateManager.Instance.ShouldUpgradeV2_0_0_0())
                {
                    //使用本用户信息，升级到2.0版
                    UpdateManager.Instance.DBUpdate1_1_22_0_To_1_2_0_0();
                    // The upgrade runs only after the server has accepted the credentials.
                    // RememberExpire is stamped with the current time before UpgradeToV2_0_0_0
                    // receives this user.
                    loginUser.RememberExpire = DateTime.Now;
                    UpdateManager.Instance.UpgradeToV2_0_0_0(loginUser);
                }
                // Publishes the user as the current session; the window closes only after the
                // remember choice below is applied.
                GlobalData.Instance.Login(loginUser);

                if (chkRemember.IsChecked.Value == true)
                {
                    // RememberLogin receives the local record found for this number, not the
                    // loginUser returned by the server.
                    User user = UserManager.Instance.GetUserByMobileNo(mobileNo);
                    UserManager.Instance.RememberLogin(user);
                }
                else
                {
                    // With the box unchecked, the saved login is released through UnRememberLogin
                    // instead of saved.
                    UserManager.Instance.UnRememberLogin();
                }
                this.Close();
            }
            else if (loginUser.ApiResult.Code == 2)
            {
                // For code 2, a local record is created only when this number has none. Its
                // password is blanked first, so this branch never writes the password into the
                // local store.
                User user = UserManager.Instance.GetUserByMobileNo(mobileNo);
                if (user == null)
                {
                    loginUser.Password = "";
                    UserManager.Instance.InsertUser(loginUser);
                }
                GlobalData.Instance.Login(loginUser);
                // The server message is shown before closing, since this branch also counts as
                // logged in.
                MessageBox.Show(loginUser.ApiResult.Msg);
                this.Close();

            }
            else
            {
                MessageBox.Show(loginUser.ApiResult.Msg);
            }
        }

        private void LblForget_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ForgetPasswordWindow win = new ForgetPasswordWindow();
            win.ResizeMode = ResizeMode.NoResize;
            win.ShowDialog();
        }

        private void ShowRegisterWindow()
        {
            UserRegister win = new UserRegister();
            win.ResizeMode = ResizeMode.NoResize;
            win.ShowDialog();
        }

        private void BtnRegister_Click(object sender, RoutedEventArgs e)
        {
            // While an upgrade is pending, registration is refused; the upgrade itself runs only
            // in the login success path.
            if (UpdateManager.Instance.ShouldUpgradeV2_0_0_0())
            {
                MessageBox.Show("请先登录进行升级");
                return;
            }
            ShowRegisterWindow();
        }

        private void WindowUserLogin_Loaded(object sender, RoutedEventArgs e)
        {
            // With an upgrade pending, the fields keep their markup defaults and RememberedUser
            // stays null.
            if (!UpdateManager.Instance.ShouldUpgradeV2_0_0_0())
            {
                RememberedUser = UserManager.Instance.GetRememberedUser();
                if (RememberedUser == null)
                {
                    txtMobileNo.Text = "";
                    txtPassword.Password = "";
                    chkRemember.IsChecked = false;
                }
                else
                {
                    chkRemember.IsChecked = true;
                    txtMobileNo.Text = RememberedUser.MobileNo;
                    // A fixed placeholder, not the stored password, goes into the box.
                    // BtnLogin_Click recognises it and sends RememberedUser.Password instead.
                    txtPassword.Password = "password";
                }
            }
        }

        private void ChkRemember_Click(object sender, RoutedEventArgs e)
        {
            // During a pending upgrade, the checkbox is forced back to unchecked.
            if (UpdateManager.Instance.ShouldUpgradeV2_0_0_0())
            {
                MessageBox.Show("请先登录进行升级");
                chkRemember.IsChecked = false;
                return;
            }
            // Unchecking clears the password box, so the placeholder is not left behind to be sent
            // literally.
            if (chkRemember.IsChecked.Value == false)
            {
                txtPassword.Password = "";
            }
        }
    }
}
