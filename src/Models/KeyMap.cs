namespace Welberex.GameSuite.Models
{
    /// <summary>
    /// Names of the keyboard scan codes (set 1) as the macro tree shows them. Type_0 holds the
    /// plain codes, Type_1 the E0-prefixed ones and Type_2 the E1-prefixed one. A code without a
    /// name reads as "".
    /// </summary>
    public class KeyMap
    {
        internal const int MAX_SCAN_CODE = 256;

        public string[] Type_0 { get; } = new string[MAX_SCAN_CODE];
        public string[] Type_1 { get; } = new string[MAX_SCAN_CODE];
        public string[] Type_2 { get; } = new string[MAX_SCAN_CODE];

        public KeyMap()
        {
            for (int index = 0; index < MAX_SCAN_CODE; index++)
            {
                Type_0[index] = Type_1[index] = Type_2[index] = "";
            }

            // Plain codes 0x01 to 0x58, in code order.
            string[] plain =
            {
                "Esc", "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "-", "=", "Backspace",
                "Tab", "Q", "W", "E", "R", "T", "Y", "U", "I", "O", "P", "[", "]", "Enter",
                "Ctrl", "A", "S", "D", "F", "G", "H", "J", "K", "L", ";", "'", "`",
                "Shift", "\\", "Z", "X", "C", "V", "B", "N", "M", ",", ".", "/", "Right Shift",
                "Num *", "Alt", "Space", "Caps Lock",
                "F1", "F2", "F3", "F4", "F5", "F6", "F7", "F8", "F9", "F10",
                "Num Lock", "Scroll Lock",
                "Num 7", "Num 8", "Num 9", "Num -", "Num 4", "Num 5", "Num 6", "Num +",
                "Num 1", "Num 2", "Num 3", "Num 0", "Num .", "", "", "\\", "F11", "F12"
            };
            plain.CopyTo(Type_0, 0x01);

            Type_1[0x1C] = "Num Enter";
            Type_1[0x1D] = "Right Ctrl";
            Type_1[0x35] = "Num /";
            Type_1[0x37] = "Print Screen";
            Type_1[0x38] = "Right Alt";
            Type_1[0x47] = "Home";
            Type_1[0x48] = "Up";
            Type_1[0x49] = "Page Up";
            Type_1[0x4B] = "Left";
            Type_1[0x4D] = "Right";
            Type_1[0x4F] = "End";
            Type_1[0x50] = "Down";
            Type_1[0x51] = "Page Down";
            Type_1[0x52] = "Insert";
            Type_1[0x53] = "Delete";
            Type_1[0x5B] = "Left Windows";
            Type_1[0x5C] = "Right Windows";
            Type_1[0x5D] = "Menu";

            Type_2[0x1D] = "Pause";
        }
    }
}
