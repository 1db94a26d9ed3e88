/*
 * Pairs a WPF element to show with a left-to-right direction flag.
 */
using System.Windows;

namespace Welberex.GameSuite.Models
{
    public class TransitionEventArgs
    {
        public bool LeftToRight { get; set; }
        public FrameworkElement View { get; set; }
    }
}
