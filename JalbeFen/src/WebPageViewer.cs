/*
 * A user control whose entire content is a CefSharp Chromium browser opened at the given URL, with
 * the project's LifeSpanHandler set as its life-span handler.
 */
using System.Windows.Controls;
using CefSharp.Wpf;
using JalbeFen.CefBrowser;

namespace JalbeFen
{
    /// <summary>
    /// 显示网页（购买页面）的浏览器控件
    /// </summary>
    public class WebPageViewer : UserControl
    {
        public WebPageViewer(string url)
        {
            Content = new ChromiumWebBrowser
            {
                Address = url,
                LifeSpanHandler = new LifeSpanHandler()
            };
        }
    }
}
