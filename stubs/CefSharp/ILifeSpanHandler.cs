// Stand-in for CefSharp (Chromium browser control): shows the address, renders nothing. Not the real package.
namespace CefSharp
{
    public interface ILifeSpanHandler
    {
        bool DoClose(IWebBrowser browser);

        void OnAfterCreated(IWebBrowser browserControl);

        void OnBeforeClose(IWebBrowser browser);

        bool OnBeforePopup(IWebBrowser browser, string url, ref int x, ref int y, ref int width, ref int height);
    }
}
