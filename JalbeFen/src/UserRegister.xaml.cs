/*
 * Collects a mobile number, a password, its confirmation and an SMS code, registers the account
 * through LicenseManager, and stores it locally if no local record exists. Asking for a code
 * repeats the password checks and asks LicenseManager whether the number is already registered. If
 * it is not, a one-second countdown starts that disables the send button, and then the code is
 * requested. The timer, its tick handler, RefreshUI and task_Completed share the count field: each
 * tick decrements it and shows it on the button until the completion check resets it. The typed
 * user name is never sent; the mobile number replaces it in both requests.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using JalbeFen.Tools;
using JalbeFen.Entity;
using JalbeFen;
using Newtonsoft.Json;


namespace JalbeFen
{
    /// <summary>
    /// UserRegister.xaml 的交互逻辑
    /// </summary>
    public partial class UserRegister : Window
    {
        /// <summary>
        /// Created anew by StartTimer each time a countdown begins; only task_Completed stops it.
        /// </summary>
        System.Windows.Threading.DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Seconds shown on the send button. It rests at 60, drops by one each tick and is reset to
        /// 60 when the countdown ends.
        /// </summary>
        int count = 60;
        public UserRegister()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            txtMobileNo.Focus();
        }

        /// <summary>
        /// 用户注册
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRegister_Click(object sender, RoutedEventArgs e)
        {

            string username = txtUserName.Text.Trim();
            string password = txtPassword.Password.Trim();
            string mobileNo = txtMobileNo.Text.Trim();
            string code = txtSmsCode.Text.Trim();
            string password2 = txtPassword2.Password.Trim();

            // Checks run in field order and stop at the first failure, focusing that field. The
            // SMS code is checked last, after the passwords are known to match.
            if (String.IsNullOrEmpty(mobileNo))
            {
                MessageBox.Show("请输入手机号");
                txtMobileNo.Focus();
                return;
            }

            if (String.IsNullOrEmpty(password))
            {
                MessageBox.Show("请输入密码");
                txtPassword.Focus();
                return;
            }

            if (String.IsNullOrEmpty(password2))
            {
                MessageBox.Show("请输入确认密码");
                txtPassword2.Focus();
                return;
            }

            if (password != password2)
            {
                MessageBox.Show("确认密码和密码不一致，请重新输入密码。");
                txtPassword2.Focus();
                return;
            }

            if (String.IsNullOrEmpty(code))
            {
                MessageBox.Show("请输入确认码");
                txtSmsCode.Focus();
                return;
            }

            // The typed user name is discarded; the mobile number is sent as the user name.
            username = mobileNo;
            // A null result means the call itself failed. Otherwise Code 1 is success, and any
            // other code shows the server message and leaves the window open.
            User user = LicenseManager.Instance.Register(username, mobileNo, code, password);

            if (user == null)
            {
                MessageBox.Show("注册失败，请重试52000105。");
                return;
            }
            if (user.ApiResult.Code == 1)
            {
                if (UpdateManager.Instance.ShouldUpgradeV2_0_0_0())
                {
                    // On success, a pending upgrade only gets its database step here; the version
                    // upgrade is left to the login window.
                    UpdateManager.Instance.DBUpdate1_1_22_0_To_1_2_0_0();
                }
                // RememberExpire is stamped with the current time before the record can be stored.
                user.RememberExpire = DateTime.Now;

                User localUser = UserManager.Instance.GetUserByMobileNo(mobileNo);
                // An existing local record for this number is left unchanged; the new user is
                // inserted only when none exists.
                if (localUser == null)
                {
                    UserManager.Instance.InsertUser(user);
                }
                MessageBox.Show("注册已成功，请返回登录。");
                this.Close();
                return;
            }
            else
            {
                MessageBox.Show(user.ApiResult.Msg);
            }

        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtnSendSmsCode_Click(object sender, RoutedEventArgs e)
        {

            string username = txtUserName.Text.Trim();
            string password = txtPassword.Password.Trim();
            string mobileNo = txtMobileNo.Text.Trim();
            string password2 = txtPassword2.Password.Trim();
            // The same checks as in BtnRegister_Click, but without the SMS code, which this
            // request is meant to deliver.
            if (String.IsNullOrEmpty(mobileNo))
            {
                MessageBox.Show("请输入手机号");
                txtMobileNo.Focus();
                return;
            }

            if (String.IsNullOrEmpty(password))
            {
                MessageBox.Show("请输入密码");
                txtPassword.Focus();
                return;
            }

            if (String.IsNullOrEmpty(password2))
            {
                MessageBox.Show("请输入确认密码");
                txtPassword2.Focus();
                return;
            }

            if (password != password2)
            {
                MessageBox.Show("确认密码和密码不一致，请重新输入密码。");
                txtPassword2.Focus();
                return;
            }

            username = mobileNo;

            // The countdown starts only when the number is reported as unregistered. It starts
            // before the code request, so it keeps running whether or not that request succeeds.
            bool registered = LicenseManager.Instance.MobileRegistered(mobileNo, password);

            if (!registered)
            {
                StartTimer();
            }

            // Codes 1 and other both show ApiResult.Msg. Only a null result gets the fixed error
            // text, and it skips moving focus to the code box.
            User user = LicenseManager.Instance.SmsValidateCodeEncrypt(username, mobileNo, password);

            if (user == null)
            {
                MessageBox.Show("发送确认码失败，请重试52000104。");
                return;
            }
            if (user.ApiResult.Code == 1)
            {
                MessageBox.Show(user.ApiResult.Msg);
            }
            else
            {
                MessageBox.Show(user.ApiResult.Msg);
            }
            txtSmsCode.Focus();
        }

        private void ControlVisible()
        {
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

            // On Code 1 this handler only sets GlobalData.Instance.UserLoggedIn and closes; it
            // does not pass the user to GlobalData.Login as the login window does.
            User loginUser = LicenseManager.Instance.Login(mobileNo, passWord);

            if (loginUser == null)
            {
                MessageBox.Show("登录错误，请重试52000106");
                return;
            }

            if (loginUser.ApiResult.Code == 1)
            {
                MessageBox.Show("登录成功");
                GlobalData.Instance.UserLoggedIn = true;
                this.Close();
            }
            else
            {
                MessageBox.Show(loginUser.ApiResult.Msg);
            }
        }

        private void WindowUserRegister_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void LnkForget_Click(object sender, RoutedEventArgs e)
        {
        }

        private void LblForget_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // ShowDialog blocks this window until the reset window is closed.
            ForgetPasswordWindow win = new ForgetPasswordWindow();
            win.ResizeMode = ResizeMode.NoResize;
            win.ShowDialog();
        }

        private void StartTimer()
        {
            // Each call replaces the field with a new timer. Disabling the send button here keeps
            // a second countdown from starting while one runs.
            dispatcherTimer = new System.Windows.Threading.DispatcherTimer();

            dispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            dispatcherTimer.Start();
            btnSendSmsCode.IsEnabled = false;/* Disabled button*/
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // BeginInvoke queues RefreshUI and returns an operation whose Completed event runs
            // task_Completed after RefreshUI has finished.
            System.Windows.Threading.DispatcherOperation task =
                Application.Current.Dispatcher.BeginInvoke(new Action(() => RefreshUI()));
            task.Completed += new EventHandler(task_Completed);
        }

        private void RefreshUI()
        {
            // Starting from 60, the first tick shows "59秒". After the 59th tick, count is 1 and
            // the label reads "1秒".
            count--;
            btnSendSmsCode.Content = count.ToString() + "秒";
        }

        private void task_Completed(object sender, EventArgs e)
        {
            // The check is against 1, not 0, so the countdown ends right after "1秒" is shown,
            // about 59 seconds after it began. Then count returns to 60 and the button's text and
            // enabled state are restored.
            if (count == 1)
            {
                count = 60;
                btnSendSmsCode.IsEnabled = true;
                btnSendSmsCode.Content = "获取确认码";
                dispatcherTimer.Stop();
            }
        }

        private void BtnClose_Click_1(object sender, RoutedEventArgs e)
        {
            // Closes the window the same way as BtnClose_Click; a running countdown timer is not
            // stopped here.
            this.Close();
        }
    }
}
