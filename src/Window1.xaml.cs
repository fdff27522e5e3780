/*
 * Main window that prepares the APPDATA\Selmevex data folder, writes a default home page on first
 * run, and links the navigation bar to the tab control. Bar events are routed to tab control
 * methods, and the tab control's title and status events flow back to the bar and the window
 * title. Once everything is linked it opens one empty tab. On close it marks the app as closing
 * before disposing the tabs.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;

namespace AlreBex
{
    /// <summary>
    /// Logique d'interaction pour Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        public Window1()
        {
            InitializeComponent();

            // Dossier des données : Historique y écrit historique.xml, Gecko.GoHome y lit config.xml
            string nameDirectory = Environment.GetEnvironmentVariable("APPDATA") + "\\Selmevex";
            // CreateDirectory succeeds when the folder already exists, so this runs harmlessly on
            // every start.
            Directory.CreateDirectory(nameDirectory);
            // A config.xml that already exists is kept, so a home page chosen earlier is not
            // replaced by the default.
            if (!File.Exists(nameDirectory + "\\config.xml"))
                NavigateTab.CreerHomePageConfig("http://home.browser.example/");

            navigateBar.OnNavigate += new NavigateBar.BtnStringGeneratedEventHandler(navigateTab.Go);
            navigateBar.OnBack += new NavigateBar.BtnGeneratedEventHandler(navigateTab.Back);
            navigateBar.OnForward += new NavigateBar.BtnGeneratedEventHandler(navigateTab.Forward);
            navigateBar.OnRefreshG += new NavigateBar.BtnGeneratedEventHandler(navigateTab.RefreshG);
            navigateBar.OnStop += new NavigateBar.BtnGeneratedEventHandler(navigateTab.Stop);
            navigateBar.OnHome += new NavigateBar.BtnGeneratedEventHandler(navigateTab.Home);
            navigateBar.OnNewTab += new NavigateBar.BtnGeneratedEventHandler(navigateBar_OnNewTab);
            navigateBar.OnHistory += new NavigateBar.BtnGeneratedEventHandler(navigateTab.newHistory);
            navigateBar.OnSearch += new NavigateBar.SearchEventHandler(navigateTab.getNewTabSearch);
            navigateBar.OnGoSupport += new NavigateBar.BtnGeneratedEventHandler(navigateBar_OnGoSupport);
            navigateBar.OnAboutBox += new NavigateBar.BtnGeneratedEventHandler(navigateBar_OnAboutBox);
            navigateBar.OnAddFavoris += new NavigateBar.BtnGeneratedEventHandler(navigateTab.addFavoris);
            navigateBar.OnFavoris += new NavigateBar.BtnGeneratedEventHandler(navigateTab.newFavoris);

            // These two links are made before the newPage call below, so the first tab's title and
            // status changes already reach the bar and the window title.
            navigateTab.OnTitlesChanged += new NavigateTab.TitlesChangedEventHandler(navigateTab_OnTitlesChanged);
            navigateTab.OnStatusChanged += new NavigateTab.StatusChangedEventHandler(navigateBar.SetStatus);

            // Same call as the new-tab button, so startup and a new tab open the same way.
            navigateTab.newPage("");
        }

        private void navigateBar_OnNewTab()
        {
            navigateTab.newPage("");
        }

        private void navigateBar_OnGoSupport()
        {
            navigateTab.newPage("http://home.browser.example/support");
        }

        private void navigateBar_OnAboutBox()
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            MessageBox.Show(name.Name + " " + name.Version, "Acerca de");
        }

        /// <summary>
        /// Each title change from the tab control updates both the address shown in the bar and the
        /// window caption.
        /// </summary>
        private void navigateTab_OnTitlesChanged(string url, string title)
        {
            navigateBar.Url = url;
            this.Title = title;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The closing flag is set before the tabs are disposed, so the tab control already
            // knows the app is closing while they are torn down.
            navigateTab.setappClose(true);
            navigateTab.DisposeTabs();
        }
    }
}
