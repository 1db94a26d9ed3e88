/*
 * Holds display data for one app: a background color, image, name and executable name.
 */
namespace Welberex.GameSuite.Views
{
    public class AppComboboxData
    {
        public System.Windows.Media.Color AppImageBgColor { get; set; }
        public System.Windows.Media.Imaging.BitmapImage AppImage { get; set; }

        public string AppName { get; set; }

        public string AppExeName { get; set; }
    }
}
