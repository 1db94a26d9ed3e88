/*
 * Shows a titled window while a worker thread runs and closes it once the thread stops or a
 * timeout passes. A one-shot thread-pool timer fires every 100 ms, re-arming itself each time, and
 * counts ticks against the timeout converted to tick units. When either condition holds it finds
 * the window by its resource title and sends it a close message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Threading;

namespace Welberex.GameSuite.Views
{
    public partial class Auto_Save_Window : Window
    {
        // Interop: FindWindow
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        // Interop:SendMessage
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        // Constants
        internal const int WM_CLOSE = 0x0010;
        internal const int TIMER_CHECK_PERIOD = 100; // 100ms

        // Private variables
        private int m_iTimeOut;
        private int m_iTimerCount;
        private System.Threading.Timer TimeoutTimer;

        private void OnTimerElapsed(Object state)
        {
            Thread thWork = (Thread)state;

            m_iTimerCount++;

            // Equality, not >=, ends the wait: with iTimeOut 3000 the limit is 30 ticks, about
            // three seconds; with iTimeOut under 100 the limit is 0, the count starts at 1, and
            // only the thread stopping closes the window.
            if (m_iTimeOut == m_iTimerCount ||
                thWork.ThreadState == ThreadState.Stopped)
            {
                // find target window
                IntPtr winHandle = FindWindow(null, Application.Current.Resources["IDS_Auto_Save_Title"] as string);
                // close target window
                if (winHandle != IntPtr.Zero)
                {
                    SendMessage(winHandle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                }
   
                // dispose timer
                TimeoutTimer.Dispose();
            }
            else
            {
                // Re-arming a one-shot timer after each callback keeps ticks from overlapping.
                TimeoutTimer.Change(TIMER_CHECK_PERIOD, Timeout.Infinite);
            }
        }

        public Auto_Save_Window(Thread workThread, int iTimeOut)
        {
            this.InitializeComponent();
            
            // calc times to do timeout check
            m_iTimeOut = iTimeOut / TIMER_CHECK_PERIOD;

            // set window title name
            this.Title = Application.Current.Resources["IDS_Auto_Save_Title"] as string;

            // init timer count
            m_iTimerCount = 0;

            // init time out timer
            TimeoutTimer = new System.Threading.Timer(new TimerCallback(OnTimerElapsed),
                                                      workThread, TIMER_CHECK_PERIOD, Timeout.Infinite); 
        }
    }
}
