/*
 * Code-behind for a left navigation panel. Mouse handlers on its images and panels ask the shared
 * GlobalData.Instance object to switch the main page. Each of them then calls
 * ChangeStackBackground with a fixed index, so one of five panels gets the orange highlight and
 * the other four turn gray. The Loaded handler applies index 0, so the welcome entry starts out
 * highlighted. Two other handlers open a web address or show a message box, and a nested converter
 * supplies a fixed remote image to bindings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using JalbeFen.Tools;

namespace JalbeFen.ZennoVo
{
    /// <summary>
    /// YiLeftPanel.xaml 的交互逻辑
    /// </summary>
    public partial class YiLeftPanel : UserControl
    {
        private BitmapImage bitmapWelcomeNormal;
        private BitmapImage bitmapCheckNormal;
        private BitmapImage bitmapHistoryNormal;
        private BitmapImage bitmapLogNormal;
        private BitmapImage bitmapWelcomeFocus;
        private BitmapImage bitmapCheckFocus;
        private BitmapImage bitmapHistoryFocus;
        private BitmapImage bitmapLogFocus;
        private BitmapImage bitmapExportFocus;

        /// <summary>
        /// Builds normal and focus icon bitmaps from relative pack URIs that point at embedded
        /// resources in the JalbeFen assembly, then loads the XAML.
        /// </summary>
        public YiLeftPanel()
        {
            bitmapWelcomeNormal = new BitmapImage(new Uri(@"/JalbeFen;component/Resources/icon-welcome.jpg", UriKind.Relative));
            bitmapCheckNormal = new BitmapImage(new Uri(@"/JalbeFen;component/Resources/icon-check.jpg", UriKind.Relative));
            bitmapHistoryNormal = new BitmapImage(new Uri(@"/JalbeFen;component/Resources/icon-history.jpg", UriKind.Relative));
            bitmapLogNormal = new BitmapImage(new Uri(@"/JalbeFen;component/Resources/icon-log.jpg", UriKind.Relative));

            bitmapWelcomeFocus = new BitmapImage(new Uri(@"/JalbeFen;component/Resources/icon-welcome-focus.jpg", UriKind.Relative));
            bitmapCheckFocus = new BitmapImage(new Uri(@"/JalbeFen;component/Resources/icon-check-focus.jpg", UriKind.Relative));
            bitmapHistoryFocus = new BitmapImage(new Uri(@"/JalbeFen;component/Resources/icon-history-focus.jpg", UriKind.Relative));
            bitmapLogFocus = new BitmapImage(new Uri(@"/JalbeFen;component/Resources/icon-log-focus.jpg", UriKind.Relative));
            bitmapExportFocus = new BitmapImage(new Uri(@"/JalbeFen;component/Resources/icon-export.jpg", UriKind.Relative));
            // InitializeComponent creates the named panels such as stackWelcome, so
            // ChangeStackBackground can only work after this call.
            InitializeComponent();
        }

        private void ImgWelcome_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            GlobalData.Instance.SwitchToWelcomePage();

            ChangeStackBackground(0);
        }

        private void ImgCheck_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            GlobalData.Instance.SwitchToCheckPage();

            ChangeStackBackground(1);
        }

        private void ImgHistory_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            GlobalData.Instance.SwitchToHistoryPage();

            ChangeStackBackground(2);
        }

        private void ImgCheckLog_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            GlobalData.Instance.SwitchToArticleCheckLogPage();

            ChangeStackBackground(3);
        }

        /// <summary>
        /// Uses index 4, which highlights stackExport, the same panel that ImgCheckExport
        /// highlights.
        /// </summary>
        private void ImgTools_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            GlobalData.Instance.SwitchToToolsPage();

            ChangeStackBackground(4);
        }

        private void ImgCalnolinTools_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var thisImg = sender as Image;

            // Starts the default handler for the web address, which is usually the browser, as a
            // separate process.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(@"http://portal.example/"));
            // Marking the event handled stops this mouse press from bubbling up to parent elements
            // and their handlers.
            e.Handled = true;
        }

        private void ImgPracticalTools_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only shows a message box and switches no page. It leaves e.Handled unset, so the
            // event keeps bubbling.
            MessageBox.Show("敬请期待！");
        }

        /// <summary>
        /// Highlights one of five panels by index: 0 welcome, 1 check, 2 history, 3 log, 4 export.
        /// For example, idx 2 gives stackHistory the orange brush and sets the other four to gray.
        /// Any other index matches no case and leaves every background unchanged.
        /// </summary>
        public void ChangeStackBackground(int idx)
        {
            // New brushes are parsed from hex strings on every call. The invariant-culture
            // conversion keeps the parse independent of the user's locale.
            BrushConverter converter = new BrushConverter();
            Brush focusBrushObj = converter.ConvertFromInvariantString("#ffa81e") as Brush;
            Brush normalBrushObj = converter.ConvertFromInvariantString("#D9D9D9") as Brush;

            switch (idx)
            {
                case 0:
                    this.stackWelcome.Background = focusBrushObj;
                    this.stackCheck.Background = normalBrushObj;
                    this.stackHistory.Background = normalBrushObj;
                    this.stackLog.Background = normalBrushObj;
                    this.stackExport.Background = normalBrushObj;
                    break;
                case 1:
                    this.stackWelcome.Background = normalBrushObj;
                    this.stackCheck.Background = focusBrushObj;
                    this.stackHistory.Background = normalBrushObj;
                    this.stackLog.Background = normalBrushObj;
                    this.stackExport.Background = normalBrushObj;
                    break;
                case 2:
                    this.stackWelcome.Background = normalBrushObj;
                    this.stackCheck.Background = normalBrushObj;
                    this.stackHistory.Background = focusBrushObj;
                    this.stackLog.Background = normalBrushObj;
                    this.stackExport.Background = normalBrushObj;
                    break;
                case 3:
                    this.stackWelcome.Background = normalBrushObj;
                    this.stackCheck.Background = normalBrushObj;
                    this.stackHistory.Background = normalBrushObj;
                    this.stackLog.Background = focusBrushObj;
                    this.stackExport.Background = normalBrushObj;
                    break;
                case 4:
                    this.stackWelcome.Background = normalBrushObj;
                    this.stackCheck.Background = normalBrushObj;
                    this.stackHistory.Background = normalBrushObj;
                    this.stackLog.Background = normalBrushObj;
                    this.stackExport.Background = focusBrushObj;
                    break;
                default:
                    break;
            }            
        }

        /// <summary>
        /// Runs once the control is loaded and its named elements exist, so the welcome panel is
        /// highlighted before any click.
        /// </summary>
        private void LeftPanelControl_Loaded(object sender, RoutedEventArgs e)
        {
            ChangeStackBackground(0);
        }

        /// <summary>
        /// One-way converter for image bindings. It ignores the bound value, the parameter and the
        /// culture, and always returns an image loaded from one fixed absolute URI.
        /// </summary>
        public class SwitchSourceConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                var str = @"http://portal.example/static/index/css/article/images/checking.png";
                Uri uriSource = new Uri(str, UriKind.RelativeOrAbsolute);
                // Setting UriSource after construction has to happen between BeginInit and
                // EndInit, so the image loads its source only once all properties are set. A new
                // bitmap is created on each conversion.
                BitmapImage bit = new BitmapImage();
                bit.BeginInit();
                bit.UriSource = new Uri(str, UriKind.RelativeOrAbsolute);
                bit.EndInit();
                return bit;
            }
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Throws NotSupportedException, so a binding that uses this converter can only go
                // from source to target.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The panel handlers fire on mouse-button down, while the image handlers fire on button
        /// up. Both pair the same page switch with the same highlight index.
        /// </summary>
        private void StackWelcome_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GlobalData.Instance.SwitchToWelcomePage();

            ChangeStackBackground(0);
        }

        private void StackCheck_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GlobalData.Instance.SwitchToCheckPage();

            ChangeStackBackground(1);
        }

        private void StackHistory_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GlobalData.Instance.SwitchToHistoryPage();

            ChangeStackBackground(2);
        }

        private void StackLog_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GlobalData.Instance.SwitchToArticleCheckLogPage();

            ChangeStackBackground(3);
        }

        /// <summary>
        /// Switches to the export page and highlights the export panel at index 4.
        /// </summary>
        private void ImgCheckExport_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            GlobalData.Instance.SwitchToArticleCheckExport();

            ChangeStackBackground(4);
        }
    }
}
