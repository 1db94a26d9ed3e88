/*
 * Confirmation dialog: the OK handler marks DialogResult true and closes, so the caller's
 * ShowDialog returns true.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welberex.GameSuite.Views
{
    /// <summary>
    /// Interaction logic for Reset_Profile_Window.xaml
    /// </summary>
    public partial class Reset_Profile_Window : Window
    {
        public Reset_Profile_Window()
        {
            InitializeComponent();
        }

        private void Ok_Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult requires the window to have been opened with ShowDialog.
            this.DialogResult = true;
            Close();
        }
    }
}
