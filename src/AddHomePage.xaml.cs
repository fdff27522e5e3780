/*
 * Dialog for changing the home page address: setUrl fills the box, OK saves a non-blank entry
 * through NavigateTab.CreerHomePageConfig and closes, and Cancel closes without saving.
 */
using System.Windows;

namespace AlreBex
{
    /// <summary>
    /// Lógica de interacción para AddHomePage.xaml
    /// </summary>
    public partial class AddHomePage : Window
    {
        public AddHomePage()
        {
            InitializeComponent();
        }

        public void setUrl(string url)
        {
            textBox1.Text = url;
        }

        private void aceptar_Click(object sender, RoutedEventArgs e)
        {
            // Only spaces are stripped for this check, so an entry of just spaces keeps the dialog
            // open, while other text is saved exactly as typed.
            if (textBox1.Text.Replace(" ", "").Length == 0)
                return;
            NavigateTab.CreerHomePageConfig(textBox1.Text);
            Close();
        }

        private void cancelar_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
