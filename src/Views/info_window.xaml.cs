/*
 * Shows a help window whose label and tree content are chosen by matching InfoID against localized
 * resource strings, with bDefault choosing between two variants of the swipe topic. The tree's
 * Loaded handler builds an array of InfoNode entries. CreateInfoTree and AddNode turn that array
 * into Windows Forms TreeNode objects, and ConvertToWpf copies them into WPF TreeViewItem entries.
 */
namespace Welberex.GameSuite.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using Localization = Library.Localization;

    /// <summary>
    /// Interaction logic for Info_Window.xaml
    /// </summary>
    public partial class Info_Window : Window
    {
        /// <summary>
        /// Decides both the label suffix and which node list the tree shows; set by the
        /// constructor.
        /// </summary>
        public string InfoID { get; set; }
        /// <summary>
        /// Chooses between the two swipe variants in both the label and the tree.
        /// </summary>
        public bool bDefault { get; set; }

        public Info_Window(string ID, bool Default)
        {
            InitializeComponent();
            InfoID = ID;
            bDefault = Default;

            // The space separates the existing label content from the appended text.
            Info_Label.Content += " ";
            // For the swipe topic the label gets a variant title from application resources
            // instead of the raw ID; any other topic shows InfoID itself.
            if (InfoID.Contains((string)System.Windows.Application.Current.Resources["IDS_SmartBar_Swipe"]))
            {
                if (Default)
                {
                    Info_Label.Content += (string)System.Windows.Application.Current.Resources["IDS_PreProgramed_Actions"];
                }
                else
                {
                    Info_Label.Content += (string)System.Windows.Application.Current.Resources["IDS_Record_Your_Own"];
                }
            }
            else
            {
                Info_Label.Content += InfoID;
            }
        }

        /// <summary>
        /// Copies a Windows Forms node and all its descendants into TreeViewItem objects, using
        /// each node's Text as the header.
        /// </summary>
        private TreeViewItem ConvertToWpf(System.Windows.Forms.TreeNode node)
        {
            var item = new TreeViewItem();
            item.Header = node.Text;
            foreach (System.Windows.Forms.TreeNode child in node.Nodes)
            {
                item.Items.Add(ConvertToWpf(child));
            }
            return item;
        }

        /// <summary>
        /// Walks the array from the end toward index 0 by recursion, taking two steps per entry.
        /// With no node, it creates a root from sItem and recurses on that root with the same
        /// index. With a node, it adds a child from sInfo when bShow is set, then recurses on the
        /// node's Parent, which is null for a root, with the index minus one. Each root is
        /// converted and added only after the calls for lower indexes return, so entries appear in
        /// array order.
        /// </summary>
        private void AddNode(TreeView tree, InfoNode[] item, System.Windows.Forms.TreeNode treeNode, int index)
        {
            if (index > -1)
            {
                if (treeNode == null)
                {
                    var tn = new System.Windows.Forms.TreeNode(item[index].sItem);
                    AddNode(tree, item, tn, index);
                    // An entry with bShow false adds neither a header nor a child, so it does not
                    // appear at all.
                    if (item[index].bShow)
                        tree.Items.Add(ConvertToWpf(tn));
                }
                else
                {
                    if (item[index].bShow)
                    {
                        var tn = new System.Windows.Forms.TreeNode(item[index].sInfo);
                        treeNode.Nodes.Add(tn);
                    }
                    AddNode(tree, item, treeNode.Parent, --index);
                }
            }
        }

        private void CreateInfoTree(TreeView tree, InfoNode[] item)
        {
            // Starts at the last index with no node; an empty array adds nothing because the start
            // index is then -1.
            AddNode(tree, item, null, item.Length - 1);
        }

        private void Info_TreeView_Loaded(object sender, RoutedEventArgs e)
        {
            var treeView = sender as TreeView;
            InfoNode[] nodeList = null;
            // Topics are tested in this order, and the first one whose localized text InfoID
            // contains wins.
            if (InfoID.Contains(Localization.GetLocalizedStringResource("IDS_SmartBar_Press_Zones")))
            {
                nodeList = new InfoNode[]
                {
                    new InfoNode(Localization.GetLocalizedStringResource("IDS_Number_Of_Press_Zones"), Localization.GetLocalizedStringResource("IDS_Number_Of_Press_Zones_Info"), true),
                    new InfoNode(Localization.GetLocalizedStringResource("IDS_Zone_1"), Localization.GetLocalizedStringResource("IDS_Zone_Info"), true),
                    new InfoNode(Localization.GetLocalizedStringResource("IDS_Zone_2"), Localization.GetLocalizedStringResource("IDS_Zone_Info"), true),
                    new InfoNode(Localization.GetLocalizedStringResource("IDS_Zone_3"), Localization.GetLocalizedStringResource("IDS_Zone_Info"), true),
                    new InfoNode(Localization.GetLocalizedStringResource("IDS_Zone_4"), Localization.GetLocalizedStringResource("IDS_Zone_Info"), true),
                    new InfoNode(Localization.GetLocalizedStringResource("IDS_Zone_5"), Localization.GetLocalizedStringResource("IDS_Zone_Info"), true)
                };
            }
            else if (InfoID.Contains(Localization.GetLocalizedStringResource("IDS_Record")))
            {
                nodeList = new InfoNode[]
                {
                    new InfoNode(Localization.GetLocalizedStringResource("IDS_Record"), Localization.GetLocalizedStringResource("IDS_Record_Info"), true)
                };
            }
            else if (InfoID.Contains(Localization.GetLocalizedStringResource("IDS_Scroll_And_Zoom")))
            {
                nodeList = new InfoNode[]
                {
                    new InfoNode(Localization.GetLocalizedStringResource("IDS_Vertical_Scrolling"), Localization.GetLocalizedStringResource("IDS_Vertical_Scrolling_Info"), true),
                    new InfoNode(Localization.GetLocalizedStringResource("IDS_Horizontal_Scrolling"), Localization.GetLocalizedStringResource("IDS_Horizontal_Scrolling_Info"), true),
                    new InfoNode(Localization.GetLocalizedStringResource("IDS_Scrolling_Speed"), Localization.GetLocalizedStringResource("IDS_Scrolling_Speed_Info"), true),
                    new InfoNode(Localization.GetLocalizedStringResource("IDS_Zoom"), Localization.GetLocalizedStringResource("IDS_Zoom_Info"), true)
                };
            }
            else if (InfoID.Contains(Localization.GetLocalizedStringResource("IDS_SmartBar_Swipe")))
            {
                if (bDefault)
                {
                    // The Windows Search entry is shown only when IsOsWin8 returns true.
                    nodeList = new InfoNode[]
                    {
                        new InfoNode(Localization.GetLocalizedStringResource("IDS_Text_Editor"), Localization.GetLocalizedStringResource("IDS_Text_Editor_Info"), true),
                        new InfoNode(Localization.GetLocalizedStringResource("IDS_Input_Method_Editor"), Localization.GetLocalizedStringResource("IDS_Input_Method_Editor_Info"), true),
                        new InfoNode(Localization.GetLocalizedStringResource("IDS_Right_Click_Menu_Select"), Localization.GetLocalizedStringResource("IDS_Right_Click_Menu_Select_Info"), true),
                        new InfoNode(Localization.GetLocalizedStringResource("IDS_Windows_Search"), Localization.GetLocalizedStringResource("IDS_Windows_Search_Info"), SystemAccess.Configuration.Instance.IsOsWin8())
                    };
                }
                else
                {
                    nodeList = new InfoNode[]
                    {
                        new InfoNode(Localization.GetLocalizedStringResource("IDS_Swipe_Left"), Localization.GetLocalizedStringResource("IDS_Swipe_Left_Info"), true),
                        new InfoNode(Localization.GetLocalizedStringResource("IDS_Swipe_Right"), Localization.GetLocalizedStringResource("IDS_Swipe_Right_Info"), true),
                        new InfoNode(Localization.GetLocalizedStringResource("IDS_Swipe_Sensitivity"), Localization.GetLocalizedStringResource("IDS_Swipe_Sensitivity_Info"), true)
                    };
                }
            }

            CreateInfoTree(treeView, nodeList);
            // A single entry is expanded so its info text shows without a click.
            if (nodeList.Length == 1)
            {
                foreach (TreeViewItem item in treeView.Items)
                {
                    item.IsExpanded = true;
                }
            }
        }

        private void Info_TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        }
    }
}
