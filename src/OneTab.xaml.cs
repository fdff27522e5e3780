/*
 * Tab header control that shows a title and raises OnClick, OnClose and OnAddHomePage with its own
 * Name, so a container can tell tabs apart by Name. It marks active versus inactive state by
 * toggling two images. Hovering hides image2, and leaving restores it only while the tab is
 * inactive, which is read from image4's visibility.
 */
namespace AlreBex
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    public partial class OneTab : UserControl
    {
        // Events
        public event BtnGeneratedEventHandler OnClick;
        public event BtnGeneratedEventHandler OnClose;
        public event BtnGeneratedEventHandler OnAddHomePage;


        // Methods
        public OneTab()
        {
            InitializeComponent();
        }

        public void setTitle(string s)
        {
            this.title.Content = s;
        }
        public void setModeHist()
        {

            // Turns off the four menu items, so their Click handlers cannot run from the menu.
            mi1.IsEnabled = false;
            mi2.IsEnabled = false;
            mi3.IsEnabled = false;
            mi4.IsEnabled = false;
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            this.image2.Visibility = Visibility.Hidden;
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            // image4 is visible only after Desactive, so it doubles as the inactive flag; an
            // active tab keeps image2 hidden after the pointer leaves.
            if (this.image4.Visibility == Visibility.Visible)
            {
                this.image2.Visibility = Visibility.Visible;
            }
        }

        public void Active()
        {
            this.image2.Visibility = Visibility.Hidden;
            this.image4.Visibility = Visibility.Hidden;
        }

        public void Desactive()
        {
            this.image2.Visibility = Visibility.Visible;
            this.image4.Visibility = Visibility.Visible;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.OnClick != null)
            {
                // The tab marks itself active after notifying; it does not clear the active look
                // of any other tab.
                this.OnClick(this.Name);
            }
            this.Active();
        }

        private void ellipse1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.OnClose != null)
            {
                this.OnClose(this.Name);
            }
        }

        private void BtnClose_MouseEnter(object sender, MouseEventArgs e)
        {
            BtnClose.Source = new BitmapImage(new Uri("imgs/close_mouse.png", UriKind.Relative));
        }

        private void BtnClose_MouseLeave(object sender, MouseEventArgs e)
        {
            BtnClose.Source = new BitmapImage(new Uri("imgs/close.png", UriKind.Relative));
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Close from the menu reuses the mouse handler; its arguments are unused, so passing
            // null is harmless.
            ellipse1_MouseUp(this, null);
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            if (this.OnAddHomePage != null)
            {
                this.OnAddHomePage(this.Name);
            }
        }

        // Other
        public delegate void BtnGeneratedEventHandler(string name);
    }
}
