// Stand-in for the touchpad driver's device API (device present, persist, reload and key-macro
// capture). The driver is the host software of a device that these machines lack, so this keeps
// only the capture state and the key strokes it is handed, and builds the captured macro from
// them. It is not the driver.
using System;
using System.Collections.Generic;

namespace TouchpadDriver
{
    /// <summary>
    /// One connection to the driver. There is one device behind every connection, so the device's
    /// state is static.
    /// </summary>
    public class DeviceConnection
    {
        // Stroke flags as a keyboard hands them to the driver: key up, E0 prefix, E1 prefix.
        public const int KEY_BREAK = 1;
        public const int KEY_E0 = 2;
        public const int KEY_E1 = 4;

        // Layout of a captured macro: version, event count, and a 64-character description at
        // byte 12; from byte 156, 256 events of 48 bytes, each with data.type at 4, ki.wScan at
        // 14, ki.dwFlags at 16 and ki.time at 20.
        internal const int MACRO_VERSION = 2;
        internal const int MAX_KEY_MACRO = 256;
        internal const int EVENT_OFFSET = 156;
        internal const int EVENT_SIZE = 48;
        internal const int INPUT_KEYBOARD = 1;

        private static bool s_bAttached = true;
        private static bool s_bCapturing;
        private static int s_iCaptureZone;
        private static readonly List<(ushort ScanCode, int Flags, int Time)> s_Strokes = new List<(ushort, int, int)>();

        /// <summary>
        /// Only a test calls this, to stand for a device that is not attached.
        /// </summary>
        public static void SetAttached(bool bAttached)
        {
            s_bAttached = bAttached;
        }

        /// <summary>
        /// A key stroke as the keyboard hands it to the driver: scan code, KEY_* flags and the time
        /// in ms. Only strokes that come while capturing are kept, up to MAX_KEY_MACRO.
        /// </summary>
        public static void KeyStroke(ushort scanCode, int flags, int time)
        {
            if (s_bCapturing && s_Strokes.Count < MAX_KEY_MACRO)
            {
                s_Strokes.Add((scanCode, flags, time));
            }
        }

        public bool IsAttached()
        {
            return s_bAttached;
        }

        public void PersistState(int type)
        {
        }

        public void UpdateClientParameters()
        {
        }

        /// <summary>
        /// Starting a capture drops the strokes of the one before.
        /// </summary>
        public void SetCaptureStatus(int zone, bool bOn)
        {
            if (bOn)
            {
                s_Strokes.Clear();
                s_iCaptureZone = zone;
            }
            s_bCapturing = bOn;
        }

        /// <summary>
        /// The macro captured for the zone once its capture has stopped, or null when nothing was
        /// captured. Each event's time is the ms since the stroke before it.
        /// </summary>
        public byte[] GetCapturedMacro(int zone)
        {
            if (s_bCapturing || zone != s_iCaptureZone || s_Strokes.Count == 0)
            {
                return null;
            }

            byte[] macro = new byte[EVENT_OFFSET + MAX_KEY_MACRO * EVENT_SIZE];
            BitConverter.GetBytes(MACRO_VERSION).CopyTo(macro, 0);
            BitConverter.GetBytes(s_Strokes.Count).CopyTo(macro, 4);

            int previousTime = s_Strokes[0].Time;
            for (int index = 0; index < s_Strokes.Count; index++)
            {
                int offset = EVENT_OFFSET + index * EVENT_SIZE;
                BitConverter.GetBytes(INPUT_KEYBOARD).CopyTo(macro, offset + 4);
                BitConverter.GetBytes(s_Strokes[index].ScanCode).CopyTo(macro, offset + 14);
                BitConverter.GetBytes(s_Strokes[index].Flags).CopyTo(macro, offset + 16);
                BitConverter.GetBytes(s_Strokes[index].Time - previousTime).CopyTo(macro, offset + 20);
                previousTime = s_Strokes[index].Time;
            }
            return macro;
        }
    }
}
