namespace Welberex.GameSuite.Models
{
    // all enhancement private data/plugin items
    public enum EEnhItem
    {
        // Scrolling registry info.
        // Note: Configurations of 0 imply "no scrolling".

        eeiVerticalScrollConfig = (0 << 16), // Enter ConfigVertical here
        /// <summary>
        /// Each item is its position times 65536 (position &lt;&lt; 16), so position 1 is
        /// 0x00010000 and the low 16 bits of every member are zero.
        /// </summary>
        eeiVerticalScrollRegionWidth = (1 << 16), // Region width of the vertical scroll area from the right hand side of the touchpad (in mm)
        /// <summary>
        /// C# accepts two members with the same value, which would make two names the same item;
        /// each position here is used only once within its range.
        /// </summary>
        eeiVerticalScrollSpeed = (2 << 16),

        eeiHorizontalScrollConfig = (3 << 16), // Enter ConfigHorizontal here
        eeiHorizontalScrollRegionHeight = (4 << 16), // Region height of the horizontal scroll area from the botom of the touchpad (in mm)
        eeiHorizontalScrollSpeed = (5 << 16),

        eeiGlobalScrollingModes = (6 << 16),
        // Registry mask for scrolling mode in the ScrollingEnabled DWORD
        // Each bit = 0: disabled; 1: enabled scrolling mode
        // bit 17: fixed scrolling in the scrolling zones
        // bit 18: buttonless scrolling
        // bit 19: nubless circular scolling
        // bit 20: in-stick zone scrolling  
        // bit 21: floating finger scrolling
        // bit 22: automatic scrolling from left and right slider zones
        // bit 23: automatic scrolling from slider zone acted as a regular stick

        // edge motion
        eeiEdgeFinder = (7 << 16),

        // Registry configuration for tray icon display
        eeiTrayIcon = (8 << 16),

        // Multi-Finger Gestures.
        // Note: Configurations of 0 imply "no gestures".

        eeiMultiFingerGestures = (9 << 16),

        // Multi-Finger Flick Gestures.
        eeiFingersFlick = (10 << 16),
        eeiTwoFingersFlick = (11 << 16),
        eeiThreeFingersFlick = (12 << 16),

        // TrackPoint.
        // Note: Configurations of 0 imply "no TrackPoint".
        eeiTrackPointConfig = (13 << 16),
        eeiTrackPointConfigFunction = (14 << 16),

        // Device Mode
        eeiDisablePDIfExtPresent = (15 << 16),
        eeiDisablePDIfExtPresentFeature = (16 << 16),

        // illumination power settings.
        eeiIlluminationPowerSettings = (17 << 16),

        // Back Forwards gesture configuations.
        eeiBackForwardConfig = (18 << 16),

        // Back Forwards Scrolling feature configuations.
        eeiStickScrollingFeature = (19 << 16),

        // Stick scroll speed configuations.
        eeiStickScrollSpeed = (20 << 16),

        // Illumination control settings (84 only)
        eeiIlluminationControlSettings = (21 << 16),

        // Dual-Mode configuration
        eeiDualMode = (22 << 16),

        // Save/Load settings from profile
        eeiTrayIconSaveNow = (23 << 16),
        eeiIlluminationOnOff = (24 << 16),

        // Plugin sound settings.
        eeiPluginSoundConfig = (25 << 16),

        // CB Illumination feature
        eeiCBIlluminationEnabled = (26 << 16),
        eeiCBLEDConfiguration = (27 << 16),
        eeiCBLEDIlluminationState = (28 << 16),
        eeiCBLEDIlluminationScale = (29 << 16),

        // Pt3 bounceback.
        eeiBounceBack = (30 << 16),

        // Pinching and zooming.
        // Note: Configurations of 0 imply "no pinching & zooming".

        // The pinch conifguration.
        eeiPinchConfig = (31 << 16),

        // Left and right slider configurations.
        // Note: Configurations of 0 imply "no slider".
        eeiSlider0Config = (32 << 16),
        /// <summary>
        /// Slider 1 sits one position above its slider 0 partner in these pairs (33 vs 32, 35 vs
        /// 34), but two above in the action type and scroll speed items further down (44 vs 42, 45
        /// vs 43).
        /// </summary>
        eeiSlider1Config = (33 << 16),
        eeiSlider0Speed = (34 << 16),
        eeiSlider1Speed = (35 << 16),

