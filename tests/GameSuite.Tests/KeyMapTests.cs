/*
 * Checks KeyMap's three scan-code tables, Type_0, Type_1 and Type_2, by spot lookups. Code 0x1D
 * names different keys in Type_1 and Type_2, and 0x39 in Type_0 matches Configuration's default
 * key name. Unmapped codes give empty strings.
 */
using Welberex.GameSuite.Models;
using Welberex.GameSuite.SystemAccess;
using Xunit;

namespace Welberex.GameSuite.Tests
{
    public class KeyMapTests
    {
        [Fact]
        public void Scan_codes_read_as_the_macro_tree_names_them()
        {
            KeyMap keyMap = new KeyMap();

            Assert.Equal(Configuration.GetDefaultKeyName(), keyMap.Type_0[0x39]);
            Assert.Equal("Esc", keyMap.Type_0[0x01]);
            Assert.Equal("A", keyMap.Type_0[0x1E]);
            Assert.Equal("F12", keyMap.Type_0[0x58]);
            Assert.Equal("Right Ctrl", keyMap.Type_1[0x1D]);
            Assert.Equal("Delete", keyMap.Type_1[0x53]);
            Assert.Equal("Pause", keyMap.Type_2[0x1D]);
            Assert.Equal("", keyMap.Type_0[0x00]);
            Assert.Equal("", keyMap.Type_1[0x1E]);
        }
    }
}
