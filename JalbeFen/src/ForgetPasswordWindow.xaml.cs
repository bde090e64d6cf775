/*
 * Lets a user reset a password by mobile number. The send-code button validates the inputs, asks
 * LicenseManager for an SMS code and starts a countdown that disables itself. The recover button
 * validates again, checks the number and submits mobile, code and new password. A one-second
 * DispatcherTimer drives the countdown through the shared count field, which RefreshUI decrements
 * and task_Completed resets.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using JalbeFen.Entity;
using JalbeFen.Tools;

namespace JalbeFen
{
    /// <summary>
    /// ForgetPasswordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ForgetPasswordWindow : Window
    {

        private System.Windows.Threading.DispatcherTimer dispatcherTimer = null;
        /// <summary>
        /// Seconds left before the send-code button is enabled again; it starts at 60 and is
        /// restored to 60 when a countdown ends.
        /// </summary>
        private int count;

        public ForgetPasswordWindow()
        {
            count = 60;
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }


        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Inputs are checked in a fixed order: mobile, password, confirmation, match, then SMS
        /// code. The first failure shows a message and focuses the field to correct, and server
        /// calls happen only after every check passes.
        /// </summary>
        private void BtnRecover_Click(object sender, RoutedEventArgs e)
        {
            string password = txtPassword.Password.Trim();
            string mobile = txtMobileNo.Text.Trim();
            string smsCode = txtSmsCode.Text.Trim();
            string password2 = txtPassword2.Password.Trim();
            if (string.IsNullOrEmpty(mobile))
            {
                MessageBox.Show("手机号码不能为空!请重输!");
                txtMobileNo.Focus();
                return;
            }
            if (string.IsNullOrEmpty(password))
            {
                MessageBox.Show("密码不能不空！请重输!");
                txtPassword.Focus();
                return;
            }

            if (string.IsNullOrEmpty(password2))
            {
                MessageBox.Show("请重输密码！请重输!");
                txtPassword2.Focus();
                return;
            }
            if( password != password2 )
            {
                MessageBox.Show("两次密码输入不一样！请重输!");
                txtPassword2.Focus();
                return;
            }
            if (string.IsNullOrEmpty(smsCode))
            {
                MessageBox.Show("短信验证码不能不空！请重输!");
                txtSmsCode.Focus();
                return;
            }
            // The password is passed along with the mobile number here; a false result ends the
            // flow before Recover is called.
            Boolean mobileExisted = LicenseManager.Instance.MobileRegistered(mobile, password);
            if (!mobileExisted)
            {
                MessageBox.Show("手机号码不存在！请返回重试！");
                return;
            }
            User newUser = LicenseManager.Instance.Recover(mobile, smsCode, password);
            // A null result is treated as a connection failure, separate from a server reply
            // carrying a nonzero code.
            if (newUser == null)
            {
                MessageBox.Show("无法连接到万千校对服务器,请检查可用网络!");
                return;
            }
            // Code 1 means success: the user is marked logged out and the window closes. Any other
            // code shows the server's own message.
            if (newUser.ApiResult.Code == 1)
            {
                MessageBox.Show("恭喜你成功找回密码!请重新登录!");
                GlobalData.Instance.UserLoggedIn = false;
                this.Close();
                return;
            }
            MessageBox.Show(newUser.ApiResult.Msg);
        }

        /// <summary>
        /// Repeats the recovery validation except for the SMS code, which is not needed until the
        /// code has been sent.
        /// </summary>
        private void BtnSendSmsCode_Click(object sender, RoutedEventArgs e)
        {
            string password = txtPassword.Password.Trim();
            string mobile = txtMobileNo.Text.Trim();
            string password2 = txtPassword2.Password.Trim();
            if (string.IsNullOrEmpty(mobile))
            {
                MessageBox.Show("手机号码不能为空!请重输!");
                txtMobileNo.Focus();
                return;
            }
            if (string.IsNullOrEmpty(password))
            {
                MessageBox.Show("密码不能不空！请重输!");
                txtPassword.Focus();
                return;
            }
            if (string.IsNullOrEmpty(password2))
            {
                MessageBox.Show("请重输密码！请重输!");
                txtPassword2.Focus();
                return;
            }
            if (password != password2)
            {
                MessageBox.Show("两次密码输入不一样！请重输!");
                txtPassword2.Focus();
                return;
            }
            Boolean mobileExisted = LicenseManager.Instance.MobileRegistered(mobile, password);
            // The countdown starts only for a registered number; the code request below runs in
            // both cases.
            if (mobileExisted)
            {
                StartTimer();

            }
            User user = LicenseManager.Instance.SmsValidateCodeRecover(mobile, password);
            if (user == null)
            {
                MessageBox.Show("无法连接到万千校对服务器,请稍后再试!");
                return;
            }
            // Both outcomes show the server message; code 1 also moves focus to the code box.
            if (user.ApiResult.Code == 1)
            {
                MessageBox.Show(user.ApiResult.Msg);
                txtSmsCode.Focus();
                return;
            }
            MessageBox.Show(user.ApiResult.Msg);
        }

        /// <summary>
        /// Disabling the button here stops another click from starting a second timer while this
        /// countdown runs.
        /// </summary>
        private void StartTimer()
        {
            dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            dispatcherTimer.Start();
            btnSendSmsCode.IsEnabled = false;
        }

        /// <summary>
        /// The tick queues RefreshUI on the application dispatcher and checks for the end only
        /// after that update has run, so count is already decremented when task_Completed reads it.
        /// </summary>
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            System.Windows.Threading.DispatcherOperation task1 = Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.RefreshUI();
            }));
            //添加任务完成事件
            task1.Completed += new EventHandler(task_Completed);
        }
        private void RefreshUI()
        {
            count--;
            // For example, the first tick after starting shows 59 and the sixtieth shows 0.
            btnSendSmsCode.Content = count.ToString() + " 重新发送验证码";
        }

        //定时完成
        private void task_Completed(object sender, EventArgs e)
        {
            // After 60 ticks count reaches 0: the counter is restored, the button is re-enabled
            // with its original caption and the timer stops, so the next countdown starts again
            // from 60.
            if (count == 0)
            {
                count = 60;
                btnSendSmsCode.IsEnabled = true;
                btnSendSmsCode.Content = "发送验证码 ";
                dispatcherTimer.Stop();
            }
        }
    }
}
