/*
 * Tests of Historique's XML history, each run against a fresh APPDATA folder. Every test builds a
 * Historique, acts on it with ajoutHisto or supprimerLien, and then reloads historique.xml from
 * disk to check items, ids, visit dates and nbr_visit counters. The expected contents show that a
 * new Historique starts with an item for the default home address holding two visits.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace AlreBex.Tests
{
    public class HistoriqueTests : IDisposable
    {
        private readonly string fichier;

        public HistoriqueTests()
        {
            // A new, unique temp folder per test instance gives every Historique here its own
            // historique.xml under Selmevex.
            Environment.SetEnvironmentVariable("APPDATA", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
            fichier = Environment.GetEnvironmentVariable("APPDATA") + "\\Selmevex" + "\\historique.xml";
        }

        public void Dispose()
        {
            // Deletes only the file; the temp Selmevex folder is left in place.
            File.Delete(fichier);
        }

        private XmlElement[] Items()
        {
            // The file is reloaded on every call, so the checks see only what has actually been
            // written to disk.
            XmlDocument doc = new XmlDocument();
            doc.Load(fichier);
            return doc.GetElementsByTagName("item").Cast<XmlElement>().ToArray();
        }

        private XmlElement Item(string url)
        {
            // Single throws when the address is missing or appears in more than one item, so this
            // also checks that an address is never stored twice.
            return Items().Single(i => i["url"].InnerText == url);
        }

        [Fact]
        public void AjoutHisto_NouvelleAdresse_PuisSecondeVisiteDuJour()
        {
            Historique h = new Historique();
            // Items() is called before any visit, so the test expects the constructor alone to
            // create the file.
            int avant = Items().Length;

            h.ajoutHisto("Exemple", "http://a.example/page");
            XmlElement item = Item("http://a.example/page");
            Assert.Equal(avant + 1, Items().Length);
            Assert.Equal("Exemple", item["title"].InnerText);
            Assert.Equal("1", item["date_visit"].GetAttribute("nbr_visit"));

            h.ajoutHisto("Exemple", "http://a.example/page");
            item = Item("http://a.example/page");
            Assert.Equal(avant + 1, Items().Length);
            // A second visit on the same day is expected to raise nbr_visit on the existing
            // date_visit instead of adding a new one.
            Assert.Single(item.GetElementsByTagName("date_visit"));
            Assert.Equal("2", item["date_visit"].GetAttribute("nbr_visit"));
        }

        [Fact]
        public void AjoutHisto_AdresseVisiteeUnAutreJour_AjouteUneVisite()
        {
            Historique h = new Historique();
            h.ajoutHisto("Exemple", "http://a.example/page");
            XmlDocument doc = new XmlDocument();
            doc.Load(fichier);
            XmlNode visite = doc.SelectSingleNode("//item[url='http://a.example/page']/date_visit");
            // The visit date is read as a number of seconds: subtracting 3 × 86400 = 259200 moves
            // it three days back, so the next visit falls on another day and must get its own
            // date_visit with a count of 1.
            visite.InnerText = (Convert.ToDouble(visite.InnerText) - 3 * 86400).ToString();
            doc.Save(fichier);

            h.ajoutHisto("Exemple", "http://a.example/page");
            XmlNodeList visites = Item("http://a.example/page").GetElementsByTagName("date_visit");
            Assert.Equal(2, visites.Count);
            Assert.Equal("1", ((XmlElement)visites[0]).GetAttribute("nbr_visit"));
            Assert.Equal("1", ((XmlElement)visites[1]).GetAttribute("nbr_visit"));
        }

        [Fact]
        public void SupprimerLien_GardeLAutreVisite_PuisRetireLItem()
        {
            Historique h = new Historique();
            // Nothing has been added yet, so this item and its two visits must come from a new
            // Historique's initial contents.
            XmlElement item = Item("http://home.browser.example/");
            string id = item.GetAttribute("id");
            XmlNodeList visites = item.GetElementsByTagName("date_visit");
            Assert.Equal(2, visites.Count);
            string premiere = visites[0].InnerText, seconde = visites[1].InnerText;

            // Removing one visit by item id and date text must keep the item; the item is expected
            // to disappear only when its last visit goes.
            h.supprimerLien(id, premiere);
            visites = Item("http://home.browser.example/").GetElementsByTagName("date_visit");
            Assert.Single(visites);
            Assert.Equal(seconde, visites[0].InnerText);

            h.supprimerLien(id, seconde);
            Assert.DoesNotContain(Items(), i => i.GetAttribute("id") == id);
        }

        [Fact]
        public void AjoutHisto_ApresRedemarrage_DonneUnIdUnique()
        {
            // Each call uses a separate instance, as after a restart, so the ids must stay
            // distinct across instances.
            new Historique().ajoutHisto("Premier", "http://a.example/");
            new Historique().ajoutHisto("Second", "http://b.example/");

            string[] ids = Items().Select(i => i.GetAttribute("id")).ToArray();
            // Three items: the home page item present from the start plus the two just added.
            Assert.Equal(3, ids.Length);
            Assert.Equal(ids.Length, ids.Distinct().Count());
        }
    }
}
