/*
 * Opens a modal window that contains an embedded web view and can capture the query string of a
 * redirect. ShowGetRedirectQuery watches each navigation, cancels the first one whose URL starts
 * with the redirect prefix, stores that URL's query and closes the window. Because ShowDialog
 * blocks until the window closes, the captured value is ready to return once it comes back.
 */
using SydeBex.Wpf.Logging;
using SydeBex.Wpf.ViewModel;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Collections.Concurrent;
using System.Windows;

namespace SydeBex.Wpf.View
{
    public class MBWebView : MBWindow
    {
        private readonly Microsoft.Toolkit.Wpf.UI.Controls.WebView _webView;

        public MBWebView(string title, int width, int height)
        {
            Width = width;
            Height = height;
            Title = title;
            _webView = new Microsoft.Toolkit.Wpf.UI.Controls.WebView();
        }

        public void ShowDialog(string url, MBWindow parentWindow)
        {
            Content = _webView;
            _webView.Source = new Uri(url);
            // Blocks until the window is closed, by the user or by the redirect handler.
            ShowDialog(parentWindow);
        }

        public string ShowGetRedirectQuery(string startUrl, string redirectUrl, MBWindow parentWindow)
        {
            string resultQuery = string.Empty;
            _webView.NavigationStarting += (s, e) =>
            {
                if (e.Uri.AbsoluteUri.StartsWith(redirectUrl))
                {
                    e.Cancel = true;
                    // Uri.Query keeps the leading '?', so a redirect ending in ?code=x yields
                    // "?code=x". If the window is closed before any redirect, the result stays
                    // empty.
                    resultQuery = e.Uri.Query;
                    Close();
                }
            };

            ShowDialog(startUrl, parentWindow);

            return resultQuery;
        }
    }
}
