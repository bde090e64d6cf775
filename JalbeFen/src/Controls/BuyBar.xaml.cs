/*
 * Shows the current user's licence status (version, expiry date and remaining check count) and
 * opens the licence window from its button, but only after login. On load it publishes its three
 * labels through the shared GlobalData singleton and then fills them from the current user.
 */
using System.Windows;
using System.Windows.Controls;
using JalbeFen.Entity;
using JalbeFen.Tools;

namespace JalbeFen.ZennoVo
{
	/// <summary>
	/// BuyBar.xaml 的交互逻辑
	/// </summary>
	public partial class BuyBar : UserControl
	{
		public BuyBar()
		{
			InitializeComponent();
		}

		public void UpdateVersion()
		{
			User user = GlobalData.Instance.CurrentUser;
			if (null != user)
			{
				// IsActive is compared as a string, so only "0" gives the trial label; any other
				// value, including null, gives the member label.
				if (user.IsActive == "0")
				{
					lblVersion.Content = "版本：试用版";
					// Expiry and remaining count are filled the same way in both branches.
					lblExpireDate.Content = user.ExpireDate.ToString("yyyy年MM月dd日");
					lblLeftCheckTimes.Content = user.LeftCheckTimes.ToString();
				}
				else
				{
					lblVersion.Content = "版本：会员版";
					lblExpireDate.Content = user.ExpireDate.ToString("yyyy年MM月dd日");
					lblLeftCheckTimes.Content = user.LeftCheckTimes.ToString();
				}
			}
			else
			{
				// With no user, all three labels are blanked so no earlier values stay on screen.
				lblVersion.Content = "";
				lblExpireDate.Content = "";
				lblLeftCheckTimes.Content = "";
			}
		}
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// The labels are registered before the first fill, so code holding the singleton can
			// reach them.
			GlobalData.Instance.lblVersionBuyBar = lblVersion;
			GlobalData.Instance.lblExpireDateBuyBar = lblExpireDate;
			GlobalData.Instance.lblLeftCheckTimesBuyBar = lblLeftCheckTimes;

			UpdateVersion();
		}
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			// When logged out, the user is prompted and the login dialog is shown modally. The
			// method then returns without opening the licence window, even after a successful
			// login.
			if (false == GlobalData.Instance.UserLoggedIn)
			{
				MessageBox.Show("系统提示：\n\n   请先登录后操作。");

				UserLogin loginWindow = new UserLogin();
				loginWindow.ResizeMode = ResizeMode.NoResize;
				loginWindow.ShowDialog();
				return;
			}

			LicenseWindow window = new LicenseWindow();
			window.ResizeMode = ResizeMode.NoResize;
			window.ShowDialog();
		}
	}
}
