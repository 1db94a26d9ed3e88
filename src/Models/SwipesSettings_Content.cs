/*
 * Builds a profile's default contents: names and paths, a list of press zones, scroll and zoom
 * options, and swipe options split into a pre-programmed mode and a record-your-own mode. Each
 * constructor fills its fields from one or two bool defaults, and Profile_Content creates the
 * scroll, zoom and swipe parts from its two arguments. All state is public fields that callers
 * change directly after construction.
 */
using System.Collections.ObjectModel;

namespace Welberex.GameSuite.Models
{
    public class Swipes_Content
    {
        public bool bDefaultPreProgrammed;

        public Swipes_PreProgrammed_Content PreProgrammed;
        public Swipes_RecordYour_Content YourOwn;

        public Swipes_Content(bool bDefault)
        {
            bDefaultPreProgrammed = bDefault;
            
            // The two swipe modes get opposite defaults: true switches on the pre-programmed
            // actions and leaves both recorded swipes off, false does the reverse.
            PreProgrammed = new Swipes_PreProgrammed_Content(bDefault);
            YourOwn = new Swipes_RecordYour_Content(!bDefault);
        }
    }

    public class Scroll_Zoom_Content
    {
        public bool bVerticalScrolling;
        public bool bUpDirection;
        public bool bHorizontalScrolling;
        public bool bRightDirection;
        public int iScrollSpeed;
        public bool bZoom;

        /// <summary>
        /// bDefault switches scrolling and zoom on. Both directions start normal, not reversed.
        /// </summary>
        public Scroll_Zoom_Content(bool bDefault)
        {
            bVerticalScrolling = bDefault;
            bUpDirection = true;
            bHorizontalScrolling = bDefault;
            bRightDirection = true;
            // Speed starts at 0 whatever bDefault is.
            iScrollSpeed = 0;
            bZoom = bDefault;
        }
    }

    public class Swipes_PreProgrammed_Content
    {
        public bool bTextEditor;
        public bool bRightClick;
        public bool bInputMethod;
        public bool bWndsearch;

        /// <summary>
        /// The pre-programmed actions start on when this mode is the default one.
        /// </summary>
        public Swipes_PreProgrammed_Content(bool bDefault)
        {
            bTextEditor = bDefault;
            bRightClick = bDefault;
            bInputMethod = bDefault;
            bWndsearch = bDefault;
        }
    }

    public class Swipes_RecordYour_Content
    {
        public bool bSwipeLeft;
        public byte[] bSwipeLeftAction;
        public string sSwipeLeftActionName;
        public int iSwipeLeftRecordTime;

        public bool bSwipeRight;
        public byte[] bSwipeRightAction;
        public string sSwipeRightActionName;
        public int iSwipeRightRecordTime;

        public int iSwipeSensitivity;

        /// <summary>
        /// Both swipes start on when this mode is the default one. Names start empty and actions
        /// stay null until one is recorded.
        /// </summary>
        public Swipes_RecordYour_Content(bool bDefault)
        {
            bSwipeLeft = bDefault;
            bSwipeLeftAction = null;
            sSwipeLeftActionName = "";
            iSwipeLeftRecordTime = 0;

            bSwipeRight = bDefault;
            bSwipeRightAction = null;
            sSwipeRightActionName = "";
            iSwipeRightRecordTime = 0;

            // Sensitivity starts at 0 whatever bDefault is.
            iSwipeSensitivity = 0;
        }
    }

    public class Press_Zone_Content
    {
        public string sActionName;
        public int iZoneSize;
        public byte[] bZoneAction;
        public int iZoneRecordTime;

        public Press_Zone_Content()
        {
            // A new zone starts named Space at size 100 with no recorded action; the name is set
            // even though bZoneAction stays null.
            sActionName = "Space";
            iZoneSize = 100;
            bZoneAction = null;
            iZoneRecordTime = 0;
        }
    }

    public class Profile_Content
    {
        public string sProfilePath;
        public string sProfileName;
        public string sProfileAppName;
        public string sProfileExecuteName;

        public int iPressZoneCount;
        public ObservableCollection<Press_Zone_Content> PressZone;
        public Scroll_Zoom_Content ScrollZoom;
        public Swipes_Content Swipes;

        public Profile_Content(bool bScroll_Default, bool bSwipes_Default)
        {
            // PressZone starts empty while iPressZoneCount starts at 1; the two are set separately
            // and nothing here keeps them in step.
            PressZone = new ObservableCollection<Press_Zone_Content>();
            // Scroll/zoom and swipe defaults are chosen independently, so a profile can start with
            // scrolling on and pre-programmed swipes off, or any other mix.
            ScrollZoom = new Scroll_Zoom_Content(bScroll_Default);
            Swipes = new Swipes_Content(bSwipes_Default);
            iPressZoneCount = 1;
        }
    }

}
