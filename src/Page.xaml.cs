/*
 * Puts the _gecko control inside the page's geckoFormsHost and passes every navigation and query
 * call straight to it, so the page holds no navigation state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Security.Cryptography;

namespace AlreBex
{
    public partial class Page : UserControl
    {
        private Gecko _gecko;
        private int id;
        /// <summary>
        /// sender and id are handed to the hosted control, and id is also kept on the page.
        /// </summary>
        public Page(NavigateTab sender, int id)
        {
            // Must come first, because geckoFormsHost is created by the markup this call loads.
            InitializeComponent();
            _gecko = new Gecko(sender, id);
            geckoFormsHost.Child = _gecko;
            this.id = id;
        }

        public void Back()
        {
            _gecko.GoBack();
        }

        public void Home()
        {
            _gecko.GoHome();
        }

        public void Forward()
        {
            _gecko.GoForward();
        }

        public void Go(string url)
        {
            _gecko.Navigate(url);
        }

        public void Stop()
        {
            _gecko.Stop();
        }

        public void RefreshG()
        {
            _gecko.RefreshG();
        }

        public void DisposeG()
        {
            _gecko.DisposeG();
        }

        public string getTitle()
        {
            return _gecko.getTitle();
        }

        public string getUrl()
        {
            return _gecko.getUrl();
        }

        public object getApplication()
        {
            return _gecko.getApplication();
        }


    }
}
