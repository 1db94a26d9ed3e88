/*
 * Main-window code-behind that lets the user edit a list of input profiles, each holding press
 * zones, scroll and zoom settings and swipe gestures, and keeps them in step with
 * Configuration.Instance and the profile files. The constructor reads the default settings and
 * loads every profile into m_Profiles before InitializeComponent runs. The profile combo box then
 * selects an entry, and Profile_reload fills every control from
 * m_Profiles[m_iSelectedProfileIndex] and pushes those values to Configuration as the current
 * settings. Control handlers change the selected profile in place and then call Auto_Save.
 * Auto_Save runs Save_Setting_To_File on a background thread while a modal Auto_Save_Window waits
 * on it. The fields m_Profiles, m_ProfilesList, m_iSelectedProfileIndex, m_iTotalProfile and
 * m_Profile_Loaded are shared by nearly every method, and the list, the combo box items and the
 * counters have to be changed together.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Threading;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

using Welberex.GameSuite.Views;
using Welberex.GameSuite.Models;
using Welberex.GameSuite.SystemAccess;

namespace Welberex.GameSuite
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// WM_COMMAND 0x0111 and LBN_SELCHANGE 1 are the standard Win32 values for the command
        /// message and the list-box selection-change notification code.
        /// </summary>
        internal const  int LBN_SELCHANGE           = 1;
        internal const  int WM_COMMAND              = 0x0111;
        /// <summary>
        /// Sizes the path array given to FindSynaProfiles. Its value of 100 is also written as the
        /// boundary of the last press zone, because zone sizes are percentages of the canvas width.
        /// </summary>
        internal const  int MAX_PROFILE             = 100;
        /// <summary>
        /// Handed to Auto_Save_Window together with the save thread in Auto_Save.
        /// </summary>
        internal const  int MAX_AUTO_SAVE_TIMEOUT   = 5000;
        /// <summary>
        /// Milliseconds for Thread.Sleep. MAX_DORSANO_WAITING_TIME is 50 ms after changes are
        /// handed to DorsaNo.dll.
        /// </summary>
        internal const  int MAX_IO_WAITING_TIME     = 5;
        internal const  int MAX_DORSANO_WAITING_TIME = 50;

        //
        // Data members
        //

        //
        // Default Status
        //
        private  SmartBarStatus          m_SmartBarStatus_def;

        //
        // Press Zone Default
        //
        private  SmartBarZones           m_SmartBarPressZones_def;

        //
        // Gesture Default
        //
        private  SmartBarGestureSettings m_SmartBarGestureSettings_def;

        //
        // Scroll And Zoom Default
        //
        private  SmartBarScrollAndZoom   m_SmartBarScrollAndZoom_def;

        //
        // Profile Settings
        //
        private             bool            m_Profile_Loaded            { get; set; }
        /// <summary>
        /// Profiles in display order. The entry at m_iSelectedProfileIndex is the one every
        /// Get_Current_* method and control handler reads and writes. Entries stay matched
        /// one-to-one with m_ProfilesList, so adding or deleting a profile must touch both lists at
        /// the same index.
        /// </summary>
        public              ObservableCollection<Profile_Content>       m_Profiles          { get; set; }
        /// <summary>
        /// Combo box items built from m_Profiles. Each Tag holds the item's position at the time it
        /// was created and is not renumbered after a delete.
        /// </summary>
        public              ObservableCollection<ComboBoxItem>          m_ProfilesList      { get; set; }

        /// <summary>
        /// Read once when the window is constructed. A non-empty value is appended with an
        /// underscore to the icon, logo and swipe image names; for example, vendor "X" turns
        /// "Product Logo" into "Product Logo_X.png".
        /// </summary>
        private string      m_sVendorName               = Configuration.Instance.GetVendorName();
        /// <summary>
        /// Set at startup to the active profile path only when profile files were found; otherwise
        /// it stays empty. Window_Closing reloads it when automatic profiles are disabled.
        /// </summary>
        private string      m_pszActiveProfile          = string.Empty;
        /// <summary>
        /// Starts at 255, which is larger than the profile count at startup. Because of this, the
        /// first selection change fails the "&lt; m_Profiles.Count" test and loads no file before
        /// the first Profile_reload. After that it always mirrors Profile_ComboBox.SelectedIndex.
        /// </summary>
        private int         m_iSelectedProfileIndex     = 255;
        /// <summary>
        /// Compared with m_iSelectedProfileIndex in Press_Zones_ComboBox_SelectionChanged. While
        /// the two differ, a zone-count event only records the index. So the first such event after
        /// a profile switch neither resets the sliders nor saves, unless zones were added.
        /// </summary>
        private int         m_iPreviousProfileIndex     = 255;
        //
        // Drag and Drop
        //
        private Point       m_pStartPoint;

        /// <summary>
        /// Copies a zone list and the scroll and gesture values into newProfile, then inserts it
        /// into m_Profiles at position m_iTotalProfile. During construction m_iTotalProfile is
        /// still 0, so every profile loaded from the system goes to the front: files A then B end
        /// up ordered B, A. After Profile_ComboBox_Loaded the counter equals the profile count, so
        /// a profile from Add_Button_Click lands at the end.
        /// </summary>
        private void Add_Setting_To_Profile(Profile_Content newProfile, SmartBarZones SmartBarZones, SmartBarScrollAndZoom SmartBarScrollAndZoom, SmartBarGestureSettings SmartBarGestureSettings)
        {
            int index = 0;
            // Each zone becomes a new Press_Zone_Content with its name, size and action bytes. The
            // byte array is shared by reference, and iZoneRecordTime keeps whatever value the new
            // object starts with.
            foreach (var zone in SmartBarZones.Zones)
            {
                Press_Zone_Content newZone  = new Press_Zone_Content();

                newZone.sActionName         = zone.sActionName;
                newZone.iZoneSize           = zone.iZoneSize;
                newZone.bZoneAction         = zone.bZoneAction;

                newProfile.PressZone.Insert(index++, newZone);
            }

            // Corrects the count the caller set from iZonesNumber to the number of zones actually
            // copied, so loops bounded by iPressZoneCount stay inside PressZone. For example,
            // iZonesNumber 4 with three zones gives 3.
            if (index != newProfile.iPressZoneCount)
            {
                newProfile.iPressZoneCount = index;
            }

            newProfile.ScrollZoom.bVerticalScrolling    = SmartBarScrollAndZoom.b1FVerticalScrollingOn;
            // The stored "reverse" flags are inverted into positive direction flags.
            // Get_Current_Scroll_Setting inverts them back, so DirReverse false becomes
            // bUpDirection true and returns to false.
            newProfile.ScrollZoom.bUpDirection          = !SmartBarScrollAndZoom.b1FVerticalScrollingDirReverse;

            newProfile.ScrollZoom.bHorizontalScrolling  = SmartBarScrollAndZoom.b1FHorizontalScrollingOn;
            newProfile.ScrollZoom.bRightDirection       = !SmartBarScrollAndZoom.b1FHorizontalScrollingDirReverse;

            newProfile.ScrollZoom.iScrollSpeed          = SmartBarScrollAndZoom.iScrollSpeed;
            newProfile.ScrollZoom.bZoom                 = SmartBarScrollAndZoom.bZoomOn;

            //
            // Swipes
            //
            newProfile.Swipes.bDefaultPreProgrammed = SmartBarGestureSettings.bPreprogramEnabled;
            newProfile.Swipes.PreProgrammed.bInputMethod    = SmartBarGestureSettings.bInputMethodEditorlEnabled;
            newProfile.Swipes.PreProgrammed.bTextEditor     = SmartBarGestureSettings.bTextEditorEnabled;
            newProfile.Swipes.PreProgrammed.bRightClick     = SmartBarGestureSettings.bRightClickMenuEnabled;
            newProfile.Swipes.PreProgrammed.bWndsearch      = SmartBarGestureSettings.bWindowSearchEnabled;

            newProfile.Swipes.YourOwn.bSwipeRight = SmartBarGestureSettings.bSwipeRightEnabled;
            newProfile.Swipes.YourOwn.bSwipeRightAction = SmartBarGestureSettings.bSwipeRightAction;
            // The own-swipe display names are derived from the recorded action bytes through
            // Configuration, not read from a stored name.
            newProfile.Swipes.YourOwn.sSwipeRightActionName = Configuration.Instance.GetKeyMacroName(newProfile.Swipes.YourOwn.bSwipeRightAction);

            newProfile.Swipes.YourOwn.bSwipeLeft = SmartBarGestureSettings.bSwipeLeftEnabled;
            newProfile.Swipes.YourOwn.bSwipeLeftAction = SmartBarGestureSettings.bSwipeLeftAction;
            newProfile.Swipes.YourOwn.sSwipeLeftActionName = Configuration.Instance.GetKeyMacroName(newProfile.Swipes.YourOwn.bSwipeLeftAction);

            newProfile.Swipes.YourOwn.iSwipeSensitivity = SmartBarGestureSettings.iSwipeSensitivity;

            m_Profiles.Insert(m_iTotalProfile, newProfile);
        }

        /// <summary>
        /// Builds the built-in profile from the m_*_def values read in the constructor, with app
        /// name "All" and no file path. The null path makes Profile_ComboBox_SelectionChanged call
        /// Auto_Save, and Save_Setting_To_File then creates a file for the profile.
        /// </summary>
        public void Load_Default_Profile()
        {
            //
            // Force to use default profile, set to active
            //
            Configuration.Instance.SaveOSDRegistryToFile("Default_OSD_Profile");
            Profile_Content newProfile = new Profile_Content(true, true);
            newProfile.sProfilePath     = null;
            // Any profile whose name contains this resource text counts as the default one.
            // Delete_Button_Click refuses to delete it, the Save_*_To_Registry methods pass it as
            // a flag, and Load_Setting_From_Default_Profile looks it up by this name.
            newProfile.sProfileName     = (string)Application.Current.Resources["IDS_Profile_Default"];
            newProfile.sProfileAppName = "All";
            newProfile.iPressZoneCount  = m_SmartBarPressZones_def.iZonesNumber;

            Add_Setting_To_Profile(newProfile, m_SmartBarPressZones_def, m_SmartBarScrollAndZoom_def, m_SmartBarGestureSettings_def);
        }

        /// <summary>
        /// Applies the profile file through Load_Setting_From_File, reads its zones, scroll and
        /// gesture settings back from Configuration, and adds them as a new entry. The default flag
        /// chooses which stored set GetSmartBarZones and GetSmartBarGestureSettings return, and
        /// both calls fill pszAppName through ref.
        /// </summary>
        public void Load_From_Syna_Profile(string pszProfilepath, string pszProfileName)
        {
            //
            // Load Data from Registry
            //
            Load_Setting_From_File(pszProfilepath);
            SmartBarZones           SmartBarZones;
            SmartBarScrollAndZoom   SmartBarScrollAndZoom;
            SmartBarGestureSettings SmartBarGestureSettings;

            string pszAppName = string.Empty;
            // Contains, not equality, is used, so any name that includes the default resource text
            // is treated as the default profile.
            bool bDefaultProfile = pszProfileName.Contains((string)Application.Current.Resources["IDS_Profile_Default"]);

            SmartBarZones           = Configuration.Instance.GetSmartBarZones(bDefaultProfile, ref pszAppName);
            SmartBarScrollAndZoom   = Configuration.Instance.GetSmartBarScrollAndZoom();
            SmartBarGestureSettings = Configuration.Instance.GetSmartBarGestureSettings(bDefaultProfile, ref pszAppName);

            Profile_Content newProfile = new Profile_Content(true, true);
            newProfile.sProfilePath = pszProfilepath;
            newProfile.sProfileName  = pszProfileName;
            newProfile.sProfileAppName = pszAppName;
            // The exe is read back too, so the next save of this profile keeps it.
            newProfile.sProfileExecuteName = Configuration.Instance.GetStoredAppExe();
            newProfile.iPressZoneCount  = SmartBarZones.iZonesNumber;

            Add_Setting_To_Profile(newProfile, SmartBarZones, SmartBarScrollAndZoom, SmartBarGestureSettings);
        }

        /// <summary>
        /// Builds a new SmartBarScrollAndZoom from the selected profile and turns the positive
        /// direction flags back into reverse flags. The result is used for pushing, for saving, and
        /// for comparing against the defaults in Update_Reset_Button.
        /// </summary>
        public SmartBarScrollAndZoom Get_Current_Scroll_Setting()
        {
            SmartBarScrollAndZoom newSmartBarScrollZoomSetting = new SmartBarScrollAndZoom();

            newSmartBarScrollZoomSetting.b1FHorizontalScrollingOn       = m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bHorizontalScrolling;
            newSmartBarScrollZoomSetting.b1FHorizontalScrollingDirReverse = !m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bRightDirection;

            newSmartBarScrollZoomSetting.b1FVerticalScrollingOn         = m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bVerticalScrolling;
            newSmartBarScrollZoomSetting.b1FVerticalScrollingDirReverse = !m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bUpDirection;

            newSmartBarScrollZoomSetting.iScrollSpeed = m_Profiles[m_iSelectedProfileIndex].ScrollZoom.iScrollSpeed;

            newSmartBarScrollZoomSetting.bZoomOn = m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bZoom;

            return newSmartBarScrollZoomSetting;
        }

        /// <summary>
        /// Pushes the selected profile's scroll values through SetCurrentSmartBarSettings.
        /// Save_Current_Scroll_To_Registry sends the same values through SaveSmartBarSettings
        /// instead.
        /// </summary>
        public void Set_Current_Scroll_To_Setting()
        {
            Configuration.Instance.SetCurrentSmartBarSettings(Get_Current_Scroll_Setting());
        }

        /// <summary>
        /// The second argument tells SaveSmartBarSettings whether the selected profile is the
        /// default one, using the same name test as the rest of the window.
        /// </summary>
        public void Save_Current_Scroll_To_Registry()
        {
            string sProfileName = Get_Current_Profile_Name();

            Configuration.Instance.SaveSmartBarSettings(Get_Current_Scroll_Setting(), sProfileName.Contains((string)Application.Current.Resources["IDS_Profile_Default"]));
        }

        /// <summary>
        /// These accessors index m_Profiles directly, so they need a valid m_iSelectedProfileIndex.
        /// Before the first selection it is still 255.
        /// </summary>
        public string Get_Current_Profile_Name()
        {
            return m_Profiles[m_iSelectedProfileIndex].sProfileName;
        }

        public string Get_Current_App_Name()
        {
            return m_Profiles[m_iSelectedProfileIndex].sProfileAppName;
        }

        public string Get_Current_App_ExecuteName()
        {
            return m_Profiles[m_iSelectedProfileIndex].sProfileExecuteName;
        }

        /// <summary>
        /// Builds a new SmartBarZones with the count and one copied zone per entry, for pushing,
        /// saving and comparing with m_SmartBarPressZones_def. Action byte arrays are shared with
        /// the profile, not duplicated.
        /// </summary>
        public SmartBarZones Get_Current_Zones_Setting()
        {
            SmartBarZones newSmartBarZonesSetting = new SmartBarZones();

            newSmartBarZonesSetting.iZonesNumber = m_Profiles[m_iSelectedProfileIndex].iPressZoneCount;

            int index = 0;
            foreach (var zone in m_Profiles[m_iSelectedProfileIndex].PressZone)
            {
                Press_Zone_Content newZone  = new Press_Zone_Content();

                newZone.iZoneSize           = zone.iZoneSize;
                newZone.sActionName         = zone.sActionName;
                newZone.bZoneAction         = zone.bZoneAction;

                newSmartBarZonesSetting.Zones.Insert(index++, newZone);
            }

            return newSmartBarZonesSetting;
        }

        /// <summary>
        /// Passes both the app name and the executable name. The executable name comes from
        /// GetStoredAppExe when a file is loaded, or from New_Profile_Window when a profile is
        /// added.
        /// </summary>
        public void Set_Current_AppData_To_Setting()
        {
            Configuration.Instance.SetCurrentAppSettings(Get_Current_App_Name(), Get_Current_App_ExecuteName());
        }

        public void Save_Current_AppData_To_Registry()
        {
            //
            // Reserve
            //
            Configuration.Instance.SaveCurrentAppSettings();
        }

        public void Set_Current_Zones_To_Setting()
        {
            Configuration.Instance.SetCurrentSmartBarSettings(Get_Current_Zones_Setting());
        }

        public void Save_Current_Zones_To_Registry()
        {
            string sProfileName = Get_Current_Profile_Name();

            Configuration.Instance.SaveSmartBarSettings(Get_Current_Zones_Setting(), sProfileName.Contains((string)Application.Current.Resources["IDS_Profile_Default"]));
        }

        /// <summary>
        /// Not read-only: it writes back into the selected profile. With pre-programmed swipes on,
        /// both own swipes are switched off and their actions set to null, in the profile as well
        /// as in the result. Otherwise all four pre-programmed flags are cleared. Any call,
        /// including the one in Update_Reset_Button, therefore makes the two modes exclusive in
        /// m_Profiles. iSwipeSensitivity is copied only in the own-swipe branch.
        /// </summary>
        public SmartBarGestureSettings Get_Current_Gesture_Setting()
        {
            SmartBarGestureSettings smartBarGestureSettings = new SmartBarGestureSettings();

            smartBarGestureSettings.bPreprogramEnabled = m_Profiles[m_iSelectedProfileIndex].Swipes.bDefaultPreProgrammed;
            if (smartBarGestureSettings.bPreprogramEnabled)
            {
                smartBarGestureSettings.bInputMethodEditorlEnabled  = m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bInputMethod;
                smartBarGestureSettings.bTextEditorEnabled          = m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bTextEditor;
                smartBarGestureSettings.bRightClickMenuEnabled      = m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bRightClick;
                smartBarGestureSettings.bWindowSearchEnabled        = m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bWndsearch;

                //
                // Clear own programmable key
                //
                smartBarGestureSettings.bSwipeRightEnabled = m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeRight = false;
                smartBarGestureSettings.bSwipeRightAction = m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeRightAction = null;
                smartBarGestureSettings.bSwipeLeftEnabled = m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeLeft = false;
                smartBarGestureSettings.bSwipeLeftAction = m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeLeftAction = null;
            }
            else
            {
                //
                // Clear programmable key
                //
                smartBarGestureSettings.bInputMethodEditorlEnabled  = m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bInputMethod = false;
                smartBarGestureSettings.bTextEditorEnabled          = m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bTextEditor = false;
                smartBarGestureSettings.bRightClickMenuEnabled      = m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bRightClick = false;
                smartBarGestureSettings.bWindowSearchEnabled        = m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bWndsearch = false;

                //
                // Keep own programmable key
                //
                smartBarGestureSettings.bSwipeRightEnabled = m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeRight;
                smartBarGestureSettings.bSwipeRightAction = m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeRightAction;
                smartBarGestureSettings.bSwipeLeftEnabled = m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeLeft;
                smartBarGestureSettings.bSwipeLeftAction = m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeLeftAction;

                smartBarGestureSettings.iSwipeSensitivity = m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.iSwipeSensitivity;
            }

            return smartBarGestureSettings;
        }

        public void Set_Current_Gesture_To_Setting()
        {
            Configuration.Instance.SetCurrentSmartBarSettings(Get_Current_Gesture_Setting());
        }

        public void Save_Current_Gesture_To_Registry()
        {
            string sProfileName = Get_Current_Profile_Name();

            Configuration.Instance.SaveSmartBarSettings(Get_Current_Gesture_Setting(), sProfileName.Contains((string)Application.Current.Resources["IDS_Profile_Default"]));
        }

        /// <summary>
        /// Runs only when IsSmartBarDevice is true. It saves app data, zones, scroll and gestures
        /// in that fixed order, then pauses MAX_IO_WAITING_TIME (5 ms) before returning to the
        /// caller.
        /// </summary>
        public void Save_Profile_Content_To_Registry()
        {
            if (Configuration.Instance.IsSmartBarDevice())
            {
                Save_Current_AppData_To_Registry();
                Save_Current_Zones_To_Registry();
                Save_Current_Scroll_To_Registry();
                Save_Current_Gesture_To_Registry();

                //
                // IO will need sometime to finished
                //
                Thread.Sleep(MAX_IO_WAITING_TIME);
            }
        }

        /// <summary>
        /// Forwards the type unchanged. Save_Setting_To_File calls it with 0 and then 1.
        /// </summary>
        public void Save_Profile_To_PersistState(int iType)
        {
            Configuration.Instance.PersistState(iType);
        }

        /// <summary>
        /// Runs on the background thread started by Auto_Save. A profile with no path gets a new
        /// one. An existing profile is reloaded from its file only when automatic profiles are on
        /// and its path does not contain the active profile. The content is then saved, persisted,
        /// paused on, saved again and written out. The profile's path is replaced by whatever
        /// SaveRegistryToFile returns.
        /// </summary>
        public void Save_Setting_To_File(Profile_Content profile)
        {
            //
            // Save to Registry
            //
            if (profile.sProfilePath == null)
            {
                DateTime time       = DateTime.Now;

                // The path is the profile name followed by the time in the format seconds,
                // minutes, 12-hour hour, month, day and year. For example, "Game" at 3:07:42
                // starts "Game42-07-03-", so two profiles with the same name created in different
                // seconds get different paths.
                profile.sProfilePath    = profile.sProfileName;
                profile.sProfilePath   += time.ToString("ss-mm-hh-MM-dd-yyyy");

                // When other profiles exist, the registry is first seeded from the default
                // profile's file. When there is at most one profile (first run, or after
                // Reset_Button_Click), the new path is made active instead.
                if (m_iTotalProfile > 1)
                {
                    //
                    // This will be use for new profile, loaded default profile setting first
                    //
                    Load_Setting_From_Default_Profile();
                }
                else
                {
                    Configuration.Instance.SetActiveProfile(profile.sProfilePath);
                }
            }
            else if (m_SmartBarStatus_def.bAutoProfileEnabled &&
                    !profile.sProfilePath.Contains(Configuration.Instance.GetActiveProfile()))
            {
                Load_Setting_From_File(profile.sProfilePath);
            }

            // First registry save of the edited values, made before the two PersistState calls.
            Save_Profile_Content_To_Registry();

            Save_Profile_To_PersistState(0);
            Save_Profile_To_PersistState(1);

			//
			// Give DorsaNo.dll time to process the new changes
			//
			Thread.Sleep(MAX_DORSANO_WAITING_TIME);

			// The content is saved again after the pause, just before SaveRegistryToFile, so the
			// written file follows the most recent registry save.
			Save_Profile_Content_To_Registry();
            // AutoSaveThread reads this returned path right away to reload the profile.
            profile.sProfilePath = Configuration.Instance.SaveRegistryToFile(profile.sProfilePath, profile.sProfileName);

            Thread.Sleep(MAX_IO_WAITING_TIME);
        }

        /// <summary>
        /// Shared by profile switching, auto-save and closing. It always writes the OSD registry to
        /// "Default_OSD_Profile" first, and always ends with UpdateClientParameters and a
        /// MAX_DORSANO_WAITING_TIME pause. The file is loaded and marked active only for a non-null
        /// path that passes the length test. A UI-thread caller that loads a file is blocked for
        /// about 55 ms.
        /// </summary>
        private void Load_Setting_From_File(string pszfilePath)
        {
            //
            // Force to use default profile, set to active
            //
            Configuration.Instance.SaveOSDRegistryToFile("Default_OSD_Profile");

            // The && stops evaluation before Length is read when the path is null.
            if ((pszfilePath != null) && Conversion.ToBool(pszfilePath.Length))
            {
                Configuration.Instance.LoadFileToRegistry(pszfilePath);
                Configuration.Instance.SetActiveProfile(pszfilePath);
                Thread.Sleep(MAX_IO_WAITING_TIME);
            }
            // Runs whether or not a file was loaded, so a null path still refreshes the client
            // parameters.
            Configuration.Instance.UpdateClientParameters();
            //
            // Give DorsaNo.dll time to process the new changes
            //
            Thread.Sleep(MAX_DORSANO_WAITING_TIME);

        }

        /// <summary>
        /// Body of the thread started by Auto_Save. It reinitialises SynCom, saves the selected
        /// profile, then reloads it from the path Save_Setting_To_File just stored. Both statements
        /// read m_iSelectedProfileIndex, so they refer to the same profile as long as the selection
        /// does not change in between.
        /// </summary>
        public void AutoSaveThread()
        {
            Configuration.Instance.ReInitial_SynCom();

            Save_Setting_To_File(m_Profiles[m_iSelectedProfileIndex]);
            Load_Setting_From_File(m_Profiles[m_iSelectedProfileIndex].sProfilePath);
        }

        /// <summary>
        /// Checks the zone counts first, then compares each index up to Var1.iZonesNumber by size,
        /// name, action bytes and record time. Action bytes are compared only when both sides are
        /// non-null, so a null on either side counts as a match. Names use Equals, which is
        /// case-sensitive. Both Zones lists need at least iZonesNumber entries.
        /// </summary>
        public bool EqualSetting(SmartBarZones Var1, SmartBarZones  Var2)
        {
            if (Var1.iZonesNumber != Var2.iZonesNumber)
            {
                return false;
            }

            for (int index = 0; index < Var1.iZonesNumber; index++)
            {
                if (Var1.Zones[index].iZoneSize != Var2.Zones[index].iZoneSize)
                {
                    return false;
                }

                if (Var1.Zones[index].sActionName.Equals(Var2.Zones[index].sActionName) == false)
                {
                    return false;
                }

                if ((Var1.Zones[index].bZoneAction != null) && Var2.Zones[index].bZoneAction != null
                    && !Var1.Zones[index].bZoneAction.SequenceEqual(Var2.Zones[index].bZoneAction))
                {
                    return false;
                }

                if (Var1.Zones[index].iZoneRecordTime != Var2.Zones[index].iZoneRecordTime)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares only the four scroll flags and zoom. A speed that differs from the default does
        /// not make this return false.
        /// </summary>
        public bool EqualSetting(SmartBarScrollAndZoom Var1, SmartBarScrollAndZoom  Var2)
        {
            if (Var1.b1FHorizontalScrollingDirReverse != Var2.b1FHorizontalScrollingDirReverse)
            {
                return false;
            }
            if (Var1.b1FHorizontalScrollingOn != Var2.b1FHorizontalScrollingOn)
            {
                return false;
            }
            if (Var1.b1FVerticalScrollingDirReverse != Var2.b1FVerticalScrollingDirReverse)
            {
                return false;
            }
            if (Var1.b1FVerticalScrollingOn != Var2.b1FVerticalScrollingOn)
            {
                return false;
            }
            if (Var1.bZoomOn != Var2.bZoomOn)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the pre-programmed mode flag and its four options. Own-swipe switches, actions
        /// and sensitivity are not part of the comparison.
        /// </summary>
        public bool EqualSetting(SmartBarGestureSettings Var1, SmartBarGestureSettings  Var2)
        {
            if (Var1.bPreprogramEnabled != Var2.bPreprogramEnabled)
            {
                return false;
            }
            if (Var1.bInputMethodEditorlEnabled != Var2.bInputMethodEditorlEnabled)
            {
                return false;
            }
            if (Var1.bRightClickMenuEnabled != Var2.bRightClickMenuEnabled)
            {
                return false;
            }
            if (Var1.bTextEditorEnabled != Var2.bTextEditorEnabled)
            {
                return false;
            }
            if (Var1.bWindowSearchEnabled != Var2.bWindowSearchEnabled)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Enables the reset button when there is more than one profile or when any current setting
        /// differs from the defaults. For example, a single default profile with one zone boundary
        /// moved enables it. Calling Get_Current_Gesture_Setting here also applies that method's
        /// write-back to the profile.
        /// </summary>
        public void Update_Reset_Button()
        {
            if ((m_Profiles.Count > 1) ||
                (EqualSetting(Get_Current_Zones_Setting(), m_SmartBarPressZones_def) == false) ||
                (EqualSetting(Get_Current_Scroll_Setting(), m_SmartBarScrollAndZoom_def) == false) ||
                (EqualSetting(Get_Current_Gesture_Setting(), m_SmartBarGestureSettings_def) == false))
            {
                Profile_Reset_Button.IsEnabled = true;
                Profile_Reset_Button.Style = (Style)Application.Current.Resources["ResetButton"];
            }
            else
            {
                Profile_Reset_Button.IsEnabled = false;
                Profile_Reset_Button.Style = (Style)Application.Current.Resources["ResetButtonGrey"];
            }
        }

        /// <summary>
        /// Called after nearly every edit. It does nothing while m_Profile_Loaded is false: before
        /// the first Profile_reload completes, and during each refresh, when control events would
        /// otherwise trigger saves. Otherwise it reloads the selected profile's file on the UI
        /// thread, refreshes the reset button, and starts AutoSaveThread. ShowDialog then blocks
        /// this handler until Auto_Save_Window closes.
        /// </summary>
        public void Auto_Save() 
        {
            if (m_Profile_Loaded == true)
            {
                if (m_Profiles[m_iSelectedProfileIndex].sProfilePath != null)
                {
                    Load_Setting_From_File(m_Profiles[m_iSelectedProfileIndex].sProfilePath);
                }

                Update_Reset_Button();

                Thread t = new Thread(AutoSaveThread);
                // The save runs on its own STA thread while the UI thread sits inside the modal
                // dialog.
                t.SetApartmentState(ApartmentState.STA);
                // Background, so the save thread does not keep the process alive at exit.
                t.IsBackground = true;

                t.Start();
                Auto_Save_Window AWS = new Auto_Save_Window(t, MAX_AUTO_SAVE_TIMEOUT);

                AWS.ShowInTaskbar = false;
                AWS.ResizeMode    = ResizeMode.NoResize;
                AWS.Owner         = Application.Current.MainWindow;
                AWS.ShowDialog();

                // SynCom is reinitialised again after the dialog closes, having also been
                // reinitialised at the start of the save thread.
                Configuration.Instance.ReInitial_SynCom();
            }
        }

        /// <summary>
        /// When automatic profiles are disabled, closing reapplies the path recorded as active at
        /// startup, through Load_Setting_From_File.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_SmartBarStatus_def.bAutoProfileEnabled == false)
            {
                Load_Setting_From_File(m_pszActiveProfile);
            }
        }

        /// <summary>
        /// Called from the constructor before InitializeComponent, so it touches no controls. On
        /// first run (multi-profile flag off) it adds only the default profile, turns the flag on,
        /// saves the status and returns without searching files. Otherwise it loads every found
        /// path containing "User", and falls back to the default profile when the search fails. If
        /// files are found but none contains "User", m_Profiles stays empty and
        /// Profile_ComboBox_SelectionChanged returns at its count check.
        /// </summary>
        private void Load_Profile_From_System()
        {
            m_Profiles = new ObservableCollection<Profile_Content>();

            m_SmartBarStatus_def = Configuration.Instance.GetDefaultSmartBarStatus();

            if (m_SmartBarStatus_def.bMultiProfileEnabled == false)
            {
                Load_Default_Profile();
                m_SmartBarStatus_def.bMultiProfileEnabled = true;
                Configuration.Instance.SaveSmartBarStatus(m_SmartBarStatus_def);

                return;
            }

            // Slots the search does not fill stay null, and the loop skips them.
            string[] pszProfiles = new string[MAX_PROFILE];

            if (Configuration.Instance.FindSynaProfiles(pszProfiles, MAX_PROFILE))
            {
                //
                // Preload confiuration
                //
                m_pszActiveProfile = Configuration.Instance.GetActiveProfile();

                foreach (var sProfilePath in pszProfiles)
                {
                    //
                    // Load pre-define profile
                    //
                    if ((sProfilePath != null) && sProfilePath.Contains("User"))
                    {
                        // The return value of LoadFileToRegistry is used as the profile name.
                        // Load_From_Syna_Profile then loads the same file again through
                        // Load_Setting_From_File before reading the settings.
                        string sProfileName = Configuration.Instance.LoadFileToRegistry(sProfilePath);

                        Load_From_Syna_Profile(sProfilePath, sProfileName);
                    }
                }
            }
            else
            {
                //
                // Load default profile
                //
                Load_Default_Profile();
            }
        }

        /// <summary>
        /// Counts the profiles listed in the combo box and is the insertion index used by
        /// Add_Setting_To_Profile. It is reset to 0 in the constructor and grown to
        /// m_Profiles.Count by Profile_ComboBox_Loaded. Add, Delete and Reset keep it equal to the
        /// list lengths.
        /// </summary>
        public  int         m_iTotalProfile = 0;

        /// <summary>
        /// The defaults are read first because Load_Default_Profile, the slider conversions and
        /// Update_Reset_Button all use them. Profiles are loaded before InitializeComponent so that
        /// control Loaded handlers find m_Profiles filled.
        /// </summary>
        public MainWindow()
        {
            m_SmartBarPressZones_def        = Configuration.Instance.GetDefaultSmartBarZones();
            m_SmartBarScrollAndZoom_def     = Configuration.Instance.GetDefaultSmartBarScrollAndZoom();
            m_SmartBarGestureSettings_def   = Configuration.Instance.GetDefaultSmartBarGestureSettings();

            Load_Profile_From_System();

            // Restarted at zero so Profile_ComboBox_Loaded can number the items from 0 as it
            // builds them.
            m_iTotalProfile = 0;

            InitializeComponent();
        }
        /// <summary>
        /// Builds one combo item per profile with Tag set to its position, leaving m_iTotalProfile
        /// equal to the item count. Setting SelectedIndex to 0 raises SelectionChanged, which
        /// performs the first Profile_reload.
        /// </summary>
        private void Profile_ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            var profileComboBox = (sender as ComboBox );
            m_ProfilesList = new ObservableCollection<ComboBoxItem>();

            foreach (var profile in m_Profiles)
            {
                ComboBoxItem newProfile = new ComboBoxItem();

                newProfile.Content      = profile.sProfileName;
                newProfile.Tag          = m_iTotalProfile;

                m_ProfilesList.Insert(m_iTotalProfile++, newProfile);
            }

            profileComboBox.ItemsSource = m_ProfilesList;
            profileComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Refreshes every control from the selected profile and pushes the result to Configuration
        /// as the current settings. m_Profile_Loaded is false for the whole refresh, so Auto_Save
        /// calls raised by control events do nothing. The delete button is enabled only when more
        /// than one profile is listed and the selected one is not the default.
        /// </summary>
        private void Profile_reload(object sender, RoutedEventArgs e)
        {
            m_Profile_Loaded = false;

            //
            // Update Profile Button
            //
            if ((m_iTotalProfile > 1) && ((m_Profiles[m_iSelectedProfileIndex].sProfileName.Contains((string)Application.Current.Resources["IDS_Profile_Default"]) == false)))
            {
                Profile_Delete_Button.IsEnabled = true;
                Profile_Delete_Button.Style = (Style)Application.Current.Resources["DeleteButton"];
            }
            else
            {
                Profile_Delete_Button.IsEnabled = false;
                Profile_Delete_Button.Style = (Style)Application.Current.Resources["DeleteButtonGrey"];
            }

            //
            // Update Press Zones
            //
            Press_Zones_Reload(sender, e, false);

            //
            // Updael Scroll And Zoom
            //

            Scroll_And_Zoom_Set();

            //
            // Update Swipes
            //
            Swipes_Action_Set();

            //
            // Update Profile Settings
            //
            Set_Current_AppData_To_Setting();
            // App data, zones, gestures and scroll are pushed in this order after the controls
            // have been updated.
            Set_Current_Zones_To_Setting();
            Set_Current_Gesture_To_Setting();
            Set_Current_Scroll_To_Setting();

            m_Profile_Loaded = true;

            Update_Reset_Button();
        }

        /// <summary>
        /// Loads the file of the first listed profile whose name contains the default resource
        /// text. If none matches, nothing is loaded. Add_Button_Click and Save_Setting_To_File use
        /// this to seed the registry before reading settings for a new profile.
        /// </summary>
        private void Load_Setting_From_Default_Profile()
        {
            for (int index = 0; index < m_iTotalProfile; index++)
            {
                if (m_Profiles[index].sProfileName.Contains((string)Application.Current.Resources["IDS_Profile_Default"]))
                {
                    Load_Setting_From_File(m_Profiles[index].sProfilePath);
                    break;
                }
            }
        }

        /// <summary>
        /// Does nothing when no profiles exist. A negative index (no selection) is forced to 0 and
        /// that profile's file is loaded. A real change loads the new profile's file only when it
        /// has a path. The index is then stored and the controls reloaded, and a profile with no
        /// path is saved immediately so it gets a file.
        /// </summary>
        private void Profile_ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)    
        {
            var profileComboBox = (sender as ComboBox );

            if (m_Profiles.Count == 0)
            {
                return;
            }

            if (profileComboBox.SelectedIndex < 0)
            {
                //
                // Force select default profile
                //
                profileComboBox.SelectedIndex = 0;

                Load_Setting_From_File(m_Profiles[profileComboBox.SelectedIndex].sProfilePath);
            }
            else if ((profileComboBox.SelectedIndex != m_iSelectedProfileIndex) && (m_iSelectedProfileIndex < m_Profiles.Count))
            {
                if (m_Profiles[profileComboBox.SelectedIndex].sProfilePath != null)
                {
                    Load_Setting_From_File(m_Profiles[profileComboBox.SelectedIndex].sProfilePath);
                }
            }
            // Stored before Profile_reload because every refresh step reads
            // m_iSelectedProfileIndex.
            m_iSelectedProfileIndex = profileComboBox.SelectedIndex;

            Profile_reload(sender, e);
            //
            // Update to PersistState
            //
            if (m_Profiles[profileComboBox.SelectedIndex].sProfilePath == null)
            {
                //
                // New Profile, need to save it
                //
                Auto_Save();
            }
        }

        /// <summary>
        /// Shows New_Profile_Window. When it is accepted, adds a combo item, seeds the registry
        /// from the default profile, reads the settings back as a non-default set, and appends a
        /// new path-less profile named, and bound to the app and executable, from the dialog.
        /// Selecting it triggers the save that creates its file.
        /// </summary>
        private void Add_Button_Click(object sender, RoutedEventArgs e)
        {
            New_Profile_Window NewProfileWindow = new New_Profile_Window(true);

            NewProfileWindow.ShowInTaskbar = false;
            NewProfileWindow.ResizeMode = ResizeMode.NoResize;
            NewProfileWindow.Owner = Application.Current.MainWindow;
            NewProfileWindow.ShowDialog();

            if (NewProfileWindow.DialogResult == true)
            {
                ComboBoxItem newProfile = new ComboBoxItem();

                newProfile.Content      = NewProfileWindow.Get_Profile_Name();

                newProfile.Tag          = m_iTotalProfile;

                m_ProfilesList.Add(newProfile);

                Profile_ComboBox.ItemsSource = m_ProfilesList;

                //
                // Load default setting to Press Zone , Gesture And Scroll and Zoom
                //
                Load_Setting_From_Default_Profile();

                //
                // Prepare profile setting
                //
                SmartBarZones           SmartBarZones;
                SmartBarScrollAndZoom   SmartBarScrollAndZoom;
                SmartBarGestureSettings SmartBarGestureSettings;

                string pszAppName = string.Empty;

                // false asks for the non-default set. pszAppName is filled but then replaced by
                // the app name from the dialog.
                SmartBarZones           = Configuration.Instance.GetSmartBarZones(false, ref pszAppName);
                SmartBarScrollAndZoom   = Configuration.Instance.GetSmartBarScrollAndZoom();
                SmartBarGestureSettings = Configuration.Instance.GetSmartBarGestureSettings(false, ref pszAppName);

                Profile_Content newProfileSetting = new Profile_Content(true, true);
                newProfileSetting.sProfileExecuteName = NewProfileWindow.Get_Execute_Name();
                newProfileSetting.sProfileName  = NewProfileWindow.Get_Profile_Name();
                newProfileSetting.sProfileAppName = NewProfileWindow.Get_App_Name();

                newProfileSetting.iPressZoneCount  = SmartBarZones.iZonesNumber;

                Add_Setting_To_Profile(newProfileSetting, SmartBarZones, SmartBarScrollAndZoom, SmartBarGestureSettings);

                // m_iTotalProfile++ yields the new profile's index and increments before
                // SelectedIndex is assigned. With two profiles, index 2 is selected,
                // m_iPreviousProfileIndex becomes 2, and m_iTotalProfile is already 3 when
                // SelectionChanged runs.
                Profile_ComboBox.SelectedIndex = m_iPreviousProfileIndex = m_iTotalProfile++;
            }
        }

        /// <summary>
        /// The default profile cannot be deleted. For any other profile, the file is deleted and
        /// the entry removed from both lists at the same index. The default profile is then
        /// selected by name, the controls are reloaded, and Auto_Save stores the now-selected
        /// profile.
        /// </summary>
        private void Delete_Button_Click(object sender, RoutedEventArgs e)
        {
            Delete_Profile_Window DeleteProfileWindow = new Delete_Profile_Window();

            DeleteProfileWindow.ShowInTaskbar = false;
            DeleteProfileWindow.ResizeMode = ResizeMode.NoResize;
            DeleteProfileWindow.Owner = Application.Current.MainWindow;
            DeleteProfileWindow.ShowDialog();

            if (DeleteProfileWindow.DialogResult == true)
            {
                if (m_Profiles[m_iSelectedProfileIndex].sProfileName.Contains((string)Application.Current.Resources["IDS_Profile_Default"]) == false)
                {
                    //
                    // Update Profile
                    //
                    Configuration.Instance.DeleteProfileToFile(m_Profiles[m_iSelectedProfileIndex].sProfilePath);

                    // m_Profiles and m_ProfilesList are removed at the same index so they stay
                    // matched.
                    m_Profiles.RemoveAt(m_iSelectedProfileIndex);
                    m_ProfilesList.RemoveAt(m_iSelectedProfileIndex);

                    m_iTotalProfile--;

                    Profile_ComboBox.ItemsSource = m_ProfilesList;

                    for (int index = 0; index < m_iTotalProfile; index++)
                    {
                        if (m_Profiles[index].sProfileName.Contains((string)Application.Current.Resources["IDS_Profile_Default"]))
                        {
                            // Setting SelectedIndex raises SelectionChanged, which updates
                            // m_iSelectedProfileIndex before the Profile_reload below.
                            Profile_ComboBox.SelectedIndex = index;
                            break;
                        }
                    }

                    Profile_reload(sender, e);

                    Auto_Save();
                }
            }
        }  

        //
        // Press zones
        //
        private void Press_Zones_Reload(object sender, RoutedEventArgs e, bool bReset)
        {
            //
            // Update button
            //
            Press_Zones_ComboBox.SelectedIndex = m_Profiles[m_iSelectedProfileIndex].iPressZoneCount - 1;

            //
            // Update button
            //
            Press_Zones_Enable(2, false);
            Press_Zones_Enable(3, false);
            Press_Zones_Enable(4, false);
            Press_Zones_Enable(5, false);

            // Zones 2 to 5 were just disabled, and this loop re-enables 1 through the count. Zone
            // 1 is therefore never disabled here, and with a count of 3, zones 4 and 5 stay off.
            for (int index = 1; index <= m_Profiles[m_iSelectedProfileIndex].iPressZoneCount; index++)
            {
                Press_Zones_Enable(index, true);
            }

            // The slider is loaded from the stored boundaries without a reset and then hidden.
            // Press_Zones_Canvas_Enter shows it again.
            Press_Zones_Slider_Reload(sender, e, m_Profiles[m_iSelectedProfileIndex].iPressZoneCount, bReset, false);
            Press_Zones_Slider.Visibility = Visibility.Hidden;
            //
            // Update animate image
            //
            Press_Zones_Rectangle_Reload(Press_Zones_Canvas);
        }

        private void Press_Zones_Slider_ValueChanged(object sender, EventArgs e)
        { 
        }

        /// <summary>
        /// After a drag, copies the first count-1 thumb values into the zone boundaries: thumb n
        /// goes to PressZone[n-1], so three zones take Slider1Value and Slider2Value. The cast
        /// truncates, so 33.7 becomes 33. The last boundary is then forced to 100, the zones are
        /// redrawn and the profile is saved.
        /// </summary>
        private void Press_Zones_Slider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            switch (m_Profiles[m_iSelectedProfileIndex].iPressZoneCount)
            {
                case 1:
                    Press_Zones_Slider.Visibility = Visibility.Hidden;
                    break;

                case 2:
                    m_Profiles[m_iSelectedProfileIndex].PressZone[0].iZoneSize = (int)Press_Zones_Slider.Slider1Value;
                    break;
                case 3:
                    m_Profiles[m_iSelectedProfileIndex].PressZone[0].iZoneSize = (int)Press_Zones_Slider.Slider1Value;
                    m_Profiles[m_iSelectedProfileIndex].PressZone[1].iZoneSize = (int)Press_Zones_Slider.Slider2Value;
                    break;

                case 4:
                    m_Profiles[m_iSelectedProfileIndex].PressZone[0].iZoneSize = (int)Press_Zones_Slider.Slider1Value;
                    m_Profiles[m_iSelectedProfileIndex].PressZone[1].iZoneSize = (int)Press_Zones_Slider.Slider2Value;
                    m_Profiles[m_iSelectedProfileIndex].PressZone[2].iZoneSize = (int)Press_Zones_Slider.Slider3Value;
                    break;

                case 5:
                    m_Profiles[m_iSelectedProfileIndex].PressZone[0].iZoneSize = (int)Press_Zones_Slider.Slider1Value;
                    m_Profiles[m_iSelectedProfileIndex].PressZone[1].iZoneSize = (int)Press_Zones_Slider.Slider2Value;
                    m_Profiles[m_iSelectedProfileIndex].PressZone[2].iZoneSize = (int)Press_Zones_Slider.Slider3Value;
                    m_Profiles[m_iSelectedProfileIndex].PressZone[3].iZoneSize = (int)Press_Zones_Slider.Slider4Value;
                    
                    break;
            }

            // The last zone always ends at the full width, 100 in the percentage scale used by
            // Press_Zones_Rectangle_Reload.
            m_Profiles[m_iSelectedProfileIndex].PressZone[m_Profiles[m_iSelectedProfileIndex].iPressZoneCount - 1].iZoneSize = MAX_PROFILE;


            Press_Zones_Rectangle_Reload(Press_Zones_Canvas);

            Auto_Save();
        }

        /// <summary>
        /// Works in two directions after Slider_Reset. With bReset, the thumb positions are copied
        /// into the zone boundaries. Without it, the stored boundaries are copied into the thumbs,
        /// and any boundary of 0 or less is replaced by an even split: 50 for two zones, 33/66 for
        /// three, 25/50/75 for four, 20/40/60/80 for five. A single zone hides the slider. Either
        /// way the last boundary ends at 100.
        /// </summary>
        private void Press_Zones_Slider_Reload(object sender, RoutedEventArgs e, int iZoneCount, bool bReset, bool bWithArrow)
        {
            Press_Zones_Slider.Slider_Reset(Press_Zones_Slider, e, iZoneCount, true, bWithArrow);

            switch (iZoneCount)
            {
                case 1:
                    Press_Zones_Slider.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    if (bReset)
                    {
                        m_Profiles[m_iSelectedProfileIndex].PressZone[0].iZoneSize = (int)Press_Zones_Slider.Slider1Value;
                    }
                    else
                    {
                        Press_Zones_Slider.Slider1Value = m_Profiles[m_iSelectedProfileIndex].PressZone[0].iZoneSize > 0 ? m_Profiles[m_iSelectedProfileIndex].PressZone[0].iZoneSize : 50;
                    }
                    Press_Zones_Slider.Visibility = Visibility.Visible;
                    break;  

                case 3:
                    if (bReset)
                    {
                        m_Profiles[m_iSelectedProfileIndex].PressZone[1].iZoneSize = (int)Press_Zones_Slider.Slider2Value;
                        m_Profiles[m_iSelectedProfileIndex].PressZone[0].iZoneSize = (int)Press_Zones_Slider.Slider1Value;
                    }
                    else
                    {
                        Press_Zones_Slider.Slider2Value = m_Profiles[m_iSelectedProfileIndex].PressZone[1].iZoneSize > 0 ? m_Profiles[m_iSelectedProfileIndex].PressZone[1].iZoneSize : 66;
                        Press_Zones_Slider.Slider1Value = m_Profiles[m_iSelectedProfileIndex].PressZone[0].iZoneSize > 0 ? m_Profiles[m_iSelectedProfileIndex].PressZone[0].iZoneSize : 33;
                    }
                    Press_Zones_Slider.Visibility = Visibility.Visible;
                    break;

                case 4:
                    if (bReset)
                    {
                        m_Profiles[m_iSelectedProfileIndex].PressZone[2].iZoneSize = (int)Press_Zones_Slider.Slider3Value;
                        m_Profiles[m_iSelectedProfileIndex].PressZone[1].iZoneSize = (int)Press_Zones_Slider.Slider2Value;
                        m_Profiles[m_iSelectedProfileIndex].PressZone[0].iZoneSize = (int)Press_Zones_Slider.Slider1Value;
                    }
                    else
                    {
                        Press_Zones_Slider.Slider3Value = m_Profiles[m_iSelectedProfileIndex].PressZone[2].iZoneSize > 0 ? m_Profiles[m_iSelectedProfileIndex].PressZone[2].iZoneSize : 75;
                        Press_Zones_Slider.Slider2Value = m_Profiles[m_iSelectedProfileIndex].PressZone[1].iZoneSize > 0 ? m_Profiles[m_iSelectedProfileIndex].PressZone[1].iZoneSize : 50;
                        Press_Zones_Slider.Slider1Value = m_Profiles[m_iSelectedProfileIndex].PressZone[0].iZoneSize > 0 ? m_Profiles[m_iSelectedProfileIndex].PressZone[0].iZoneSize : 25;
                    }
                    Press_Zones_Slider.Visibility = Visibility.Visible;
                    break;
                case 5:
                    if (bReset)
                    {
                        m_Profiles[m_iSelectedProfileIndex].PressZone[3].iZoneSize = (int)Press_Zones_Slider.Slider4Value;
                        m_Profiles[m_iSelectedProfileIndex].PressZone[2].iZoneSize = (int)Press_Zones_Slider.Slider3Value;
                        m_Profiles[m_iSelectedProfileIndex].PressZone[1].iZoneSize = (int)Press_Zones_Slider.Slider2Value;
                        m_Profiles[m_iSelectedProfileIndex].PressZone[0].iZoneSize = (int)Press_Zones_Slider.Slider1Value;
                    }
                    else
                    {
                        Press_Zones_Slider.Slider4Value = m_Profiles[m_iSelectedProfileIndex].PressZone[3].iZoneSize > 0 ? m_Profiles[m_iSelectedProfileIndex].PressZone[3].iZoneSize : 80;
                        Press_Zones_Slider.Slider3Value = m_Profiles[m_iSelectedProfileIndex].PressZone[2].iZoneSize > 0 ? m_Profiles[m_iSelectedProfileIndex].PressZone[2].iZoneSize : 60;
                        Press_Zones_Slider.Slider2Value = m_Profiles[m_iSelectedProfileIndex].PressZone[1].iZoneSize > 0 ? m_Profiles[m_iSelectedProfileIndex].PressZone[1].iZoneSize : 40;
                        Press_Zones_Slider.Slider1Value = m_Profiles[m_iSelectedProfileIndex].PressZone[0].iZoneSize > 0 ? m_Profiles[m_iSelectedProfileIndex].PressZone[0].iZoneSize : 20;
                    }
                    Press_Zones_Slider.Visibility = Visibility.Visible;
                    break;
            }

            m_Profiles[m_iSelectedProfileIndex].PressZone[m_Profiles[m_iSelectedProfileIndex].iPressZoneCount - 1].iZoneSize = MAX_PROFILE;

            Press_Zones_Slider.Slider_ReLoaded(Press_Zones_Slider, e);
        }

        /// <summary>
        /// Sets one zone row's label, text box and record button. iIndex 1 to 5 maps to the Zone1
        /// to Zone5 controls, and any other value leaves every row unchanged.
        /// </summary>
        private void Press_Zones_Enable(int iIndex, bool bEnable)
        {
            string sActionName = Configuration.GetDefaultKeyName();

            // Zones beyond the current count keep the default key name. When bEnable is false,
            // Key_Action_Status clears the text anyway.
            if (iIndex <= m_Profiles[m_iSelectedProfileIndex].iPressZoneCount)
            {
                // By && and || precedence, this reads as: (name set and not the default key name)
                // or (action bytes non-empty) or (more than one profile). Any of the three shows
                // the zone's own name.
                if ((m_Profiles[m_iSelectedProfileIndex].PressZone[iIndex - 1].sActionName != null  && 
                    !m_Profiles[m_iSelectedProfileIndex].PressZone[iIndex - 1].sActionName.Contains(
                    Configuration.GetDefaultKeyName())) ||
                    m_Profiles[m_iSelectedProfileIndex].PressZone[iIndex - 1].bZoneAction != null && 
                    m_Profiles[m_iSelectedProfileIndex].PressZone[iIndex - 1].bZoneAction.Length > 0 || m_Profiles.Count > 1)
                {
                    sActionName = m_Profiles[m_iSelectedProfileIndex].PressZone[iIndex - 1].sActionName;
                }
            }

            switch (iIndex)
            {
                case 1:
                    Key_Action_Status(bEnable, Zone1_label, Zone1_KeyCode_Text, sActionName, Zone1_Record_Button);
                    break;
                case 2:
                    Key_Action_Status(bEnable, Zone2_label, Zone2_KeyCode_Text, sActionName, Zone2_Record_Button);
                    break;
                case 3:
                    Key_Action_Status(bEnable, Zone3_label, Zone3_KeyCode_Text, sActionName, Zone3_Record_Button);
                    break;
                case 4:
                    Key_Action_Status(bEnable, Zone4_label, Zone4_KeyCode_Text, sActionName, Zone4_Record_Button);
                    break;
                case 5:
                    Key_Action_Status(bEnable, Zone5_label, Zone5_KeyCode_Text, sActionName, Zone5_Record_Button);
                    break;
            }
        }

        /// <summary>
        /// Lists "1" to "5", so SelectedIndex + 1 is the zone count everywhere in the handlers
        /// below.
        /// </summary>
        private void Press_Zones_ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            List<string> List = new List<string>();
            for (int index = 1; index <= 5; index++)
            {
                List.Add(index.ToString());
            }

            var pressZoneComboBox = (sender as ComboBox);
            pressZoneComboBox.ItemsSource = List;

            pressZoneComboBox.SelectedIndex = m_Profiles[m_iSelectedProfileIndex].iPressZoneCount - 1;

            Press_Zones_Reload(sender, e, false);
        }

        /// <summary>
        /// Trims or extends the selected profile's PressZone list to the chosen count, then
        /// redraws. bReset becomes true when zones were added or when the event comes from the same
        /// profile as last time. In that case the slider positions become the boundaries and the
        /// profile is saved.
        /// </summary>
        private void Press_Zones_ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var pressZoneComboBox = (sender as ComboBox);
            bool bReset = false;

            if (m_Profiles[m_iSelectedProfileIndex].iPressZoneCount != pressZoneComboBox.SelectedIndex + 1)
            { 
                if (m_Profiles[m_iSelectedProfileIndex].iPressZoneCount > pressZoneComboBox.SelectedIndex + 1)
                {
                    // For example, with a count of 5 and index 2 chosen, this removes indices 4
                    // and 3, leaving three zones.
                    for (int index = m_Profiles[m_iSelectedProfileIndex].iPressZoneCount - 1; index != pressZoneComboBox.SelectedIndex; index--)
                    {
                        m_Profiles[m_iSelectedProfileIndex].PressZone.RemoveAt(index);
                    }
                }
                else if (m_Profiles[m_iSelectedProfileIndex].iPressZoneCount < pressZoneComboBox.SelectedIndex + 1)
                {
                    // For example, with a count of 2 and index 4 chosen, new zones are inserted at
                    // indices 2, 3 and 4.
                    for (int index = m_Profiles[m_iSelectedProfileIndex].iPressZoneCount; index != pressZoneComboBox.SelectedIndex + 1; index++)
                    {
                        Press_Zone_Content newZone = new Press_Zone_Content();

                        m_Profiles[m_iSelectedProfileIndex].PressZone.Insert(index, newZone);

                        bReset = true;
                    }
                }
            }

            // Same profile as the previous event, so the change is treated as a user edit that
            // resets and saves. The first event after a switch only records the index.
            if (m_iPreviousProfileIndex == m_iSelectedProfileIndex)
            {
                bReset = true;
            }
            else
            {
                m_iPreviousProfileIndex = m_iSelectedProfileIndex;                
            }

            // Updated before Press_Zones_Reload, because the reload sizes every control and loop
            // by iPressZoneCount.
            m_Profiles[m_iSelectedProfileIndex].iPressZoneCount = pressZoneComboBox.SelectedIndex + 1;

            Press_Zones_Reload(sender, e, bReset);

            if (bReset)
            {
                Auto_Save();
            }
        }  
        //
        // Scrolling Speed
        //
        private void Scrolling_Speed_Slider_Loaded(object sender = null, RoutedEventArgs e = null)
        {
            // Shows the stored speed as a multiple of the default speed. The integer division
            // happens before conversion, so a default of 10 with a stored 35 shows 3.0.
            Scrolling_Speed_Slider.Value = Convert.ToDouble((m_Profiles[m_iSelectedProfileIndex].ScrollZoom.iScrollSpeed / m_SmartBarScrollAndZoom_def.iScrollSpeed));
        }

        private void Scrolling_Speed_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            double Value = ((Slider)sender).Value;

            // The inverse of the loaded value: the slider value is truncated and multiplied back.
            // With a default of 10, a value of 3.6 stores 30. Nothing is saved here; the MouseUp
            // and +/- handlers call Auto_Save.
            m_Profiles[m_iSelectedProfileIndex].ScrollZoom.iScrollSpeed = (int)Value * m_SmartBarScrollAndZoom_def.iScrollSpeed;
        }

        private void Scrollong_Speed_Slider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Auto_Save();
        }

        //
        // Scroll and Zoom
        //
        private void Scroll_And_Zoom_Set()
        {
            // Assigning IsChecked raises the Checked and Unchecked handlers below. They write the
            // same value back and call Auto_Save, which returns at once because Profile_reload has
            // cleared m_Profile_Loaded.
            Vertical_Scrolling_CheckBox.IsChecked = m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bVerticalScrolling;
            Horizontal_Scrolling_CheckBox.IsChecked = m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bHorizontalScrolling;
            Zoom_CheckBox.IsChecked = m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bZoom;

            Vertical_Scrolling_Button_Loaded();
            Horizontal_Scrolling_Button_Loaded();
            Scrolling_Speed_Slider_Loaded();
        }

        /// <summary>
        /// Both callers pass bUpDirection, so an up direction of true selects
        /// VerticalReverseButton.
        /// </summary>
        private void Vertical_Scrolling_Button_Style(bool bReverse)
        {
            if (bReverse)
            {
                Vertical_Scrolling_Button.Style = (Style)Application.Current.Resources["VerticalReverseButton"];
            }
            else
            {
                Vertical_Scrolling_Button.Style = (Style)Application.Current.Resources["VerticalButton"];
            }
        }

        private void Vertical_Scrolling_Button_Loaded(object sender = null, RoutedEventArgs e = null)
        {
            Vertical_Scrolling_Button_Style(m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bUpDirection);
        }

        private void Vertical_Scrolling_Button_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the direction, restyles the button to match, and saves.
            m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bUpDirection = m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bUpDirection ? false : true;

            Vertical_Scrolling_Button_Style(m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bUpDirection);

            Auto_Save();
        }

        /// <summary>
        /// Shared by the Checked and Unchecked handlers. It stores the state and saves.
        /// </summary>
        private void Vertical_Scrolling_Status(bool bStatus)
        {
            m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bVerticalScrolling = bStatus;

            Auto_Save();
        }

        private void Vertical_Scrolling_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            Vertical_Scrolling_Status(true);
        }

        private  void Vertical_Scrolling_CheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            Vertical_Scrolling_Status(false);
        }

        /// <summary>
        /// Both callers pass bRightDirection, so a right direction of true selects
        /// HorizontalReverseButton.
        /// </summary>
        private void Horizontal_Scrolling_Button_Style(bool bReverse)
        {
            if (bReverse)
            {
                Horizontal_Scrolling_Button.Style = (Style)Application.Current.Resources["HorizontalReverseButton"];
            }
            else
            {
                Horizontal_Scrolling_Button.Style = (Style)Application.Current.Resources["HorizontalButton"];
            }
        }

        private void Horizontal_Scrolling_Button_Loaded(object sender = null, RoutedEventArgs e = null)
        {
            Horizontal_Scrolling_Button_Style(m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bRightDirection);
        }

        private void Horizontal_Scrolling_Button_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the direction, restyles the button to match, and saves.
            m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bRightDirection = m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bRightDirection ? false : true;

            Horizontal_Scrolling_Button_Style(m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bRightDirection);

            Auto_Save();
        }

        /// <summary>
        /// Shared by the horizontal Checked and Unchecked handlers. It stores the state and saves.
        /// </summary>
        private void Horizontal_Scrolling_Status(bool bStatus)
        {
            m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bHorizontalScrolling = bStatus;

            Auto_Save();
        }

        private void Horizontal_Scrolling_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            Horizontal_Scrolling_Status(true);
        }

        private  void Horizontal_Scrolling_CheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            Horizontal_Scrolling_Status(false);
        }

        /// <summary>
        /// Shared by the zoom Checked and Unchecked handlers. It stores the state and saves.
        /// </summary>
        private void Zoom_Gessture_Status(bool bStatus)
        {
            m_Profiles[m_iSelectedProfileIndex].ScrollZoom.bZoom = bStatus;

            Auto_Save();
        }

        private void Zoom_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            Zoom_Gessture_Status(true);
        }

        private void Zoom_CheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            Zoom_Gessture_Status(false);
        }


        //
        // Swipe
        //
        private void Swipes_ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            var swipesComboBox = (sender as ComboBox);

            // Index 0 stands for pre-programmed swipes and index 1 for the user's own swipes.
            // Swipes_ComboBox_SelectionChanged and Swipes_Action_Set use the same mapping.
            swipesComboBox.SelectedIndex = m_Profiles[m_iSelectedProfileIndex].Swipes.bDefaultPreProgrammed ? 0 : 1;

            Swipes_Action_Set();
        }

        /// <summary>
        /// Sets the swipe mode from the combo index, refreshes the swipe panels and saves. Index 0
        /// turns pre-programmed swipes on. Index 1 turns them off.
        /// </summary>
        private void Swipes_ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) 
        {
            var swipesComboBox = (sender as ComboBox);

            switch (swipesComboBox.SelectedIndex)
            {
                case 0:
                    m_Profiles[m_iSelectedProfileIndex].Swipes.bDefaultPreProgrammed = true;
                    break;
                case 1:
                    // Only a switch away from pre-programmed mode clears the own-swipe action
                    // names and resets sensitivity to the default. Reselecting own mode keeps
                    // them.
                    if (m_Profiles[m_iSelectedProfileIndex].Swipes.bDefaultPreProgrammed == true)
                    {
                        m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.sSwipeLeftActionName  = "";
                        m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.sSwipeRightActionName = "";
                        m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.iSwipeSensitivity = m_SmartBarGestureSettings_def.iSwipeSensitivity;
                    }
                    m_Profiles[m_iSelectedProfileIndex].Swipes.bDefaultPreProgrammed = false;
                    
                    break;
            }

            Swipes_Action_Set();

            Auto_Save();

        }

        /// <summary>
        /// The tag is matched by Contains against the localized resource strings in a fixed order,
        /// and only the first match is toggled. A tag that matches none toggles nothing but still
        /// triggers a save.
        /// </summary>
        private void Swipes_PreProgram_CheckBox_Action(string sTag)
        {
            if (sTag.Contains((string)Application.Current.Resources["IDS_Text_Editor"]))
            {
                m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bTextEditor = !m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bTextEditor;
            }
            else if (sTag.Contains((string)Application.Current.Resources["IDS_Right_Click_Menu_Select"]))
            {
                m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bRightClick = !m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bRightClick;
            }
            else if (sTag.Contains((string)Application.Current.Resources["IDS_Windows_Search"]))
            {
                m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bWndsearch = !m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bWndsearch;
            }
            else if (sTag.Contains((string)Application.Current.Resources["IDS_Input_Method_Editor"]))
            {
                m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bInputMethod = !m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bInputMethod;
            }

            Auto_Save();
        }

        /// <summary>
        /// Uses "Swipes Keyboard Graphic_&lt;vendor&gt;.png" when a vendor name is set, otherwise
        /// the plain keyboard graphic.
        /// </summary>
        private void Swipes_PreProgram_Animate_Image_Update()
        {
            string sPathName = "../Resources/Image/Swipes Keyboard Graphic";

            if (m_sVendorName.Length > 0)
            {
                sPathName += "_";
                sPathName += m_sVendorName;
                sPathName += ".png";

                Swipes_PreProgram_Animate_Image.Source = new BitmapImage(new Uri(sPathName, UriKind.Relative));
            }
            else
            {
                Swipes_PreProgram_Animate_Image.Source = new BitmapImage(new Uri("../Resources/Image/Swipes Keyboard Graphic.png", UriKind.Relative));
            }
            
        }

        /// <summary>
        /// Restores the keyboard graphic once the pointer is beyond the system drag distance from
        /// m_pStartPoint. The point is not updated here, so every further move past that distance
        /// reloads the image. The point starts at (0,0) until a check box records one.
        /// </summary>
        private void Swipes_PreProgram_Grid_MouseMove(object sender, MouseEventArgs e)
        {
            //
            // Update Image
            // 
            var    mousePos    = e.GetPosition(null);
            Vector delta       = m_pStartPoint - mousePos;

            if (Math.Abs(delta.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(delta.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                Swipes_PreProgram_Animate_Image_Update();
            }
        }

        /// <summary>
        /// Picks the graphic that matches the check box's tag, or clears the image when no resource
        /// text matches. It then records the pointer position, so the next change needs another
        /// move beyond the system drag distance.
        /// </summary>
        private void Swipes_PreProgram_MouseMove(object sender, MouseEventArgs e)
        {
            object sTag = ((CheckBox)sender).Tag;

            var    mousePos    = e.GetPosition(null);
            Vector delta       = m_pStartPoint - mousePos;

            if (Math.Abs(delta.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(delta.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                string pszInfo = sTag.ToString();

                if (pszInfo.Contains((string)Application.Current.Resources["IDS_Text_Editor"]))
                {
                    Swipes_PreProgram_Animate_Image.Source = new BitmapImage(new Uri(@"../Resources/Image/Swipes Text Editor Graphic.png", UriKind.Relative));
                }
                else if (pszInfo.Contains((string)Application.Current.Resources["IDS_Right_Click_Menu_Select"]))
                {
                    Swipes_PreProgram_Animate_Image.Source = new BitmapImage(new Uri(@"../Resources/Image/Swipes Right Click Graphics.png", UriKind.Relative));
                }
                else if (pszInfo.Contains((string)Application.Current.Resources["IDS_Windows_Search"]))
                {
                    Swipes_PreProgram_Animate_Image.Source = new BitmapImage(new Uri(@"../Resources/Image/Swipes Windows Editor Graphics.png", UriKind.Relative));
                }
                else if (pszInfo.Contains((string)Application.Current.Resources["IDS_Input_Method_Editor"]))
                {
                    Swipes_PreProgram_Animate_Image.Source = new BitmapImage(new Uri(@"../Resources/Image/Swipes Input Method Editor Graphics.png", UriKind.Relative));
                }
                else
                {
                    Swipes_PreProgram_Animate_Image.Source = null;
                }

                //
                // Reset Drag Value
                //
                m_pStartPoint = e.GetPosition(null);
            }
        }

        /// <summary>
        /// Flips the flag named by the check box's tag and saves.
        /// </summary>
        private void Swipes_PreProgram_CheckBox_Click(object sender, RoutedEventArgs e)
        {
            object sTag = ((CheckBox)sender).Tag;

            Swipes_PreProgram_CheckBox_Action(sTag.ToString());
        }

        /// <summary>
        /// Converts the stored sensitivity to a slider position counted down from
        /// Swip_Sensitivity_Max_Level. Taking that level as 5 and a default of 2, a stored 6 shows
        /// 5 - 3 = 2. The division is integer.
        /// </summary>
        private void Swipe_Sensitivity_Slider_Loaded(object sender = null, RoutedEventArgs e = null)
        {
            Swipe_Sensitivity_Slider.Value = Convert.ToDouble(((int)SmartBarGestureSettings.GestureConst.Swip_Sensitivity_Max_Level - (m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.iSwipeSensitivity / m_SmartBarGestureSettings_def.iSwipeSensitivity)));
        }

        private void Swipe_Sensitivity_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            double Value = ((Slider)sender).Value;

            // The inverse of the load: (max level - truncated slider value) × default. With a
            // level of 5 and a default of 2, a slider value of 4 stores 2. Saving is left to the
            // MouseUp and +/- handlers.
            m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.iSwipeSensitivity = ((int)SmartBarGestureSettings.GestureConst.Swip_Sensitivity_Max_Level - (int)Value) * m_SmartBarGestureSettings_def.iSwipeSensitivity;
        }

        /// <summary>
        /// Shows the grid for the current swipe mode and fills it from the profile. The
        /// pre-programmed flags change only in a Click handler, and assigning IsChecked in code
        /// does not raise Click, so the assignments here do not flip them.
        /// </summary>
        private void Swipes_Action_Set()
        {
            Swipes_ComboBox.SelectedIndex = m_Profiles[m_iSelectedProfileIndex].Swipes.bDefaultPreProgrammed ? 0 : 1;

            if (m_Profiles[m_iSelectedProfileIndex].Swipes.bDefaultPreProgrammed)
            {
                Swipes_PreProgram_Grid.Visibility = Visibility.Visible;
                Swipes_Your_Own_Grid.Visibility = Visibility.Hidden;

                // When IsOsWin8 is false, the Windows Search check box is hidden, though it is
                // still checked from the profile below.
                if (Configuration.Instance.IsOsWin8() == false)
                {
                    //
                    // Windows 7
                    //
                    Windows_Search_CheckBox.Visibility = Visibility.Hidden;
                }

                TextEditor_CheckBox.IsChecked = m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bTextEditor;
                Right_Click_CheckBox.IsChecked = m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bRightClick;
                Input_Method_CheckBox.IsChecked = m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bInputMethod;
                Windows_Search_CheckBox.IsChecked = m_Profiles[m_iSelectedProfileIndex].Swipes.PreProgrammed.bWndsearch;
            }
            else
            {
                Swipes_PreProgram_Grid.Visibility = Visibility.Hidden;
                Swipes_Your_Own_Grid.Visibility = Visibility.Visible;

                Swipe_Left_Action_Set(m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeLeft);
                Swipe_Right_Action_Set(m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeRight);
                Swipe_Sensitivity_Slider_Loaded();
            }
        }

        /// <summary>
        /// The sensitivity slider is usable only while at least one own swipe is on.
        /// </summary>
        private void Swipe_Slider_Action()
        {
            if ((m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeLeft == false) && (m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeRight == false))
            {
                Swipe_Sensitivity_Slider.IsEnabled = false;
            }
            else
            {
                Swipe_Sensitivity_Slider.IsEnabled = true;
            }
        }

        private void Swipe_Left_Action_Set(bool bOn)
        {
            // A blank stored name shows the default key name instead.
            string sActionName = Conversion.ToBool(m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.sSwipeLeftActionName.Length) ? m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.sSwipeLeftActionName : Configuration.GetDefaultKeyName();

            m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeLeft = bOn;

            // Swipe rows pass no label, so Key_Action_Status skips the label styling.
            Key_Action_Status(bOn, null, Swipe_Left_KeyCode_Text, sActionName, Swipe_Left_Record_Button);
            Swipe_Left_CheckBox.IsChecked = bOn;
            Swipe_Slider_Action();
        }

        private void Swipe_Right_Action_Set(bool bOn)
        {
            string sActionName = Conversion.ToBool(m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.sSwipeRightActionName.Length) ? m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.sSwipeRightActionName : Configuration.GetDefaultKeyName();

            m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeRight = bOn;

            Key_Action_Status(bOn, null, Swipe_Right_KeyCode_Text, sActionName, Swipe_Right_Record_Button);
            Swipe_Right_CheckBox.IsChecked = bOn;
            Swipe_Slider_Action();
        }

        /// <summary>
        /// Toggles the stored flag through Swipe_Left_Action_Set, which also refreshes the row and
        /// the slider, then saves.
        /// </summary>
        private void Swipe_Left_CheckBox_Click(object sender, RoutedEventArgs e)
        {
            Swipe_Left_Action_Set(!m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeLeft);
            Auto_Save();
        }

        /// <summary>
        /// Toggles the stored flag through Swipe_Right_Action_Set, which also refreshes the row and
        /// the slider, then saves.
        /// </summary>
        private void Swipe_Right_CheckBox_Click(object sender, RoutedEventArgs e)
        {
            Swipe_Right_Action_Set(!m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeRight);
            Auto_Save();
        }

        /// <summary>
        /// Maps a record-button tag to the localized name shown by Record_Key_Window: zones 1 to 5
        /// or one of the two swipe IDs. Any other value gives "Unknown".
        /// </summary>
        private string Get_InfoName_From_Tag(int iTag)
        {
            string sResult;

            switch(iTag)
            {
                case 1:
                    sResult = (string)Application.Current.Resources["IDS_Zone_1"];
                    break;
                case 2:
                    sResult = (string)Application.Current.Resources["IDS_Zone_2"];
                    break;
                case 3:
                    sResult = (string)Application.Current.Resources["IDS_Zone_3"];
                    break;
                case 4:
                    sResult = (string)Application.Current.Resources["IDS_Zone_4"];
                    break;
                case 5:
                    sResult = (string)Application.Current.Resources["IDS_Zone_5"];
                    break;
                case (int)SmartBarZones.EGameSuite.egsSwipe_Left_ID:
                    sResult = (string)Application.Current.Resources["IDS_Swipe_Left"];
                    break;
                case (int)SmartBarZones.EGameSuite.egsSwipe_Right_ID:
                    sResult = (string)Application.Current.Resources["IDS_Swipe_Right"];
                    break;
                default:
                    sResult = "Unknown";
                    break;
            }

            return sResult;
        }

        /// <summary>
        /// The button's Tag selects a press zone (1 to 5) or one of the two swipe IDs. The current
        /// name and action bytes are read, with a blank name replaced by the default key name, and
        /// Record_Key_Window is shown. Only when the dialog is accepted are the name, record time
        /// and bytes written back. Indices below 10 then refresh their zone row, and any other
        /// index refreshes the swipe panel.
        /// </summary>
        private void Record_Button_Click(object sender, RoutedEventArgs e)
        {
            int iIndex = Convert.ToInt32(((Button)sender).Tag);

            string sActionName          = null;
            Byte[] bAction              = null;

            //
            // Update Clicking Status
            //
            switch(iIndex)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    // Removes the zone's glow before the dialog opens, since the canvas may not
                    // receive the pointer leaving the zone while the dialog is up.
                    Press_Zones_CleanUp_HightLight(iIndex);
                    sActionName = m_Profiles[m_iSelectedProfileIndex].PressZone[iIndex - 1].sActionName;
                    bAction = m_Profiles[m_iSelectedProfileIndex].PressZone[iIndex - 1].bZoneAction;
                    break;
                case (int)SmartBarZones.EGameSuite.egsSwipe_Left_ID:
                    sActionName = m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.sSwipeLeftActionName;
                    bAction = m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeLeftAction;
                    break;
                case (int)SmartBarZones.EGameSuite.egsSwipe_Right_ID:
                    sActionName = m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.sSwipeRightActionName;
                    bAction = m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeRightAction;
                    break;
            }

            if (Conversion.ToBool(sActionName.Length) == false)
            {
                sActionName = Configuration.GetDefaultKeyName();
            }

            Record_Key_Window recordKeyWindow = new Record_Key_Window(iIndex, Get_Current_App_Name(), sActionName, bAction, Get_InfoName_From_Tag(iIndex));

            recordKeyWindow.ShowInTaskbar = false;
            recordKeyWindow.ResizeMode = ResizeMode.NoResize;
            recordKeyWindow.Owner = Application.Current.MainWindow;

            recordKeyWindow.ShowDialog();

            if (recordKeyWindow.DialogResult == true)
            {
                switch(iIndex)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        m_Profiles[m_iSelectedProfileIndex].PressZone[iIndex - 1].sActionName = recordKeyWindow.Get_Action_Name();
                        m_Profiles[m_iSelectedProfileIndex].PressZone[iIndex - 1].iZoneRecordTime = recordKeyWindow.Get_Record_Time();
                        m_Profiles[m_iSelectedProfileIndex].PressZone[iIndex - 1].bZoneAction = recordKeyWindow.Get_Key_Action();
                        break;
                    case (int)SmartBarZones.EGameSuite.egsSwipe_Left_ID:
                        m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.sSwipeLeftActionName = recordKeyWindow.Get_Action_Name();
                        m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.iSwipeLeftRecordTime = recordKeyWindow.Get_Record_Time();
                        m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeLeftAction = recordKeyWindow.Get_Key_Action();
                        break;
                    case (int)SmartBarZones.EGameSuite.egsSwipe_Right_ID:
                        m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.sSwipeRightActionName = recordKeyWindow.Get_Action_Name();
                        m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.iSwipeRightRecordTime = recordKeyWindow.Get_Record_Time();
                        m_Profiles[m_iSelectedProfileIndex].Swipes.YourOwn.bSwipeRightAction = recordKeyWindow.Get_Key_Action();
                        break;
                }

                //
                // Update Button
                //
                if (iIndex < 10)
                {
                    //
                    // Press Zone
                    //
                    Press_Zones_Enable(iIndex, true);
                }
                else
                {
                    //
                    // Swipes
                    //
                    Swipes_Action_Set();
                }

                // Reached only when the dialog was accepted. A cancel leaves the profile unchanged
                // and saves nothing.
                Auto_Save();
            }
        }

        /// <summary>
        /// Opens the help dialog for the button's tag, passing whether pre-programmed swipes are
        /// active.
        /// </summary>
        private void Info_Button_Click(object sender, RoutedEventArgs e)
        {
            object sTag = ((Button)sender).Tag;

            Info_Window infoWindow = new Info_Window(sTag.ToString(), m_Profiles[m_iSelectedProfileIndex].Swipes.bDefaultPreProgrammed);

            infoWindow.ShowInTaskbar = false;
            infoWindow.ResizeMode = ResizeMode.NoResize;
            infoWindow.Owner = Application.Current.MainWindow;

            infoWindow.ShowDialog();
        }
        
        /// <summary>
        /// The HwndSource exists only once the Win32 window has been created, which is why the hook
        /// is added here.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            source.AddHook(WndProc);
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern int SendMessage(IntPtr hwnd, int msg, int wParam, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder lParam);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, string lParam);

        /// <summary>
        /// Leaves handled false and returns zero, so every message continues to WPF's normal
        /// processing.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            handled = false;
            return IntPtr.Zero;
        }

        /// <summary>
        /// Hides all five zone highlight overlays whenever the pointer moves over the animation
        /// image.
        /// </summary>
        private  void Press_Zones_Animate_Image_MouseMove(object sender, MouseEventArgs e)
        {
            Zone1_HightLight_Image.Visibility = Visibility.Hidden;
            Zone2_HightLight_Image.Visibility = Visibility.Hidden;
            Zone3_HightLight_Image.Visibility = Visibility.Hidden;
            Zone4_HightLight_Image.Visibility = Visibility.Hidden;
            Zone5_HightLight_Image.Visibility = Visibility.Hidden;
        }

        private void Swipe_Senstivity_Slider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Auto_Save();
        }

        /// <summary>
        /// Reads the zone number from the Tag of a Label, Button or TextBox and ignores any other
        /// sender. Only zones 1 to the current count are highlighted. The slider is hidden first
        /// either way.
        /// </summary>
        private void Press_Zones_MouseMove(object sender, MouseEventArgs e)
        {
            int iIndex = 0;

            Press_Zones_Slider.Visibility = Visibility.Hidden;

            //
            // Update Status
            //
            if (sender is Label)
            {
                iIndex = Convert.ToInt32(((Label)sender).Tag);
            }
            else if (sender is Button)
            {
                iIndex = Convert.ToInt32(((Button)sender).Tag);
            }
            else if (sender is TextBox)
            {
                iIndex = Convert.ToInt32(((TextBox)sender).Tag);
            }
            else
            {
                return;
            }

            if ((iIndex > 0) && (iIndex <= m_Profiles[m_iSelectedProfileIndex].iPressZoneCount))
            {
                Press_Zones_HightLight_Rectangle(iIndex);
            }
        }

        /// <summary>
        /// The canvas child at iZoneId - 1 is that zone's rectangle, because
        /// Press_Zones_Rectangle_Reload inserts them in zone order. iZoneId must therefore not
        /// exceed iPressZoneCount.
        /// </summary>
        private void Press_Zones_CleanUp_HightLight(int iZoneId)
        {
            Image OldImage = (Image)Press_Zones_Canvas.Children[iZoneId - 1];

            OldImage.Source = new BitmapImage(new Uri("../Resources/Image/Empty.png", UriKind.Relative));
            OldImage.Stretch = Stretch.None;

            switch (iZoneId)
            {
                case 1:
                    Zone1_HightLight_Image.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    Zone2_HightLight_Image.Visibility = Visibility.Hidden;
                    break;
                case 3:
                    Zone3_HightLight_Image.Visibility = Visibility.Hidden;
                    break;
                case 4:
                    Zone4_HightLight_Image.Visibility = Visibility.Hidden;
                    break;
                case 5:
                    Zone5_HightLight_Image.Visibility = Visibility.Hidden;
                    break;
            }
        }

        /// <summary>
        /// Fills the zone's rectangle with the glow image, stretched to its width, and shows the
        /// matching overlay.
        /// </summary>
        private void Press_Zones_HightLight_Rectangle(int iZoneId)
        {
            Image ActiveImage = (Image)Press_Zones_Canvas.Children[iZoneId - 1];

            ActiveImage.Source = new BitmapImage(new Uri("../Resources/Image/Illustrative Glow Smallest.png", UriKind.Relative));
            ActiveImage.Stretch = Stretch.Fill;
            switch (iZoneId)
            {
                case 1:
                    Zone1_HightLight_Image.Visibility = Visibility.Visible;
                    break;
                case 2:
                    Zone2_HightLight_Image.Visibility = Visibility.Visible;
                    break;
                case 3:
                    Zone3_HightLight_Image.Visibility = Visibility.Visible;
                    break;
                case 4:
                    Zone4_HightLight_Image.Visibility = Visibility.Visible;
                    break;
                case 5:
                    Zone5_HightLight_Image.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Clears the canvas and adds one image per zone. Stored sizes are cumulative percentage
        /// boundaries, so each width is the difference from the previous boundary. On a 300-wide
        /// canvas, boundaries 33, 66 and 100 give widths 99, 99 and 102 at left positions 0, 99 and
        /// 198.
        /// </summary>
        private void Press_Zones_Rectangle_Reload(Canvas Canvas)
        {
            double X    = 0;

            if (Canvas.Children.Count > 0)
            {
                Canvas.Children.Clear();
            }

            for (int index = 1; index <= m_Profiles[m_iSelectedProfileIndex].iPressZoneCount; index++)
            {
                Image Rect  = new Image();

                Rect.Source = new BitmapImage(new Uri("../Resources/Image/Empty.png", UriKind.Relative));

                if (index == 1)
                {
                    Rect.Width          = Canvas.ActualWidth * m_Profiles[m_iSelectedProfileIndex].PressZone[index - 1].iZoneSize / 100.0;
                }
                else
                {
                    int iTmpSize = m_Profiles[m_iSelectedProfileIndex].PressZone[index - 1].iZoneSize - m_Profiles[m_iSelectedProfileIndex].PressZone[index - 2].iZoneSize;

                    // Boundaries out of order give a zero width instead of a negative one; for
                    // example, 60 followed by 40 gives 0.
                    if (iTmpSize > 0)
                    {
                        Rect.Width = Canvas.ActualWidth * iTmpSize / 100.0;
                    }
                    else
                    {
                        Rect.Width = 0;
                    }
                }

                Rect.Height = Canvas.ActualHeight;
                Rect.SetValue(Canvas.LeftProperty, X);
                Rect.Stretch = Stretch.None;

                Rect.Visibility = Visibility.Visible;
                Rect.Tag = index;

                // Both PreviewMouseMove and MouseEnter show the zone's overlay, and MouseLeave
                // hides it.
                Rect.PreviewMouseMove += new MouseEventHandler(Press_Zones_Canvas_Image_MouseEnter);
                Rect.MouseEnter += new MouseEventHandler(Press_Zones_Canvas_Image_MouseEnter);
                Rect.MouseLeave += new MouseEventHandler(Press_Zones_Canvas_Image_MouseLeave);

                // Inserting at index - 1 keeps Children[zone - 1] equal to that zone, which the
                // highlight methods rely on.
                Press_Zones_Canvas.Children.Insert(index - 1, Rect);

                X += Rect.Width;
           }
        }      

        /// <summary>
        /// Shows the highlight overlay for the zone number stored in the rectangle's Tag.
        /// </summary>
        private void Press_Zones_Canvas_Image_MouseEnter(object sender, EventArgs e)
        {
            var zoneRectangle = sender as Image;

            switch (Convert.ToInt32(zoneRectangle.Tag))
            {
                case 1:
                    Zone1_HightLight_Image.Visibility = Visibility.Visible;
                    break;
                case 2:
                    Zone2_HightLight_Image.Visibility = Visibility.Visible;
                    break;
                case 3:
                    Zone3_HightLight_Image.Visibility = Visibility.Visible;
                    break;
                case 4:
                    Zone4_HightLight_Image.Visibility = Visibility.Visible;
                    break;
                case 5:
                    Zone5_HightLight_Image.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Hides the highlight overlay for the zone number stored in the rectangle's Tag.
        /// </summary>
        private void Press_Zones_Canvas_Image_MouseLeave(object sender, EventArgs e)
        {
            var zoneRectangle = sender as Image;

            switch (Convert.ToInt32(zoneRectangle.Tag))
            {
                case 1:
                    Zone1_HightLight_Image.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    Zone2_HightLight_Image.Visibility = Visibility.Hidden;
                    break;
                case 3:
                    Zone3_HightLight_Image.Visibility = Visibility.Hidden;
                    break;
                case 4:
                    Zone4_HightLight_Image.Visibility = Visibility.Hidden;
                    break;
                case 5:
                    Zone5_HightLight_Image.Visibility = Visibility.Hidden;
                    break;
            }
        }

        private void Press_Zones_Canvas_Loaded(object sender, RoutedEventArgs e)
        {
            var Canvas = sender as Canvas;

            Press_Zones_Rectangle_Reload(Canvas);
        }

        /// <summary>
        /// The overlay's Tag holds its zone number. The overlay is hidden and that zone's canvas
        /// image is reset to the empty picture.
        /// </summary>
        private void Zone_HightLight_MouseLeave(object sender, MouseEventArgs e)
        {
            Image OldImage = sender as Image;

            OldImage.Visibility = Visibility.Hidden;
            
            Image TargetImage = (Image)Press_Zones_Canvas.Children[Convert.ToInt32(OldImage.Tag) - 1];
            TargetImage.Source = new BitmapImage(new Uri("../Resources/Image/Empty.png", UriKind.Relative));
        }

        /// <summary>
        /// Reloads and shows the slider from the stored boundaries, without a reset, unless the
        /// slider has keyboard focus.
        /// </summary>
        private void Press_Zones_Canvas_Enter(object sender, MouseEventArgs e)
        {
            if (Press_Zones_Slider.IsFocused == false)
            { 
                Press_Zones_Slider_Reload(sender, e, m_Profiles[m_iSelectedProfileIndex].iPressZoneCount, false, false);
            }
        }

        private void Press_Zones_Animate_Image_Leave(object sender, MouseEventArgs e)
        {
            Press_Zones_Slider.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Applies a non-empty title from Configuration, then builds the icon, logo and swipe image
        /// names with an optional vendor suffix. If any step inside the try throws, the remaining
        /// steps are skipped, and the window keeps its default icon and images.
        /// </summary>
        private void Main_Window_Load(object sender, RoutedEventArgs e)
        {
            //
            // Check do we need to update the Title name
            //
            string sTilte = Configuration.Instance.GetTitleName();
            string sResourceName = @"../Resources/Icon/SynGameSuiteWPF";
            string sProductLogoName = @"../Resources/Image/Product Logo";
            string sVendorLogoName = @"../Resources/Image/Vendor Logo";

            if (sTilte.Length > 0)
                Title = sTilte;

            if (m_sVendorName.Length > 0)
            {
                sResourceName    += "_";
                sResourceName    += m_sVendorName;

                sProductLogoName += "_";
                sProductLogoName += m_sVendorName;

                sVendorLogoName  += "_";
                sVendorLogoName  += m_sVendorName;
            }

            sResourceName    += ".ico";
            sProductLogoName += ".png";
            sVendorLogoName  += ".png";

            //
            // Loader Image
            //
            try
            {
                // BitmapCacheOption.OnLoad reads the whole image when the frame is created, so the
                // stream can be disposed right afterwards.
                Stream iconStream = Application.GetResourceStream(new Uri(sResourceName, UriKind.Relative)).Stream;
                Icon = BitmapFrame.Create(iconStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                iconStream.Dispose();

                Product_Logo_Image.Source = new BitmapImage(new Uri(sProductLogoName, UriKind.Relative));
                Vendor_Logo_Image.Source = new BitmapImage(new Uri(sVendorLogoName, UriKind.Relative));

                Swipes_PreProgram_Animate_Image_Update();
            }
            catch
            {
                //
                // Exceptaion, we leave it as default icon
                //
            }
        }

        /// <summary>
        /// When the reset is confirmed, deletes all stored data, rebuilds the list with only the
        /// default profile and saves it. When Auto_Save runs, index 0 is the new path-less default
        /// and m_iTotalProfile is 0, so Save_Setting_To_File makes the new path active instead of
        /// seeding from a default file. The combo items are rebuilt only after that save.
        /// </summary>
        private void Reset_Button_Click(object sender, RoutedEventArgs e)
        {
            Reset_Profile_Window ResetProfileWindow = new Reset_Profile_Window();

            ResetProfileWindow.ShowInTaskbar = false;
            ResetProfileWindow.ResizeMode = ResizeMode.NoResize;
            ResetProfileWindow.Owner = Application.Current.MainWindow;
            ResetProfileWindow.ShowDialog();

            if (ResetProfileWindow.DialogResult == true)
            {
                Configuration.Instance.DeleteAllData();
                m_Profiles.Clear();
                m_ProfilesList.Clear();
                m_iTotalProfile = 0;
                m_iSelectedProfileIndex = 0;

                Load_Default_Profile();

                Auto_Save();

                foreach (var profile in m_Profiles)
                {
                    ComboBoxItem newProfile = new ComboBoxItem();

                    newProfile.Content      = profile.sProfileName;
                    newProfile.Tag          = m_iTotalProfile;

                    m_ProfilesList.Insert(m_iTotalProfile++, newProfile);
                }

                Profile_ComboBox.ItemsSource = m_ProfilesList;

                // The reset and delete buttons are greyed directly, since a single default profile
                // has nothing to reset or delete.
                Profile_ComboBox.SelectedIndex = 0;

                Profile_Reset_Button.IsEnabled = false;

                Profile_Reset_Button.Style = (Style)Application.Current.Resources["ResetButtonGrey"];

                Profile_Delete_Button.IsEnabled = false;
                Profile_Delete_Button.Style = (Style)Application.Current.Resources["DeleteButtonGrey"];
            }
        }

        /// <summary>
        /// Clears the highlight of every current zone as the pointer moves over the main grid.
        /// </summary>
        private void Main_Grid_MouseMove(object sender, MouseEventArgs e)
        {
            for (int index = 1; index <= m_Profiles[m_iSelectedProfileIndex].iPressZoneCount; index++)
            {
                Press_Zones_CleanUp_HightLight(index);
            }
        }

        /// <summary>
        /// Clears every zone highlight and hides the zone slider.
        /// </summary>
        private void Profile_Grid_MouseMove(object sender, MouseEventArgs e)
        {
            for (int index = 1; index <= m_Profiles[m_iSelectedProfileIndex].iPressZoneCount; index++)
            {
                Press_Zones_CleanUp_HightLight(index);
            }

            Press_Zones_Slider.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Clears every zone highlight and hides the zone slider.
        /// </summary>
        private void Scroll_And_Zoom_Grid_MouseMove(object sender, MouseEventArgs e)
        {
            for (int index = 1; index <= m_Profiles[m_iSelectedProfileIndex].iPressZoneCount; index++)
            {
                Press_Zones_CleanUp_HightLight(index);
            }

            Press_Zones_Slider.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Clears every zone highlight. Unlike the profile and scroll grids, it leaves the slider
        /// visibility alone.
        /// </summary>
        private void Swipe_Grid_MouseMove(object sender, MouseEventArgs e)
        {
            for (int index = 1; index <= m_Profiles[m_iSelectedProfileIndex].iPressZoneCount; index++)
            {
                Press_Zones_CleanUp_HightLight(index);
            }
        }

        /// <summary>
        /// Styles one action row. When enabled, it shows the action name with red borders and light
        /// grey text. When disabled, it greys the row, and nulling sActionName clears both the text
        /// and the tooltip. A null label is allowed for the swipe rows.
        /// </summary>
        private void Key_Action_Status(bool bEnable, Label lActionLabel, TextBox tbActionContent, string sActionName, Button btnActionButton)
        {
            if (lActionLabel != null)
            {
                lActionLabel.IsEnabled = bEnable;
            }

            btnActionButton.IsEnabled = bEnable;

            if (bEnable)
            {
                btnActionButton.Style = (Style)Application.Current.Resources["RecordButton"];
                if (lActionLabel != null)
                {
                    lActionLabel.Foreground = Brushes.LightGray;
                }
                tbActionContent.Foreground = Brushes.LightGray;
                tbActionContent.SelectionBrush = Brushes.Red;
                tbActionContent.BorderBrush = Brushes.Red;
            }
            else
            {
                btnActionButton.Style = (Style)Application.Current.Resources["RecordButtonGrey"];
                if (lActionLabel != null)
                {
                    lActionLabel.Foreground = Brushes.Gray;
                }
                tbActionContent.Foreground = Brushes.Gray;
                tbActionContent.SelectionBrush = Brushes.Gray;
                tbActionContent.BorderBrush = Brushes.Gray;
                sActionName = null;
            }

            tbActionContent.Text = sActionName;
            tbActionContent.ToolTip = sActionName;
        }

        private void Scrolling_Speed_Slider_Add_Button_Click(object sender, RoutedEventArgs e)
        {
            // Changing Value raises ValueChanged, which stores the new speed (slider value ×
            // default speed) before the save. The slider keeps Value inside its range.
            Scrolling_Speed_Slider.Value += 1;
            Auto_Save();
        }

        private void Scrolling_Speed_Slider_Sub_Button_Click(object sender, RoutedEventArgs e)
        {
            // Changing Value raises ValueChanged, which stores the new speed before the save. The
            // slider keeps Value inside its range.
            Scrolling_Speed_Slider.Value -= 1;
            Auto_Save();
        }

        private void Swipe_Sensitivity_Slider_Add_Button_Click(object sender, RoutedEventArgs e)
        {
            // Raising the slider value lowers the stored sensitivity through ValueChanged's
            // inverted formula, then the profile is saved.
            Swipe_Sensitivity_Slider.Value += 1;
            Auto_Save();
        }

        private void Swipe_Sensitivity_Slider_Sub_Button_Click(object sender, RoutedEventArgs e)
        {
            // Lowering the slider value raises the stored sensitivity through ValueChanged's
            // inverted formula, then the profile is saved.
            Swipe_Sensitivity_Slider.Value -= 1;
            Auto_Save();
        }
    }
}
