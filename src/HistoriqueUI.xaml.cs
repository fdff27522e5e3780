/*
 * Records history entries through the held Historique object and shows a single tree item chosen
 * by the combo box. RefreshTreeView rebuilds the view by calling the selection handler directly.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlreBex
{
    /// <summary>
    /// Logique d'interaction pour HistoriqueUI.xaml
    /// </summary>
    public partial class HistoriqueUI : UserControl
    {
        Historique h = new Historique();

        public HistoriqueUI()
        {
            InitializeComponent();
        }

        public void addHist(string name,string url)
        {
            h.ajoutHisto(name, url);
        }

        public void RefreshTreeView()
        {
            // Passing null event arguments works because the handler reads only
            // comboBox1.SelectedIndex.
            comboBox1_SelectionChanged(comboBox1, null);
        }

        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (treeView1 == null)
                treeView1 = new TreeView();
            treeView1.Items.Clear();
            // Index 0 sorts by date and index 2 by domain. Any other index, including 1 or -1 for
            // no selection, sorts by frequency.
            if (comboBox1.SelectedIndex == 0)
            {
                treeView1.Items.Add(h.triParDate());
            }
            else if (comboBox1.SelectedIndex == 2)
            {
                treeView1.Items.Add(h.triParDomaine());
            }
            else
            {
                treeView1.Items.Add(h.triParFrequence());
            }
        }
    }
}
