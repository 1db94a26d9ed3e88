/*
 * Runs a WPF dialog that records keyboard input into a fixed-size binary macro, shows it as a tree
 * of keys and delays, and lets the user edit delays or delete keys before returning the result.
 * The macro is kept as a byte array that is marshaled to and from the KeyMacro structure: each
 * edit parses the bytes into the structure, changes it, serializes it back into m_bActionKey, and
 * the tree is then rebuilt from those bytes. While recording, each key-down adds a press and
 * release pair to a separate static macro that drives only the live tree, and Configuration is
 * told that the zone is recording. On stop, the recorded bytes are fetched from Configuration for
 * the zone. They either replace the macro or, when the root node is selected, are joined with it,
 * and their delays are zeroed unless the time-delay box is checked. After the dialog closes with
 * DialogResult true, callers read the name, the bytes with that name written into them, and the
 * recorded seconds.
 */
namespace Welberex.GameSuite.Views
{
    using Welberex.GameSuite.Models;
    using Welberex.GameSuite.SystemAccess;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using TreeNode = System.Windows.Forms.TreeNode;

    /// <summary>
    /// Interaction logic for Record_Key_Window.xaml
    /// </summary>
    public partial class Record_Key_Window : Window
    {
        /// <summary>
        /// Ticks once a second only while recording; each tick refreshes the clock label and ends
        /// the recording once MAX_RECORD_TIME is reached.
        /// </summary>
        private DispatcherTimer timer { get; set; }
        private DateTime TimerStart { get; set; }
        /// <summary>
        /// Last tree item the user selected; on stop, a root selection (Tag -1) means join the new
        /// recording with the existing macro, and the field is cleared afterwards so the next stop
        /// replaces the macro unless the root is clicked again.
        /// </summary>
        private TreeViewItem m_SelectedItem { get; set; }
        /// <summary>
        /// Zone number passed to Configuration when switching recording on or off and when fetching
        /// the recorded bytes; the constructor folds large values down with modulo 5.
        /// </summary>
        private int m_iZoneID { get; set; }
        private String m_sAppName { get; set; }
        private String m_sActionName { get; set; }
        /// <summary>
        /// Serialized KeyMacro being edited; null means there is no macro, and then the tree shows
        /// the default placeholder and Get_Key_Action returns null.
        /// </summary>
        private Byte[] m_bActionKey { get; set; }
        /// <summary>
        /// Whole seconds of the last recording as computed on each timer tick; it is not reset when
        /// a new recording starts.
        /// </summary>
        private int m_iRecordTime { get; set; }
        private Boolean m_bRecording { get; set; }
        private Boolean m_bTimeDelay { get; set; }
        /// <summary>
        /// Static, so all instances of the window share one copy, and each constructor replaces it;
        /// it only feeds the live tree and is never copied into m_bActionKey.
        /// </summary>
        private static KeyMacro m_RealTime_Macro;

        /// <summary>
        /// Returns the text box content as last reported by the TextChanged handler.
        /// </summary>
        public String Get_Action_Name()
        {
            return m_sActionName;
        }

        /// <summary>
        /// Writes the current name into the description field before returning the macro. Offset 12
        /// skips the three Int32 header fields of KeyMacro. The overlay covers 128 bytes, which is
        /// the 64 UTF-16 characters of wcDescription; a longer name is cut there, and the
        /// zero-filled buffer clears what a shorter name leaves unused.
        /// </summary>
        public Byte[] Get_Key_Action()
        {
            // Without a macro there is nothing to label, so null is returned unchanged.
            if (m_bActionKey != null)
            {
                // Convert string for Macro description
                Byte[] overlay = new Byte[Configuration.MACRO_DESCRIPTION_SIZE];
                // Encoding.Unicode is UTF-16 little-endian, two bytes per character: a name of 4
                // characters gives 8 bytes, and the remaining bytes of the overlay stay zero.
                Byte[] desc = Encoding.Unicode.GetBytes(this.Get_Action_Name());
                Array.Copy(desc, overlay, Math.Min(desc.Length, overlay.Length));

                // overlay description
                overlay.CopyTo(m_bActionKey, Configuration.MACRO_DESCRIPTION_OFFSET);
            }

            // The overlay is written into the stored array itself, so the caller's array from the
            // constructor can be changed by this call.
            return m_bActionKey;            
        }

        /// <summary>
        /// Value comes from timer_Tick; it is 0 if no tick happened yet.
        /// </summary>
        public int Get_Record_Time()
        {
            return m_iRecordTime;
        }

        #region private_methods

        private void timer_Tick(object sender, EventArgs e)
        {
            // Elapsed time is measured from the wall clock rather than by counting ticks, so a
            // late tick does not shift the displayed time.
            TimeSpan diff = DateTime.Now - TimerStart;

            Clock_Label.Content = diff.ToString(@"hh\:mm\:ss");

            // Hours are ignored; for example, an elapsed time of 00:02:00 gives 2 * 60 + 0 = 120,
            // which already reaches the limit, so hours never matter while this stop check runs.
            m_iRecordTime = diff.Minutes * 60 + diff.Seconds;

            // Max time is 120 seconds
            if (m_iRecordTime >= MAX_RECORD_TIME)
            {
                // Stops exactly as a manual stop would, then rebuilds the tree from the bytes now
                // held in m_bActionKey.
                Record_Key_Action(false);
                Record_Key_TreeView_Reload();
            }
        }

        /// <summary>
        /// Win32 ToUnicode translates a virtual key and scan code under the given keyboard state
        /// into characters; it returns the number of characters written, 0 when none, and -1 for a
        /// dead key.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int ToUnicode(
            uint wVirtKey,
            uint wScanCode,
            byte[] lpKeyState,
            [Out, MarshalAs(UnmanagedType.LPWStr)]
                    StringBuilder pwszBuff,
            int cchBuff,
            uint wFlags);

