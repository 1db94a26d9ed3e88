/*
 * An item label and its info text, with a visibility flag.
 */
using System.Windows;
using System.Windows.Controls;


namespace Welberex.GameSuite.Views
{
    public struct InfoNode
    {
        public string sItem;
        public string sInfo;
        public bool bShow;

        /// <summary>
        /// Show is optional and defaults to true, so two-argument nodes are visible.
        /// </summary>
        public InfoNode(string Item, string Info, bool Show = true)
        {
            sItem = Item;
            sInfo = Info;
            bShow = Show;

        }

    }
}
