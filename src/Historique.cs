/*
 * Keeps a browsing history in an XML file under the user's APPDATA folder and turns it into tree
 * views for display. Each item element holds a title, a url and one date_visit per day visited.
 * The text of a date_visit is seconds since 1970-01-01 on the local clock, and its nbr_visit
 * attribute counts that day's visits. The constructor seeds the file if it is absent, ajoutHisto
 * records a visit, supprimerLien removes one day or the whole item, and the three triPar methods
 * group titles by visit total, by day or by domain. No document is cached: each method loads the
 * file itself and saves it itself when it changes something.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;
using System.Windows.Controls;

namespace AlreBex
{
    class Historique
    {

        /// <summary>
        /// Highest item id seen so far. ajoutHisto raises it to the largest id in the file before
        /// adding one, and the value carries over between calls on the same instance.
        /// </summary>
        private int numHist = 1;
        /// <summary>
        /// Folder holding historique.xml; every method builds the file path by appending the file
        /// name to it.
        /// </summary>
        private string path = Environment.GetEnvironmentVariable("APPDATA") + "\\Selmevex";
        
        public Historique()
        {
            initHist();
        }

        /// <summary>
        /// Writes a fresh file only when none exists, so calling it again never overwrites history.
        /// The seed has one item with id 1 and two date_visit entries, one for now and one for two
        /// days earlier, each counting one visit.
        /// </summary>
        public void initHist()
        {
            string pathhist = path + "\\historique.xml";
            if (!System.IO.File.Exists(pathhist))
            {
                DateTime dateZero = new DateTime(1970, 1, 1);
                DateTime dateJour = DateTime.Now;
                DateTime dateInit = dateJour.AddDays(-2);
                TimeSpan date1 = dateJour.Subtract(dateZero);
                // Seconds since 1970-01-01, rounded up, for example 100.4 becomes 101.
                // DateTime.Now is local and is not converted to UTC. The readers decode with the
                // same base, so dates round-trip on the same clock.
                double ts1 = Math.Ceiling(date1.TotalSeconds);
                TimeSpan date2 = dateInit.Subtract(dateZero);
                double ts2 = Math.Ceiling(date2.TotalSeconds);
                System.Xml.XmlTextWriter textWritter = new System.Xml.XmlTextWriter(path + "\\historique.xml", System.Text.Encoding.UTF8);
                textWritter.Formatting = System.Xml.Formatting.Indented;
                textWritter.WriteStartDocument();
                textWritter.WriteStartElement("historique");
                textWritter.WriteStartElement("item");
                textWritter.WriteAttributeString("id", "1");
                textWritter.WriteStartElement("title");
                textWritter.WriteString("Selmevex - navigateur ....");
                textWritter.WriteEndElement();
                textWritter.WriteStartElement("url");
                textWritter.WriteString("http://home.browser.example/");
                textWritter.WriteEndElement();
                textWritter.WriteStartElement("date_visit");
                textWritter.WriteAttributeString("nbr_visit", "1");
                textWritter.WriteString(ts1.ToString());
                textWritter.WriteEndElement();
                textWritter.WriteStartElement("date_visit");
                textWritter.WriteAttributeString("nbr_visit", "1");
                textWritter.WriteString(ts2.ToString());
                textWritter.WriteEndElement();
                textWritter.WriteEndElement();
                textWritter.WriteEndElement();
                textWritter.Close();
            }
        }
        /// <summary>
        /// Removes the visit for date from the item with id idHist, or the whole item when that is
        /// its last visit, then saves. date must equal the stored seconds text exactly. Returns the
        /// text of every child of the matched item, one per line, read before the removal. The
        /// result is empty when the file or the id is missing.
        /// </summary>
        public string supprimerLien(string idHist, string date)
        {
            XmlNode date_visit = null;
            string pathhist = path + "\\historique.xml";
            XmlDocument doc = new XmlDocument();
            string value = "";
            if (System.IO.File.Exists(pathhist))
            {
                doc.Load(path + @"\historique.xml");
                XmlNodeList nodeList = doc.GetElementsByTagName("item");
                foreach (XmlNode noeud in nodeList)
                {
                    if (noeud.Attributes["id"].InnerText == idHist)
                    {
                       
                        // u counts the item's other visits. Example: with visits 100 and 200 and
                        // date 200, u is 1 and only that visit goes; with a single visit 200, u is
                        // 0 and the item is deleted.
                        int u = 0;
                        foreach (XmlNode child in noeud.ChildNodes)
                        {

                            value += child.InnerText + "\n";
                            if (child.InnerText == date)
                            {
                                date_visit = child;
                            }
                            else if (child.Name == "date_visit")
                            {
                                u++;
                            }
                        }
                        if (u == 0)
                        {
                            XmlNode parent = noeud.ParentNode;
                            parent.RemoveChild(noeud);
                        }
                        else if (date_visit != null)
                        {
                            noeud.RemoveChild(date_visit);
                        }
                        // The break ends the search after the first item with this id, so later
                        // items sharing it are left alone.
                        doc.Save(path + @"\historique.xml");
                        break;
                    }
                }
            }
            return value;
        }



        /// <summary>
        /// Records one visit to url now. If an item with this url already has a visit on today's
        /// calendar date, its nbr_visit goes up by one; if it has none today, a new date_visit with
        /// count 1 is appended. If no item has the url, a new item is built with the next id. titre
        /// is used only for a new item, so an existing entry keeps its first title.
        /// </summary>
        public void ajoutHisto(string titre, string url)
        {

            string pathhist = path + "\\historique.xml";
            XmlDocument doc = new XmlDocument();
            DateTime dateZero = new DateTime(1970, 1, 1);
            DateTime dateJour = DateTime.Now;
            TimeSpan date1 = dateJour.Subtract(dateZero);
            double ts1 = Math.Ceiling(date1.TotalSeconds);
            bool trouve = false;
            bool trouveDate = false;


            // Seeds the file first so that the Load below has something to read.
            if (!System.IO.File.Exists(pathhist))
            {
                initHist();
            }
            
                doc.Load(pathhist);
                XmlNodeList nodeList = doc.GetElementsByTagName("url");
                foreach (XmlNode node in nodeList)
                {

                    if (node.Name == "url" && node.InnerText == url)
                    {
                        trouve = true;
                        // Visits are compared as dd/MM/yyyy strings, so two times on the same
                        // calendar day share one date_visit even when they are hours apart.
                        foreach (XmlNode node2 in node.ParentNode.ChildNodes)
                        {
                            if (node2.Name == "date_visit")
                            {
                                double d_visit = Convert.ToDouble(node2.InnerText);
                                string mydate = dateZero.AddSeconds(d_visit).ToString("dd/MM/yyyy");
                                if (mydate == dateJour.ToString("dd/MM/yyyy"))
                                {
                                    int nb = Convert.ToInt32(node2.Attributes["nbr_visit"].InnerText);
                                    nb++;
                                    ((XmlElement)node2).SetAttribute("nbr_visit", nb.ToString());
                                    doc.Save(pathhist);
                                    trouveDate = true;
                                    break;
                                }

                            }
                        }
                        if (!trouveDate)
                        {
                            // The new visit goes last among the item's children, so LastChild is
                            // that element and receives the timestamp text.
                            XmlElement nouvelleDate = doc.CreateElement("date_visit");
                            nouvelleDate.SetAttribute("nbr_visit", "1");
                            XmlText texteDate = doc.CreateTextNode(ts1.ToString());
                            node.ParentNode.AppendChild(nouvelleDate);
                            node.ParentNode.LastChild.AppendChild(texteDate);
                            doc.Save(pathhist);
                            break;
                        }
                    }
                }
                if (!trouve)
                {
                    XmlElement root = doc.DocumentElement;
                    XmlElement item = doc.CreateElement("item");
                    // The next id is one more than the larger of numHist and every id in the file.
                    // Example: ids 1 and 3 with numHist 1 give 4.
                    foreach (XmlNode noeud in doc.GetElementsByTagName("item"))
                        numHist = Math.Max(numHist, Convert.ToInt32(noeud.Attributes["id"].InnerText));
                    numHist++;
                    item.SetAttribute("id", numHist.ToString());
                    root.AppendChild(item);

                    // title, url and date_visit are appended to the new item, which is reached as
                    // root.LastChild because it was just appended. The readers look children up by
                    // name, so this order only affects how the file reads.
                    item = doc.CreateElement("title");
                    XmlText title = doc.CreateTextNode(titre);
                    root.LastChild.AppendChild(item);
                    root.LastChild.LastChild.AppendChild(title);
                    item = doc.CreateElement("url");
                    XmlText url2 = doc.CreateTextNode(url);
                    root.LastChild.AppendChild(item);
                    root.LastChild.LastChild.AppendChild(url2);
                    item = doc.CreateElement("date_visit");
                    item.SetAttribute("nbr_visit", "1");
                    XmlText time = doc.CreateTextNode(ts1.ToString());
                    root.LastChild.AppendChild(item);
                    root.LastChild.LastChild.AppendChild(time);
                    doc.Save(path + @"\historique.xml");
                }
            
        }
        /// <summary>
        /// Lists titles under a Historique node ordered by total visits, highest first. Each outer
        /// pass scans the items not yet listed and sums the nbr_visit of their date_visit children.
        /// It keeps the first item with the largest sum, because only a strictly larger total
        /// replaces it, then records that id in idnode so later passes skip it. Example: totals 3,
        /// 5 and 3 come out as 5, then the first 3, then the second 3. The work grows with the
        /// square of the item count.
        /// </summary>
        public TreeViewItem triParFrequence()
        {
            string pathhist = path + "\\historique.xml";
            XmlDocument doc = new XmlDocument();
            TreeViewItem tp = new TreeViewItem();
            tp.Header = "Historique";
            if (System.IO.File.Exists(pathhist))
            {

                int nbrv = 0;
                int max = 0;
                string maxid = "";
                XmlNode maxValue = null;
                doc.Load(pathhist);
                XmlNodeList nodeList = doc.GetElementsByTagName("item");
                string[] idnode = new string[nodeList.Count];
                int p = 0;
                foreach (XmlNode noeud in nodeList)
                {
                    max = 0;

                    foreach (XmlNode noeud1 in nodeList)
                    {
                        nbrv = 0;
                        bool trouveId = false;
                        // Linear search of the ids already placed; unfilled slots are null and
                        // match no id.
                        for (int k = 0; k < idnode.Length && trouveId != true; k++)
                        {
                            if (idnode[k] == noeud1.Attributes["id"].InnerText)
                            {
                                trouveId = true;
                            }
                        }
                        if (!trouveId)
                        {
                            foreach (XmlNode child in noeud1.ChildNodes)
                            {
                                if (child.Name == "date_visit")
                                {
                                    nbrv += Convert.ToInt32(child.Attributes["nbr_visit"].InnerText);
                                }
                            }

                            if (nbrv > max)
                            {
                                maxValue = noeud1;
                                max = nbrv;
                                maxid = noeud1.Attributes["id"].InnerText;
                            }
                        }
                    }
                    foreach (XmlNode child in maxValue.ChildNodes)
                    {
                        if (child.Name == "title")
                        {
                            TreeViewItem tp2 = new TreeViewItem();
                            tp2.Header = child.InnerText;
                            tp.Items.Add(tp2);
                        }
                    }
                    idnode[p] = maxid;
                    p++;
                }
            }
            return tp;
        }

        /// <summary>
        /// Groups titles by the day of each visit, counting back from today. Passes 0 to 6 each add
        /// a category for today, yesterday, or 2 to 6 days ago, and pass 7 adds the over-a-week
        /// category. Passes 8 to 19 add no category, so categ stays that last one and their visits
        /// land in it. A title appears once per date_visit, so a page visited on three days shows
        /// under three categories.
        /// </summary>
        public TreeViewItem triParDate()
        {
            DateTime dateJour = DateTime.Now;
            string pathhist = path + "\\historique.xml";

            XmlDocument doc = new XmlDocument();
            TreeViewItem tp = new TreeViewItem();
            tp.Header = "Historique";
            if (System.IO.File.Exists(pathhist))
            {



                doc.Load(pathhist);
                XmlNodeList nodeList = doc.GetElementsByTagName("date_visit");
                TreeViewItem categ = null;


                for (int i = 0; i < 20; i++)
                {
                    if (i == 0)
                    {
                        categ = new TreeViewItem();
                        categ.Header = "Aujourd'hui";
                    }
                    else if (i == 1)
                    {
                        categ = new TreeViewItem();
                        categ.Header = "Hier";

                    }
                    else if (i == 7)
                    {
                        categ = new TreeViewItem();
                        categ.Header = "Il y a plus d'une semaine";
                    }
                    else if (i > 1 && i < 7)
                    {
                        categ = new TreeViewItem();
                        categ.Header = "Il y a " + i + " jours";

                    }
                    if (i < 8)
                    {
                        tp.Items.Add(categ);
                    }
                    foreach (XmlNode noeud in nodeList)
                    {
                        double d_visit = Convert.ToDouble(noeud.InnerText);
                        DateTime dateZero = new DateTime(1970, 1, 1);
                        string mydate = dateZero.AddSeconds(d_visit).ToString("dd/MM/yyyy");
                        DateTime val1 = dateJour.AddDays(-i);

                        // Days are matched as dd/MM/yyyy strings. On the last pass, i = 19, any
                        // visit before the start of that day is also taken, so everything older
                        // than 19 days falls in the over-a-week category too.
                        if (mydate == val1.ToString("dd/MM/yyyy") || (i == 19 && dateZero.AddSeconds(d_visit) < val1.Date))
                        {
                            foreach (XmlNode child in noeud.ParentNode.ChildNodes)
                            {
                                if (child.Name == "title")
                                {

                                    TreeViewItem tp2 = new TreeViewItem();
                                    tp2.Header = child.InnerText;
                                    categ.Items.Add(tp2);

                                }
                            }
                        }
                    }
                }
            }
            return tp;
        }

        public TreeViewItem triParDomaine()
        {
            string pathhist = path + "\\historique.xml";
            XmlDocument doc = new XmlDocument();
            TreeViewItem tp = new TreeViewItem();
            tp.Header = "Historique";
            if (System.IO.File.Exists(pathhist))
            {
                doc.Load(pathhist);
                XmlNodeList nodeList = doc.GetElementsByTagName("url");
                // One slot more than the url count, so the search below can read index l even
                // after every url has been stored.
                string[] lien = new string[nodeList.Count + 1];
                int l = 0;
                foreach (XmlNode noeud in nodeList)
                {
                    Regex regex = new Regex(@"[\s]*(http://[\w\s-\.:=]+/)[\w\s-./:=?]+");
                    String match = regex.Replace(noeud.InnerText, @"$1");
                    int v = 0;
                    bool alreadyExist = false;
                    TreeViewItem tp2 = null;
                    // Search of the keys stored so far. v runs up to l inclusive, where the slot
                    // is still null and matches no key.
                    for (; v <= l && alreadyExist != true; v++)
                    {
                        if (lien[v] == match)
                        {
                            alreadyExist = true;
                        }
                    }
                    
                    if (!alreadyExist)
                    {
                        lien[l] = match;
                        l++;
                        tp2 = new TreeViewItem();
                        tp2.Header = match;

                        foreach (XmlNode noeud2 in nodeList)
                        {

                            String match2 = regex.Replace(noeud2.InnerText, @"$1");
                            if (match == match2)
                            {
                                foreach (XmlNode child in noeud2.ParentNode.ChildNodes)
                                {
                                    if (child.Name == "title")
                                    {
                                        TreeViewItem tp3 = new TreeViewItem();
                                        tp3.Header = child.InnerText;
                                        tp2.Items.Add(tp3);

                                    }
                                }

                            }


                        }
                        tp.Items.Add(tp2);
                    }
                }
            }

            return tp;
        }

    }
}