        /// <summary>
        /// Fills a 256-byte array with the state of each virtual key; ToUnicode uses it to account
        /// for modifiers such as Shift.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetKeyboardState(byte[] lpKeyState);
        /// <summary>
        /// Modes for MapVirtualKey's uMapType argument; only MAPVK_VK_TO_VSC is used in this
        /// window.
        /// </summary>
        public enum MapType : uint
        {
            MAPVK_VK_TO_VSC = 0x0,
            MAPVK_VSC_TO_VK = 0x1,
            MAPVK_VK_TO_CHAR = 0x2,
            MAPVK_VSC_TO_VK_EX = 0x3,
        }

        /// <summary>
        /// Win32 MapVirtualKey converts between virtual-key codes, scan codes and characters
        /// according to the chosen mode, returning 0 when no mapping exists.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern uint MapVirtualKey(uint uCode, MapType uMapType);

        /// <summary>
        /// Converts a WPF Key to a Win32 virtual key and then to a scan code, which is the value
        /// stored in wScan of each recorded event; a key with no mapping yields 0.
        /// </summary>
        public static ushort Record_Key_GetScanCodeFromKey(Key key)
        {
            int virtualKey = KeyInterop.VirtualKeyFromKey(key);
            return (ushort)MapVirtualKey((uint)virtualKey, MapType.MAPVK_VK_TO_VSC);
        }

        /// <summary>
        /// Produces a display name for a key: first the KeyMap.Type_0 entry for its scan code, and
        /// only if that entry is empty, the characters ToUnicode yields under the current keyboard
        /// state.
        /// </summary>
        public static string Record_Key_GetStringFromKey(Key key)
        {
            string String_Key = string.Empty;
            int virtualKey = KeyInterop.VirtualKeyFromKey(key);
            uint scanCode = MapVirtualKey((uint)virtualKey, MapType.MAPVK_VK_TO_VSC);
             KeyMap keymap = new KeyMap();

            // Indexed by the scan code from MapVirtualKey, the same index the tree uses for press
            // events whose dwFlags is 0.
            String_Key = keymap.Type_0[scanCode];

            if (!String_Key.Length.ToBool())
            {
                StringBuilder stringBuilder = new StringBuilder(10);
                // GetKeyboardState requires exactly 256 bytes, one per virtual-key code.
                byte[] keyboardState = new byte[256];
                GetKeyboardState(keyboardState);
                // The builder's capacity is passed as the buffer length so ToUnicode cannot write
                // more than 10 characters; flags 0 requests the default translation.
                int check = ToUnicode((uint)virtualKey, scanCode, keyboardState, stringBuilder, stringBuilder.Capacity, 0);

                switch (check)
                {
                    // A dead key (-1) or a key with no characters (0) keeps the empty table value
                    // as the result.
                    case -1:
                    case 0:
                        break; //key has no unicode representation
                    default:
                        String_Key = stringBuilder.ToString();
                        break;
                }
            }

            return String_Key;
        }

        /// <summary>
        /// Registered in the constructor with handledEventsToo, so key presses that a focused
        /// control has already handled still reach the recorder; the recorder ignores them when not
        /// recording.
        /// </summary>
        private void Record_Key_Window_KeyDown(object sender, KeyEventArgs e)
        {
            Record_Key_Tree_UpdateKeyTree_RealTime(Record_Key_GetScanCodeFromKey(e.Key));
        }
        #endregion

        #region public_methods

        /// <summary>
        /// Builds the dialog for one zone and action: bKey is the existing serialized macro or
        /// null, and editorName is appended to the window title.
        /// </summary>
        public Record_Key_Window(Int32 zoneID, String appName, String actionName,  Byte[] bKey, String editorName)
        {
            this.InitializeComponent();

            // IDs above 5 wrap with modulo 5: 6 becomes 1, 9 becomes 4 and 10 becomes 0, while 0
            // to 5 stay as they are.
            m_iZoneID = zoneID > 5 ? zoneID % 5 : zoneID;
            // SelectedText inserts the name at the caret of the still-empty box, so it becomes the
            // box's whole text.
            this.New_Action_Name_TextBox.SelectedText = actionName;
            this.New_Action_Name_TextBox.Focus();
            m_sAppName = appName;
            // Stored without copying, so in-place writes by Get_Key_Action and
            // Record_Key_Tree_DeleteKey reach the array the caller passed in.
            m_bActionKey = bKey;

            this.Title += " ";
            this.Title += editorName;

            this.timer = new DispatcherTimer();
            this.timer.Interval = TimeSpan.FromSeconds(1);
            this.timer.Tick += this.timer_Tick;
            m_bRecording = false;
            // Parsing an all-zero buffer the size of KeyMacro gives a structure whose marshaled
            // arrays are fully allocated, so the live recorder can index Event up to MAX_KEY_MACRO
            // - 1 without creating them.
            Byte[] bStructRecord = new Byte[Marshal.SizeOf(typeof(KeyMacro))];
            m_RealTime_Macro = Record_Key_BinaryToStructure(bStructRecord);
            m_RealTime_Macro.dwVersion = 2; // version 2 controler with database
            // The Checked and UnChecked handlers fire only on change, so the initial state must be
            // read here.
            m_bTimeDelay = Record_TimeDelay_CheckBox.IsChecked.Value;

            // Window-level registration with handledEventsToo true lets keys typed while a child
            // control such as the tree has focus still be recorded.
            this.AddHandler(Keyboard.KeyDownEvent, new KeyEventHandler(Record_Key_Window_KeyDown), true);
        }

