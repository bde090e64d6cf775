/*
 * Shows a purchase web page alongside the current user's licence status. The constructor builds
 * the page URL from GlobalData: the purchase URL, the identity code and the current user's mobile
 * number. It then embeds a WebPageViewer. The Loaded handler fills the version, expiry and
 * remaining-check labels and publishes them to GlobalData. Because the constructor reads
 * CurrentUser.MobileNo, it expects a logged-in user.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using JalbeFen.Entity;
using JalbeFen.Tools;
using System.Windows.Forms;
using System.Management;
using CefSharp.Wpf;
using CefSharp;

namespace JalbeFen
{
    /// <summary>
    /// LicenseWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LicenseWindow : Window
    {

        WebPageViewer viewer;
        public LicenseWindow()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            string url = GlobalData.Instance.ArticlePurchaseUrl + "?appCode=" + GlobalData.Instance.IdentityCode + "&mobileNo=" + GlobalData.Instance.CurrentUser.MobileNo;
            if (!String.IsNullOrWhiteSpace(url))
            {
                viewer = new WebPageViewer(url);
                // Inserting at index 0 puts the viewer first among the grid's children, beneath
                // any later siblings.
                gridCef.Children.Insert(0, viewer);
            }
        }

        private void BtnActivate_Click(object sender, RoutedEventArgs e)
        {
            string id = GlobalData.Instance.IdentityCode;
            // Shows the identity code in a Windows Forms message box.
            System.Windows.Forms.MessageBox.Show(id);
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void WindowLicense_Loaded(object sender, RoutedEventArgs e)
        {
            // Storing the labels globally lets other code refresh this window's licence display
            // after it has loaded.
            GlobalData.Instance.lblVersionLicWin = this.lblVersion;
            GlobalData.Instance.lblExpireDateLicWin = this.lblExpireDate;
            GlobalData.Instance.lblLeftCheckTimesLicWin = this.lblLeftCheckTimes;
            User user = GlobalData.Instance.CurrentUser;
            if( user != null)
            {
                // Only "Y" shows the full-version label; any other value, including null, shows
                // the trial label. Expiry and check count are filled the same way in both cases.
                if(user.IsActive == "Y")
                {
                    this.lblVersion.Content = "满血版";
                    this.lblExpireDate.Content = user.ExpireDate.ToLocalTime().ToString();
                    this.lblLeftCheckTimes.Content = user.LeftCheckTimes.ToString();
                }
                else
                {
                    this.lblVersion.Content = "体验版";
                    this.lblExpireDate.Content = user.ExpireDate.ToLocalTime().ToString();
                    this.lblLeftCheckTimes.Content = user.LeftCheckTimes.ToString();
                }
            }
            else
            {
                this.lblVersion.Content = "";
                this.lblExpireDate.Content = "";
                this.lblLeftCheckTimes.Content = "";

            }
        }

        private void GridCef_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the embedded viewer's rendered size matched to the grid as the window resizes.
            viewer.RenderSize = gridCef.RenderSize;
        }
    }
}
