/*
 * Carries scroll and zoom settings as two parallel sets of properties: bool switches with a scroll
 * speed, and integer flag fields for one-finger vertical and horizontal scrolling, direction and
 * zoom. Neither set is derived from the other, so callers must keep them consistent.
 */
namespace Welberex.GameSuite.Models
{
    public class SmartBarScrollAndZoom
    {
        public bool b1FHorizontalScrollingOn { get; set; }
        public bool b1FHorizontalScrollingDirReverse { get; set; }
        public bool b1FVerticalScrollingOn { get; set; }
        public bool b1FVerticalScrollingDirReverse { get; set; }
        public int iScrollSpeed { get; set; }
        public bool bZoomOn { get; set; }

        public int i1FVerticalScrollingFlags
        {
            set;
            get;
        }

        public int i1FVerticalScrollingDirFlags
        {
            set;
            get;
        }

        public int i1FHorizontalScrollingFlags
        {
            set;
            get;
        }

        public int i1FHorizontalScrollingDirFlags
        {
            set;
            get;
        } 

        public int iZoomFlags
        {
            set;
            get;
        } 

    }
}
