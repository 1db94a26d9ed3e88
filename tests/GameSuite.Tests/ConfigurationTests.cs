/*
 * Checks Configuration against the real current-user registry key and the roaming application-data
 * folder. Settings are written, saved to profile files, overwritten and loaded back, and profiles
 * are listed and deleted. Key strokes are captured into a macro buffer, and flag bits are tested.
 * xUnit builds a new instance for each test, so the constructor refuses to run when either
 * location already exists, and Dispose deletes both afterwards. All tests share the Configuration
 * singleton; FindProfiles and SaveDefaults wrap calls the tests repeat.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using TouchpadDriver;
using Welberex.GameSuite.Models;
using Welberex.GameSuite.SystemAccess;
using Xunit;

namespace Welberex.GameSuite.Tests
{
    /// <summary>
    /// Runs Configuration as the windows call it, on the real registry key and profile folder.
    /// Both must be absent before each test, and each test removes them again.
    /// </summary>
    public class ConfigurationTests : IDisposable
    {
        /// <summary>
        /// Dispose deletes this key with its whole subtree, so the constructor's check keeps
        /// existing data from being wiped.
        /// </summary>
        private const string VENDOR_KEY = @"Software\Welberex";
        // MainWindow looks for up to this many profiles.
        private const int MAX_PROFILE = 100;
        /// <summary>
        /// The roaming application-data folder where profile files land; it is removed recursively
        /// after each test.
        /// </summary>
        private static readonly string s_sVendorFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Welberex");
        private readonly Configuration m_Config = Configuration.Instance;

        public ConfigurationTests()
        {
            // OpenSubKey returns null when the key is absent, so a non-null key or an existing
            // folder means Dispose would destroy data.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(VENDOR_KEY))
            {
                if (key != null || Directory.Exists(s_sVendorFolder))
                {
                    throw new InvalidOperationException("The program's registry key or profile folder already exists; the tests leave it alone.");
                }
            }
        }

        public void Dispose()
        {
            // The false argument makes a missing key no error, as when a test fails before
            // anything is written.
            Registry.CurrentUser.DeleteSubKeyTree(VENDOR_KEY, false);
            if (Directory.Exists(s_sVendorFolder))
            {
                Directory.Delete(s_sVendorFolder, true);
            }
        }

        private string[] FindProfiles()
        {
            // FindSynaProfiles fills at most MAX_PROFILE slots; those it leaves null are dropped,
            // so two saved profiles give a two-element array.
            string[] pszProfiles = new string[MAX_PROFILE];
            m_Config.FindSynaProfiles(pszProfiles, MAX_PROFILE);
            return pszProfiles.Where(sProfile => sProfile != null).ToArray();
        }

        private void SaveDefaults()
        {
            // Writes the factory zones, scroll-and-zoom and gesture groups with the true flag, the
            // same flag that makes GetSmartBarGestureSettings report the application "All".
            m_Config.SaveSmartBarSettings(m_Config.GetDefaultSmartBarZones(), true);
            m_Config.SaveSmartBarSettings(m_Config.GetDefaultSmartBarScrollAndZoom(), true);
            m_Config.SaveSmartBarSettings(m_Config.GetDefaultSmartBarGestureSettings(), true);
        }

        [Fact]
        public void A_profile_saved_to_a_file_loads_back_with_its_name_and_application()
        {
            SmartBarZones zones = new SmartBarZones { iZonesNumber = 2 };
            zones.Zones.Add(new Press_Zone_Content { sActionName = "Jump", iZoneSize = 40, bZoneAction = new byte[] { 1, 2, 3 }, iZoneRecordTime = 3 });
            zones.Zones.Add(new Press_Zone_Content { sActionName = "Crouch", iZoneSize = 100 });
            SmartBarScrollAndZoom scroll = new SmartBarScrollAndZoom { b1FVerticalScrollingOn = true, b1FVerticalScrollingDirReverse = true, bZoomOn = true, iScrollSpeed = 60 };
            SmartBarGestureSettings gesture = new SmartBarGestureSettings { bSwipeLeftEnabled = true, bSwipeLeftAction = new byte[] { 9, 8 }, iSwipeSensitivity = 15 };

            // Saved over the factory defaults, so switches that were on must turn off.
            SaveDefaults();
            m_Config.SetCurrentAppSettings("Racer", "racer.exe");
            m_Config.SaveCurrentAppSettings();
            m_Config.SaveSmartBarSettings(zones, false);
            m_Config.SaveSmartBarSettings(scroll, false);
            m_Config.SaveSmartBarSettings(gesture, false);
            // Returns the identifier of the stored profile file, which FindProfiles lists and
            // LoadFileToRegistry takes; the second argument is the name LoadFileToRegistry hands
            // back.
            string sProfile = m_Config.SaveRegistryToFile("Racing14-05-03-12-14-2026", "Racing");

            // Overwrite the stored settings, so that only the file can bring them back.
            SaveDefaults();
            m_Config.SetCurrentAppSettings(null, null);
            m_Config.SaveCurrentAppSettings();
            // The OSD file written here is not listed by FindProfiles, since the assertions below
            // expect exactly one profile.
            m_Config.SaveOSDRegistryToFile("Default_OSD_Profile");

            Assert.StartsWith("User", sProfile);
            Assert.Equal(new[] { sProfile }, FindProfiles());
            Assert.Equal("Racing", m_Config.LoadFileToRegistry(sProfile));

            string sAppName = string.Empty;
            SmartBarZones loadedZones = m_Config.GetSmartBarZones(false, ref sAppName);
            Assert.Equal("Racer", sAppName);
            Assert.Equal(2, loadedZones.iZonesNumber);
            Assert.Equal(new[] { "Jump", "Crouch" }, loadedZones.Zones.Select(zone => zone.sActionName));
            Assert.Equal(new[] { 40, 100 }, loadedZones.Zones.Select(zone => zone.iZoneSize));
            Assert.Equal(new byte[] { 1, 2, 3 }, loadedZones.Zones[0].bZoneAction);
            // The Crouch zone was given no action, so its action loads back as null rather than as
            // an empty array.
            Assert.Null(loadedZones.Zones[1].bZoneAction);
            Assert.Equal(3, loadedZones.Zones[0].iZoneRecordTime);

            SmartBarScrollAndZoom loadedScroll = m_Config.GetSmartBarScrollAndZoom();
            // The horizontal switches were never set on the saved object, so they load from the
            // file as false.
            Assert.Equal(new[] { true, true, false, false, true },
                         new[] { loadedScroll.b1FVerticalScrollingOn, loadedScroll.b1FVerticalScrollingDirReverse, loadedScroll.b1FHorizontalScrollingOn, loadedScroll.b1FHorizontalScrollingDirReverse, loadedScroll.bZoomOn });
            Assert.Equal(60, loadedScroll.iScrollSpeed);

            // The default profile's application is "All", whatever is stored.
            SmartBarGestureSettings loadedGesture = m_Config.GetSmartBarGestureSettings(true, ref sAppName);
            Assert.Equal("All", sAppName);
            // Only bSwipeLeftEnabled was set on the saved gesture object; every other switch must
            // load as false, whatever the defaults held.
            Assert.Equal(new[] { false, false, false, false, false, true, false },
                         new[] { loadedGesture.bPreprogramEnabled, loadedGesture.bTextEditorEnabled, loadedGesture.bInputMethodEditorlEnabled, loadedGesture.bRightClickMenuEnabled, loadedGesture.bWindowSearchEnabled, loadedGesture.bSwipeLeftEnabled, loadedGesture.bSwipeRightEnabled });
            Assert.Equal(new byte[] { 9, 8 }, loadedGesture.bSwipeLeftAction);
            Assert.Null(loadedGesture.bSwipeRightAction);
            Assert.Equal(15, loadedGesture.iSwipeSensitivity);
        }

        [Fact]
        public void The_first_run_has_every_switch_off_and_the_switches_are_kept()
        {
            // With no key stored yet, the status getter falls back to every switch off.
            SmartBarStatus status = m_Config.GetDefaultSmartBarStatus();
            Assert.False(status.bSmartBarEnabled || status.bMultiProfileEnabled || status.bAutoProfileEnabled);

            m_Config.SaveSmartBarStatus(new SmartBarStatus { bSmartBarEnabled = true, bMultiProfileEnabled = true });

            // The same getter now returns the stored status; bAutoProfileEnabled stays false
            // because the saved object left it unset.
            status = m_Config.GetDefaultSmartBarStatus();
            Assert.Equal(new[] { true, true, false }, new[] { status.bSmartBarEnabled, status.bMultiProfileEnabled, status.bAutoProfileEnabled });
        }

        [Fact]
        public void Deleting_a_profile_removes_its_file_and_deleting_all_data_keeps_only_the_switches()
        {
            m_Config.SaveSmartBarStatus(new SmartBarStatus { bMultiProfileEnabled = true });
            m_Config.SaveSmartBarSettings(new SmartBarScrollAndZoom { iScrollSpeed = 80 }, false);
            string sFirst = m_Config.SaveRegistryToFile("First01-00-00-01-01-2026", "First");
            string sSecond = m_Config.SaveRegistryToFile("Second01-00-00-01-01-2026", "Second");
            // The second profile is made active so the test can see that DeleteAllData clears the
            // active profile.
            m_Config.SetActiveProfile(sSecond);

            m_Config.DeleteProfileToFile(sFirst);
            Assert.Equal(new[] { sSecond }, FindProfiles());

            m_Config.DeleteAllData();
            // FindSynaProfiles returns false when it finds no profile file.
            Assert.False(m_Config.FindSynaProfiles(new string[MAX_PROFILE], MAX_PROFILE));
            Assert.Equal("", m_Config.GetActiveProfile());
            // The scroll speed of 80 saved earlier is gone, and reading the settings gives the
            // factory value again.
            Assert.Equal(m_Config.GetDefaultSmartBarScrollAndZoom().iScrollSpeed, m_Config.GetSmartBarScrollAndZoom().iScrollSpeed);
            // The multi-profile switch, saved before the profiles, survives DeleteAllData.
            Assert.True(m_Config.GetDefaultSmartBarStatus().bMultiProfileEnabled);
        }

        [Fact]
        public void A_captured_macro_holds_the_strokes_and_the_description_written_into_it()
        {
            // Recording into slot 1 starts here; slot 2 is never recorded, so GetRecordKeyMacro(2)
            // gives null.
            m_Config.SetRecordKeyMacroStatus(1, true);
            // The four strokes press a key, press and release an E0-flagged key, then release the
            // first key.
            DeviceConnection.KeyStroke(0x1D, 0, 1000);
            DeviceConnection.KeyStroke(0x48, DeviceConnection.KEY_E0, 1250);
            DeviceConnection.KeyStroke(0x48, DeviceConnection.KEY_E0 | DeviceConnection.KEY_BREAK, 1300);
            DeviceConnection.KeyStroke(0x1D, DeviceConnection.KEY_BREAK, 1400);
            m_Config.SetRecordKeyMacroStatus(1, false);
            // Sent after recording stops, so it must not be stored: the count at byte 4 stays 4.
            DeviceConnection.KeyStroke(0x39, 0, 1500);

            Assert.Null(m_Config.GetRecordKeyMacro(2));
            byte[] bMacro = m_Config.GetRecordKeyMacro(1);
            Assert.Equal(2, BitConverter.ToInt32(bMacro, 0));
            Assert.Equal(4, BitConverter.ToInt32(bMacro, 4));

            // Events start at byte 156, 48 bytes each: data.type at 4, ki.wScan at 14,
            // ki.dwFlags at 16 and ki.time at 20.
            int iEvent = 156 + 48;
            // The event at 156 + 48 is the second one, the E0 press of scan code 0x48; type 1
            // marks a keyboard event.
            Assert.Equal(1, BitConverter.ToInt32(bMacro, iEvent + 4));
            // Type_1 is the table for E0-flagged scan codes, where 0x48 reads as Up.
            Assert.Equal("Up", new KeyMap().Type_1[BitConverter.ToUInt16(bMacro, iEvent + 14)]);
            Assert.Equal(DeviceConnection.KEY_E0, BitConverter.ToInt32(bMacro, iEvent + 16));
            // Stored time is relative to the first stroke: 1250 - 1000 = 250.
            Assert.Equal(250, BitConverter.ToInt32(bMacro, iEvent + 20));

            // As Record_Key_Window.Get_Key_Action writes the name.
            byte[] overlay = new byte[64];
            // The name is UTF-16, copied into a zeroed 64-byte buffer, so the bytes after "Look
            // up" are zero.
            Encoding.Unicode.GetBytes("Look up").CopyTo(overlay, 0);
            // The name fills bytes 12 to 75 of the macro, after the two header counts and before
            // the events at 156.
            overlay.CopyTo(bMacro, 12);
            Assert.Equal("Look up", m_Config.GetKeyMacroName(bMacro));
            // A null macro gives an empty name rather than an exception.
            Assert.Equal("", m_Config.GetKeyMacroName(null));
        }

        [Fact]
        public void GetFlagValue_needs_every_bit_of_the_flag()
        {
            // GetFlagValue is true only when every bit of the flag is set in the value: 0x15 is
            // binary 10101, so it covers 0x04 and 0x05.
            Assert.True(0x15.GetFlagValue(0x04));
            Assert.True(0x15.GetFlagValue(0x05));
            // 0x06 needs bit 0x02, which 0x15 lacks.
            Assert.False(0x15.GetFlagValue(0x06));
            // A zero flag gives false rather than matching trivially.
            Assert.False(0x15.GetFlagValue(0));
            // 0x05 lacks bit 0x10.
            Assert.False(0x05.GetFlagValue(0x10));
        }
    }
}
