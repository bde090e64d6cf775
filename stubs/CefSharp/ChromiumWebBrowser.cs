// Stand-in for CefSharp (Chromium browser control): shows the address, renders nothing. Not the real package.
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : ContentControl, IWebBrowser
    {
        private readonly TextBlock addressText = new TextBlock();
        private string address;

        public ChromiumWebBrowser()
        {
            Content = addressText;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        public string Address
        {
            get { return address; }
            // Setting the address only shows it as text; unlike CefSharp, no page loads or
            // renders.
            set
            {
                address = value;
                addressText.Text = value;
            }
        }

        public ILifeSpanHandler LifeSpanHandler { get; set; }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            LifeSpanHandler?.OnAfterCreated(this);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            ILifeSpanHandler handler = LifeSpanHandler;
            if (handler != null)
            {
                handler.DoClose(this);
                handler.OnBeforeClose(this);
            }
        }
    }
}
