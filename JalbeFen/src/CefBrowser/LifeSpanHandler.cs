/*
 * Plugs into CefSharp's browser lifetime callbacks with no custom behaviour: both bool callbacks
 * return false, which CefSharp treats as letting closing and popups proceed by default.
 */
using CefSharp;
using JalbeFen.MVVM;

namespace JalbeFen.CefBrowser
{
    public class LifeSpanHandler : ILifeSpanHandler
    {
        public bool DoClose(IWebBrowser browser)
        {
            return false;
        }

        public void OnAfterCreated(IWebBrowser browserControl)
        {
        
        }

        public void OnBeforeClose(IWebBrowser browser)
        {
     
        }

        public bool OnBeforePopup(IWebBrowser browser, string url,
            ref int x, ref int y, ref int width, ref int height)
        {
  
            return false;
        }
 
    }
}
