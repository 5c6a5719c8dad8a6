/*
 * Entry point of the example: with exactly two arguments it converts the first file to a wav at
 * the second path and exits; otherwise it opens a window whose toolbar drives a Chromium browser
 * and whose address box follows each navigation.
 */
using System;
using System.Windows.Forms;
using renriria.helpers;

namespace renriria.example
{
    /// <summary>
    /// Converts an mp4 to a wav when given both paths; else opens the browser with its address box.
    /// </summary>
    class Program
    {
        /// <summary>
        /// WinForms needs the UI thread to run in a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length == 2)
            {
                new Converter().ToWavFormat(args[0], args[1]);
                return;
            }
            Form form = new Form { Text = "renriria.helpers", Width = 800, Height = 600 };
            ToolStrip toolStrip = new ToolStrip();
            ToolStripTextBox address = new ToolStripTextBox { Width = 500 };
            Chromium chromium = new Chromium();
            // Copies the browser's current address back into the box, so the box shows where each
            // button or Enter actually ended up.
            void Show() => address.Text = chromium.Address();
            toolStrip.Items.Add(new ToolStripButton("Back", null, (s, e) => { chromium.Back(); Show(); }));
            toolStrip.Items.Add(new ToolStripButton("Forward", null, (s, e) => { chromium.Forward(); Show(); }));
            toolStrip.Items.Add(new ToolStripButton("Reload", null, (s, e) => { chromium.Reload(); Show(); }));
            toolStrip.Items.Add(address);
            address.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    chromium.Navigate(address.Text);
                    Show();
                }
            };
            // The browser is added to the form before the tool strip; WinForms docks later-added
            // controls first, so the strip takes the top and the filled browser the rest.
            chromium.Initialise(form.Controls, address, "https://www.youtube.com");
            form.Controls.Add(toolStrip);
            Application.Run(form);
        }
    }
}