        /// <summary>
        /// Reset recording time & initialize KeyMacro
        /// </summary>
        private void Record_Key_Action_Reset()
        {
            // Called before each recording and on delete; it clears the live macro so the tree
            // shows only keys pressed in the new session.
            Clock_Label.Content = "00:00:00";
            // Only the used entries need clearing, because the recorder writes every field that
            // the tree walk reads.
            for (int index = 0; index < m_RealTime_Macro.dwEventCount; index++)
            {
                m_RealTime_Macro.Event[index].data.type = 0;
                m_RealTime_Macro.Event[index].data.union.ki.wScan = 0;
                m_RealTime_Macro.Event[index].data.union.ki.dwFlags = 0;
            }

            m_RealTime_Macro.dwEventCount = 0;

            // With an existing macro the tree is left as it is; it is rebuilt from the stored
            // bytes once recording stops.
            if (m_bActionKey == null)
            {
                this.Record_Key_Tree_DefaultTree(this.Key_Editor_TreeView);
            }
        }

        /// <summary>
        /// Start/Stop record key
        /// </summary>
        /// <param name="bStart"></param>
        private void Record_Key_Action(Boolean bStart)
        {
            // Starting records the start time for the clock, switches recording on in
            // Configuration for the zone, and shows the stop style on the button.
            if (bStart)
            {
                this.TimerStart = DateTime.Now;
                this.timer.Start();

                m_bRecording = true;
                // Configuration keeps the bytes of the recording for this zone; they are collected
                // from it on stop rather than from the live macro.
                Configuration.Instance.SetRecordKeyMacroStatus(m_iZoneID, m_bRecording);
                Record_Button.Style = (Style)Application.Current.Resources["StopRecordLargeButton"];
            }
            else
            {
                this.timer.Stop();

                m_bRecording = false;
                Record_Button.Style = (Style)Application.Current.Resources["RecordLargeButton"];
                Configuration.Instance.SetRecordKeyMacroStatus(m_iZoneID, m_bRecording);
                // These bytes become the new recording; the live macro built from key-downs plays
                // no part in the stored result.
                var sRecordKeyMacro = Configuration.Instance.GetRecordKeyMacro(m_iZoneID);

                if (m_SelectedItem != null)
                {
                    int iNodeIndex = Convert.ToInt32(m_SelectedItem.Tag);
                    // With the root selected and a macro present, Record_Key_Tree_AddKey places
                    // the new recording's events first and the existing events after them.
                    if (iNodeIndex == -1 && m_bActionKey != null)// Click on root
                    {
                        m_bActionKey = Record_Key_Tree_UpdateKeyTree(this.Key_Editor_TreeView, iNodeIndex, EEditorAction.eeaAddKey, 0, sRecordKeyMacro);
                    }
                    else
                    {
                        // Any other selected node means the recording replaces the whole macro.
                        m_bActionKey = sRecordKeyMacro;// key only
                    }

                    // Cleared so a later stop without a new click on the root replaces the macro
                    // instead of joining.
                    m_SelectedItem = null;
                }
                else
                {
                    // No selection at all also replaces the macro.
                    m_bActionKey = sRecordKeyMacro;// key only
                }

                // Reset all delay times to zero
                if (m_bTimeDelay == false && m_bActionKey != null)
                {
                    // Each event's delay is set to 0 one at a time, and each call parses and
                    // reserializes the whole structure; the event count is read once from the
                    // bytes before the loop.
                    KeyMacro macro = Record_Key_BinaryToStructure(m_bActionKey);
                    for (int index = 0; index < macro.dwEventCount; index++)
                    {
                        m_bActionKey = Record_Key_Tree_UpdateKeyDelay(index, 0, m_bActionKey);
                    }
                }
            }
        }
        #endregion


        #region events
        /// <summary>
        /// Toggles recording: when idle it clears the live tree and starts, otherwise it stops and
        /// rebuilds the tree.
        /// </summary>
        private void Record_Key_Button_Click(object sender, RoutedEventArgs e)
        {
            if (!timer.IsEnabled)
            {
                Record_Key_Action_Reset();
                Record_Key_Action(true);
                // Focus moves to the tree so Space or Enter pressed during recording does not
                // activate the focused button again.
                Key_Editor_TreeView.Focus();
            }
            else
            {
                // A click raised from the keyboard, such as Space on the focused button, is
                // ignored while recording, so only a mouse click stops it and recorded keys cannot
                // end the session.
                if (InputManager.Current.MostRecentInputDevice is KeyboardDevice)
                {
                    return;
                }

                Record_Key_Action(false);
                Record_Key_TreeView_Reload();
            }
        }

        /// <summary>
        /// Keeps the name current so Get_Key_Action writes the latest text into the macro
        /// description.
        /// </summary>
        private void Record_Key_New_Action_Name_TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;

