/*
 * User control that turns mouse-up on two of its elements into OnBack and OnNext notifications for
 * any subscriber.
 */
namespace AlreBex
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class NavigNavig : UserControl
    {
        // Events
        public event EventHandler OnBack;
        public event EventHandler OnNext;

        // Methods
        public NavigNavig()
        {
            InitializeComponent();
        }

        private void image4_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.OnBack != null)
            {
                // Subscribers get a null sender and null event args, so the arguments do not say
                // which control raised it.
                this.OnBack(null, null);
            }
        }

        private void menu_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.OnNext != null)
            {
                this.OnNext(null, null);
            }
        }
    }
}
