/*
 * Confirmation dialog whose OK handler sets DialogResult to true and closes it, so ShowDialog
 * returns true to the caller.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welberex.GameSuite.Views
{
    /// <summary>
    /// Interaction logic for Delete_Profile_Window.xaml
    /// </summary>
    public partial class Delete_Profile_Window : Window
    {
        public Delete_Profile_Window()
        {
            InitializeComponent();
        }

        private void Ok_Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult only works when the window was opened with ShowDialog.
            this.DialogResult = true;
            Close();
        }
    }
}
