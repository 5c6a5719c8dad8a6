// Stand-in for CefSharp, the Chromium browser engine: not served by NuGet here, and its native
// Chromium cannot load under Mono. Only the members that Chromium.cs calls. The browser keeps the
// history of what it loaded and renders nothing.
using System.Collections.Generic;
using System.Windows.Forms;

namespace CefSharp
{
    public class CefSettings
    {
    }

    public static class Cef
    {
        public static bool Initialize(CefSettings settings)
        {
            return true;
        }
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control
    {
        private readonly List<string> history = new List<string>();
        private int current = -1;

        public ChromiumWebBrowser(string address)
        {
            Load(address);
        }

        public string Address
        {
            get { return history[current]; }
        }

        public void Load(string url)
        {
            history.RemoveRange(current + 1, history.Count - current - 1);
            history.Add(url);
            current++;
        }

        public void Back()
        {
            if (current > 0) current--;
        }

        public void Forward()
        {
            if (current < history.Count - 1) current++;
        }

        public void Reload()
        {
        }
    }
}
