/*
 * Reads and writes the touchpad slider settings under the current user's registry, turns them into
 * XML profile files and back, and passes device calls on to a DeviceConnection. The zone, scroll
 * and gesture readers take their values from SETTINGS_KEY. When a marker value is missing, each of
 * them returns its factory default instead. The Save methods write to SETTINGS_KEY and the
 * SetCurrent methods write to CURRENT_KEY, and both go through the same WriteSettings overloads.
 * The scroll and gesture switches are single bits inside two integer values, and each write merges
 * them into the bits already stored. SaveRegistryToFile copies SETTINGS_KEY into a file, and
 * LoadFileToRegistry clears that key and rebuilds it from a file.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;
using Microsoft.Win32;
using TouchpadDriver;
using Welberex.GameSuite.Models;

namespace Welberex.GameSuite.SystemAccess
{
    /// <summary>
    /// The bridge between the windows and the touchpad driver. The settings the driver applies
    /// are kept under the program's registry key, profiles are files in a folder under the user's
    /// application data, and the device is reached through the driver's device API.
    /// </summary>
    public class Configuration
    {
        internal const string PRODUCT_NAME = "GameSuite";
        /// <summary>
        /// Every registry path in this class sits under the current user, except the .NET check.
        /// Settings and Current are subkeys of this root, so deleting their trees keeps the root's
        /// own values: the status switches, the vendor and title names, and ActiveProfile.
        /// </summary>
        internal const string ROOT_KEY_PATH = @"Software\Welberex\" + PRODUCT_NAME;
        /// <summary>
        /// SETTINGS_KEY holds the settings of the profile being saved, which the profile files
        /// mirror. CURRENT_KEY holds the settings the driver applies now.
        /// </summary>
        internal const string SETTINGS_KEY = ROOT_KEY_PATH + @"\Settings";
        internal const string CURRENT_KEY = ROOT_KEY_PATH + @"\Current";
        /// <summary>
        /// Profile files are named "User_..." so that MainWindow lists them; other files in the
        /// folder are not profiles.
        /// </summary>
        internal const string PROFILE_PREFIX = "User";
        /// <summary>
        /// Used both to build a profile's path and in the search pattern, so changing it leaves
        /// files saved earlier unlisted.
        /// </summary>
        internal const string PROFILE_EXTENSION = ".xml";
        /// <summary>
        /// GetStoredAppName returns this for the default profile, whatever AppName is stored.
        /// </summary>
        internal const string DEFAULT_APP_NAME = "All";
        /// <summary>
        /// The window class FindWindow looks for in GetSynTpEnh.
        /// </summary>
        internal const string DRIVER_WINDOW_CLASS = "TouchpadDriverWindow";
        /// <summary>
        /// KeyMacro keeps its 64-character description at byte 12.
        /// </summary>
        internal const int MACRO_DESCRIPTION_OFFSET = 12;
        /// <summary>
        /// The size is in bytes: 128 bytes of UTF-16 hold 64 characters, at bytes 12 to 139. That
        /// ends before the events, which DeviceConnection places from byte 156.
        /// </summary>
        internal const int MACRO_DESCRIPTION_SIZE = 128;
        /// <summary>
        /// Used only by the default builders; stored values are read back as they are.
        /// </summary>
        internal const int DEFAULT_SCROLL_SPEED = 20;
        internal const int DEFAULT_SWIPE_SENSITIVITY = 5;

        // Swipe switches, as bits of eei1FSliderFlickConfig.
        internal const int FLICK_PREPROGRAM = 0x01;
        /// <summary>
        /// Each flag is a single distinct bit, so SetFlagValue can clear and set one switch without
        /// touching the others. Bits above 0x40 are kept as read.
        /// </summary>
        internal const int FLICK_TEXT_EDITOR = 0x02;
        internal const int FLICK_INPUT_METHOD = 0x04;
        internal const int FLICK_RIGHT_CLICK = 0x08;
        internal const int FLICK_WINDOWS_SEARCH = 0x10;
        internal const int FLICK_SWIPE_LEFT = 0x20;
        internal const int FLICK_SWIPE_RIGHT = 0x40;

        /// <summary>
        /// FindWindow returns IntPtr.Zero when no top-level window has the class.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Resolved once, under the roaming application data folder. Nothing creates it here:
        /// WriteSettingsToFile creates it before saving, and GetProfileFiles treats a missing
        /// folder as no profiles.
        /// </summary>
        private static readonly string s_sProfileFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Welberex", PRODUCT_NAME, "Profiles");

        /// <summary>
        /// The one shared instance; every device call goes through whichever connection
        /// ReInitial_SynCom made last.
        /// </summary>
        public static Configuration Instance { get; } = new Configuration();

        /// <summary>
        /// DeviceConnection keeps its capture state in static fields, so replacing this connection
        /// does not reset a capture in progress.
        /// </summary>
        private DeviceConnection m_Device = new DeviceConnection();

        public static string GetDefaultKeyName()
        {
            // The same text KeyMap gives plain scan code 0x39.
            return "Space";
        }

        public static string GetProductName()
        {
            return PRODUCT_NAME;
        }

        /// <summary>
        /// Each subkey of this path is one application, with AppTitleName, AppExe, AppPath,
        /// AppUserModelId and AppPackageName.
        /// </summary>
        public static string GetOSDPath(string sName)
        {
            // The caller's name is appended as it is. The caller picks the hive and opens the key;
            // nothing here does.
            return @"Software\Welberex\OSD\" + sName;
        }

        public static string GetAppModelDataPath()
        {
            // Ends with a backslash so that the caller can append a package name directly.
            return @"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel\SystemAppData\";
        }

        public string GetDotNetVersion()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                // OpenSubKey returns null when the key does not exist, so this returns null then,
                // or when Version is not a string.
                return key?.GetValue("Version") as string;
            }
        }

        public string GetVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public bool IsOsWin8()
        {
            // 6.2 is Windows 8. Later Windows versions also compare greater or equal, as do the
            // 6.2 that OSVersion reports to processes without a compatibility manifest.
            return Environment.OSVersion.Version >= new Version(6, 2);
        }

        public IntPtr GetSynTpEnh()
        {
            // IntPtr.Zero means the driver's window is not open.
            return FindWindow(DRIVER_WINDOW_CLASS, null);
        }

        public string GetVendorName()
        {
            // Gives "" when the root key or the value is missing, or the value is not a string.
            return ReadString(ROOT_KEY_PATH, "VendorName");
        }

        public string GetTitleName()
        {
            return ReadString(ROOT_KEY_PATH, "TitleName");
        }

        //
        // Device API
        //
        public bool IsSmartBarDevice()
        {
            return m_Device.IsAttached();
        }

        public void ReInitial_SynCom()
        {
            // A fresh connection; the capture state, being static, carries over.
            m_Device = new DeviceConnection();
        }

        public void PersistState(int iType)
        {
            m_Device.PersistState(iType);
        }

        public void UpdateClientParameters()
        {
            m_Device.UpdateClientParameters();
        }

        public void SetRecordKeyMacroStatus(int iZone, bool bOn)
        {
            // Turning a capture on clears the earlier strokes and remembers the zone.
            // GetRecordKeyMacro returns data for that zone only after the capture is turned off.
            m_Device.SetCaptureStatus(iZone, bOn);
        }

        public byte[] GetRecordKeyMacro(int iZone)
        {
            // Null while capturing, for a zone other than the captured one, or when no strokes
            // were kept. Otherwise the result is 156 + 256 * 48 = 12444 bytes.
            return m_Device.GetCapturedMacro(iZone);
        }

        /// <summary>
        /// The description up to its first NUL, or "" for no macro.
        /// </summary>
        public string GetKeyMacroName(byte[] bMacro)
        {
            if (bMacro == null)
            {
                return "";
            }

            // Decodes 128 bytes from byte 12 as UTF-16LE; an array shorter than 140 bytes makes
            // GetString throw ArgumentOutOfRangeException.
            string sDescription = Encoding.Unicode.GetString(bMacro, MACRO_DESCRIPTION_OFFSET, MACRO_DESCRIPTION_SIZE);
            int iEnd = sDescription.IndexOf('\0');
            // For example, "Copy" followed by NULs gives "Copy". A macro built by GetCapturedMacro
            // leaves those bytes zero, so its name is "". With no NUL, all 64 characters come
            // back.
            return iEnd < 0 ? sDescription : sDescription.Substring(0, iEnd);
        }

        //
        // Status
        //
        public SmartBarStatus GetDefaultSmartBarStatus()
        {
            // OpenSubKey gives null for a missing root, and ReadInt then reads 0 for each switch
            // before ToBool.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ROOT_KEY_PATH))
            {
                return new SmartBarStatus
                {
                    bSmartBarEnabled = ReadInt(key, "SmartBarEnabled").ToBool(),
                    bMultiProfileEnabled = ReadInt(key, "MultiProfileEnabled").ToBool(),
                    bAutoProfileEnabled = ReadInt(key, "AutoProfileEnabled").ToBool()
                };
            }
        }

        public void SaveSmartBarStatus(SmartBarStatus status)
        {
            // CreateSubKey makes the root if it is missing and opens it writable.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ROOT_KEY_PATH))
            {
                key.SetValue("SmartBarEnabled", status.bSmartBarEnabled.ToInt());
                key.SetValue("MultiProfileEnabled", status.bMultiProfileEnabled.ToInt());
                key.SetValue("AutoProfileEnabled", status.bAutoProfileEnabled.ToInt());
            }
        }

        //
        // Factory defaults
        //
        public SmartBarZones GetDefaultSmartBarZones()
        {
            SmartBarZones zones = new SmartBarZones();
            zones.iZonesNumber = 1;
            // A single zone with Press_Zone_Content's own defaults; iZonesNumber must match
            // Zones.Count because the reader trusts ZonesNumber.
            zones.Zones.Add(new Press_Zone_Content());
            return zones;
        }

        public SmartBarScrollAndZoom GetDefaultSmartBarScrollAndZoom()
        {
            SmartBarScrollAndZoom scroll = new SmartBarScrollAndZoom();
            // The masks are set first so that the object carries the same bits the writer and
            // reader use. The reverse switches are not set and keep the type's defaults.
            SetScrollFlags(scroll);
            scroll.b1FVerticalScrollingOn = true;
            scroll.b1FHorizontalScrollingOn = true;
            scroll.bZoomOn = true;
            scroll.iScrollSpeed = DEFAULT_SCROLL_SPEED;
            return scroll;
        }

        public SmartBarGestureSettings GetDefaultSmartBarGestureSettings()
        {
            SmartBarGestureSettings gesture = new SmartBarGestureSettings();
            gesture.bPreprogramEnabled = true;
            gesture.bTextEditorEnabled = true;
            gesture.bInputMethodEditorlEnabled = true;
            gesture.bRightClickMenuEnabled = true;
            gesture.bWindowSearchEnabled = true;
            // The swipe left and right switches and actions are not set here.
            gesture.iSwipeSensitivity = DEFAULT_SWIPE_SENSITIVITY;
            return gesture;
        }

        //
        // Stored settings: Save writes the profile being saved, SetCurrent what the driver applies
        //
        public void SaveSmartBarSettings(SmartBarZones zones, bool bDefault)
        {
            // bDefault does not change what any of the three Save overloads writes; all of them
            // target SETTINGS_KEY.
            WriteSettings(SETTINGS_KEY, zones);
        }

        public void SaveSmartBarSettings(SmartBarScrollAndZoom scroll, bool bDefault)
        {
            WriteSettings(SETTINGS_KEY, scroll);
        }

        public void SaveSmartBarSettings(SmartBarGestureSettings gesture, bool bDefault)
        {
            WriteSettings(SETTINGS_KEY, gesture);
        }

        public void SetCurrentSmartBarSettings(SmartBarZones zones)
        {
            // Bits outside the switches are merged from the values already under CURRENT_KEY, not
            // from SETTINGS_KEY.
            WriteSettings(CURRENT_KEY, zones);
        }

        public void SetCurrentSmartBarSettings(SmartBarScrollAndZoom scroll)
        {
            WriteSettings(CURRENT_KEY, scroll);
        }

        public void SetCurrentSmartBarSettings(SmartBarGestureSettings gesture)
        {
            WriteSettings(CURRENT_KEY, gesture);
        }

        public void SetCurrentAppSettings(string sAppName, string sExeName)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(CURRENT_KEY))
            {
                // A null name deletes the value rather than storing "".
                SetOrDelete(key, "AppName", sAppName);
                SetOrDelete(key, "AppExe", sExeName);
            }
        }

        public void SaveCurrentAppSettings()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SETTINGS_KEY))
            {
                // The null default makes a value missing under Current delete its copy under
                // Settings, instead of writing "".
                SetOrDelete(key, "AppName", ReadString(CURRENT_KEY, "AppName", null));
                SetOrDelete(key, "AppExe", ReadString(CURRENT_KEY, "AppExe", null));
            }
        }

        public string GetStoredAppExe()
        {
            // Null when no application is stored with the settings.
            return ReadString(SETTINGS_KEY, "AppExe", null);
        }

        public SmartBarZones GetSmartBarZones(bool bDefault, ref string sAppName)
        {
            // The ref argument is updated before any zone is read: "All" for the default profile,
            // otherwise the stored AppName, otherwise the caller's own value.
            sAppName = GetStoredAppName(bDefault, sAppName);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SETTINGS_KEY))
            {
                // ZonesNumber is the marker: without it, the defaults are returned even if Zone
                // values exist.
                if (key?.GetValue("ZonesNumber") == null)
                {
                    return GetDefaultSmartBarZones();
                }

                SmartBarZones zones = new SmartBarZones();
                zones.iZonesNumber = ReadInt(key, "ZonesNumber");
                // Zones are numbered from 1, so a ZonesNumber of 3 reads Zone1 to Zone3. A missing
                // size or record time reads as 0, and a missing action reads as null.
                for (int index = 1; index <= zones.iZonesNumber; index++)
                {
                    Press_Zone_Content zone = new Press_Zone_Content();
                    // The new zone's own sActionName is the fallback, so a missing name keeps the
                    // constructor's value. A stored value that is not a string throws
                    // InvalidCastException.
                    zone.sActionName = (string)key.GetValue("Zone" + index + "Name", zone.sActionName);
                    zone.iZoneSize = ReadInt(key, "Zone" + index + "Size");
                    zone.bZoneAction = key.GetValue("Zone" + index + "Action") as byte[];
                    zone.iZoneRecordTime = ReadInt(key, "Zone" + index + "RecordTime");
                    zones.Zones.Add(zone);
                }
                return zones;
            }
        }

        public SmartBarScrollAndZoom GetSmartBarScrollAndZoom()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SETTINGS_KEY))
            {
                // eei1FSliderConfig is the marker for scroll settings.
                if (key?.GetValue(EEnhItem.eei1FSliderConfig.ToString()) == null)
                {
                    return GetDefaultSmartBarScrollAndZoom();
                }

                SmartBarScrollAndZoom scroll = new SmartBarScrollAndZoom();
                SetScrollFlags(scroll);
                int iConfig = ReadInt(key, EEnhItem.eei1FSliderConfig.ToString());
                // These are the masks the writer uses. For example, vertical and horizontal on,
                // zoom on and no reversal are stored as 0x15.
                scroll.b1FVerticalScrollingOn = iConfig.GetFlagValue(scroll.i1FVerticalScrollingFlags);
                scroll.b1FVerticalScrollingDirReverse = iConfig.GetFlagValue(scroll.i1FVerticalScrollingDirFlags);
                scroll.b1FHorizontalScrollingOn = iConfig.GetFlagValue(scroll.i1FHorizontalScrollingFlags);
                scroll.b1FHorizontalScrollingDirReverse = iConfig.GetFlagValue(scroll.i1FHorizontalScrollingDirFlags);
                scroll.bZoomOn = iConfig.GetFlagValue(scroll.iZoomFlags);
                // A missing ScrollSpeed reads as 0, not DEFAULT_SCROLL_SPEED.
                scroll.iScrollSpeed = ReadInt(key, "ScrollSpeed");
                return scroll;
            }
        }

        public SmartBarGestureSettings GetSmartBarGestureSettings(bool bDefault, ref string sAppName)
        {
            sAppName = GetStoredAppName(bDefault, sAppName);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SETTINGS_KEY))
            {
                // eei1FSliderFlickConfig is the marker for gesture settings.
                if (key?.GetValue(EEnhItem.eei1FSliderFlickConfig.ToString()) == null)
                {
                    return GetDefaultSmartBarGestureSettings();
                }

                SmartBarGestureSettings gesture = new SmartBarGestureSettings();
                // The gesture writer never stores this value; it holds whatever the scroll writer
                // last stored.
                gesture.i1FSliderConfigs = ReadInt(key, EEnhItem.eei1FSliderConfig.ToString());
                gesture.i1FSliderFlickConfigs = ReadInt(key, EEnhItem.eei1FSliderFlickConfig.ToString());
                gesture.bPreprogramEnabled = gesture.i1FSliderFlickConfigs.GetFlagValue(FLICK_PREPROGRAM);
                gesture.bTextEditorEnabled = gesture.i1FSliderFlickConfigs.GetFlagValue(FLICK_TEXT_EDITOR);
                gesture.bInputMethodEditorlEnabled = gesture.i1FSliderFlickConfigs.GetFlagValue(FLICK_INPUT_METHOD);
                gesture.bRightClickMenuEnabled = gesture.i1FSliderFlickConfigs.GetFlagValue(FLICK_RIGHT_CLICK);
                gesture.bWindowSearchEnabled = gesture.i1FSliderFlickConfigs.GetFlagValue(FLICK_WINDOWS_SEARCH);
                gesture.bSwipeLeftEnabled = gesture.i1FSliderFlickConfigs.GetFlagValue(FLICK_SWIPE_LEFT);
                gesture.bSwipeRightEnabled = gesture.i1FSliderFlickConfigs.GetFlagValue(FLICK_SWIPE_RIGHT);
                // A missing action reads as null, which the writer turns back into a deleted
                // value.
                gesture.bSwipeLeftAction = key.GetValue("SwipeLeftAction") as byte[];
                gesture.bSwipeRightAction = key.GetValue("SwipeRightAction") as byte[];
                // A missing value reads as 0, not DEFAULT_SWIPE_SENSITIVITY.
                gesture.iSwipeSensitivity = ReadInt(key, "SwipeSensitivity");
                return gesture;
            }
        }

        //
        // Profiles
        //
        /// <summary>
        /// A new profile's path is its name plus a time stamp; it is kept under that path with the
        /// "User_" prefix, which is what this returns.
        /// </summary>
        public string SaveRegistryToFile(string sPath, string sName)
        {
            // A path that already starts with "User" is kept without an underscore; any other path
            // gets "User_" in front.
            string sKeptName = sPath.StartsWith(PROFILE_PREFIX) ? sPath : PROFILE_PREFIX + "_" + sPath;
            // Each invalid file-name character becomes "_". For example, "Race 12:30" becomes
            // "User_Race 12_30".
            sKeptName = string.Join("_", sKeptName.Split(Path.GetInvalidFileNameChars()));

            // The display name goes into the file's Name attribute; the file name is the sanitised
            // kept name.
            WriteSettingsToFile(sKeptName, sName);
            return sKeptName;
        }

        /// <summary>
        /// Replaces the stored settings with the profile's and returns the profile's name.
        /// </summary>
        public string LoadFileToRegistry(string sPath)
        {
            // sPath is the name without extension, as FindSynaProfiles lists it. A missing or
            // malformed file throws here, before the registry is touched.
            XElement profile = XElement.Load(GetProfileFile(sPath));

            // The whole tree is cleared, so values the profile lacks are gone afterwards. If a
            // value fails to parse later on, only the values before it are restored.
            Registry.CurrentUser.DeleteSubKeyTree(SETTINGS_KEY, false);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SETTINGS_KEY))
            {
                foreach (XElement value in profile.Elements("Value"))
                {
                    // Kind holds the RegistryValueKind name that WriteSettingsToFile wrote, such
                    // as "DWord" or "Binary". An unknown name makes Enum.Parse throw.
                    RegistryValueKind kind = (RegistryValueKind)Enum.Parse(typeof(RegistryValueKind), (string)value.Attribute("Kind"));
                    object data = value.Value;
                    if (kind == RegistryValueKind.Binary)
                    {
                        // Binary values come back from base64, DWords from their decimal text. Any
                        // other kind is given the element's text.
                        data = Convert.FromBase64String(value.Value);
                    }
                    else if (kind == RegistryValueKind.DWord)
                    {
                        data = int.Parse(value.Value);
                    }
                    key.SetValue((string)value.Attribute("Name"), data, kind);
                }
            }
            // Null when the file has no Name attribute.
            return (string)profile.Attribute("Name");
        }

        /// <summary>
        /// Its name does not begin with "User", so it is not listed as a profile.
        /// </summary>
        public void SaveOSDRegistryToFile(string sName)
        {
            // No invalid characters are replaced here, so sName must already be a valid file name.
            WriteSettingsToFile(sName, sName);
        }

        public bool FindSynaProfiles(string[] pszProfiles, int iMax)
        {
            string[] files = GetProfileFiles();
            // The count is limited by the files, iMax and the array. For example, 5 files, iMax 3
            // and an array of 10 fill 3 slots and leave the rest untouched.
            int iCount = Math.Min(Math.Min(files.Length, iMax), pszProfiles.Length);
            for (int index = 0; index < iCount; index++)
            {
                // Names lose ".xml", which is the form LoadFileToRegistry and DeleteProfileToFile
                // take.
                pszProfiles[index] = Path.GetFileNameWithoutExtension(files[index]);
            }
            // False for a missing or empty folder, or when iMax is 0 or less.
            return iCount > 0;
        }

        public void SetActiveProfile(string sPath)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ROOT_KEY_PATH))
            {
                // Stored under the root, outside Settings and Current; DeleteAllData removes it.
                key.SetValue("ActiveProfile", sPath);
            }
        }

        public string GetActiveProfile()
        {
            return ReadString(ROOT_KEY_PATH, "ActiveProfile");
        }

        public void DeleteProfileToFile(string sPath)
        {
            // File.Delete does nothing for a missing file, but throws when the profile folder
            // itself is missing.
            File.Delete(GetProfileFile(sPath));
        }

        /// <summary>
        /// Deletes every profile file, the stored and current settings and the active profile. The
        /// status switches stay.
        /// </summary>
        public void DeleteAllData()
        {
            // Only files GetProfileFiles matches are deleted, so files not named User*.xml stay.
            foreach (string sFile in GetProfileFiles())
            {
                File.Delete(sFile);
            }

            Registry.CurrentUser.DeleteSubKeyTree(SETTINGS_KEY, false);
            Registry.CurrentUser.DeleteSubKeyTree(CURRENT_KEY, false);
            // Opened writable; the null check covers a missing root.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ROOT_KEY_PATH, true))
            {
                key?.DeleteValue("ActiveProfile", false);
            }
        }

        //
        // Helpers
        //
        private static string GetProfileFile(string sName)
        {
            // The name is used as given; only SaveRegistryToFile sanitises one.
            return Path.Combine(s_sProfileFolder, sName + PROFILE_EXTENSION);
        }

        private static string[] GetProfileFiles()
        {
            // With a three-letter extension in the pattern, GetFiles also matches longer
            // extensions that begin with it.
            return Directory.Exists(s_sProfileFolder) ? Directory.GetFiles(s_sProfileFolder, PROFILE_PREFIX + "*" + PROFILE_EXTENSION) : new string[0];
        }

        private static int ReadInt(RegistryKey key, string sName)
        {
            // A missing value reads as 0. A value stored as anything other than a DWORD makes the
            // cast throw InvalidCastException.
            return key == null ? 0 : (int)key.GetValue(sName, 0);
        }

        private static string ReadString(string sKeyPath, string sName, string sDefault = "")
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(sKeyPath))
            {
                // A value that is not a string also yields sDefault.
                return key?.GetValue(sName) as string ?? sDefault;
            }
        }

        private static void SetOrDelete(RegistryKey key, string sName, object value)
        {
            if (value == null)
            {
                // Passing false means an absent value is not an error. The key must be open for
                // writing.
                key.DeleteValue(sName, false);
            }
            else
            {
                key.SetValue(sName, value);
            }
        }

        private static int SetFlagValue(int iConfig, int iFlag, bool bOn)
        {
            // Clears the mask's bits, then ORs in iFlag times bOn.ToInt(). If ToInt maps true to
            // 1, then (0x120, 0x01, true) gives 0x121, and (0x121, 0x01, false) gives 0x120 back.
            return (iConfig & ~iFlag) | (iFlag * bOn.ToInt());
        }

        /// <summary>
        /// The scroll and zoom switches are these bits of eei1FSliderConfig.
        /// </summary>
        private static void SetScrollFlags(SmartBarScrollAndZoom scroll)
        {
            // The reader and both scroll writers call this first, so all three work on the same
            // bits.
            scroll.i1FVerticalScrollingFlags = 0x01;
            scroll.i1FVerticalScrollingDirFlags = 0x02;
            scroll.i1FHorizontalScrollingFlags = 0x04;
            scroll.i1FHorizontalScrollingDirFlags = 0x08;
            scroll.iZoomFlags = 0x10;
        }

        /// <summary>
        /// The default profile's application is "All"; another profile's is the one stored with
        /// it, where there is one.
        /// </summary>
        private static string GetStoredAppName(bool bDefault, string sAppName)
        {
            // For example, bDefault false with "Game" stored gives "Game"; with nothing stored,
            // the caller's name is returned.
            return bDefault ? DEFAULT_APP_NAME : ReadString(SETTINGS_KEY, "AppName", sAppName);
        }

        private static void WriteSettings(string sKeyPath, SmartBarZones zones)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(sKeyPath))
            {
                // The reader stops at ZonesNumber, so Zone values with higher numbers from an
                // earlier, larger save remain in the key but are not read.
                key.SetValue("ZonesNumber", zones.iZonesNumber);
                for (int index = 1; index <= zones.Zones.Count; index++)
                {
                    Press_Zone_Content zone = zones.Zones[index - 1];
                    SetOrDelete(key, "Zone" + index + "Name", zone.sActionName);
                    key.SetValue("Zone" + index + "Size", zone.iZoneSize);
                    SetOrDelete(key, "Zone" + index + "Action", zone.bZoneAction);
                    key.SetValue("Zone" + index + "RecordTime", zone.iZoneRecordTime);
                }
            }
        }

        /// <summary>
        /// Only the switches' own bits of eei1FSliderConfig change; the driver's other bits stay.
        /// </summary>
        private static void WriteSettings(string sKeyPath, SmartBarScrollAndZoom scroll)
        {
            // Resets the masks so that the bits touched are the ones the reader expects, whatever
            // the object held.
            SetScrollFlags(scroll);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(sKeyPath))
            {
                // The target key's current value is merged. For example, a stored 0x120 with
                // vertical, horizontal and zoom on and no reversal becomes 0x135.
                int iConfig = ReadInt(key, EEnhItem.eei1FSliderConfig.ToString());
                iConfig = SetFlagValue(iConfig, scroll.i1FVerticalScrollingFlags, scroll.b1FVerticalScrollingOn);
                iConfig = SetFlagValue(iConfig, scroll.i1FVerticalScrollingDirFlags, scroll.b1FVerticalScrollingDirReverse);
                iConfig = SetFlagValue(iConfig, scroll.i1FHorizontalScrollingFlags, scroll.b1FHorizontalScrollingOn);
                iConfig = SetFlagValue(iConfig, scroll.i1FHorizontalScrollingDirFlags, scroll.b1FHorizontalScrollingDirReverse);
                iConfig = SetFlagValue(iConfig, scroll.iZoomFlags, scroll.bZoomOn);
                key.SetValue(EEnhItem.eei1FSliderConfig.ToString(), iConfig);
                key.SetValue("ScrollSpeed", scroll.iScrollSpeed);
            }
        }

        private static void WriteSettings(string sKeyPath, SmartBarGestureSettings gesture)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(sKeyPath))
            {
                int iConfig = ReadInt(key, EEnhItem.eei1FSliderFlickConfig.ToString());
                iConfig = SetFlagValue(iConfig, FLICK_PREPROGRAM, gesture.bPreprogramEnabled);
                iConfig = SetFlagValue(iConfig, FLICK_TEXT_EDITOR, gesture.bTextEditorEnabled);
                iConfig = SetFlagValue(iConfig, FLICK_INPUT_METHOD, gesture.bInputMethodEditorlEnabled);
                iConfig = SetFlagValue(iConfig, FLICK_RIGHT_CLICK, gesture.bRightClickMenuEnabled);
                iConfig = SetFlagValue(iConfig, FLICK_WINDOWS_SEARCH, gesture.bWindowSearchEnabled);
                iConfig = SetFlagValue(iConfig, FLICK_SWIPE_LEFT, gesture.bSwipeLeftEnabled);
                iConfig = SetFlagValue(iConfig, FLICK_SWIPE_RIGHT, gesture.bSwipeRightEnabled);
                // The merged value is also written back into the object, so the caller sees the
                // stored bits.
                gesture.i1FSliderFlickConfigs = iConfig;
                key.SetValue(EEnhItem.eei1FSliderFlickConfig.ToString(), iConfig);
                // A null action deletes the stored one.
                SetOrDelete(key, "SwipeLeftAction", gesture.bSwipeLeftAction);
                SetOrDelete(key, "SwipeRightAction", gesture.bSwipeRightAction);
                key.SetValue("SwipeSensitivity", gesture.iSwipeSensitivity);
            }
        }

        private static void WriteSettingsToFile(string sFileName, string sProfileName)
        {
            XElement profile = new XElement("Profile", new XAttribute("Name", sProfileName));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SETTINGS_KEY))
            {
                // A missing Settings key gives a profile with only its Name.
                foreach (string sValueName in key?.GetValueNames() ?? new string[0])
                {
                    object value = key.GetValue(sValueName);
                    // Binary values become base64 and every other value becomes its ToString text;
                    // for a DWORD that is the decimal text LoadFileToRegistry parses back.
                    profile.Add(new XElement("Value",
                                             new XAttribute("Name", sValueName),
                                             new XAttribute("Kind", key.GetValueKind(sValueName)),
                                             value is byte[] bytes ? Convert.ToBase64String(bytes) : value.ToString()));
                }
            }

            // CreateDirectory does nothing when the folder exists, and Save replaces a file of the
            // same name.
            Directory.CreateDirectory(s_sProfileFolder);
            profile.Save(GetProfileFile(sFileName));
        }
    }
}
