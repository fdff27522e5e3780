/*
 * Address bar control that turns clicks and the Enter key into events for its owner, and swaps the
 * load and stop buttons to show whether a page is loading. It does no navigating itself: it raises
 * its events with null sender and arguments, and the owner reads the address through Url.
 * SetStatus and LoadEnd let the owner reset the buttons when the loading state changes elsewhere.
 */
namespace AlreBex
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class UrlBox : UserControl
    { 
        // Events
        public event EventHandler OnLoad;
        public event EventHandler OnStop;
        public event EventHandler OnAddFavoris;
        public event EventHandler OnShowFavoris;

        // Methods
        public UrlBox()
        { 
            InitializeComponent();
        }

        private void favoris_MouseUp_1(object sender, MouseButtonEventArgs e)
        {
            // The favourites button opens its context menu on a plain click, not only a right
            // click.
            favoris.ContextMenu.IsOpen = true;
        }

        private void addFavoris_Click(object sender, RoutedEventArgs e)
        {
            if (this.OnAddFavoris != null)
            {
                this.OnAddFavoris(null, null);
            }
        }

        private void showFavoris_Click(object sender, RoutedEventArgs e)
        {
            if (this.OnShowFavoris != null)
            {
                this.OnShowFavoris(null, null);
            }
        }

        private void stop_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.OnStop != null)
            {
                this.OnStop(null, null);
            }
            // Stopping puts the load button back so a new load can start.
            stop.Visibility = Visibility.Hidden;
            load.Visibility = Visibility.Visible;
        }

        private void load_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.OnLoad != null)
            {
                this.OnLoad(null, null);
            }
            // The buttons switch as soon as loading is requested; they return only when the owner
            // calls LoadEnd or SetStatus(false).
            load.Visibility = Visibility.Hidden;
            stop.Visibility = Visibility.Visible;
        }

        public void SetStatus(bool status)
        {
            if (status)
            {
                load.Visibility = Visibility.Hidden;
                stop.Visibility = Visibility.Visible;
            }
            else
            {
                stop.Visibility = Visibility.Hidden;
                load.Visibility = Visibility.Visible;
            }
        }

        public void LoadEnd()
        {
            stop.Visibility = Visibility.Hidden;
            load.Visibility = Visibility.Visible;
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Spaces are removed only for this emptiness test; the owner reads the text as
                // typed through Url.
                var val = textBox1.Text.Replace(" ", "");

                if (val.Length == 0)
                    return;

                // Enter goes through the same handler as a click on load, so it raises OnLoad and
                // swaps the buttons the same way; the null arguments are never read there.
                load_MouseUp(load,null);
            }
        }

        // Properties
        public string Url
        {
            get { return textBox1.Text; }
            set { textBox1.Text = value; }
        }
    }
}
