using CefSharp;
using CefSharp.WinForms;

namespace renriria.helpers
{
    using System.Windows.Forms;

    /// <summary>
    ///     The chromium.
    /// </summary>
    public class Chromium
    {
        /// <summary>
        ///     The browser.
        /// </summary>
        public ChromiumWebBrowser Browser;

        /// <summary>
        ///     The initialise.
        /// </summary>
        /// <param name="parent">
        /// The parent.
        /// </param>
        /// <param name="address">
        /// The address.
        /// </param>
        /// <param name="startUrl">
        /// The start url.
        /// </param>
        public void Initialise(Control.ControlCollection parent, ToolStripTextBox address, string startUrl)
        {
            // Must run before the ChromiumWebBrowser below is created. CefSharp allows
            // initialisation once per process, so Initialise is meant to be called once.
            Cef.Initialize(new CefSettings());

            // Create a browser component
            address.Text = startUrl;

            Browser = new ChromiumWebBrowser(startUrl);

            // Add it to the form and fill it to the form window.
            parent.Add(this.Browser);
            this.Browser.Dock = DockStyle.Fill;
        }

        /// <summary>
        ///     The navigate.
        /// </summary>
        /// <param name="url">
        /// The url.
        /// </param>
        public void Navigate(string url)
        {
            bool isHttp = false;
            bool isHttps = false;
            if (url.ToLower().StartsWith("http://"))
            {
                isHttp = true;
            }
            else if (url.ToLower().StartsWith("https://"))
            {
                isHttps = true;
            }
            if (!isHttp && !isHttps)
            {
                if (url.Contains(".") && !url.EndsWith("."))
                {
                    url = "http://" + url;
                }
            }
            if (System.Uri.TryCreate(url, System.UriKind.Absolute, out System.Uri uriResult)
                        && (uriResult.Scheme == System.Uri.UriSchemeHttp || uriResult.Scheme == System.Uri.UriSchemeHttps))
            {
                this.Browser.Load(url);
            }
            else
            {
                this.Browser.Load("https://www.youtube.com/results?search_query=" + System.Uri.EscapeDataString(url));
            }
        }

        /// <summary>
        ///     The back.
        /// </summary>
        public void Back()
        {
            Browser.Back();
        }

        /// <summary>
        ///     The forward.
        /// </summary>
        public void Forward()
        {
            Browser.Forward();
        }

        /// <summary>
        ///     The reload.
        /// </summary>
        public void Reload()
        {
            Browser.Reload();
        }

        /// <summary>
        ///     The address.
        /// </summary>
        /// <returns>
        ///     The <see cref="string" />.
        /// </returns>
        public string Address()
        {
            return this.Browser.Address;
        }
    }
}
