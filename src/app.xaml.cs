/*
 * Starts the WPF application: it checks that the device is present and exits with code 1 if not,
 * sets the default text direction from the UI culture, and loads the theme, localized strings and
 * version string into application resources. It then creates the main window, subscribes to system
 * power and session events, and shows the window unless the first argument is "/hidegui". Finally
 * it sends the window's handle to the window returned by Configuration.Instance.GetSynTpEnh(). The
 * power and session handlers close the main window on suspend, logoff, lock or console disconnect.
 */
using System;
using System.Linq;
using System.Windows;
using System.Runtime.ExceptionServices;
using Welberex.GameSuite.Library;
using Localization = Welberex.GameSuite.Library.Localization;
using Welberex.GameSuite.SystemAccess;
using Microsoft.Win32;
using System.Threading;

namespace Welberex.GameSuite
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Exit code passed to Shutdown when the device check fails.
        /// </summary>
        internal const int ERROE_NO_DEVICE = 1;
        internal const Int32 WM_APP = 0x8000;

        /// <summary>
        /// App-defined message ID, 0x8000 + 0x18 = 0x8018; it carries the main window handle as
        /// wParam.
        /// </summary>
        internal const Int32 uiWM_MOUSECTRL_MAINSETTINGS_HWND = WM_APP + 0x18;
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        internal static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Activate the window to foreground
        /// </summary>
        public void Activate()
        {
            if (MainWindow != null)
            {
                // With "/hidegui" the window was created but never shown, so this is the first
                // point where it can appear. WPF makes the first window created the MainWindow.
                if (!MainWindow.IsVisible)
                {
                    MainWindow.Show();
                }

                if (MainWindow.WindowState == WindowState.Minimized)
                {
                    MainWindow.WindowState = WindowState.Normal;
                }

                MainWindow.Activate();
                MainWindow.Focus();
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // The base handler runs before the device check, so it runs even when startup is
            // aborted.
            base.OnStartup(e);

            // check for sBar device.
            if (!Configuration.Instance.IsSmartBarDevice())
            {
                MessageBox.Show("Please re-connect device.",
                                "Device not found !",
                                MessageBoxButton.OK
                                );
                // The return skips window creation and event subscription, so nothing is left
                // registered on the failure path.
                App.Current.Shutdown(ERROE_NO_DEVICE);
                return;
            }


            // The flow direction needs to be set at the application level, where it is used: https://msdn.microsoft.com/en-us/library/system.windows.frameworkelement.flowdirectionproperty(v=vs.110).aspx
            if (LocalizationUtility.GetUICulture(Thread.CurrentThread.CurrentUICulture.LCID).TextInfo.IsRightToLeft)
            {
                // This changes the default FlowDirection for every FrameworkElement. It runs
                // before the window is created so the window and its children inherit it.
                FrameworkElement.FlowDirectionProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(FlowDirection.RightToLeft));
            }
            else
            {
                FrameworkElement.FlowDirectionProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(FlowDirection.LeftToRight));
            }
            //set GameSuite Theme and Localized resources.
            Resources = new ResourceDictionary() { Source = new Uri("Themes/Style.xaml", UriKind.Relative) };
            // The culture is resolved again from the thread's LCID, so the strings match the
            // direction chosen above.
            Localization.LoadStringResourcesForUICulture(@"..\Resources\Languages\StringResources.", LocalizationUtility.GetUICulture(Thread.CurrentThread.CurrentUICulture.LCID));
            Application.Current.Resources["IDS_Version"] = Configuration.Instance.GetVersion();

            //Create Window
            MainWindow window = new MainWindow();

            //Event Register
            SystemEvents.PowerModeChanged += this.SystemEvents_PowerModeChanged;
            SystemEvents.SessionEnding += this.SystemEvents_SessionEnding;
            SystemEvents.SessionSwitch += this.SystemEvents_SessionSwitch;

            // Only the first argument is checked, and it must match "/hidegui" exactly, with the
            // same case.
            if (e.Args.Count() > 0 && e.Args.ElementAt(0) == "/hidegui")
            {
                // do nothing
            }else {
                //call this for Startup crash issue.
                window.WindowState = WindowState.Minimized;
                // The window is shown minimized first and then restored to Normal, a sequence
                // meant to avoid a startup crash.
                window.Show();
                window.WindowState = WindowState.Normal;
                window.Show();
             }

             // send syngame handle to TP driver
              IntPtr hwnd = Configuration.Instance.GetSynTpEnh();
              // This sends the main window's handle, which is created here when /hidegui has kept
              // the window from being shown. SendMessage waits until the receiving window has
              // handled the message.
              SendMessage(hwnd, uiWM_MOUSECTRL_MAINSETTINGS_HWND, new System.Windows.Interop.WindowInteropHelper(window).EnsureHandle(), IntPtr.Zero);
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // Only Suspend closes the window; Resume and other modes are ignored.
            if (e.Mode == PowerModes.Suspend)
            {
                if (MainWindow != null)
                {
                    MainWindow.Close();
                }
            }
        }

        private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            // Only a logoff closes the window here; a system shutdown reason is not acted on.
            if (e.Reason == SessionEndReasons.Logoff)
            {
                if (MainWindow != null)
                {
                    MainWindow.Close();
                }
            }
        }

        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            // Session lock, logoff and console disconnect close the window; unlock, logon and
            // other switches are ignored.
            if (e.Reason == SessionSwitchReason.SessionLogoff || e.Reason == SessionSwitchReason.ConsoleDisconnect
                || e.Reason == SessionSwitchReason.SessionLock
                )
            {
                if (MainWindow != null)
                {
                    
                    MainWindow.Close();
                }
            }
        }

        private bool IsWin8OrAbove()
        {
            System.Version Win8 = new System.Version(6, 2);
            System.Version WinCurrent = Environment.OSVersion.Version;
            // Returns true when the reported version is at least 6.2; for example, 6.1 gives false
            // and 10.0 gives true.
            if (WinCurrent >= Win8) { return true; } else return false;
        }

    }
}
