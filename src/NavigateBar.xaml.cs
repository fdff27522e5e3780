/*
 * A browser navigation bar that re-raises clicks and events from its child controls (the URL box,
 * the search box and the button panels) as its own events, each fired only when a subscriber is
 * attached. It also lets the user drag a separator to trade width between the URL box and the
 * search box. The drag state is kept in fields set on mouse down and cleared on mouse up, and each
 * mouse move reads and updates them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using AlreBex;
using AxMOZILLACONTROLLib;
using System.Windows.Forms.Integration;
using System.Windows.Interop;
namespace AlreBex
{
    public partial class NavigateBar : UserControl
    {
        /// <summary>
        /// The getter reads only the URL box, while the setter also copies the value into the
        /// button panel so both show the same address.
        /// </summary>
        public string Url
        {
            get
            {
                return urlbox.Url;
            }
            set
            {
                urlbox.Url = value;
                btns.url = value;
            }
        }

        /// <summary>
        /// The drag is allowed only while the pointer's X stays more than posMin pixels from this
        /// control's left edge and more than posMax pixels inside the main window's width.
        /// </summary>
        int posMax = 100;
        int posMin = 380;

        public NavigateBar()
        {
            InitializeComponent();
        }

        private void reload_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (OnRefreshG != null)
            {
                OnRefreshG();
            }
        }

        private void sep_MouseUp(object sender, MouseButtonEventArgs e)
        {
            sepPressed = false;
            sep.ReleaseMouseCapture();
        }


        bool sepPressed = false;
        double currentPosSep = 0;
        /// <summary>
        /// Records where the drag starts and captures the mouse, so moves and the release still
        /// reach this control when the pointer leaves the thin separator.
        /// </summary>
        private void sep_MouseDown(object sender, MouseButtonEventArgs e)
        {
            currentPosSep = e.GetPosition(this).X;
            sepPressed = true;
            sep.CaptureMouse();
        }

        /// <summary>
        /// Resizes by the distance moved since the last accepted position. Moving right by dif
        /// shrinks the right margins of the URL box and the separator and the search box's width by
        /// the same amount; moving left grows all three. For example, with the anchor at 500, a
        /// move to 520 gives dif 20, so a right margin of 300 becomes 280 and a search box width of
        /// 200 becomes 180.
        /// </summary>
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            bool isStrecht = false;
            if (sepPressed == true)
            {                
                double dif;

                var mouseX = e.GetPosition(this).X;

                if (currentPosSep <= mouseX)
                {
                    dif = mouseX - currentPosSep;
                    isStrecht = true;
                }
                else
                {
                    dif = currentPosSep - mouseX;
                    isStrecht = false;
                }

                // The anchor moves only inside this range, so a pointer that leaves and comes back
                // is measured from the last position that was inside it.
                if (mouseX > posMin && mouseX < Application.Current.MainWindow.Width - posMax)
                {
                    
                    if (isStrecht)
                    {
                        urlbox.Margin = new Thickness (urlbox.Margin.Left, urlbox.Margin.Top, urlbox.Margin.Right - dif, urlbox.Margin.Bottom);
                        sep.Margin = new Thickness (0, sep.Margin.Top, sep.Margin.Right - dif, sep.Margin.Bottom);
                        searchbox.Width = searchbox.Width - dif;
                        currentPosSep = mouseX;
                    }
                    else
                    {
                        urlbox.Margin = new Thickness(urlbox.Margin.Left, urlbox.Margin.Top, urlbox.Margin.Right + dif, urlbox.Margin.Bottom);
                        sep.Margin = new Thickness(0, sep.Margin.Top, sep.Margin.Right + dif, sep.Margin.Bottom);
                        searchbox.Width = searchbox.Width + dif;
                        currentPosSep = mouseX;
                    }
                }
            }
        }

        private void navig_OnBack(object sender, EventArgs e)
        {
            if (OnBack != null)
            {
                OnBack();
            }
        }

        private void navig_OnNext(object sender, EventArgs e)
        {
            if (OnForward != null)
            {
                OnForward();
            }
        }

        private void btns_OnHome(object sender, EventArgs e)
        {
            if (OnHome != null)
            {
                OnHome();
            }
        }

        private void btns_OnShowAbout(object sender, EventArgs e)
        {
            if (OnAboutBox != null)
            {
                OnAboutBox();
            }
        }

        /// <summary>
        /// Sends the URL box's current text, read through Url, as the address to open.
        /// </summary>
        private void urlbox_OnLoad(object sender, EventArgs e)
        {
            if (OnNavigate != null)
            {
                OnNavigate(Url);
            }
        }

        private void urlbox_OnStop(object sender, EventArgs e)
        {
            if (OnStop != null)
            {
                OnStop();
            }
        }

        private void urlbox_OnAddFavoris(object sender, EventArgs e)
        {
            if (OnAddFavoris != null)
            {
                OnAddFavoris();
            }
        }

        private void urlbox_OnShowFavoris(object sender, EventArgs e)
        {
            if (OnFavoris != null)
            {
                OnFavoris();
            }
        }

        private void btns_OnNewTab(object sender, EventArgs e)
        {
            if (OnNewTab != null)
            {
                OnNewTab();
            }
        }

        /// <summary>
        /// Passes the status flag on to the URL box and does nothing else with it.
        /// </summary>
        public void SetStatus(bool status)
        {
            urlbox.SetStatus(status);
        }

        private void btns_OnGoSupport(object sender, EventArgs e)
        {
            if (OnGoSupport != null)
            {
                OnGoSupport();
            }
        }

        #region eventsdef
        /// <summary>
        /// These parameterless events relay each child button or URL box action, and the string
        /// event carries the address.
        /// </summary>
        public delegate void BtnGeneratedEventHandler();
        public event BtnStringGeneratedEventHandler OnNavigate;
        public event BtnGeneratedEventHandler OnBack;
        public event BtnGeneratedEventHandler OnForward;
        public event BtnGeneratedEventHandler OnRefreshG;
        public event BtnGeneratedEventHandler OnStop;
        public event BtnGeneratedEventHandler OnHome;
        public event BtnGeneratedEventHandler OnAboutBox;
        public event BtnGeneratedEventHandler OnNewTab;
        public event BtnGeneratedEventHandler OnGoSupport;
        public event BtnGeneratedEventHandler OnAddFavoris;
        public event BtnGeneratedEventHandler OnFavoris;
        public delegate void BtnStringGeneratedEventHandler(string url);
        #endregion

        /// <summary>
        /// Relays the search text to OnSearch, and the text is dropped when OnSearch has no
        /// subscriber.
        /// </summary>
        private void search_event(string txt)
        {
            if (OnSearch != null)
            {
                OnSearch(txt);
            }
        }
        public delegate void SearchEventHandler(string txt);
        public event SearchEventHandler OnSearch;
        public event BtnGeneratedEventHandler OnHistory;

       

        /// <summary>
        /// Relays the button panel's history request to OnHistory.
        /// </summary>
        private void btns_OnHistory(object sender, EventArgs e)
        {
            if (OnHistory != null)
            {
                OnHistory();
            }
        }
    }
}
