/*
 * Turns clicks on the toolbar images and menu items into events for the hosting code. Each event
 * is raised only when it has a subscriber. The menu image opens its own context menu. The
 * home-page item does not raise an event: it opens an AddHomePage window itself and passes it the
 * url property, so the host must set url before that item is used.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlreBex
{
    /// <summary>
    /// Lógica de interacción para BtnsNavig.xaml
    /// </summary>
    public partial class BtnsNavig : UserControl
    {

        public BtnsNavig()
        {
            InitializeComponent();
        }

        #region PROPIEDADES

        /// <summary>
        /// Read only by the home-page menu item and passed as it is (possibly null) to
        /// AddHomePage.setUrl.
        /// </summary>
        public string url { get; set; }

        #endregion


        #region EVENTOS

        public event EventHandler OnHome;
        public event EventHandler OnNewTab;
        public event EventHandler OnShowAbout;
        public event EventHandler OnGoSupport;
        public event EventHandler OnHistory;

        private void tab_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Sender and arguments are always null, so subscribers cannot tell from them which
            // control fired.
            if (OnNewTab != null)
                OnNewTab(null, null);
        }

        private void home_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (OnHome != null) OnHome(null, null);
        }

        private void menu_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Opening the menu from MouseUp shows it for any mouse button, not only the usual
            // right click.
            menu.ContextMenu.IsOpen = true;
        }

        #endregion

        private void about_Click(object sender, RoutedEventArgs e)
        {
            if (OnShowAbout != null) OnShowAbout(null, null);
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (OnGoSupport != null) OnGoSupport(null, null);
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            if (OnHistory != null) OnHistory(null, null);
        }

        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {
            // A new window is created on every click, and no reference to it is kept here.
            AddHomePage page = new AddHomePage();
            page.setUrl(url);
            page.Show();
        }

    }
}