        // Single architecture zoom item (SAZ)
        // Note: CGesFeature::eeZoomFeaturesEnabled (bit 0) toggles pinch & slider zoom feature ... 
        eeiZoomFeaturesEnabled = (36 << 16),

        // Left Slider Sub-Feature (used for Browsing feature):
        eeiLeftSliderConfig = (37 << 16),

        // Application Specific Enhancement Profile.
        // Note: 0 Profiles disables this feature.
        //
        // Note: Some/All of the Application Specific Enhancement Profile items below are different for the "Last one".

        eeiApplicationProfile = (38 << 16),   // Is this profile enabled and running?.
        eeiApplicationProfileNew = (39 << 16),    // This "profile" is usually set to index 0 in createing a new profile.
        eeiApplicationProfileDelete = (40 << 16),     // Delete picked index.
        eeiApplicationProfileSettings = (41 << 16),   // NOTE: This is a REG_BINARY !!

        eeiSlider0ActionType = (42 << 16),
        eeiSlider0ScrollSpeed = (43 << 16),
        eeiSlider1ActionType = (44 << 16),
        eeiSlider1ScrollSpeed = (45 << 16),

        // Profile Macro Text Assignments
        eeiApplicationProfileUpdateMacroWnd1 = (46 << 16),
        /// <summary>
        /// The macro window items run without a gap from 46 to 53, so item n (1 to 8) is (45 + n)
        /// &lt;&lt; 16; for n = 3 that is 48 &lt;&lt; 16 = 0x00300000.
        /// </summary>
        eeiApplicationProfileUpdateMacroWnd2 = (47 << 16),
        eeiApplicationProfileUpdateMacroWnd3 = (48 << 16),
        eeiApplicationProfileUpdateMacroWnd4 = (49 << 16),
        eeiApplicationProfileUpdateMacroWnd5 = (50 << 16),
        eeiApplicationProfileUpdateMacroWnd6 = (51 << 16),
        eeiApplicationProfileUpdateMacroWnd7 = (52 << 16),
        eeiApplicationProfileUpdateMacroWnd8 = (53 << 16),
        /// <summary>
        /// This item at 54 sits between the macro and description runs, so description n is eight
        /// positions above macro window n plus one, not directly after it.
        /// </summary>
        eeiApplicationDlgWindowHandle = (54 << 16),

        // Profile Get/Set Description Text Assignments
        eeiApplicationProfileUpdateDescription1 = (55 << 16),
        /// <summary>
        /// The description items run from 55 to 62, so item n (1 to 8) is (54 + n) &lt;&lt; 16; for
        /// n = 8 that is 62 &lt;&lt; 16 = 0x003E0000.
        /// </summary>
        eeiApplicationProfileUpdateDescription2 = (56 << 16),
        eeiApplicationProfileUpdateDescription3 = (57 << 16),
        eeiApplicationProfileUpdateDescription4 = (58 << 16),
        eeiApplicationProfileUpdateDescription5 = (59 << 16),
        eeiApplicationProfileUpdateDescription6 = (60 << 16),
        eeiApplicationProfileUpdateDescription7 = (61 << 16),
        eeiApplicationProfileUpdateDescription8 = (62 << 16),

        // Left Slider Sub-Feature (used for Browsing feature):
        eeiLeftSliderRegionWidth = (63 << 16),
        eeiLeftSliderSpeed = (64 << 16),
        /// <summary>
        /// This item keeps position 65; the one-finger reverse scrolling item in the bit-29 range
        /// is a separate member, not a new value for this one.
        /// </summary>
        eeiReverseScrollingDirection = (65 << 16),

        // Toggle bit settings for Pinch/Slider features:
        eeiSliderZoneConfigFlagsEx = (66 << 16),