            m_sActionName = textBox.Text;
        }

        private void Record_Key_Ok_Button_Click(object sender, RoutedEventArgs e)
        {
            // Stops a running recording first so m_bActionKey holds the recorded bytes before the
            // dialog result is set; no tree reload is needed because the window closes.
            if (timer.IsEnabled)
            {
                Record_Key_Action(false);
            }

            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Clears the macro: the name returns to the default key name, and with m_bActionKey null
        /// the reset shows the default tree and Get_Key_Action returns null.
        /// </summary>
        private void Record_Key_Delete_Button_Click(object sender, RoutedEventArgs e)
        {
            this.New_Action_Name_TextBox.Text = Configuration.GetDefaultKeyName();
            m_bActionKey = null;
            Record_Key_Action_Reset();
        }
        #endregion


        #region tree_view_functions

        /// <summary>
        /// Walks the events recursively from index, turning each press (even dwFlags) into a node;
        /// a following press nests under it until a release (odd dwFlags) moves back up one level,
        /// so keys held together form a group.
        /// </summary>
        private void Record_Key_Tree_AddNode(TreeView tree, MacroEvent[] KeyMacros, TreeNode treeNode, int index)
        {
            // The walk continues through every entry of the fixed-size Event array, including
            // zeroed entries beyond the used count, until the array end is reached.
            if (index >= KeyMacros.Length)
            {
                return;
            }

            // A delay belongs to the press event and is shown as its own node placed just before
            // the key node, with both nodes sharing the event index as Tag.
            int iDelayTime = KeyMacros[index].data.union.ki.time;
            var strTag = index.ToString();
            var sDelayTime = (String)Application.Current.Resources["IDS_Record_Editor_Delay"];
            sDelayTime += " ";
            sDelayTime += iDelayTime.ToString();
            sDelayTime += " ms";            

            MacroEvent hKeyMacro = KeyMacros[index++];
            // Entries with type 0, such as the zeroed unused tail, add no node and restart the
            // walk at the top level.
            if (hKeyMacro.data.type != 0)
            {
                // A keyboard event with scan code 0 adds no node and makes no recursive call, so
                // the walk ends at that event.
                if (hKeyMacro.data.union.ki.wScan != 0)
                {
                    if (hKeyMacro.data.union.ki.dwFlags % 2 == 0)
                    {
                        var keyMapInfo = new KeyMap();
                        String sKey = null;
                        // dwFlags picks which KeyMap table names the scan code; 0 uses Type_0, 2
                        // uses Type_1, 4 uses Type_2, and any other even value is shown as Unknow.
                        switch (hKeyMacro.data.union.ki.dwFlags)
                        {
                            case 0:
                                sKey = keyMapInfo.Type_0[hKeyMacro.data.union.ki.wScan];
                                break;
                            case 2:
                                sKey = keyMapInfo.Type_1[hKeyMacro.data.union.ki.wScan];
                                break;
                            case 4:
                                sKey = keyMapInfo.Type_2[hKeyMacro.data.union.ki.wScan];
                                break;
                            default:
                                sKey = "Unknow";
                                break;
                        }

                        if (treeNode == null)
                        {
                            // Top-level nodes are always inserted at position 1, just below the
                            // root, after the recursion has already inserted every later top-level
                            // node there, so the final order follows event order: for presses A
                            // then B, B is inserted first, then A goes above it.
                            int iNode = 1;
                            var ParentNode = new TreeNode(sKey);
                            ParentNode.Tag = strTag;
                            // The recursion fills ParentNode's children and inserts all later
                            // top-level nodes before this node itself is converted and inserted.
                            Record_Key_Tree_AddNode(tree, KeyMacros, ParentNode, index);

                            if (iDelayTime > 0)
                            {
                                var DelayNode = new TreeNode(sDelayTime);
                                DelayNode.Tag = strTag;
                                // Inserting the delay at 1 and the key at 2 keeps the delay
                                // directly above its key.
                                tree.Items.Insert(iNode++, Record_Key_Tree_Node_ConvertToWpf(DelayNode));
                            }

                            tree.Items.Insert(iNode, Record_Key_Tree_Node_ConvertToWpf(ParentNode));
                        }
                        else
                        {
                            if (iDelayTime > 0)
                            {
                                var DelayNode = new TreeNode(sDelayTime);
                                DelayNode.Tag = strTag;
                                treeNode.Nodes.Add(DelayNode);
                            }

                            var Node = new TreeNode(sKey);
                            Node.Tag = strTag;
                            treeNode.Nodes.Add(Node);

                            // The node just added becomes the parent, so the next press before a
                            // release nests under it.
                            Record_Key_Tree_AddNode(tree, KeyMacros, treeNode.Nodes[treeNode.Nodes.Count - 1], index);
                        }
                    }
                    else if (hKeyMacro.data.union.ki.dwFlags % 2 == 1)
                    {
                        if (treeNode != null)
                        {
                            // A release climbs one level; for a top-level node Parent is null, so
                            // the next press starts a new top-level group; a release with no
                            // current node ends the walk.
                            Record_Key_Tree_AddNode(tree, KeyMacros, treeNode.Parent, index);
                        }
                    }
                }
            }
            else
            {
                Record_Key_Tree_AddNode(tree, KeyMacros, null, index);
            }
        }

        private void Record_Key_Tree_CreateRootNode(TreeView tree)
        {
            // The root always sits at index 0 and every other item is inserted after it, which is
            // why callers insert at position 1.
            tree.Items.Clear();
            // Create item A - Root
            TreeNode ParentNode = new TreeNode("        ");
            // Tag -1 marks the root: the right-click handler skips it, and on stop it selects
            // joining instead of replacing.
            ParentNode.Tag = "-1";
            ParentNode.ToolTipText = "Add new key macro";
            tree.Items.Insert(0, Record_Key_Tree_Node_ConvertToWpf(ParentNode));            
        }

        private void Record_Key_Tree_DefaultTree(TreeView tree)
        {
            // Shown whenever there is no macro: the root plus one placeholder that
            // Record_Key_Tree_Node_ConvertToWpf selects because its text is the default key name.
            Record_Key_Tree_CreateRootNode(tree);

            // create first child
            var DefaultNode = new TreeNode(Configuration.GetDefaultKeyName());
            DefaultNode.Tag = "0";
            DefaultNode.ToolTipText = "Please click record button";
            tree.Items.Insert(1, Record_Key_Tree_Node_ConvertToWpf(DefaultNode));
        }

        /// <summary>
        /// Rebuilds the tree from scratch, so each call discards the previous nodes.
        /// </summary>
        private void Record_Key_Tree_Create_With_Macro(TreeView tree, MacroEvent[] KeyMacros)
        {
            Record_Key_Tree_CreateRootNode(tree);
            Record_Key_Tree_AddNode(tree, KeyMacros, null, 0);
        }

        /// <summary>
        /// Reads exactly the marshaled size of the structure with a single Read call; bytes that
        /// call does not fill stay zero, then the buffer is copied to unmanaged memory because
        /// Marshal.PtrToStructure works from a pointer.
        /// </summary>
        internal static StructureType Record_Key_ReadFromStructure<StructureType>(Stream Stream) where StructureType : struct
        {
            var binarySize = Marshal.SizeOf(typeof(StructureType));
            var binary = new byte[binarySize];
            Stream.Read(binary, 0, binarySize);

            IntPtr ptrBinary = Marshal.AllocHGlobal(binarySize);
            Marshal.Copy(binary, 0, ptrBinary, binarySize);
            // Fixed arrays marked ByValArray come back as new managed arrays, so changing the
            // returned structure does not affect the source bytes.
            var Structure = (StructureType)Marshal.PtrToStructure(ptrBinary, typeof(StructureType));

            Marshal.FreeHGlobal(ptrBinary);
            return Structure;
        }

        /// <summary>
        /// Marshals the structure into temporary unmanaged memory, copies the bytes out, frees the
        /// memory, and writes the bytes to the stream.
        /// </summary>
        internal static void Record_Key_WriteToStructure(object Structure, Stream Stream)
        {
            var binarySize = Marshal.SizeOf(Structure);
            var binary = new byte[binarySize];
            IntPtr ptrStructure = Marshal.AllocHGlobal(binarySize);

            Marshal.StructureToPtr(Structure, ptrStructure, true);
            Marshal.Copy(ptrStructure, binary, 0, binarySize);
            Marshal.FreeHGlobal(ptrStructure);
            Stream.Write(binary, 0, binarySize);
        }

        private KeyMacro Record_Key_BinaryToStructure(byte[] binary)
        {
            // Turns serialized macro bytes into a KeyMacro; every read and edit in this window
            // goes through this and Record_Key_StructureToBinary.
            return Record_Key_ReadFromStructure<KeyMacro>(new MemoryStream(binary));
        }

        private byte[] Record_Key_StructureToBinary(KeyMacro Macro)
        {
            // Always returns an array the full size of KeyMacro, whatever the event count.
            var binarySize = Marshal.SizeOf(typeof(KeyMacro));
            var binary = new byte[binarySize];
            Record_Key_WriteToStructure(Macro, new MemoryStream(binary));

            return binary;
        }

        /// <summary>
        /// Combines two macros: events of NewBinary keep their places and the events of
        /// m_bActionKey follow them, while the header, including the description, comes from
        /// NewBinary.
        /// </summary>
        private byte[] Record_Key_Tree_AddKey(byte[] NewBinary)
        {
            if (NewBinary == null)
            {
                return null;
            }

            KeyMacro NewMacro = Record_Key_BinaryToStructure(NewBinary);
            KeyMacro OldMacro = Record_Key_BinaryToStructure(m_bActionKey);
            int iMove = 0;

            // Copying stops at MAX_KEY_MACRO or when the old events run out; for example, 4 new
            // and 6 old events give new events 0 to 3 and old events at 4 to 9.
            for (int index = NewMacro.dwEventCount; index < MAX_KEY_MACRO; index++)
            {
                if (iMove >= OldMacro.dwEventCount)
                {
                    break;
                }
                // Only type, delay, scan code, flags and extra info are carried over; wVk and the
                // three state bytes of copied entries keep whatever the new buffer held there.
                NewMacro.Event[index].data.type = OldMacro.Event[iMove].data.type;
                NewMacro.Event[index].data.union.ki.time = OldMacro.Event[iMove].data.union.ki.time;
                NewMacro.Event[index].data.union.ki.wScan = OldMacro.Event[iMove].data.union.ki.wScan;
                NewMacro.Event[index].data.union.ki.dwFlags = OldMacro.Event[iMove].data.union.ki.dwFlags;
                NewMacro.Event[index].data.union.ki.dwExtraInfo = OldMacro.Event[iMove].data.union.ki.dwExtraInfo;
                iMove++;
            }

            //update event count
            NewMacro.dwEventCount = (NewMacro.dwEventCount + OldMacro.dwEventCount > MAX_KEY_MACRO) ? MAX_KEY_MACRO : (NewMacro.dwEventCount + OldMacro.dwEventCount);

            return Record_Key_StructureToBinary(NewMacro);
        }

        /// <summary>
        /// Deletes iNodeCount keys starting at event iNodeIndex, working on raw bytes; each key
        /// counts as two events, a press and a release, so the range is assumed to hold whole
        /// pairs.
        /// </summary>
        private byte[] Record_Key_Tree_DeleteKey(int iNodeIndex, byte[] binary, int iNodeCount)
        {
            if (binary == null)
            {
                return null;
            }

            KeyMacro Macro = Record_Key_BinaryToStructure(binary);

            int iMacroSize = Marshal.SizeOf(typeof(KeyMacro));
            // Byte offset just past the last used event: the full structure size minus the space
            // of the unused entries in Event.
            int iMacroSizeNormal = iMacroSize - Marshal.SizeOf(typeof(MacroEvent)) * (MAX_KEY_MACRO - Macro.dwEventCount);

            iNodeCount *= 2;
            int iNodeSize = Marshal.SizeOf(typeof(MacroEvent)) * iNodeCount;
            // iNewPosition is the byte offset of event iNodeIndex and iOldPosition that of the
            // first event after the removed range; for 10 events, deleting index 2 with one key
            // moves events 4 to 9 down to 2 to 7.
            int iNewPosition = iMacroSizeNormal - Marshal.SizeOf(typeof(MacroEvent)) * (Macro.dwEventCount - iNodeIndex);
            int iOldPosition = iMacroSizeNormal - Marshal.SizeOf(typeof(MacroEvent)) * (Macro.dwEventCount - (iNodeIndex + iNodeCount));//start node for removal
            int iClearPosition = iMacroSizeNormal - iNodeSize;

            // When the removed range ends exactly at the last used event, nothing follows it and
            // no move is needed; only the zeroing below runs.
            if (iNewPosition + iNodeSize < iMacroSizeNormal)
            {
                // The move writes into the array passed in, so m_bActionKey is changed in place
                // before a new array is returned.
                Buffer.BlockCopy(binary, iOldPosition, binary, iNewPosition, iMacroSizeNormal - iOldPosition);
            }

            // Zeroes the event slots vacated at the end of the used region, so entries past the
            // new count read as type 0 and the tree walk skips them.
            for (int index = iClearPosition; index < iMacroSizeNormal; index++)
            {
                Buffer.SetByte(binary, index, 0);
            }

            // The bytes are parsed again because the move changed them after the first parse.
            Macro = Record_Key_BinaryToStructure(binary);
            Macro.dwEventCount -= iNodeCount;

            // Deleting the last events returns null, which puts the dialog back to having no macro
            // and shows the default tree.
            if (Macro.dwEventCount == 0)
            {
                return null;
            }

            return Record_Key_StructureToBinary(Macro);
        }

        private byte[] Record_Key_Tree_UpdateKeyDelay(int iNode, int iDelay, byte[] binary)
        {
            if (binary == null)
            {
                return null;
            }

            KeyMacro Macro = Record_Key_BinaryToStructure(binary);
            // The delay is set on the press event at iNode, the same index that the delay node and
            // key node carry as Tag.
            Macro.Event[iNode].data.union.ki.time = iDelay;

            return Record_Key_StructureToBinary(Macro);
        }

        /// <summary>
        /// Dispatches one edit to its worker and returns the new bytes; eeaDeleteSubKey is not
        /// handled here, and callers turn it into eeaDeleteKey with a key count in iSize.
        /// </summary>
        private byte[] Record_Key_Tree_UpdateKeyTree(TreeView tree, int iNode, EEditorAction eAction, int iDelay, byte[] binary, int iSize = 1)
        {
            switch (eAction)
            {
                case EEditorAction.eeaAddKey:
                    return Record_Key_Tree_AddKey(binary);
                case EEditorAction.eeaDeleteKey:
                    return Record_Key_Tree_DeleteKey(iNode, binary, iSize);
                case EEditorAction.eeaUpdateDelay:
                    return Record_Key_Tree_UpdateKeyDelay(iNode, iDelay, binary);
            }

            // Any action without a case returns null, which callers store as the new macro.
            return null;
        }

        private void Record_Key_Tree_Initial(TreeView tree, byte[] binary)
        {
            if (binary == null)
            {
                return;
            }

            KeyMacro Macro = Record_Key_BinaryToStructure(binary);
            // Only versions 1 and 2 build a tree; any other version leaves it as cleared by the
            // caller, without even the root.
            switch (Macro.dwVersion)
            {
                case 1:
                case 2:
                    Record_Key_Tree_Create_With_Macro(tree, Macro.Event);
                    break;
            }
        }

        /// <summary>
        /// Copies a WinForms TreeNode, used here as a builder, and its children recursively into
        /// WPF TreeViewItems, keeping the text as Header and the string index as Tag.
        /// </summary>
        private TreeViewItem Record_Key_Tree_Node_ConvertToWpf(TreeNode node)
        {
            var newNode = new TreeViewItem();
            newNode.Tag = node.Tag;
            newNode.Header = node.Text;
            // Any node whose text contains the default key name is selected and focused, which
            // makes the placeholder selected when the default tree is shown.
            if (newNode.Header.ToString().Contains(Configuration.GetDefaultKeyName()))
            {
                newNode.IsSelected = true;
                newNode.Focus();
            }

            // Every item is expanded so nested key groups are visible without clicks.
            newNode.IsExpanded = true;

            foreach (var childNode in node.Nodes)
            {
                newNode.Items.Add(Record_Key_Tree_Node_ConvertToWpf((TreeNode)childNode));
            }

            return newNode;
        }

        private void Record_Key_TreeView_Reload()
        {
            // Clearing first ensures a macro with an unknown version leaves an empty tree rather
            // than stale items.
            this.Key_Editor_TreeView.Items.Clear();
            if (m_bActionKey != null)
            {
                Record_Key_Tree_Initial(Key_Editor_TreeView, m_bActionKey);
            }
            else
            {
                Record_Key_Tree_DefaultTree(Key_Editor_TreeView);
            }
        }

        private void Record_Key_TreeView_Loaded(object sender, RoutedEventArgs e)
        {
            Record_Key_TreeView_Reload();
        }

        /// <summary>
        /// Records the selection so stopping a recording can tell whether the root was chosen.
        /// </summary>
        private void Record_Key_TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

            var tree = sender as TreeView;
            if (tree.SelectedItem is TreeViewItem)
            {
                m_SelectedItem = tree.SelectedItem as TreeViewItem;
            }
        }

        private void Record_Key_Window_Info_Button_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag is passed to Info_Window as text, so each info button needs a Tag
            // set.
            Object tag = ((Button)sender).Tag;
            var Info = new Info_Window(tag.ToString(), true);
            Info.ShowInTaskbar = false;
            Info.ResizeMode = ResizeMode.NoResize;
            Info.Owner = Application.Current.MainWindow;
            Info.ShowDialog();
        }

        /// <summary>
        /// Parses the whole macro on each call; returns 0 when there is no macro.
        /// </summary>
        private int Get_Record_Key_DelayTime(int iNode)
        {
            if (m_bActionKey == null)
            {
                return 0;
            }

            KeyMacro Macro = Record_Key_BinaryToStructure(m_bActionKey);
            return Macro.Event[iNode].data.union.ki.time;
        }

        /// <summary>
        /// Opens the edit dialog for a clicked item and applies the chosen action to the macro,
        /// then rebuilds the tree.
        /// </summary>
        private void Record_Key_TreeViewItem_RightOrLeft_Click(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem selectedItem = e.Source as TreeViewItem;

            // Editing is blocked while recording so the stored bytes are not changed before the
            // recorded ones arrive.
            if (m_bRecording == true || selectedItem == null)
            {
                return;
            }

            selectedItem.IsSelected = true;
            // Marking the event handled stops it at this item, so a click on a nested item does
            // not open the dialog again for its parents.
            e.Handled = true;

            int iNode = Convert.ToInt32((String)selectedItem.Tag);
            if (m_bActionKey == null || iNode <= -1)
            {
                // root and default key 
                return;
            }

            // The dialog opens for delay nodes, for leaf keys, and for groups whose press has no
            // delay; clicking the header of a group whose press has a delay does nothing.
            if (selectedItem.Header.ToString().Contains((String)Application.Current.Resources["IDS_Record_Editor_Delay"])
                || !selectedItem.HasItems || Get_Record_Key_DelayTime(iNode) == 0)
            {
                var win = new Record_Key_Edit_Window(selectedItem.Header.ToString(), iNode, Get_Record_Key_DelayTime(iNode), selectedItem.HasItems);
                win.ShowInTaskbar = false;
                win.ResizeMode = ResizeMode.NoResize;
                win.Owner = Application.Current.MainWindow;
                // The grid stays disabled until the modal dialog returns, and it is enabled again
                // whether or not the edit is accepted.
                Record_Editor_Grid.IsEnabled = false;
                win.ShowDialog();

                if (win.DialogResult == true)
                {
                    // Get_Action returns an int that is compared with the enum values cast to int,
                    // so the two orderings must agree.
                    switch (win.Get_Action())
                    {
                        case (int)EEditorAction.eeaUpdateDelay:
                            {
                                m_bActionKey = Record_Key_Tree_UpdateKeyTree(this.Key_Editor_TreeView, iNode, EEditorAction.eeaUpdateDelay, Convert.ToInt32(win.Get_Delay_Time()), m_bActionKey);
                            }
                            break;
                        case (int)EEditorAction.eeaDeleteKey:
                            {
                                m_bActionKey = Record_Key_Tree_UpdateKeyTree(this.Key_Editor_TreeView, iNode, EEditorAction.eeaDeleteKey, Convert.ToInt32(win.Get_Delay_Time()), m_bActionKey);
                            }
                            break;
                        case (int)EEditorAction.eeaDeleteSubKey:
                            {
                                int iSubNode = 1;
                                if (selectedItem.HasItems)
                                {
                                    // Delay nodes are not events, so they are skipped. Keys
                                    // nested at any depth are counted, one is added for the group
                                    // key itself, and DeleteKey doubles the total into events.
                                    // Example: a group with two keys removes 6 events.
                                    var nodes = selectedItem.Items.Cast<TreeViewItem>().ToList();
                                    for (int index = 0; index < nodes.Count; index++)
                                    {
                                        TreeViewItem node = nodes[index];
                                        // Children are appended to the list while it is being
                                        // walked, and Count is read on each pass, so nested items
                                        // at every depth are visited breadth-first.
                                        nodes.AddRange(node.Items.Cast<TreeViewItem>());
                                        if (node.Header.ToString().Contains((String)Application.Current.Resources["IDS_Record_Editor_Delay"]))
                                        {
                                            continue;
                                        }

                                        iSubNode++;
                                    }
                                }

                                m_bActionKey = Record_Key_Tree_UpdateKeyTree(this.Key_Editor_TreeView, iNode, EEditorAction.eeaDeleteKey, Convert.ToInt32(win.Get_Delay_Time()), m_bActionKey, iSubNode);
                            }
                            break;
                    }
                    Record_Key_TreeView_Reload();
                }

                Record_Editor_Grid.IsEnabled = true;
            }
        }

        /// <summary>
        /// Adds a press (dwFlags 0) and a release (dwFlags 1) with zero delay for each key-down, so
        /// live keys never nest, and auto-repeated key-downs add one pair each; the whole tree is
        /// then rebuilt from the live macro.
        /// </summary>
        private void Record_Key_Tree_UpdateKeyTree_RealTime(UInt16 key)
        {
            // Both events must fit: with 255 events already used, the key is dropped rather than
            // storing a press without its release.
            if (m_bRecording == true && m_RealTime_Macro.dwEventCount + 2 <= MAX_KEY_MACRO)
            {
                m_RealTime_Macro.Event[m_RealTime_Macro.dwEventCount].data.type = INPUT_KEYBOARD;
                m_RealTime_Macro.Event[m_RealTime_Macro.dwEventCount].data.union.ki.wScan = key;
                m_RealTime_Macro.Event[m_RealTime_Macro.dwEventCount].data.union.ki.dwFlags = 0;
                m_RealTime_Macro.Event[m_RealTime_Macro.dwEventCount++].data.union.ki.time = 0;

                m_RealTime_Macro.Event[m_RealTime_Macro.dwEventCount].data.type = INPUT_KEYBOARD;
                m_RealTime_Macro.Event[m_RealTime_Macro.dwEventCount].data.union.ki.wScan = key;
                m_RealTime_Macro.Event[m_RealTime_Macro.dwEventCount].data.union.ki.dwFlags = 1;
                m_RealTime_Macro.Event[m_RealTime_Macro.dwEventCount++].data.union.ki.time = 0;

                Record_Key_Tree_Create_With_Macro(this.Key_Editor_TreeView, m_RealTime_Macro.Event);
            }
        }

        /// <summary>
        /// While recording, replaces the tree with the root and a single node showing sKey.
        /// </summary>
        private void Record_Key_Tree_UpdateOneKey_RealTime(String sKey)
        {
            if (m_bRecording == true)
            {
                Record_Key_Tree_CreateRootNode(Key_Editor_TreeView);

                // create first child
                var DefaultNode = new TreeNode(sKey);
                Key_Editor_TreeView.Items.Insert(1, Record_Key_Tree_Node_ConvertToWpf(DefaultNode));
            }
        }

        private void Record_Key_Button_OnKeyDownHandler(Object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        /// <summary>
        /// Read only when recording stops; changing it afterwards does not alter delays already
        /// stored.
        /// </summary>
        private void Record_TimeDelay_Checked(object sender, RoutedEventArgs e)
        {
            m_bTimeDelay = true;
        }

        private void Record_TimeDelay_UnChecked(object sender, RoutedEventArgs e)
        {
            m_bTimeDelay = false;
        }

        #endregion
        #region public_variables
        /// <summary>
        /// Editing actions on a recorded macro
        /// </summary>
        public enum EEditorAction
        {
            /// <summary>
            /// Values run 0 to 3 in declaration order, and the edit window's action numbers are
            /// compared with them as ints, so reordering changes which edit is applied.
            /// </summary>
            eeaAddKey,
            eeaDeleteKey,
            eeaDeleteSubKey,
            eeaUpdateDelay,
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct KeyMacro
        {
            /// <summary>
            /// Field order and types must match the serialized bytes; the three Int32 fields before
            /// wcDescription make up the 12 bytes that Get_Key_Action skips.
            /// </summary>
            public Int32 dwVersion;
            /// <summary>
            /// Number of used entries in Event; the entries after them are zero after a deletion or
            /// in a fresh macro.
            /// </summary>
            public Int32 dwEventCount;
            public Int32 dwLocalizedTextID;
            /// <summary>
            /// MAX_DESCRIPTION_LENGTH(64)
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DESCRIPTION_LENGTH)]
            public ushort[] wcDescription;
            public Int32 dwType;
            public UInt64 ulLocale;
            public UInt16 ulLang;
            /// <summary>
            /// MAX_KEY_MACRO(256)
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_KEY_MACRO)]
            public MacroEvent[] Event;
        }

        /// <summary>
        /// Marshal.SizeOf of this type is the step between events that Record_Key_Tree_DeleteKey
        /// uses to compute byte offsets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4, Size = 48)]
        public struct MacroEvent
        {
            public Byte ucKeyState;
            public Byte ucShiftState;
            public Byte ucCapsLockState;
            public SynINPUT data;
        }

        public struct SynKEYBDINPUT
        {
            public UInt16 wVk;
            /// <summary>
            /// Scan code of the key; the tree uses it as the index into the KeyMap tables.
            /// </summary>
            public UInt16 wScan;
            /// <summary>
            /// In this window even values mark a press and odd values a release.
            /// </summary>
            public Int32 dwFlags;
            /// <summary>
            /// Delay in milliseconds before the event, shown as the delay node above its key.
            /// </summary>
            public Int32 time;
            public UInt64 dwExtraInfo;
        }
        public struct SynMOUSEINPUT
        {
            public Int32 dx;
            public Int32 dy;
            public Int32 mouseData;
            public Int32 dwFlags;
            public Int32 time;
            public UInt64 dwExtraInfo;
        }
        public struct SynHARDWAREINPUT
        {
            public Int16 wParamL;
            public Int16 wParamH;
            public Int32 uMsg;
        }

        /// <summary>
        /// The three input kinds share offset 0; this window reads and writes only ki.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct UnionArray
        {
            [FieldOffset(0)]
            public SynHARDWAREINPUT hi;
            [FieldOffset(0)]
            public SynKEYBDINPUT ki;
            [FieldOffset(0)]
            public SynMOUSEINPUT mi;
        }

        public struct SynINPUT
        {
            /// <summary>
            /// Recorded events use INPUT_KEYBOARD; entries with type 0 are skipped by the tree
            /// walk.
            /// </summary>
            public Int32 type;
            public UnionArray union;
        }

        internal const int INPUT_MOUSE = 0;
        internal const int INPUT_KEYBOARD = 1;
        internal const int INPUT_HARDWARE = 2;
        internal const int MAX_DESCRIPTION_LENGTH = 64;
        /// <summary>
        /// Each live key takes two events, so at most 128 keys fit in one macro.
        /// </summary>
        internal const int MAX_KEY_MACRO = 256;
        /// <summary>
        /// Limit in seconds checked on each timer tick.
        /// </summary>
        internal const int MAX_RECORD_TIME = 120;
        #endregion
    }
}
