/*
 * Adds three image-valued dependency properties, Down, Hover and Up, to a standard Button so they
 * can be set or bound in XAML. The shown code only stores these images and does not draw them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Welberex.GameSuite.Views
{
    public class ImageButton : Button
    {
        /// <summary>
        /// Registered without metadata, so each property defaults to null and its getter returns
        /// null until an image is set.
        /// </summary>
        public static DependencyProperty DownProperty = DependencyProperty.Register("Down", typeof(ImageSource), typeof(ImageButton));
        public static DependencyProperty HoverProperty = DependencyProperty.Register("Hover", typeof(ImageSource), typeof(ImageButton));
        public static DependencyProperty UpProperty = DependencyProperty.Register("Up", typeof(ImageSource), typeof(ImageButton));

        public ImageSource Down
        {
            get => GetValue(DownProperty) as ImageSource;
            set => SetValue(DownProperty, value);
        }

        public ImageSource Hover
        {
            get => GetValue(HoverProperty) as ImageSource;
            set => SetValue(HoverProperty, value);
        }

        public ImageSource Up
        {
            get => GetValue(UpProperty) as ImageSource;
            set => SetValue(UpProperty, value);
        }
    }
}
