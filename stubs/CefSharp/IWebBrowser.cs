// Stand-in for CefSharp (Chromium browser control): shows the address, renders nothing. Not the real package.
namespace CefSharp
{
    public interface IWebBrowser
    {
    }
}
