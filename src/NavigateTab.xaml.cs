/*
 * Manages a tabbed browsing area: a fixed array of 30 slots, each holding either a browser Page
 * (type true) or a Webflow search view (type false), plus one optional history tab and one
 * optional favorites tab. Every tab button is named "tab" plus an id, and the click and close
 * handlers recover that id with Substring(3). Slot ids index tabPage, while 999 means history and
 * 995 means favorites. Only one view sits in content at a time, and tabActive remembers the slot.
 * Buttons are laid out by left margin in steps of widthTab, and closing a tab slides the buttons
 * to its right one step left. Pages report back through the getEvent methods by slot id, which
 * update titles, load state, history and the two public events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace AlreBex
{
    /// <summary>
    /// Logique d'interaction pour NavigateTab.xaml
    /// </summary>
    public partial class NavigateTab : UserControl
    {
        /// <summary>
        /// Both are structs held in fields, so their members can be assigned in place, and
        /// tab_OnClose resets tabFav by assigning a fresh default struct.
        /// </summary>
        tabHistory tabHist;
        tabFavoris tabFav;
        /// <summary>
        /// -500 means no slot is active yet, and the methods check tabActive &gt;= 0 before hiding
        /// the current view.
        /// </summary>
        int tabActive = -500;
        public delegate void TitlesChangedEventHandler(string url, string title);
        public event TitlesChangedEventHandler OnTitlesChanged;

        public delegate void StatusChangedEventHandler(bool status);
        public event StatusChangedEventHandler OnStatusChanged;

        /// <summary>
        /// Counts the open page and search slots, not history or favorites. It places new buttons:
        /// with 2 slots open and history shown, the next button goes at 2*200+200 = 600.
        /// </summary>
        int nbTabOpen = 0;

        public void setappClose(bool val)
        {
            // When true, tab_OnClose skips all margin shifting, reselection and bar resizing, and
            // only releases the closed tab.
            this.appClose = val;
        }
        bool appClose = false;
        int hBarTab = 32;

        /// <summary>
        /// The array index is the slot id used in button names. The ids 995 and 999 never index
        /// this array.
        /// </summary>
        tabItem[] tabPage = new tabItem[30];

        /// <summary>
        /// The width step used in every margin calculation; button positions are multiples of it.
        /// </summary>
        int widthTab = 200;

        /// <summary>
        /// XML file under the roaming application-data folder, with a "favoris" root and one item
        /// per saved page. addFavoris writes it and RefreshFav reads it.
        /// </summary>
        string favorisFile = Environment.GetEnvironmentVariable("APPDATA") + "\\Selmevex\\favoris.xml";


        public NavigateTab()
        {
            InitializeComponent();
            // The bar stays collapsed until setSizeBarTab finds more than one tab.
            this.barTab.Height = 0;
            this.tabHist.active = false;
            this.tabFav.active = false;
        }


        /// <summary>
        /// Returns the lowest slot whose active flag is false. For example, with slots 0 and 1
        /// active and slot 2 free, it returns 2.
        /// </summary>
        private int getId()
        {
            int cpt = -1;
            bool sort = true;

            while (cpt < 30 & sort)
            {
                cpt++;
                if (!tabPage[cpt].active)
                {
                    sort = false;
                }
            }
            return cpt;
        }

        public void newPage(string url)
        {
            // Takes the current view out of content so that tab_OnClick can put the new one in.
            if (tabActive >= 0)
            {
                tabPage[tabActive].visible = false;
                if (tabPage[tabActive].type == true)
                    this.content.Children.Remove(tabPage[tabActive].page);
                else
                    this.content.Children.Remove(tabPage[tabActive].webflow);
            }

            int idx = getId();
            // A Page object still left in a free slot is reused. Otherwise a new one is built with
            // this control and the slot index.
            if (tabPage[idx].page == null)
                tabPage[idx].page = new Page(this, idx);


            tabPage[idx].active = true;
            // type true marks a browser Page. Every show and hide branch checks this flag to
            // choose between page and webflow.
            tabPage[idx].type = true;

            
            if (tabPage[idx].tab == null)
                tabPage[idx].tab = new OneTab();
            // Button events carry the button's name rather than an index, so every handler parses
            // the slot id back out of it.
            tabPage[idx].tab.OnClick += new OneTab.BtnGeneratedEventHandler(tab_OnClick);
            tabPage[idx].tab.OnClose += new OneTab.BtnGeneratedEventHandler(tab_OnClose);
            tabPage[idx].tab.OnAddHomePage += new OneTab.BtnGeneratedEventHandler(tab_OnAddHomePage);
            tabPage[idx].tab.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            // Each visible special tab adds one widthTab. With favorites only and 1 open slot, the
            // margin is 200+200 = 400.
            int HistMargin = 0;
            if (tabHist.active)
                HistMargin = widthTab;
            if (tabFav.active)
                HistMargin += widthTab;
            tabPage[idx].tab.Margin = new Thickness(HistMargin + (nbTabOpen * widthTab), 0, 0, 0);
            // This naming is what Substring(3) in the handlers relies on: "tab7" gives slot 7.
            tabPage[idx].tab.Name = "tab" + Convert.ToString(idx);
            tabPage[idx].tab.setTitle(tabPage[idx].page.getTitle());

            this.barTab.Children.Add(tabPage[idx].tab);

            this.setSizeBarTab();

            // Incremented before the click, so tab_OnClick sees more than one open tab and
            // deactivates the previous tab's button.
            nbTabOpen = nbTabOpen + 1;
            this.tab_OnClick(tabPage[idx].tab.Name);

            // An empty url loads the home page. The "popup:popup" marker leaves the page
            // unnavigated so getNewPopupTab can hand out its application object. Any other url is
            // navigated to.
            if (url == "")
                tabPage[idx].page.Home();
            else if (url == "popup:popup")
            {

            }
            else
                tabPage[idx].page.Go(url);
        }

        void tab_OnAddHomePage(string name)
        {
            // Strips the "tab" prefix to get the slot whose current URL becomes the home page.
            int idx = Convert.ToInt32(name.Substring(3));

            CreerHomePageConfig(tabPage[idx].page.getUrl());
        }

        /// <summary>
        /// Overwrites config.xml with a single configuration element holding a homepage element
        /// whose url attribute is the given URL. The writer does not create the folder.
        /// </summary>
        public static void CreerHomePageConfig(string url)
        {
            string nameDirectory = Environment.GetEnvironmentVariable("APPDATA") + "\\Selmevex";

            string nameFile = nameDirectory + "\\config.xml";

            XmlTextWriter textWriter =
                new XmlTextWriter(nameFile, Encoding.UTF8);
            // Ecrit l'en-tête général du fichier
            textWriter.Formatting = Formatting.Indented;
            textWriter.WriteStartDocument();
            //c'est le début du Document de  votre fichier XML

            // Enregistrement du premier enregistrement
            textWriter.WriteStartElement("configuration");

            //écrit le 1er élément du document
            textWriter.WriteStartElement("homepage");
            textWriter.WriteAttributeString("url", url);
            textWriter.WriteEndElement();
            // Closing the writer also ends the still-open configuration element and the document.
            textWriter.Close();
        }

        public object getNewPopupTab()
        {
            newPage("popup:popup");
            // newPage ends with tab_OnClick on the new slot, so tabActive already points to the
            // popup page here.
            return tabPage[tabActive].page.getApplication();
        }


        /// <summary>
        /// Mirrors newPage, but the slot holds a Webflow search view and the button is titled with
        /// the search text.
        /// </summary>
        public void getNewTabSearch(string txt)
        {
            if (tabActive >= 0)
            {
                tabPage[tabActive].visible = false;
                if (tabPage[tabActive].type == true)
                    this.content.Children.Remove(tabPage[tabActive].page);
                else
                    this.content.Children.Remove(tabPage[tabActive].webflow);
            }

            int idx = getId();

            // The result and title handlers are attached only when the Webflow is created, so a
            // reused one keeps its single subscription.
            if (tabPage[idx].webflow == null)
            {
                tabPage[idx].webflow = new Webflow();
                tabPage[idx].webflow.OnClickResult += new Webflow.ClickResultEventHandler(webflow_OnClickResult);
                tabPage[idx].webflow.OnRefreshTitle += new Webflow.ClickResultEventHandler(webflow_OnRefreshTitle);
            }

            tabPage[idx].webflow.NewSearch(txt);

            tabPage[idx].active = true;
            tabPage[idx].type = false;

            if (tabPage[idx].tab == null)
                tabPage[idx].tab = new OneTab();
            tabPage[idx].tab.OnClick += new OneTab.BtnGeneratedEventHandler(tab_OnClick);
            tabPage[idx].tab.OnClose += new OneTab.BtnGeneratedEventHandler(tab_OnClose);
            tabPage[idx].tab.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            int HistMargin = 0;
            if (tabHist.active)
                HistMargin = widthTab;
            if (tabFav.active)
                HistMargin += widthTab;
            tabPage[idx].tab.Margin = new Thickness(HistMargin + (nbTabOpen * widthTab), 0, 0, 0);
            tabPage[idx].tab.Name = "tab" + Convert.ToString(idx);
            tabPage[idx].tab.setTitle("Recherche : \"" + txt + "\"");

            this.barTab.Children.Add(tabPage[idx].tab);

            this.setSizeBarTab();

            nbTabOpen = nbTabOpen + 1;
            this.tab_OnClick(tabPage[idx].tab.Name);
        }

        /// <summary>
        /// Retitles the button of whichever slot is active when the event arrives.
        /// </summary>
        void webflow_OnRefreshTitle(string url)
        {
            tabPage[tabActive].tab.setTitle("Recherche : \"" + url + "\"");
        }

        public void newHistory()
        {
            // The button and control are built only the first time. Later calls just reselect and
            // refresh the history tab.
            if (!tabHist.active)
            {
                if (tabActive >= 0)
                {
                    tabPage[tabActive].visible = false;
                    if (tabPage[tabActive].type == true)
                        this.content.Children.Remove(tabPage[tabActive].page);
                    else
                        this.content.Children.Remove(tabPage[tabActive].webflow);
                }

                // 999 is the reserved history id that tab_OnClick and tab_OnClose test for.
                int idx = 999;

                if (tabHist.tab == null && tabHist.history == null)
                    tabHist.history = new HistoriqueUI();


                tabHist.tab = new OneTab();
                tabHist.tab.OnClick += new OneTab.BtnGeneratedEventHandler(tab_OnClick);
                tabHist.tab.OnClose += new OneTab.BtnGeneratedEventHandler(tab_OnClose);
                tabHist.tab.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                // The history button goes after all open slots, plus one step if the favorites
                // button is shown.
                tabHist.tab.Margin = new Thickness((nbTabOpen * widthTab) + (tabFav.active ? widthTab : 0), 0, 0, 0);
                tabHist.tab.Name = "tab" + Convert.ToString(idx);
                tabHist.tab.setTitle("Historique");
                tabHist.tab.setModeHist();
                
                this.barTab.Children.Add(tabHist.tab);

                tabHist.active = true;
                tabHist.history = new HistoriqueUI();
            }

            // Runs even when the tab already exists, so calling again brings history to the front
            // and refreshes its tree.
            this.tab_OnClick(tabHist.tab.Name);
            tabHist.history.RefreshTreeView();
            this.setSizeBarTab();
        }

        /// <summary>
        /// Same pattern as newHistory, with the reserved id 995 and a plain TreeView filled from
        /// the favorites file.
        /// </summary>
        public void newFavoris()
        {
            if (!tabFav.active)
            {
                if (tabActive >= 0)
                {
                    tabPage[tabActive].visible = false;
                    if (tabPage[tabActive].type == true)
                        this.content.Children.Remove(tabPage[tabActive].page);
                    else
                        this.content.Children.Remove(tabPage[tabActive].webflow);
                }

                int idx = 995;

                if (tabFav.tab == null && tabFav.favoris == null)
                    tabFav.favoris = new TreeView();


                tabFav.tab = new OneTab();
                tabFav.tab.OnClick += new OneTab.BtnGeneratedEventHandler(tab_OnClick);
                tabFav.tab.OnClose += new OneTab.BtnGeneratedEventHandler(tab_OnClose);
                tabFav.tab.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                tabFav.tab.Margin = new Thickness((nbTabOpen * widthTab) + (tabHist.active ? widthTab : 0), 0, 0, 0);
                tabFav.tab.Name = "tab" + Convert.ToString(idx);
                tabFav.tab.setTitle("Favoris");
                tabFav.tab.setModeHist();

                this.barTab.Children.Add(tabFav.tab);

                tabFav.active = true;
            }

            this.tab_OnClick(tabFav.tab.Name);
            this.RefreshFav();
            this.setSizeBarTab();
        }

        public void addFavoris()
        {
            // Only a visible browser page can be saved. The call does nothing when no slot is
            // active, the slot is a search view, or history or favorites is showing.
            if (tabActive < 0 || tabPage[tabActive].page == null || tabHist.visible || tabFav.visible)
                return;

            XmlDocument doc = new XmlDocument();
            // Loads the existing list, or starts a new document with an empty "favoris" root. Each
            // call appends one item with title and url children, so saving twice stores a
            // duplicate.
            if (System.IO.File.Exists(favorisFile))
                doc.Load(favorisFile);
            else
                doc.AppendChild(doc.CreateElement("favoris"));
            XmlElement item = doc.CreateElement("item");
            item.AppendChild(doc.CreateElement("title")).InnerText = tabPage[tabActive].page.getTitle();
            item.AppendChild(doc.CreateElement("url")).InnerText = tabPage[tabActive].page.getUrl();
            doc.DocumentElement.AppendChild(item);
            doc.Save(favorisFile);

            // RefreshFav writes into tabFav.favoris, which exists only while the favorites tab is
            // open.
            if (tabFav.active)
                this.RefreshFav();
        }

        /// <summary>
        /// Clears first so repeated refreshes do not duplicate entries. It shows only title
        /// elements, one TreeViewItem each.
        /// </summary>
        private void RefreshFav()
        {
            tabFav.favoris.Items.Clear();
            if (!System.IO.File.Exists(favorisFile))
                return;

            XmlDocument doc = new XmlDocument();
            doc.Load(favorisFile);
            foreach (XmlNode title in doc.GetElementsByTagName("title"))
            {
                TreeViewItem item = new TreeViewItem();
                item.Header = title.InnerText;
                tabFav.favoris.Items.Add(item);
            }
        }

        void webflow_OnClickResult(string url)
        {
            // Clicking a search result opens it in a new browser tab instead of replacing the
            // search view.
            newPage(url);
        }

        public void closePage(int idPage)
        {
            this.tab_OnClose("tab" + Convert.ToString(idPage));
        }

        /// <summary>
        /// Records the closed button's left position, removes its button and view, and frees the
        /// slot. Unless the app is closing, it slides later buttons left one step and shows a
        /// neighbour if the closed tab was on screen.
        /// </summary>
        private void tab_OnClose(string name)
        {
            
            
            int idx = Convert.ToInt32(name.Substring(3));

            // Buttons with a larger margin than this sit to the right of the closed one and move
            // left by widthTab.
            double marginLeft=0;

            int cpt=0,j;

            if(!appClose)
            {
                if (idx == 995)
                    marginLeft = tabFav.tab.Margin.Left;
                else if (idx == 999)
                    marginLeft = tabHist.tab.Margin.Left;
                else
                    marginLeft = tabPage[idx].tab.Margin.Left;
            }

            if (idx == 999)
            {
                this.barTab.Children.Remove(tabHist.tab);
                tabHist.tab = null;
            }
            else if (idx == 995)
            {
                this.barTab.Children.Remove(tabFav.tab);
                this.content.Children.Remove(tabFav.favoris);
                // A default struct resets active and visible to false and drops the button and
                // TreeView.
                tabFav = new tabFavoris();
            }
            else
            {
                this.barTab.Children.Remove(tabPage[idx].tab);
                tabPage[idx].tab = null;
            }


            if (idx == 999)
            {
                this.content.Children.Remove(tabHist.history);
                tabHist.history = null;
                tabHist.active = false;
                tabHist.visible = false;
            }
            else if (idx != 995)
            {
                // Page slots are disposed through DisposeG and search slots through dispose. Both
                // are nulled so getId can reuse the slot with fresh objects.
                if (tabPage[idx].type)
                {
                    this.content.Children.Remove(tabPage[idx].page);
                    tabPage[idx].page.DisposeG();
                    tabPage[idx].page = null;
                }
                else
                {
                    this.content.Children.Remove(tabPage[idx].webflow);
                    tabPage[idx].webflow.dispose();
                    tabPage[idx].webflow = null;
                }
                tabPage[idx].visible = false;
                tabPage[idx].active = false;
                nbTabOpen = nbTabOpen - 1;
            }

            if (!appClose)
            {
                //Verif si il reste une page ouverte(donc pas de page pues juste l'historique) alors affichage de cette page en active

                cpt = 0;
                j = 0;
                // Stops once it has moved or shown as many slots as remain open (cpt), or after
                // all 30 slots.
                while (cpt < nbTabOpen && j < 30)
                {
                    if (tabPage[j].active)
                    {
                        // content is empty only if the closed tab was the one on screen. Its
                        // replacement is the button one step left, or, when the first button
                        // (margin 0) closed, the one at 200, which then moves to 0.
                        if (this.content.Children.Count == 0 && (((marginLeft > 0 && tabPage[j].tab.Margin.Left == marginLeft - widthTab))
                            || (marginLeft == 0 && tabPage[j].tab.Margin.Left == marginLeft + widthTab)))
                        {
                            if (marginLeft == 0)
                                tabPage[j].tab.Margin = new Thickness((tabPage[j].tab.Margin.Left - widthTab), 0, 0, 0);

                            tabPage[j].tab.Active();
                            tabPage[j].visible = true;

                            if (tabPage[j].type)
                                this.content.Children.Add(tabPage[j].page);
                            else
                                this.content.Children.Add(tabPage[j].webflow);
                            tabActive = j;


                            cpt = cpt + 1;
                        }
                        else if (tabPage[j].tab.Margin.Left > marginLeft)
                        {
                            tabPage[j].tab.Margin = new Thickness((tabPage[j].tab.Margin.Left - widthTab), 0, 0, 0);
                            cpt = cpt + 1;
                        }
                    }
                    j++;
                }

                //  Si plus rien n'est affiché, on re affiche l'historique
                if (tabHist.active && this.content.Children.Count == 0)
                {
                    tabHist.visible = true;
                    tabHist.tab.Active();
                    this.content.Children.Add(tabHist.history);

                    if (tabHist.tab.Margin.Left > marginLeft)
                    {
                        tabHist.tab.Margin = new Thickness((tabHist.tab.Margin.Left - widthTab), 0, 0, 0);
                    }
                }
                else if (tabHist.active)
                {
                    if (tabHist.tab.Margin.Left > marginLeft)
                    {
                        tabHist.tab.Margin = new Thickness((tabHist.tab.Margin.Left - widthTab), 0, 0, 0);
                    }
                }
                //  Sans historique, ce sont les favoris qu'on re affiche
                else if (tabFav.active && this.content.Children.Count == 0)
                {
                    tabFav.visible = true;
                    tabFav.tab.Active();
                    this.content.Children.Add(tabFav.favoris);
                }

                //  Si aucune page n'a pris la place de la page fermée, la page active devient une page encore ouverte
                if (idx == tabActive && nbTabOpen > 0)
                {
                    j = 0;
                    while (!tabPage[j].active)
                        j++;
                    tabActive = j;
                }

                // The favorites button shifts too when it lies right of the closed tab.
                if (tabFav.active && tabFav.tab.Margin.Left > marginLeft)
                    tabFav.tab.Margin = new Thickness((tabFav.tab.Margin.Left - widthTab), 0, 0, 0);
            }

            if(!appClose)
                this.setSizeBarTab();

            //GarbageCollector
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        private void tab_OnClick(string name)
        {
            int idx = Convert.ToInt32(name.Substring(3));

            // Does nothing when the clicked slot is already shown and neither special view is on
            // screen.
            if ((idx != tabActive) || tabHist.visible || tabFav.visible)
            {

                // With at least two tabs, the view on screen is hidden first. History takes
                // precedence, otherwise the active slot's view is removed.
                if (nbTabOpen > 1)
                {
                    if (tabHist.visible == true)
                    {
                        tabHist.tab.Desactive();
                        tabHist.visible = false;
                        this.content.Children.Remove(tabHist.history);
                    }
                    else
                    {
                        tabPage[tabActive].visible = false;
                        tabPage[tabActive].tab.Desactive();
                        if (tabPage[tabActive].type == true)
                            this.content.Children.Remove(tabPage[tabActive].page);
                        else
                            this.content.Children.Remove(tabPage[tabActive].webflow);
                    }

                }
                if (tabHist.visible == true && idx != 999)
                {
                    tabHist.tab.Desactive();
                    tabHist.visible = false;
                    this.content.Children.Remove(tabHist.history);
                }
                if (tabFav.visible == true && idx != 995)
                {
                    tabFav.tab.Desactive();
                    tabFav.visible = false;
                    this.content.Children.Remove(tabFav.favoris);
                }

                // For a special tab, any open slot's view is hidden first. Then history or
                // favorites is added, unless it is already visible.
                if (idx == 999 || idx == 995)
                {

                    if (nbTabOpen > 0)
                    {
                        tabPage[tabActive].visible = false;
                        tabPage[tabActive].tab.Desactive();
                        if (tabPage[tabActive].type == true)
                            this.content.Children.Remove(tabPage[tabActive].page);
                        else
                            this.content.Children.Remove(tabPage[tabActive].webflow);
                    }
                    if (idx == 999 && !tabHist.visible)
                    {
                        tabHist.visible = true;
                        tabHist.tab.Active();
                        this.content.Children.Add(tabHist.history);
                    }
                    else if (idx == 995 && !tabFav.visible)
                    {
                        tabFav.visible = true;
                        tabFav.tab.Active();
                        this.content.Children.Add(tabFav.favoris);
                    }
                }
                else
                {
                    tabPage[idx].visible = true;
                    tabPage[idx].tab.Active();
                    if (tabPage[idx].type)
                    {
                        this.content.Children.Add(tabPage[idx].page);

                        // An empty title falls back to the URL. Both events tell the host what is
                        // now on screen, including this slot's stored load state.
                        if (tabPage[idx].page.getTitle() == "")
                            OnTitlesChanged(tabPage[idx].page.getUrl(), tabPage[idx].page.getUrl());
                        else
                            OnTitlesChanged(tabPage[idx].page.getUrl(), tabPage[idx].page.getTitle());

                        OnStatusChanged(tabPage[idx].load);
                    }
                    else
                    {
                        this.content.Children.Add(tabPage[idx].webflow);
                    }

                    tabActive = idx;
                }
            }
        }

        /// <summary>
        /// Counts active slots but stops at 2, then adds history and favorites. More than one tab
        /// shows the bar and pushes content down. One page plus history gives 2, so the bar shows.
        /// </summary>
        private void setSizeBarTab()
        {
            int i = 0, cpt = 0;
            while (i < 30 && cpt < 2)
            {
                if (tabPage[i].active)
                    cpt++;
                i++;
            }
            if (tabHist.active)
                cpt++;
            if (tabFav.active)
                cpt++;
            if (cpt > 1)
            {
                this.barTab.Height = hBarTab;
                this.content.Margin = new Thickness(0, hBarTab, 0, 0);
            }
            else
            {
                this.barTab.Height = 0;
                this.content.Margin = new Thickness(0);
            }
        }

        /// <summary>
        /// Drops the button and view references of every active slot and forces a collection after
        /// each slot. It then marks that nothing is active.
        /// </summary>
        public void DisposeTabs()
        {
            int cpt = 0;
            while (cpt < 30)
            {
                if (tabPage[cpt].active == true)
                {
                    this.barTab.Children.Remove(tabPage[cpt].tab);
                    tabPage[cpt].tab = null;
                    if (tabPage[cpt].type == false)
                        tabPage[cpt].webflow = null;
                    else
                        tabPage[cpt].page = null;
                }
                cpt++;

                //GarbageCollector
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            tabActive = -500;
        }

        /// <summary>
        /// The navigation commands act on the active slot's Page. For a search slot the page is
        /// null, so Back, Stop, RefreshG and Forward do nothing.
        /// </summary>
        public void Back()
        {
            if(tabPage[tabActive].page!=null)
                tabPage[tabActive].page.Back();
        }

        /// <summary>
        /// With no Page in the active slot, Home and Go open a new browser tab instead.
        /// </summary>
        public void Home()
        {
            if (tabPage[tabActive].page != null)
                tabPage[tabActive].page.Home();
            else
                this.newPage("");
        }

        public void Go(string url)
        {
            if (tabPage[tabActive].page != null)
                tabPage[tabActive].page.Go(url);
            else
                this.newPage(url);
        }

        public void Stop()
        {
            if (tabPage[tabActive].page != null)
                tabPage[tabActive].page.Stop();
        }

        public void RefreshG()
        {
            if (tabPage[tabActive].page != null)
                tabPage[tabActive].page.RefreshG();
        }

        public void Forward()
        {
            if (tabPage[tabActive].page != null)
                tabPage[tabActive].page.Forward();
        }

        /// <summary>
        /// The button title is updated for any slot. Only the slot on screen raises OnTitlesChanged
        /// and records a history entry.
        /// </summary>
        public void getEventTitlesChanged(string url, string title,int id)
        {
            tabPage[id].tab.setTitle(title);


            if (tabPage[id].visible)
            {
                OnTitlesChanged(url, title);

                // The history control is created on demand, so entries are kept even before the
                // history tab is opened.
                if (tabHist.history == null)
                    tabHist.history = new HistoriqueUI();
                tabHist.history.addHist(title, url);

                // The tree is rebuilt only while the history tab exists to show it.
                if (tabHist.active)
                    tabHist.history.RefreshTreeView();
            }
        }

        public void getEventLoadBegin(int id,string url)
        {
            // The flag is stored per slot so tab_OnClick can report the right status when the user
            // switches tabs.
            tabPage[id].load = true;


            if (tabPage[id].visible)
            {
                // While loading, the URL stands in for the title.
                OnTitlesChanged(url, url);

                OnStatusChanged(tabPage[id].load);
            }
        }

        /// <summary>
        /// Changes only the button caption; no event is raised and no history is recorded.
        /// </summary>
        public void getEventNavigate2(string title,int id)
        {
            tabPage[id].tab.setTitle(title);
        }

        public void getEventLoadComplete(int id)
        {
            // Cleared here and reported only if this slot is on screen. Otherwise tab_OnClick
            // reports it later.
            tabPage[id].load = false;
            if (tabPage[id].visible)
            {
                OnStatusChanged(tabPage[id].load);
            }
        }

        public void getEventNewTab(string url)
        {
            this.newPage(url);
        }


        /// <summary>
        /// One tab slot. active means the slot is in use, visible means its view is in content, and
        /// type selects page (true) or webflow (false). load tracks navigation in progress.
        /// </summary>
        public struct tabItem
        {
            public bool active, visible;
            public Page page;
            public Webflow webflow;
            public bool type;
            public OneTab tab;
            public bool load;
        }

        /// <summary>
        /// State of the single history tab. active means the button exists, and visible means the
        /// HistoriqueUI is in content.
        /// </summary>
        public struct tabHistory
        {
            public bool visible;
            public HistoriqueUI history;
            public OneTab tab;
            public bool active;
        }

        /// <summary>
        /// State of the single favorites tab, with the same active and visible meanings as the
        /// history tab, around a TreeView of saved titles.
        /// </summary>
        public struct tabFavoris
        {
            public bool visible;
            public TreeView favoris;
            public OneTab tab;
            public bool active;
        }
    }
}
