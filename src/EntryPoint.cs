/*
 * Checks the installed .NET version and shows a message box, then exits, if it is missing or its
 * minor number is below 5. Otherwise it passes the arguments to SingleInstanceManager and
 * afterwards releases the named mutex if this process took it.
 */
using System;
using System.Threading;
using System.Windows;
using Welberex.GameSuite.SystemAccess;

namespace Welberex.GameSuite
{
    public class EntryPoint
    {
        /// <summary>
        /// Created already owned. The out argument sets s_bMutexAcquired to whether ownership was
        /// granted, and because that flag has no initializer of its own, the value is kept.
        /// </summary>
        private static readonly Mutex s_mutex = new Mutex(true, "Welberex_GameSuite", out s_bMutexAcquired);
        private static bool s_bMutexAcquired;

        [STAThread]
        public static void Main(string[] args)
        {
            string result = Configuration.Instance.GetDotNetVersion();
            Logger.Write($"DotNet Framework - {result}");

            if (result != null)
            {
                string[] dotVersion = result.Split('.');
                // Only the second dotted part is compared, so "4.0.30319" gives 0 and exits, while
                // "4.8.1" gives 8 and continues.
                int rep = Convert.ToInt32(dotVersion[1]);
                if (rep < 5)
                {
                    MessageBox.Show("Please contact with Microsoft to get .Net framework v4.5 above package.", "Please update your .Net framework version!", MessageBoxButton.OK);
                    return;
                }
            }
            else
            {
                MessageBox.Show("Please contact with Microsoft to get .Net framework v4.5 above package.", "Plesae update your .Net framework version!", MessageBoxButton.OK);
                return;
            }

            var singleInstanceManager = new SingleInstanceManager();

            singleInstanceManager.Run(args);

            // ReleaseMutex throws unless the calling thread owns the mutex.
            if (s_bMutexAcquired)
            {
                s_mutex.ReleaseMutex();
            }
        }
    }
}