        // Two-Finger Horizontal/Vertical Scrolling settings:
        eeiTwoFingersHorizontalGesture = (67 << 16),
        eeiTwoFingersVerticalGesture = (68 << 16),
        eeiTwistConfig = (69 << 16),     // 2-Finger Twist
        // 2(3)-Finger Scroll Settings and Flick/Press Settings
        eeiThreeFingersHorizontalGesture = (70 << 16),
        eeiThreeFingersVerticalGesture = (71 << 16),
        eei2FVerticalScrollSpeed = (72 << 16),
        eei2FHorizontalScrollSpeed = (73 << 16),
        eeiThreeFingersPress = (74 << 16),
        eeiPalmOnPad = (75 << 16),

        // 2-Fingers Horizontal/Vertical Scrolling settings:
        eei2FVerticalScrollConfig = (76 << 16),
        eei2FHorizontalScrollConfig = (77 << 16),

        // Native Units Intertia Cancellation Filter (ICF) Thresholds:
        eeiVertScrollICFThreshold = (78 << 16),
        eeiHorzScrollICFThreshold = (79 << 16),
        eei2FVertScrollICFThreshold = (80 << 16),
        eei2FHorzScrollICFThreshold = (81 << 16),
        eeiPinchICFThreshold = (82 << 16),
        eeiTwistICFThreshold = (83 << 16),

        // Zone Inertia Cancellation Thresholds (moved here due to need for free enum slots in the Pinching and
        // Zooming Section
        eeiPluginZoneICFThreshold = (84 << 16),
        eeiLeftSliderICFThreshold = (85 << 16),
        eeiSlider0ICFThreshold = (86 << 16),
        eeiSlider1ICFThreshold = (87 << 16),
        eeiPinchZoomSpeed = (88 << 16),

        // Four Fingers Horizontal/Verrtical Gesture
        eei4FHorizontalScrollConfig = (89 << 16),
        eei4FVerticalScrollConfig = (90 << 16),

        // Better Tap features:
        eeiHasTwoFingerDblTapSupport = (91 << 16),
        eeiTwoFingersDblTap = (92 << 16),
        eeiDisableGestures = (93 << 16),

        // Toggle flag to indicate if the current user profile needs to be saved
        eeiProfileDirtyFlag = (94 << 16),

        // Illumination
        eeiIlluminationEnabledState = (95 << 16),
        eeiIlluminationBrightnessState = (96 << 16),

        // Magnifier
        eeiEnableMagnifier = (97 << 16),    // Toggle to enable/disable the Magnifier
        eeiMagnifierWidth = (98 << 16),    // Width  = Cursor Size * Magnifier-Width-Factor
        eeiMagnifierHeight = (99 << 16),    // Height = Cursor Size * Magnifier-Height-Factor
        eeiMagnifierZoom = (100 << 16),    // Zoom setting. Lower Is Better

        // Stroke gestures
        eei3FingerStrokeUp = (101 << 16),
        eei3FingerStrokeDown = (102 << 16),

        // Two finger slider zone configuration:
        eei2FingerSliderZoneConfigFlagsEx = (103 << 16),

        // Multi-Finger "Starting" Gestures:
        eeiEnableMultiFingerStarting = (104 << 16),
        eeiMultiFingerStartingLoX = (105 << 16),
        eeiMultiFingerStartingHiX = (106 << 16),
        eeiMultiFingerStartingLoY = (107 << 16),
        eeiMultiFingerStartingHiY = (108 << 16),

        eeiEnable2FHScrollFingerDistance = (109 << 16),
        eeiEnable2FVScrollFingerDistance = (110 << 16),
        eei2FHScrollFingerDistance = (111 << 16),
        eei2FVScrollFingerDistance = (112 << 16),
        eeiEnableVScrollStarting = (113 << 16),
        eeiVScrollStartingOffset = (114 << 16),

        // For Button/Stick Palm Check
        eeiEnableButtonsByPalmCheck = (115 << 16),
        eeiEnableStickButtonsByPalmCheck = (116 << 16),

        // GT-5251 SDK Updates
        eeiChiralScrollConfig = (117 << 16),
        eeiWorkspaceSwitch = (118 << 16),

        // Multiple Profiles
        eeiManageMultipleProfiles = (119 << 16),
        eeiIsTheaterPad = (120 << 16),

