/*
 * Keeps a zone count beside an observable collection of press zones, created empty, and defines
 * the numeric IDs shared by press zones and swipe gestures.
 */
using System.Collections.ObjectModel;

namespace Welberex.GameSuite.Models
{
    public class SmartBarZones
    {
        public int iZonesNumber { get; set; }

        public ObservableCollection<Press_Zone_Content> Zones { get; set; }

        public SmartBarZones()
        {
            Zones = new ObservableCollection<Press_Zone_Content>();
        }

        public enum EGameSuite : int
        {
            egsPressZone_1_ID = 1,
            egsPressZone_2_ID = 2,
            egsPressZone_3_ID = 3,
            egsPressZone_4_ID = 4,
            egsPressZone_5_ID = 5,
            /// <summary>
            /// Press zone IDs run 1 to 10 (1 - 1 + 10), so swipe left is 11 and swipe right is 12.
            /// </summary>
            egsLastPressZone_ID = (egsPressZone_1_ID - 1 + 10 /*MAX_PRESS_COUNT*/),

            // Gesture ID definition
            egsSwipe_Left_ID = egsLastPressZone_ID + 1,
            egsSwipe_Right_ID = egsSwipe_Left_ID + 1
        }

        /// <summary>
        /// Works out to 10 - 1 + 1 = 10 press zone IDs.
        /// </summary>
        private const int PRESS_ZONE_ID_MAX = (int)EGameSuite.egsLastPressZone_ID - (int)EGameSuite.egsPressZone_1_ID + 1;
    }
}
