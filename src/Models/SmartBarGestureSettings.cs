/*
 * Holds the gesture setup page's settings as plain get/set properties: page on/off flags, enabled
 * flags with byte-array actions for left and right swipes, and integer sensitivity and slider
 * values. Nothing here validates or links them.
 */
using System;


namespace Welberex.GameSuite.Models
{
    public class SmartBarGestureSettings
    {
        /// <summary>
        /// Swip_Sensitivity_Max_Level gives 10 as the top sensitivity level; nothing in this class
        /// clamps iSwipeSensitivity to it.
        /// </summary>
        public enum GestureConst : int
        {    
            //default values
            Swip_Sensitivity_Max_Level = 10
        }

        // Control the gesture setup page state(enabled/disabled)
        public bool bPreprogramEnabled { get; set; }
        public bool bTextEditorEnabled { get; set; }
        public bool bInputMethodEditorlEnabled { get; set; }
        public bool bRightClickMenuEnabled { get; set; }
        public bool bWindowSearchEnabled { get; set; }

        // Swipe right
        public bool bSwipeRightEnabled { get; set; }
        public Byte[] bSwipeRightAction { get; set; }

        // Swipe left
        public bool bSwipeLeftEnabled { get; set; }
        public Byte[] bSwipeLeftAction { get; set; }

        // Swipe sensitivity
        public int iSwipeSensitivity { get; set; }
        public int i1FSliderFlickConfigs
        { 
            set; 
            get;
        }

        public int i1FSliderConfigs 
        { 
            set; 
            get;
        }
    }
}