        eeiEnableTheaterPadMovieConfig = (121 << 16),
        eeiEnableTheaterPadMusicConfig = (122 << 16),

        // GT-5454 For 2.13 device type
        eeiDeviceMode = (123 << 16),

        // XP64 WMPVideo
        eeiXP64WMPVideo = (124 << 16),

        // Edge Gestures - coasting engine behavior
        eeiCoastingDecayFactor = (125 << 16),
        eei2FingerCoastingDecayFactor = (126 << 16),

        // Multi-Finger Flick Gestures - timeout
        eeiMultiFingerTimeout = (127 << 16),

        // Custom zone settings
        eeiCustomZoneConfig_First = (128 << 16),
        /// <summary>
        /// Positions 128 to 255 (0x00800000 to 0x00FF0000, 128 slots) are held as one span between
        /// the first and last custom zone items; with 0 to 127 all taken, the eight-bit classic
        /// range is full, so further items go in the bit-29 range.
        /// </summary>
        eeiCustomZoneConfig_Last = (255 << 16),

        // Enhancements 3.0
        // Multi-Finger "Starting" Gestures Variable Zones
        eeiMultiFingerStartingShape = ((0 << 16) + (1 << 29)),
        /// <summary>
        /// The item mask 0x20FF0000 keeps bit 29 and bits 16 to 23 only, so a position above 255 or
        /// anything in the low 16 bits falls outside it; the largest value it can hold, (255
        /// &lt;&lt; 16) + (1 &lt;&lt; 29), still fits in a positive int.
        /// </summary>
        eeiMultiFingerStartingCenterX = ((1 << 16) + (1 << 29)),
        eeiMultiFingerStartingCenterY = ((2 << 16) + (1 << 29)),
        eeiMultiFingerStartingRadius = ((3 << 16) + (1 << 29)),

        // 3 Finger Vertical Scrolling
        eei3FVerticalScrollConfig = ((4 << 16) + (1 << 29)),

        // 4 Finger Up/Down/Left/Right Stroke Gestures
        eei4FingerStrokeUp = ((5 << 16) + (1 << 29)),
        eei4FingerStrokeDown = ((6 << 16) + (1 << 29)),

        // Acquire/Unacquire Gesture
        eeiAcquireUnacquireGesture = ((7 << 16) + (1 << 29)),

        // New Left/Right Scroll Approach
        eei2FVertScrollZoneActionType = ((8 << 16) + (1 << 29)),
        eei2FHorzScrollZoneActionType = ((9 << 16) + (1 << 29)),

        // Acquire/Unacquire 2-Finger Gesture (explicit)
        eeiAcquireUnacquireExGesture = ((10 << 16) + (1 << 29)),

        // 1-Finger Reverse Scrolling (SGS94)
        // See EPDGenEnhancementInfo.h for flags
        // Note: We needed to preserve eeiReverseScrollingDirection in the Pinch/Zoom group.
        eei1FReverseScrollingSGS94 = ((11 << 16) + (1 << 29)),

        // 3 Finger Horizontal Scrolling
        eei3FHorizontalScrollConfig = ((12 << 16) + (1 << 29)),

        // Slider Autoscroll & Slider SlideToPan Combination Feature (AutoScroll to the Right)
        eei1FSliderConfig = ((25 << 16) + (1 << 29)),
        eei1FSliderFlickConfig = ((26 << 16) + (1 << 29)),
        eeiLFSliderPinchConfig = ((27 << 16) + (1 << 29)),
        eeiRFSliderPinchConfig = ((28 << 16) + (1 << 29)),
        eei2FSliderPinchConfig = ((29 << 16) + (1 << 29)),
        eeiLFSliderPinchSpeed = ((30 << 16) + (1 << 29)),
        eeiRFSliderPinchSpeed = ((31 << 16) + (1 << 29)),

        // Profile changed and reload settings
        eeiProfileChangedAndReload = ((32 << 16) + (1 << 29)),

        // ICF Improvements
        eei1FSliderSensitivity = ((33 << 16) + (1 << 29)),

        // Gesture Capture
        eeiCaptureStatus = ((34 << 16) + (1 << 29)),

        // Enhancements item mask value
        eeiItemMask = 0x20FF0000
    }
}
