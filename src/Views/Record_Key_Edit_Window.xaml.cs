using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welberex.GameSuite.Views
{
    /// <summary>
    /// Interaction logic for Record_Key_Edit_Window.xaml
    /// </summary>
    public partial class Record_Key_Edit_Window : Window
    {
        /// <summary>
        /// 30 × 1000 gives the 30000 ms cap in TextChanged.
        /// </summary>
        internal const int MAX_MILLI_SEC_TIME = 1000;
        internal const int MAX_TICK_BASE = 1;
        internal const int MAX_SEC_TIME = 30;

        string m_sDelayTime { get; set; }
        int m_iAction { get; set; }
        bool m_bDDeleteSubKeyTree { get; set; }
        bool m_bDisableDeleteButon { get; set; }
        bool m_bDisableDelayTimeTextBox { get; set; }
        /// <summary>
        /// Stays 0 when the window closes without OK or Delete.
        /// </summary>
        public int Get_Action()
        {
            return m_iAction;
        }

        public string Get_Delay_Time()
        {
            return m_sDelayTime;
        }
        public Record_Key_Edit_Window(string sKey, int iNodeIndex, int iDelayTime, bool bIsParent)
        {
            if (sKey.Contains((String)Application.Current.Resources["IDS_Record_Editor_Delay"]))
            {
                // The second space-separated token must be the delay value. It reaches
                // the TextChanged check without passing the digit filter.
                String[] sDelayToken = sKey.Split(' ');
                m_sDelayTime = sDelayToken[1];
                m_bDisableDeleteButon = true;
            }
            else
            {
                // A non-delay step with a nonzero iDelayTime gets no delay box, so OK means
                // delete.
                if (iDelayTime != 0)
                {
                    m_bDisableDelayTimeTextBox = true;
                    m_bDisableDeleteButon = true;
                }
                // Parent nodes keep the delay box but lose the delete button.
                if (bIsParent)
                {
                    m_bDisableDeleteButon = true;
                }
            }

            Title = sKey;
            Title += " Key";

            InitializeComponent();
        }

        /// <summary>
        /// Set caret position to the end of textbox, highlight the text, and focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Record_Key_Edit_Time_TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox aTextBox = sender as TextBox;
            if (m_bDisableDelayTimeTextBox)
            {
                if (m_bDDeleteSubKeyTree)
                {
                    Editor_Action_Label.Content = (String)Application.Current.Resources["IDS_Record_Editor_Delete_All_SubKeys"];
                }
                else
                {
                    Editor_Action_Label.Content = (String)Application.Current.Resources["IDS_Record_Editor_Delete_Key"];
                }
                aTextBox.IsEnabled = false;
                aTextBox.Visibility = Visibility.Hidden;
            }
            else
            {
                // Assigning SelectedText raises TextChanged, which stores the value, so with no
                // parsed delay m_sDelayTime becomes "0".
                if (m_sDelayTime != null)
                {
                    aTextBox.SelectedText = m_sDelayTime;                    
                }
                else
                {
                    aTextBox.SelectedText = "0";                    
                }
                aTextBox.Focus();
            }
        }

        /// <summary>
        /// The action is an EEditorAction of Record_Key_Window: delete the key, delete all
        /// subkeys, or apply Get_Delay_Time.
        /// </summary>
        private void Record_Key_Edit_Ok_Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            if (m_bDisableDelayTimeTextBox)
            {
                if (m_bDDeleteSubKeyTree)
                {
                    m_iAction = (int)Record_Key_Window.EEditorAction.eeaDeleteSubKey;
                }
                else
                {
                    m_iAction = (int)Record_Key_Window.EEditorAction.eeaDeleteKey;
                }
            }
            else
            {
                m_iAction = (int)Record_Key_Window.EEditorAction.eeaUpdateDelay;

            }
            Close();
        }

        private void Record_Key_Edit_Delete_Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            if (m_bDDeleteSubKeyTree)
            {
                m_iAction = (int)Record_Key_Window.EEditorAction.eeaDeleteSubKey;
            }
            else
            {
                m_iAction = (int)Record_Key_Window.EEditorAction.eeaDeleteKey;
            }
            Close();
        }

        private void Record_Key_Edit_Delete_Button_Loaded(object sender, RoutedEventArgs e)
        {
            Button aButton = sender as Button;
            if (m_bDisableDeleteButon)
            {
                aButton.IsEnabled = false;
                aButton.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// this function is called before TextChanged()
        /// </summary>
        /// <param name="sender">TextBox control for Record Key Edit Window</param>
        /// <param name="e">PreviewTextInput event argument</param>
        private void Record_Key_Edit_Time_TextBox_Previewed(object sender, TextCompositionEventArgs e)
        {
            // Every character of the composed text must be a digit.
            if(!e.Text.All(Char.IsDigit))
            {
                e.Handled = true;
            }
        }

                /// <summary>
        /// this function is called after PreviewTextInput()
        /// </summary>
        /// <param name="sender">TextBox control for Record Key Edit Window</param>
        /// <param name="e">TextChanged event argument</param>
        private void Record_Key_Edit_Time_TextBox_textChanged(object sender, TextChangedEventArgs e)
        {
            TextBox edTextBox = sender as TextBox;
            // An emptied box keeps the last stored delay.
            if (edTextBox.Text.Length > 0)
            {
                int iDelayTime;
                bool bNumber = int.TryParse(edTextBox.Text, NumberStyles.None, CultureInfo.InvariantCulture, out iDelayTime);
                // Text that is not a plain number, such as a pasted word or a space, goes back to
                // the last stored delay.
                if (!bNumber && !edTextBox.Text.All(c => c >= '0' && c <= '9'))
                {
                    edTextBox.Text = m_sDelayTime;
                }
                // Values above 30000 ms are clamped, so a typed "45000" becomes "30000", and so
                // are digits past the int range. The assignment raises this handler again, which
                // then stores the clamped text.
                else if (!bNumber || iDelayTime > MAX_SEC_TIME * MAX_MILLI_SEC_TIME)
                {
                    edTextBox.Text = (MAX_SEC_TIME * MAX_MILLI_SEC_TIME).ToString();
                }
                m_sDelayTime = edTextBox.Text;
            }
        }
    }
}
