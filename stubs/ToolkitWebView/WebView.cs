// Stand-in for Microsoft.Toolkit.Wpf.UI.Controls.WebView (the Toolkit's WebView package, which no
// registry serves), with only the members the app uses. It hosts WPF's own WebBrowser.
using System;
using System.Windows.Controls;

namespace Microsoft.Toolkit.Wpf.UI.Controls
{
    /// <summary>
    /// A web view that shows Source and reports each navigation before it starts, which a handler
    /// may cancel.
    /// </summary>
    public class WebView : Decorator
    {
        private readonly WebBrowser _browser = new WebBrowser();
        private Uri _source;

        public event EventHandler<WebViewControlNavigationStartingEventArgs> NavigationStarting;

        public WebView()
        {
            Child = _browser;
            // A source set before the browser is shown is opened once it is loaded.
            _browser.Loaded += (s, e) =>
            {
                if (_source != null) _browser.Navigate(_source);
            };
            _browser.Navigating += (s, e) =>
            {
                var args = new WebViewControlNavigationStartingEventArgs(e.Uri);
                NavigationStarting?.Invoke(this, args);
                e.Cancel = args.Cancel;
            };
        }

        public Uri Source
        {
            get => _source;
            set
            {
                _source = value;
                if (_browser.IsLoaded) _browser.Navigate(value);
            }
        }
    }

    public class WebViewControlNavigationStartingEventArgs : EventArgs
    {
        public WebViewControlNavigationStartingEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }

        public bool Cancel { get; set; }
    }
}
