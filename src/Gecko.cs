/*
 * Wraps one embedded browser control as a single tab and relays its events to a NavigateTab,
 * tagging each report with this tab's id. The constructor builds the control, creates a blank
 * 800x600 snapshot bitmap and subscribes to the control's events. From then on, title, location,
 * load-start, load-complete and quit events are forwarded as tab-bar calls. New-window requests
 * are redirected into a tab supplied by the tab bar, and each completed document is drawn into the
 * snapshot bitmap. The public methods pass navigation commands straight to the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using AxMOZILLACONTROLLib;
using System.Xml;

namespace AlreBex
{
    public class Gecko : UserControl
    {
        /// <summary>
        /// The NavigateTab that created this tab, to which its events are reported.
        /// </summary>
        private NavigateTab _navigBar;
        struct preview
        {
            public bool active;
            public Bitmap screen;
        };
        private preview _preview;
        private Rectangle rectanglePreview;
        private int wPreview = 800;
        private int hPreview = 600;
        /// <summary>
        /// Passed with every tab-bar call so the tab bar can tell which tab raised the event.
        /// </summary>
        private int id;
        /// <summary>
        /// Holds the last NewWindow2 argument object handled, so a repeat of the same object is not
        /// given a second pop-up tab.
        /// </summary>
        AxMOZILLACONTROLLib.DWebBrowserEvents2_NewWindow2Event lastNewWindow;
        private System.ComponentModel.IContainer components = null;
        private AxMOZILLACONTROLLib.AxMozillaBrowser axGecko;
        public Gecko(NavigateTab sender, int id)
        {
            InitializeComponent();
            _navigBar = sender;
            // create a new preview
            _preview = new preview();
            _preview.active = false;
            _preview.screen = new Bitmap(wPreview, hPreview);
            rectanglePreview = new Rectangle(0, 0, wPreview, hPreview);

            // When a new window is about to be opened.
            axGecko.NewWindow2 += new AxMOZILLACONTROLLib.DWebBrowserEvents2_NewWindow2EventHandler(axGecko_NewWindow2);
            // After navigation to a document has completed.
            axGecko.NavigateComplete2 += new AxMOZILLACONTROLLib.DWebBrowserEvents2_NavigateComplete2EventHandler(axGecko_NavigateComplete2);
            // Before navigation occurs in the control.
            axGecko.BeforeNavigate2 += new AxMOZILLACONTROLLib.DWebBrowserEvents2_BeforeNavigate2EventHandler(axGecko_BeforeNavigate2);
            // Occurs when an application is able to quit.
            axGecko.OnQuit += new EventHandler(axGecko_OnQuit);
            axGecko.HandleDestroyed += new EventHandler(axGecko_HandleDestroyed);
            axGecko.LocationChanged += new EventHandler(axGecko_LocationChanged);
            this.id = id;
        }
        private void axGecko_HandleDestroyed(object sender, EventArgs e)
        {
        }  
        private void axGecko_OnQuit(object sender, EventArgs e)
        {
          _navigBar.closePage(id);
        }
        private void axGecko_LocationChanged(object sender, EventArgs e)
        {
          _navigBar.getEventTitlesChanged(axGecko.LocationURL, axGecko.LocationName, id);
        }
        private void axGecko_BeforeNavigate2(object sender, AxMOZILLACONTROLLib.DWebBrowserEvents2_BeforeNavigate2Event e)
        {
          _navigBar.getEventLoadBegin(id, e.uRL.ToString());
        }
        private void axGecko_NavigateComplete2(object sender, AxMOZILLACONTROLLib.DWebBrowserEvents2_NavigateComplete2Event e)
        {
          _navigBar.getEventLoadComplete(id);
        }
        private void axGecko_NewWindow2(object sender, AxMOZILLACONTROLLib.DWebBrowserEvents2_NewWindow2Event e)
        {
          // Reference comparison: only the identical event object is skipped, not a new request
          // for the same address.
          if (lastNewWindow == e)
            return;
          lastNewWindow = e;
          // Handing back the tab bar's object as ppDisp makes the engine open the pop-up there
          // instead of in a separate window.
          e.ppDisp = _navigBar.getNewPopupTab();
        }

        public void Navigate(string url)
        {
            axGecko.Navigate(url);
            // Reports the requested address, which may differ from the one finally loaded after
            // redirects.
            _navigBar.getEventNavigate2(url, id);
        }

        public void GoBack()
        {
            axGecko.GoBack();
        }

        public void GoHome()
        {
            // With APPDATA set to C:\Data, the file read is C:\Data\Selmevex\config.xml. Load throws
            // if the file is missing or is not valid XML.
            string currentSelmevexDir = Environment.GetEnvironmentVariable("APPDATA") + @"\Selmevex";
            string configFilePath = currentSelmevexDir + @"\" + "config.xml";
            XmlDocument configXmlObj = new XmlDocument();
            configXmlObj.Load(configFilePath);

            // Takes the url attribute of the root's first homepage child. The tab bar is not sent
            // getEventNavigate2 here, unlike in Navigate.
            axGecko.Navigate(configXmlObj.DocumentElement["homepage"].GetAttribute("url"));
        }

        public void Stop()
        {
            axGecko.Stop();
        }

        public void GoForward()
        {
            axGecko.GoForward();
        }

        public void RefreshG()
        {
            axGecko.Refresh();
        }

        public void DisposeG()
        {
            axGecko.Dispose();
            _preview.screen.Dispose();
        }

        /// <summary>
        /// Sends the same report as a location change, so the tab bar receives both the address and
        /// the title.
        /// </summary>
        private void axGecko_TitleChange(object sender, AxMOZILLACONTROLLib.DWebBrowserEvents2_TitleChangeEvent e)
        {
          _navigBar.getEventTitlesChanged(axGecko.LocationURL, axGecko.LocationName, id);
        }

        private void axGecko_DocumentComplete(object sender, AxMOZILLACONTROLLib.DWebBrowserEvents2_DocumentCompleteEvent e)
        {
            // Overwrites the previous snapshot each time a document finishes, copying only the
            // 800x600 area starting at the control's top-left corner.
            axGecko.DrawToBitmap(_preview.screen, rectanglePreview);
        }

        public string getTitle()
        {
          return axGecko.LocationName;
        }

        public string getUrl()
        {
          return axGecko.LocationURL;
        }

        public object getApplication()
        {
          return axGecko.Application;
        }

        /// <summary>
        /// base.Dispose also disposes child controls, including axGecko, when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Gecko));
            this.axGecko = new AxMOZILLACONTROLLib.AxMozillaBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.axGecko)).BeginInit();
            this.SuspendLayout();
            // 
            // axGecko
            // 
            this.axGecko.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axGecko.Enabled = true;
            this.axGecko.Location = new System.Drawing.Point(0, 0);
            this.axGecko.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axGecko.OcxState")));
            this.axGecko.Size = new System.Drawing.Size(215, 198);
            this.axGecko.TabIndex = 0;
            this.axGecko.TitleChange += new AxMOZILLACONTROLLib.DWebBrowserEvents2_TitleChangeEventHandler(this.axGecko_TitleChange);
            this.axGecko.DocumentComplete += new AxMOZILLACONTROLLib.DWebBrowserEvents2_DocumentCompleteEventHandler(this.axGecko_DocumentComplete);
            // 
            // Gecko
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.axGecko);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "Gecko";
            this.Size = new System.Drawing.Size(215, 198);
            ((System.ComponentModel.ISupportInitialize)(this.axGecko)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
