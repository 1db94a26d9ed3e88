/*
 * Runs a dialog in which the user names a new profile and picks an application from a combo box,
 * and exposes the typed name and the chosen app identifier through getter methods once the dialog
 * closes. When the combo box loads, app entries are read from registry subkeys under the current
 * user and then under the local machine. Each entry becomes an AppComboboxData with a possibly
 * shortened title, an icon and a background color, and the list is then sorted by name. Icons and
 * colors come either from the executable file or, for packaged apps, from registry SplashScreen
 * data and the package's AppxManifest.xml. The event handlers store their results in private
 * properties that the getters read.
 */
namespace Welberex.GameSuite.Views
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Xml;
    using System.Xml.Linq;
    using Microsoft.Win32;
    using SystemAccess;

    /// <summary>
    /// Interaction logic for add_profile_window.xaml
    /// </summary>
    public partial class New_Profile_Window : Window
    {
        /// <summary>
        /// Used only as an offset into AppUserModelId. The registry lookup keeps its first
        /// AppPackageName.Length + 14 characters, and the manifest lookups take everything from
        /// index AppPackageName.Length + 15, so the character between them belongs to neither.
        /// </summary>
        internal const int APP_SIGNATURE_LENGTH = 15;
        /// <summary>
        /// Titles longer than this are cut to this many characters and "..." is appended: a
        /// 40-character title becomes 33 characters, while one of exactly 30 stays unchanged.
        /// </summary>
        internal const int APP_NAME_MAX_LENGTH = 30;

        /// <summary>
        /// Frees the native icon handle that Bitmap.GetHicon creates in
        /// GetMetroAppIconFromIconFile, because an Icon made with FromHandle does not release that
        /// handle on its own.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Created and then replaced by the combo box Loaded handler; the setter raises no change
        /// notification, so a reader sees only the collection that was set at the moment it reads.
        /// </summary>
        public ObservableCollection<AppComboboxData> AppData { get; private set; }
        /// <summary>
        /// Updated on each text change of the profile name box, and stays null until the first
        /// TextChanged.
        /// </summary>
        private string m_sProfileName { get; set; }
        private string m_sAppName { get; set; }
        /// <summary>
        /// This and m_sAppName both receive the same AppExeName of the selected combo box entry.
        /// </summary>
        private string m_sExecuteName { get; set; }

        /// <summary>
        /// Read by the caller after the dialog closes; each returns whatever the event handlers
        /// last stored.
        /// </summary>
        public string Get_Profile_Name() { return m_sProfileName; }
        public string Get_App_Name() { return m_sAppName; }
        public string Get_Execute_Name() { return m_sExecuteName; }

        public New_Profile_Window(bool bDefault)
        {
            InitializeComponent();

            // Selecting all before focusing lets the first keystroke replace any preset text.
            New_Profile_Name_TextBox.SelectAll();
            New_Profile_Name_TextBox.Focus();
        }

        private void Ok_Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true makes the ShowDialog call that opened this window
            // return true, which tells the caller the getters hold a confirmed choice.
            this.DialogResult = true;
            this.Close();
        }

        private void New_Profile_Name_TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var box = sender as TextBox;
            // Keeps the stored name equal to the box text after every edit, so the OK handler
            // needs no extra read.
            m_sProfileName = box.Text;
        }

        /// <summary>
        /// Adds one entry for each subkey under the local-machine key from
        /// Configuration.GetOSDPath("Slider") that has both AppTitleName and AppExe values. Subkeys
        /// missing either value are skipped, and a missing parent key adds nothing. AppPath
        /// defaults to an empty string, while AppUserModelId and AppPackageName may be null;
        /// together with AppExe these decide how the icon, color and identifier are found.
        /// </summary>
        public void Other_Programs_Get_Statically_App_List_From_HKLM(ObservableCollection<AppComboboxData> AppList)
        {
            String OSDRegPath = Configuration.GetOSDPath("Slider");
            using (RegistryKey OSDKey = Registry.LocalMachine.OpenSubKey(OSDRegPath))
            {
                if (OSDKey != null)
                {
                    foreach (String subkeyName in OSDKey.GetSubKeyNames())
                    {
                        using (RegistryKey appRegKey = OSDKey.OpenSubKey(subkeyName))
                        {
                            string AppTitleName = (String)appRegKey.GetValue("AppTitleName");
                            if (AppTitleName != null)
                            {
                                String AppExe = (String)appRegKey.GetValue("AppExe");
                                if (AppExe != null)
                                {
                                    String AppPath = (String)appRegKey.GetValue("AppPath", String.Empty);
                                    String AppUserModelId = (String)appRegKey.GetValue("AppUserModelId");
                                    String AppPackageName = (String)appRegKey.GetValue("AppPackageName");
                                    if (AppTitleName.Length > APP_NAME_MAX_LENGTH)
                                    {
                                        AppTitleName = AppTitleName.Remove(APP_NAME_MAX_LENGTH);
                                        AppTitleName += "...";
                                    }
                                    // AppExeName becomes the AppUserModelId for packaged apps and
                                    // AppExe otherwise. Icon and color are computed here, so each
                                    // entry may read files or manifests while the list loads.
                                    AppList.Add(new AppComboboxData
                                    {
                                        AppName = AppTitleName,
                                        AppImageBgColor = GetImageBgColorFromApp(AppExe, AppPath, AppPackageName, AppUserModelId),
                                        AppImage = GetImageFromApp(AppExe, AppPath, AppPackageName, AppUserModelId),
                                        AppExeName = GetAppExeName(AppExe, AppPackageName, AppUserModelId)
                                    });
                                }
                            }
                            appRegKey.Close();
                        }
                    }
                    OSDKey.Close();
                }
            }
        }

        /// <summary>
        /// Reads entries the same way as the local-machine version, but from the current-user hive
        /// and from the path built with Configuration.GetProductName().
        /// </summary>
        public void Other_Programs_Get_Dynamically_App_List_From_HKCU(ObservableCollection<AppComboboxData> AppList)
        {
            String OSDRegPath = Configuration.GetOSDPath(Configuration.GetProductName());
            using (RegistryKey OSDKey = Registry.CurrentUser.OpenSubKey(OSDRegPath))
            {
                if (OSDKey != null)
                {
                    foreach (String subkeyName in OSDKey.GetSubKeyNames())
                    {
                        using (RegistryKey appRegKey = OSDKey.OpenSubKey(subkeyName))
                        {
                            string AppTitleName = (String)appRegKey.GetValue("AppTitleName");
                            if (AppTitleName != null)
                            {
                                String AppExe = (String)appRegKey.GetValue("AppExe");
                                if (AppExe != null)
                                {
                                    String AppPath = (String)appRegKey.GetValue("AppPath", String.Empty);
                                    String AppUserModelId = (String)appRegKey.GetValue("AppUserModelId");
                                    String AppPackageName = (String)appRegKey.GetValue("AppPackageName");
                                    if (AppTitleName.Length > APP_NAME_MAX_LENGTH)
                                    {
                                        AppTitleName = AppTitleName.Remove(APP_NAME_MAX_LENGTH);
                                        AppTitleName += "...";
                                    }

                                    AppList.Add(new AppComboboxData
                                    {
                                        AppName = AppTitleName,
                                        AppImageBgColor = GetImageBgColorFromApp(AppExe, AppPath, AppPackageName, AppUserModelId),
                                        AppImage = GetImageFromApp(AppExe, AppPath, AppPackageName, AppUserModelId),
                                        AppExeName = GetAppExeName(AppExe, AppPackageName, AppUserModelId)
                                    });
                                }
                            }
                            appRegKey.Close();
                        }
                    }
                    OSDKey.Close();
                }
            }
        }

        /// <summary>
        /// Current-user entries are appended before local-machine ones, and nothing is merged, so
        /// an app listed under both keys appears twice. Because the later sort is stable, the
        /// current-user entry comes first among equal names.
        /// </summary>
        public void Other_Programs_Get_App_List_From_OSD(ObservableCollection<AppComboboxData> AppList)
        {
            Other_Programs_Get_Dynamically_App_List_From_HKCU(AppList);
            Other_Programs_Get_Statically_App_List_From_HKLM(AppList);
        }

        /// <summary>
        /// Returns a new collection ordered by AppName with the default string comparer and leaves
        /// the input as it was. OrderBy is stable, so entries with equal names keep their input
        /// order.
        /// </summary>
        public ObservableCollection<AppComboboxData> Other_Programs_List_SortedByName(ObservableCollection<AppComboboxData> collection)
        {
            ObservableCollection<AppComboboxData> sorted_collection = new ObservableCollection<AppComboboxData>(collection.OrderBy(x => x.AppName));
            return sorted_collection;
        }

        /// <summary>
        /// Renders the icon as PNG into a memory stream that serves as a BitmapImage source and
        /// hands that stream to the caller; a null icon yields null.
        /// </summary>
        public Stream GetIconStream(Icon icon)
        {
            if (icon != null)
            {
                MemoryStream pngStream = new MemoryStream();
                // The bitmap is needed only for encoding and is disposed once the PNG bytes are
                // written.
                Bitmap bitmap = icon.ToBitmap();
                bitmap.Save(pngStream, System.Drawing.Imaging.ImageFormat.Png);
                bitmap.Dispose();
                // The decoder reads from the current position, so the stream is rewound.
                pngStream.Position = 0;
                return pngStream;
            }
            return null;
        }

        /// <summary>
        /// Uses the manifest route when AppExe contains WWAHost.exe, or when a package name is set
        /// and AppPath contains WindowsApps. Otherwise it takes the icon associated with the
        /// executable file. Returns null when the chosen route yields no icon.
        /// </summary>
        public BitmapImage GetImageFromApp(string AppExe, string AppPath, string AppPackageName, string AppUserModelId)
        {
            Icon appIcon = null;
            if (AppExe.Contains("WWAHost.exe") || ((AppPackageName != null) && AppPath.Contains("WindowsApps")))
            {
                appIcon = GetMetroAppIcon(AppPath, AppPackageName, AppUserModelId);
            }
            else
            {
                // AppPath may be a folder or a full executable path. When it names no .exe or .EXE
                // file and contains no WindowsApps, AppExe is appended: C:\Games\Foo with foo.exe
                // gives C:\Games\Foo\foo.exe.
                if (!AppPath.Contains(".EXE") && !AppPath.Contains(".exe") && !AppPath.Contains("WindowsApps"))
                {
                    AppPath += "\\";
                    AppPath += AppExe;
                }

                // ExtractAssociatedIcon is called only for an existing file, so a missing
                // executable yields no image.
                if ((AppPath.Length > 0) && File.Exists(AppPath))
                {
                    appIcon = System.Drawing.Icon.ExtractAssociatedIcon(AppPath);
                }
            }

            if (appIcon != null)
            {
                var bitmap = new BitmapImage();
                // StreamSource is set between BeginInit and EndInit, the order BitmapImage
                // requires for the property to take effect.
                bitmap.BeginInit();
                bitmap.StreamSource = GetIconStream(appIcon);
                bitmap.EndInit();
                return bitmap;
            }
            return null;
        }

        /// <summary>
        /// An app with both a package name and a model id is identified by that AppUserModelId; any
        /// other app returns AppExe unchanged.
        /// </summary>
        private string GetAppExeName(String AppExe, String AppPackageName, String AppUserModelId)
        {
            if ((AppPackageName != null) && (AppUserModelId != null))
            {
                AppExe = AppUserModelId;
            }

            return AppExe;
        }


        /// <summary>
        /// Reads the SplashScreen BackgroundColor of a packaged app from the registry, trying the
        /// local machine first and the current user only if the first lookup found nothing. The key
        /// name uses the first AppPackageName.Length + 14 characters of AppUserModelId, for example
        /// 24 characters for a 10-character package name. Returns null unless both the package name
        /// and the model id are set.
        /// </summary>
        public String GetImageBgColorFromAppData(String AppExe, String AppPath, String AppPackageName, String AppUserModelId)
        {
            String color = null;

            if ((AppPackageName != null) && (AppUserModelId != null))
            {
                var PackageName = AppUserModelId.Substring(0, AppPackageName.Length + APP_SIGNATURE_LENGTH - 1);
                var appDataRegPath = Configuration.GetAppModelDataPath() + PackageName + "\\SplashScreen\\" + AppUserModelId;
                using (var appDataKey = Registry.LocalMachine.OpenSubKey(appDataRegPath))
                {
                    if (appDataKey != null)
                    {
                        color = (String)appDataKey.GetValue("BackgroundColor");
                        appDataKey.Close();
                    }
                }

                if (color == null)
                {
                    using (var appDataKey = Registry.CurrentUser.OpenSubKey(appDataRegPath))
                    {
                        if (appDataKey != null)
                        {
                            color = (String)appDataKey.GetValue("BackgroundColor");
                            appDataKey.Close();
                        }
                    }
                }
            }

            return color;
        }

        /// <summary>
        /// Looks up the BackgroundColor attribute in the package's AppxManifest.xml. Returns null
        /// when the file, the package name, the application Id or the attribute is not found.
        /// </summary>
        private String GetMetroAppIconBgColorFromManifest(String AppPath, String AppPackageName, String AppUserModelId)
        {
            var appmanifestfile = Path.Combine(AppPath, "AppxManifest.xml");
            if (File.Exists(appmanifestfile))
            {
                XElement root;
                // With DTDs ignored and no resolver set, loading the manifest processes no DTD and
                // fetches no external resource.
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (var reader = XmlReader.Create(appmanifestfile, readerSettings))
                {
                    root = XDocument.Load(reader).Root;
                }
                if (root != null)
                {
                    // The package counts as confirmed when any direct child of the root has a Name
                    // attribute equal to AppPackageName; a null AppPackageName never matches, so
                    // the model id is not read in that case.
                    bool bpackageName = false;
                    IEnumerable<XElement> xmlItems = root.Elements();
                    foreach (XElement xmlItem in xmlItems)
                    {
                        var attr = xmlItem.Attribute("Name");
                        if (attr != null && (attr.Value == AppPackageName))
                            bpackageName = true;
                    }
                    if (bpackageName)
                    {
                        // The application Id is the part of AppUserModelId from index
                        // AppPackageName.Length + 15 onward, for example from index 25 for a
                        // 10-character package name.
                        var findIndex = AppUserModelId.Substring(AppPackageName.Length+APP_SIGNATURE_LENGTH);
                        // Only grandchildren of the root are compared by Id, and of a matching one
                        // only its direct children are checked; the first child with a
                        // BackgroundColor attribute gives the result.
                        foreach (XElement xmlItem in xmlItems)
                        {
                            if (xmlItem.HasElements)
                            {
                                IEnumerable<XElement> xmlSubItems = xmlItem.Elements();
                                foreach (XElement xmlSubItem in xmlSubItems)
                                {
                                    var attr = xmlSubItem.Attribute("Id");
                                    if ((attr != null) && (attr.Value == findIndex))
                                    {
                                        if (xmlSubItem.HasElements)
                                        {
                                            IEnumerable<XElement> xmlVisualElement = xmlSubItem.Elements();
                                            foreach (XElement xmlVisualElementIcon in xmlVisualElement)
                                            {
                                                var visualElementIcon = xmlVisualElementIcon.Attribute("BackgroundColor");
                                                if (visualElementIcon != null)
                                                    return visualElementIcon.Value;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Tries the registry value first and the manifest second, then falls back to white. The
        /// string is parsed by ColorConverter, so #RRGGBB gives an opaque color, and text the
        /// converter cannot parse makes it throw.
        /// </summary>
        public System.Windows.Media.Color GetImageBgColorFromApp(String AppExe, String AppPath, String AppPackageName, String AppUserModelId)
        {
            String BgColor = GetImageBgColorFromAppData(AppExe, AppPath, AppPackageName, AppUserModelId);
            if (BgColor == null)
            {
                BgColor = GetMetroAppIconBgColorFromManifest(AppPath, AppPackageName, AppUserModelId);
            }

            System.Windows.Media.Color bg = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString((BgColor == null) ? "#FFFFFF" : BgColor);
            return bg;
        }

        /// <summary>
        /// Searches AppPath and its subfolders for the logo file under up to three names built from
        /// IconFile, tried in order. For example, Logo.png gives Logo.png, then
        /// Logo.targetsize-32.png, then Logo.scale-100.png, and the first file found becomes the
        /// icon.
        /// </summary>
        private Icon GetMetroAppIconFromIconFile(String AppPath, String IconFile)
        {
            if(IconFile != null)
            {
                string[] SizeSignature = new string[3] { ".", ".targetsize-32.", ".scale-100." };
                // Only the first two dot-separated parts are used, so for Logo.scale-200.png the
                // first candidate is Logo.scale-200.
                string[] fileName = IconFile.Split('.');
                for (var s = 0; s < SizeSignature.Length; s++)
                {
                    IconFile = fileName[0] + SizeSignature[s] + fileName[1];
                    DirectoryInfo di = new DirectoryInfo(AppPath);
                    FileInfo[] fileInfo = di.GetFiles(IconFile, SearchOption.AllDirectories);
                    foreach (var fi in fileInfo)
                    {
                        Bitmap bitmap = new Bitmap(fi.FullName);
                        if (bitmap != null)
                        {
                            // GetHicon creates a native handle that is released by DestroyIcon
                            // once the clone exists.
                            IntPtr nativeIcon = bitmap.GetHicon();
                            bitmap.Dispose();
                            // The clone owns a copy of the handle, so the original is destroyed.
                            Icon icon = (Icon)System.Drawing.Icon.FromHandle(nativeIcon).Clone();
                            DestroyIcon(nativeIcon);
                            return icon;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// For each child element of the application element, tries the logo attributes in the
        /// listed order and returns the first one that resolves to a file. Element order comes
        /// first, so an earlier element's Logo beats a later element's Square30x30Logo.
        /// </summary>
        private Icon  GetMetroAppIconFromApplication(XElement Application, String AppPath)
        {
            Icon icon = null;
            IEnumerable<XElement> xmlItems = Application.Elements();
            foreach (XElement xmlItem in xmlItems)
            {
                string[] StoreLogoTypes = new string[4] { "Square30x30Logo", "Square44x44Logo", "SmallLogo", "Logo" };
                foreach (var st in StoreLogoTypes)
                {
                    var attr = xmlItem.Attribute(st);
                    if (attr != null)
                    {
                        icon = GetMetroAppIconFromIconFile(AppPath, attr.Value);
                        if (icon != null)
                            return icon;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same package and Id matching as GetMetroAppIconBgColorFromManifest, but hands
        /// the matching application element to GetMetroAppIconFromApplication. The first matching
        /// element that has children decides the result, even when no logo file is found for it.
        /// </summary>
        private Icon GetMetroAppIconFromManifest( String AppPath, String AppPackageName, String AppUserModelId)
        {
            var appmanifestfile = Path.Combine(AppPath, "AppxManifest.xml");
            if (File.Exists(appmanifestfile))
            {
                XElement root;
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (var reader = XmlReader.Create(appmanifestfile, readerSettings))
                {
                    root = XDocument.Load(reader).Root;
                }
                if (root != null)
                {
                    bool bpackageName = false;
                    IEnumerable<XElement> xmlItems = root.Elements();
                    foreach (XElement xmlItem in xmlItems)
                    {
                        var attr = xmlItem.Attribute("Name");
                        if (attr != null && (attr.Value == AppPackageName))
                            bpackageName = true;
                    }
                    if (bpackageName)
                    {
                        var findIndex = AppUserModelId.Substring(AppPackageName.Length + APP_SIGNATURE_LENGTH);
                        foreach (XElement xmlItem in xmlItems)
                        {
                            if (xmlItem.HasElements)
                            {
                                IEnumerable<XElement> xmlSubItems = xmlItem.Elements();
                                foreach (XElement xmlSubItem in xmlSubItems)
                                {
                                    var attr = xmlSubItem.Attribute("Id");
                                    if ((attr != null) && (attr.Value == findIndex))
                                    {
                                        if (xmlSubItem.HasElements)
                                        {
                                            return GetMetroAppIconFromApplication(xmlSubItem, AppPath);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        private Icon GetMetroAppIcon(String AppPath, String AppPackageName, String AppUserModelId)
        {
            return GetMetroAppIconFromManifest(AppPath, AppPackageName, AppUserModelId);
        }
        
        /// <summary>
        /// Reads both registry sources, replaces AppData with the sorted copy, and only then sets
        /// DataContext, since AppData raises no change notification. Setting index 0 raises
        /// SelectionChanged, so the first app is stored even if the user never opens the list.
        /// </summary>
        private void Other_Programs_ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            AppData = new ObservableCollection<AppComboboxData>();
            Other_Programs_Get_App_List_From_OSD(AppData);
            AppData = Other_Programs_List_SortedByName(AppData);

            comboBox.DataContext = this;
            comboBox.SelectedIndex = 0;
        }

        private void Other_Programs_ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            var selectedItem = (AppComboboxData)comboBox.SelectedItem;
            // An entry with an empty name or identifier leaves the previous choice in place.
            if (selectedItem.AppName.Length > 0 && selectedItem.AppExeName.Length > 0)
            {
                // Both stored names get the identifier, so for packaged apps Get_App_Name and
                // Get_Execute_Name both return the AppUserModelId.
                m_sAppName = selectedItem.AppExeName;
                m_sExecuteName = selectedItem.AppExeName;
            }
        }
    }
}
