// Stand-in for Microsoft.Toolkit.Wpf.UI.Controls.WebView, the browser control that shows the Top tab.
// NuGet does not serve that package here, and a renderer is not rebuilt: this control draws no page.
// It keeps only what MainWindow uses: Navigate raises NavigationStarting and, unless it is cancelled,
// records the address as Source, so that GoBack and GoForward step through the visited addresses.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT;

namespace Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT
{
    public class WebViewControlNavigationStartingEventArgs : EventArgs
    {
        public WebViewControlNavigationStartingEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
        public bool Cancel { get; set; }
    }

    public class WebViewControlNewWindowRequestedEventArgs : EventArgs
    {
        public WebViewControlNewWindowRequestedEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
        public bool Handled { get; set; }
    }
}

namespace Microsoft.Toolkit.Wpf.UI.Controls
{
    public class WebView : Control, IDisposable
    {
        private readonly List<Uri> visited = new List<Uri>();
        private int current = -1;

        public event EventHandler<WebViewControlNavigationStartingEventArgs> NavigationStarting;

        // A page that draws nothing opens no window, so this is never raised.
        public event EventHandler<WebViewControlNewWindowRequestedEventArgs> NewWindowRequested { add { } remove { } }

        public Uri Source
        {
            get { return current < 0 ? null : visited[current]; }
            set { Navigate(value); }
        }

        public void Navigate(string source)
        {
            Navigate(new Uri(source));
        }

        private void Navigate(Uri uri)
        {
            var args = new WebViewControlNavigationStartingEventArgs(uri);
            NavigationStarting?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }
            visited.RemoveRange(current + 1, visited.Count - current - 1);
            visited.Add(uri);
            current++;
        }

        public void GoBack()
        {
            if (current > 0)
            {
                current--;
            }
        }

        public void GoForward()
        {
            if (current < visited.Count - 1)
            {
                current++;
            }
        }

        /// <summary>
        /// In this stub this does nothing, unlike the toolkit's WebView, which reloads the current
        /// page.
        /// </summary>
        public void Refresh()
        {
        }

        public void Dispose()
        {
        }
    }
}
