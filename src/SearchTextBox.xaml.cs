/*
 * Search box control that raises OnSearch with the typed text when image4 is clicked or Return is
 * pressed, skipping empty input.
 */
namespace AlreBex
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class SearchTextBox : UserControl
    {
        // Events
        public event SearchEventHandler OnSearch;

        // Methods
        public SearchTextBox()
        {
            InitializeComponent();
        }

        private void image4_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only zero-length text is rejected here, so a click with text "  " still searches
            // with the spaces.
            if (textBox1.Text.Length == 0)
            {
                return;
            }
            if (this.OnSearch != null)
            {
                this.OnSearch(this.textBox1.Text);
            }
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return uses a stricter check: spaces are stripped first, so "  " is ignored, but
                // the event still gets the unstripped text, e.g. " cat".
                string str = this.textBox1.Text.Replace(" ", "");
                if (str.Length == 0)
                {
                    return;
                }
                this.image4_MouseUp(null, null);
            }
        }

        // Properties
        public string Text
        {
            get { return textBox1.Text; }
            set { textBox1.Text = value; }
        }

        // Other
        public delegate void SearchEventHandler(string txt);
    }
}
