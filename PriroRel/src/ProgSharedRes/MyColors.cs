/*
 * Holds the program's palette as static Color fields that UI code reads directly. ResetValues2
 * fills them with built-in defaults. OnColorScheme then adjusts the focus and volume colours for
 * the chosen contrast, unless a skin is active. ApplyValue overwrites single fields from
 * name/value pairs read from skin text, and SaveToText writes those fields back out under the same
 * keys so a saved list can be read in again. All of this state is static and shared by every
 * caller, and nothing here locks it.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace ProgSharedRes
{
    public class MyColors
    {
        /// <summary>
        /// Fields without an initializer hold only the struct's default value until ResetValues2 or
        /// ApplyValue assigns them, so ResetValues2 needs to run before anything is drawn with
        /// them.
        /// </summary>
        public static Color MainColor;
        public static Color DisabledMainColor;

        public static Color SecondColor;
        public static Color ThirdColor;

        public static Color ErrorColor;

        /// <summary>
        /// Set by ResetValues2, but SaveToText never writes it and ApplyValue has no case for it,
        /// so a skin cannot change it.
        /// </summary>
        public static Color ScannerMark2;

        public static Color ProgressBarBackground;
        public static Color ProgressBarForeground;

        public static Color OSDTimeshiftBackground;
        public static Color OSDTextInfoBackground;
        public static Color OSDStateInChannelInfoBackground;
        public static Color VolumeBackgroundInMuteState;
        public static Color VolumeBackground;

        public static Color VolumeFrame;
        public static Color VolumeFrameInMute;
        public static Color VolumeValueBackground;

        public static Color FocusedColor;
        public static Color ActiveButNotFocusedColor;
        public static Color PressedColor;
        public static Color MouseOverColor;
        public static Color ButtonBackColor;

        public static Color TextButtonBackground;

        public static Color CurrentTimeLineInEpgGrid;
        public static Color DebugTransparent20;

        /// <summary>
        /// These are the two focus colours OnColorScheme chooses between in high-contrast mode;
        /// they are fixed at type initialization and no method here assigns them again.
        /// </summary>
        private static Color FocusedColorForColor = ColorConv.FromUint(0xFF303030);
        private static Color FocusedColorForBlack = ColorConv.FromUint(0xFF000055);
        public static Color PopupDialogCaption;

        public static Color PlaybackChannelMarkInList;

        public static Color EpgPanelBackground;

        public static Color RadioButtonsPanel;
        public static Color RadioTopPanel;

        public static Color EditorBackColor;
        public static Color EditorDisabledBackColor;
        public static Color EditorDisabledTextColor;
        public static Color EditorTextColor;

        public static Color epg_day_header_back_color;
        public static Color epg_archive_mark_color;
        public static Color epg_list_record_mark_color;
        public static Color epg_list_reminder_mark_color;
        public static Color epg_grid_record_mark_color;
        public static Color epg_grid_reminder_mark_color;
        /// <summary>
        /// Like ScannerMark2, this has a default in ResetValues2 but no skin key in SaveToText or
        /// ApplyValue.
        /// </summary>
        public static Color epg_grid_rect_color;
        public static Color epg_special_mark;


        public static Color EpgActiveButNotFocusedColor;
        public static Color portret_epg_div_color;
        public static Color GoodSignalColor;
        public static Color BadSignalColor;


        public static Color TsCursorNormalFrame;
        public static Color TsCursorNormalColor;
        public static Color TsCursorNormalDisabledFrame;
        public static Color TsCursorNormalDisabledColor;
        public static Color TsCursorTouchedFrame;
        public static Color TsCursorTouchedColor;


        public static Color TsTimerMarkerColor;

        public static Color TsScaleBufferFullness;
        public static Color TsScaleFrame;
        public static Color TsScaleBackground;
        public static Color TsScaleDisabledBackground;
        public static Color TsScaleDisabledFrame;
        public static Color TsScaleMouseOverFrame;
        public static Color TsScaleMouseOverBackground;
        public static Color ClockColor;

        /// <summary>
        /// These aliases read the volume fields on every access, so the zoom OSD follows any later
        /// change to the volume colours, including changes loaded through ApplyValue.
        /// </summary>
        public static Color OsdZoomBackgroundColor { get { return VolumeBackground; } }
        public static Color OsdZoomFrameColor { get { return VolumeFrame; } }
        public static Color OsdZoomValueColor { get { return VolumeValueBackground; } }

        /// <summary>
        /// Both popup colours get defaults in ResetValues2 only; neither has a key in SaveToText or
        /// ApplyValue.
        /// </summary>
        public static Color PopupBorderColor;
        public static Color PopupDarkBackgroundOfOtherPartOfScreen;
        public static Color Transparent { get { return Color.Transparent; } }
        /// <summary>
        /// The int overload of Color.FromRgba scales each 0-255 argument by 1/255, so this is an
        /// almost invisible near-black with alpha 1/255 rather than a fully transparent colour.
        /// </summary>
        public static Color NearTransparentIfNeed { get { return Color.FromRgba(1, 1, 1, 1); } }
        public static Color Black { get { return Color.Black; } }
        public static Color White { get { return Color.White; } }
        public static Color Red { get { return Color.Red; } }
        public static Color Blue { get { return Color.Blue; } }

        /// <summary>
        /// Starts as gray and is not assigned by ResetValues2, OnColorScheme or ApplyValue, nor
        /// written by SaveToText.
        /// </summary>
        public static Color AppBackgroundColor = Color.Gray;

        /// <summary>
        /// Changes only FocusedColor and VolumeBackground. For example, hiContrast true with
        /// blackOrGray true gives FocusedColorForBlack and a white volume background built with an
        /// alpha argument of 120, while hiContrast false gives an alpha argument of 60.
        /// ResetValues2 assigns both fields too, so calling it afterwards undoes this.
        /// </summary>
        public static void OnColorScheme(bool blackOrGray, bool hiContrast)
        {
            // In skin mode the skin's colours stay exactly as ApplyValue set them, so the contrast
            // choice is ignored.
            if (CPC.Managers.SkinManager.g_bSkinMode)
                return;

            if (hiContrast)
            {
                FocusedColor = blackOrGray ? FocusedColorForBlack : FocusedColorForColor;// Hi Contrast color (for black or for colored gray)
                VolumeBackground = ColorConv.FromRgba(255, 255, 255, 120);
            }
            else
            {
                // Low contrast uses this one fixed focus colour whatever blackOrGray says.
                FocusedColor = ColorConv.FromUint(0x80707070);//Low contrast focused
                VolumeBackground = ColorConv.FromRgba(255, 255, 255, 60);
            }
        }
        /// <summary>
        /// Appends one "name=hex" entry using Color.ToHex. The name is written as given, so it must
        /// match a case label in ApplyValue for the line to load back.
        /// </summary>
        static void AddLine(List<string> text, string name, Color c)
        {
            string s = string.Format("{0}={1}", name, c.ToHex());
            text.Add(s);
        }
        /// <summary>
        /// Appends a "#colors" header and then one entry per saved field, with empty strings
        /// between groups. It never clears the list, so several sections can be collected into one
        /// list. Fields without a line here, such as ScannerMark2, epg_grid_rect_color,
        /// DebugTransparent20 and the popup colours, keep whatever ResetValues2 gave them.
        /// </summary>
        public static void SaveToText(List<string> text)
        {
            text.Add("#colors");

            // Whatever reads this text back must skip the header and the empty separator entries,
            // since ApplyValue has no case for them and returns false.
            AddLine(text, "MainColor", MainColor);
            AddLine(text, "DisabledMainColor", DisabledMainColor);
            AddLine(text, "SecondColor", SecondColor);
            AddLine(text, "ThirdColor", ThirdColor);
            AddLine(text, "ErrorColor", ErrorColor);
            text.Add("");

            AddLine(text, "ProgressBarBackground", ProgressBarBackground);
            AddLine(text, "ProgressBarForeground", ProgressBarForeground);

            AddLine(text, "OSDTimeshiftBackground", OSDTimeshiftBackground);
            AddLine(text, "OSDTextInfoBackground", OSDTextInfoBackground);
            AddLine(text, "OSDStateInChannelInfoBackground", OSDStateInChannelInfoBackground);

            AddLine(text, "VolumeBackgroundInMuteState", VolumeBackgroundInMuteState);

            AddLine(text, "VolumeFrameInMute", VolumeFrameInMute);
            AddLine(text, "VolumeBackground", VolumeBackground);
            AddLine(text, "VolumeFrame", VolumeFrame);
            AddLine(text, "VolumeValueBackground", VolumeValueBackground);
            text.Add("");

            AddLine(text, "FocusedColor", FocusedColor);
            AddLine(text, "ActiveButNotFocusedColor", ActiveButNotFocusedColor);
            text.Add("");

            AddLine(text, "PressedColor", PressedColor);
            AddLine(text, "MouseOverColor", MouseOverColor);
            AddLine(text, "ButtonBackColor", ButtonBackColor);
            AddLine(text, "TextButtonBackground", TextButtonBackground);
            text.Add("");

            AddLine(text, "CurrentTimeLineInEpgGrid", CurrentTimeLineInEpgGrid);
            AddLine(text, "PopupDialogCaption", PopupDialogCaption);

            AddLine(text, "PlaybackChannelMarkInList", PlaybackChannelMarkInList);
            text.Add("");

            AddLine(text, "EpgPanelBackground", EpgPanelBackground);
            AddLine(text, "RadioButtonsPanel", RadioButtonsPanel);
            AddLine(text, "RadioTopPanel", RadioTopPanel);
            text.Add("");

            AddLine(text, "EditorBackColor", EditorBackColor);
            // These keys are spelled "EditorDisabed..." and ApplyValue matches that same spelling,
            // so renaming the key on only one side stops these colours from loading.
            AddLine(text, "EditorDisabedBackColor", EditorDisabledBackColor);
            AddLine(text, "EditorDisabedTextColor", EditorDisabledTextColor);
            AddLine(text, "EditorTextColor", EditorTextColor);
            text.Add("");

            AddLine(text, "epg_day_header_back_color", epg_day_header_back_color);
            AddLine(text, "epg_archive_mark_color", epg_archive_mark_color);
            AddLine(text, "epg_list_record_mark_color", epg_list_record_mark_color);
            AddLine(text, "epg_list_reminder_mark_color", epg_list_reminder_mark_color);
            AddLine(text, "epg_grid_record_mark_color", epg_grid_record_mark_color);
            AddLine(text, "epg_grid_reminder_mark_color", epg_grid_reminder_mark_color);
            AddLine(text, "epg_special_mark", epg_special_mark);

            AddLine(text, "EpgActiveButNotFocusedColor", EpgActiveButNotFocusedColor);
            AddLine(text, "portret_epg_div_color", portret_epg_div_color);

            AddLine(text, "GoodSignalColor", GoodSignalColor);
            // BadSignalColor is stored under the key BadSignalIndicator, and ApplyValue maps that
            // key back to BadSignalColor.
            AddLine(text, "BadSignalIndicator", BadSignalColor);

            text.Add("");

            AddLine(text, "TsCursorNormalFrame", TsCursorNormalFrame);
            AddLine(text, "TsCursorNormalColor", TsCursorNormalColor);
            AddLine(text, "TsCursorNormalDisabledFrame", TsCursorNormalDisabledFrame);
            AddLine(text, "TsCursorNormalDisabledColor", TsCursorNormalDisabledColor);
            AddLine(text, "TsCursorTouchedFrame", TsCursorTouchedFrame);
            AddLine(text, "TsCursorTouchedColor", TsCursorTouchedColor);

            AddLine(text, "TsTimerMarkerColor", TsTimerMarkerColor);

            AddLine(text, "TsScaleBufferFullness", TsScaleBufferFullness);
            AddLine(text, "TsScaleFrame", TsScaleFrame);
            AddLine(text, "TsScaleBackground", TsScaleBackground);
            AddLine(text, "TsScaleDisabledBackground", TsScaleDisabledBackground);
            AddLine(text, "TsScaleDisabledFrame", TsScaleDisabledFrame);
            AddLine(text, "TsScaleMouseOverFrame", TsScaleMouseOverFrame);
            AddLine(text, "TsScaleMouseOverBackground", TsScaleMouseOverBackground);

            AddLine(text, "TsScaleMouseOverBackground", TsScaleMouseOverBackground);
            text.Add("");

            AddLine(text, "ClockColor", ClockColor);
        }
        /// <summary>
        /// Assigns built-in defaults to every public colour field except AppBackgroundColor,
        /// including the ones no skin key can set. Order matters because Xamarin.Forms.Color is a
        /// struct: lines such as TsCursorNormalColor = MainColor copy the value held at that
        /// moment. That is why MainColor, DisabledMainColor and ThirdColor are assigned before the
        /// fields that copy them.
        /// </summary>
        public static void ResetValues2()
        {
            DisabledMainColor = ColorConv.FromRgba(160, 160, 160, 160);

            SecondColor = ColorConv.FromRgba(255, 255, 255, 208);
            ThirdColor = ColorConv.FromRgba(255, 255, 255, 160);
            MainColor = Color.White;
            ErrorColor = Color.Red;

            ScannerMark2 = ColorConv.FromRgba(255, 255, 255, 30);// Color { A = 0.117, R = 1, G = 1, B = 1 };

            ProgressBarBackground = ColorConv.FromUint(0x80808080);
            ProgressBarForeground = Color.White;

            OSDTimeshiftBackground = ColorConv.FromTransparency(0.2);
            OSDTextInfoBackground = ColorConv.FromTransparency(0.2);
            OSDStateInChannelInfoBackground = ColorConv.FromTransparency(0.2);
            VolumeBackgroundInMuteState = ColorConv.FromUint(0x10FFFFFF);
            // 64<<24|255<<16|255<<8|255 works out to 0x40FFFFFF, the same shape of value as the
            // hex literals around it.
            VolumeFrameInMute = ColorConv.FromUint(64<<24|255<<16|255<<8|255);// { A = 1 / 4.0, R = 1, G = 1, B = 1 };
            // Transparent reads Color.Transparent, so the volume background starts invisible until
            // OnColorScheme or a skin value replaces it.
            VolumeBackground = Transparent;
            VolumeFrame = ColorConv.FromUint(0xD0FFFFFF);
            VolumeValueBackground = ColorConv.FromUint(0xA0FFFFFF);

            FocusedColor = ColorConv.FromUint(0);
            ActiveButNotFocusedColor = ColorConv.FromUint(0x60AAAAAA);
            PressedColor = ColorConv.FromUint(0x80AAAAAA);
            MouseOverColor = ColorConv.FromUint(0x20AAAAAA);
            ButtonBackColor = ColorConv.FromRgba(0, 0, 0, 64);
            TextButtonBackground = ColorConv.FromTransparency(0.2);

            CurrentTimeLineInEpgGrid = ColorConv.FromUint(0x80FFFFFF);
            DebugTransparent20 = ColorConv.FromTransparency(0.2);

            PopupDialogCaption = ColorConv.FromTransparency(0.2);

            PlaybackChannelMarkInList = ColorConv.FromTransparency(0.2);

            EpgPanelBackground = ColorConv.FromTransparency(0.2);

            RadioButtonsPanel = ColorConv.FromTransparency(0.1);
            RadioTopPanel = ColorConv.FromTransparency(0.2);


            EditorBackColor = Color.White;
            EditorDisabledBackColor = Color.Gray;
            EditorDisabledTextColor = Color.Black;
            EditorTextColor = Color.Black;

            epg_day_header_back_color = ColorConv.FromUint(0x40AAAAAA);
            epg_archive_mark_color = ColorConv.FromUint(0x80AAAAAA);
            epg_list_record_mark_color = ColorConv.FromUint(0x80FF0000);
            epg_list_reminder_mark_color = ColorConv.FromUint(0x8000FF00);
            epg_grid_record_mark_color = ColorConv.FromUint(0x20FF0000);
            epg_grid_reminder_mark_color = ColorConv.FromUint(0x2000FF00);

            epg_grid_rect_color = ColorConv.FromUint(0x30000000);
            epg_special_mark = ColorConv.FromUint(0x10FFFFFF);
            EpgActiveButNotFocusedColor = ColorConv.FromTransparency(0.2);
            portret_epg_div_color = Color.White;
            GoodSignalColor = Color.Green;
            BadSignalColor = Color.Red;

            // The timeshift cursor, timer marker and clock colours copy values assigned above.
            // Because they are copies, a later ApplyValue for MainColor, DisabledMainColor or
            // ThirdColor does not change them.
            TsCursorNormalFrame = Transparent;
            TsCursorTouchedColor = Transparent;
            TsCursorNormalColor = MainColor;
            TsCursorNormalDisabledFrame = DisabledMainColor;
            TsCursorNormalDisabledColor = DisabledMainColor;
            TsCursorTouchedFrame = MainColor;

            TsTimerMarkerColor = ThirdColor;

            TsScaleBufferFullness = ColorConv.FromRgba(255, 255, 255, 80);
            TsScaleFrame = ColorConv.FromRgba(255, 255, 255, 64);
            TsScaleBackground = ColorConv.FromRgba(255, 255, 255, 16);
            TsScaleDisabledBackground = ColorConv.FromRgba(255, 255, 255, 16);
            TsScaleDisabledFrame = DisabledMainColor;
            TsScaleMouseOverFrame = ColorConv.FromRgba(255, 255, 255, 128);
            // This copies TsScaleBackground as assigned two lines earlier, so it must stay below
            // that assignment.
            TsScaleMouseOverBackground = TsScaleBackground;

            PopupBorderColor = ColorConv.FromRgba(0, 0, 0, 100);
            PopupDarkBackgroundOfOtherPartOfScreen = ColorConv.FromRgba(0, 0, 0, 150);

            ClockColor = ThirdColor;
        }

        /// <summary>
        /// Sets the one field named by a skin key, parsing the text with ColorConv.FromHex, and
        /// returns true. Any other name, including a differently cased one, returns false and
        /// changes nothing. Each call touches a single field, so defaults that ResetValues2 derived
        /// from another colour (such as TsCursorNormalColor from MainColor) are not recomputed.
        /// </summary>
        public static bool ApplyValue(string name, string value)
        {
            switch (name)
            {
                case "MainColor":
                    MainColor = ColorConv.FromHex(value);
                    return true;
                case "DisabledMainColor":
                    DisabledMainColor = ColorConv.FromHex(value);
                    return true;
                case "SecondColor":
                    SecondColor = ColorConv.FromHex(value);
                    return true;
                case "ThirdColor":
                    ThirdColor = ColorConv.FromHex(value);
                    return true;
                case "ErrorColor":
                    ErrorColor = ColorConv.FromHex(value);
                    return true;
                case "ProgressBarForeground":
                    ProgressBarForeground = ColorConv.FromHex(value);
                    return true;
                case "ProgressBarBackground":
                    ProgressBarBackground = ColorConv.FromHex(value);
                    return true;
                case "OSDTimeshiftBackground":
                    OSDTimeshiftBackground = ColorConv.FromHex(value);
                    return true;
                case "OSDTextInfoBackground":
                    OSDTextInfoBackground = ColorConv.FromHex(value);
                    return true;
                case "OSDStateInChannelInfoBackground":
                    OSDStateInChannelInfoBackground = ColorConv.FromHex(value);
                    return true;
                case "VolumeBackgroundInMuteState":
                    VolumeBackgroundInMuteState = ColorConv.FromHex(value);
                    return true;

                case "VolumeFrameInMute":
                    VolumeFrameInMute = ColorConv.FromHex(value);
                    return true;

                case "VolumeBackground":
                    VolumeBackground = ColorConv.FromHex(value);
                    return true;

                case "VolumeFrame":
                    VolumeFrame = ColorConv.FromHex(value);
                    return true;

                case "VolumeValueBackground":
                    VolumeValueBackground = ColorConv.FromHex(value);
                    return true;


                case "FocusedColor":
                    FocusedColor = ColorConv.FromHex(value);
                    return true;

                case "ActiveButNotFocusedColor":
                    ActiveButNotFocusedColor = ColorConv.FromHex(value);
                    return true;

                case "PressedColor":
                    PressedColor = ColorConv.FromHex(value);
                    return true;

                case "MouseOverColor":
                    MouseOverColor = ColorConv.FromHex(value);
                    return true;
                case "ButtonBackColor":
                    ButtonBackColor = ColorConv.FromHex(value);
                    return true;
                case "TextButtonBackground":
                    TextButtonBackground = ColorConv.FromHex(value);
                    return true;

                case "CurrentTimeLineInEpgGrid":
                    CurrentTimeLineInEpgGrid = ColorConv.FromHex(value);
                    return true;

                case "PopupDialogCaption":
                    PopupDialogCaption = ColorConv.FromHex(value);
                    return true;

                case "PlaybackChannelMarkInList":
                    PlaybackChannelMarkInList = ColorConv.FromHex(value);
                    return true;
                case "EpgPanelBackground":
                    EpgPanelBackground = ColorConv.FromHex(value);
                    return true;
                case "RadioButtonsPanel":
                    RadioButtonsPanel = ColorConv.FromHex(value);
                    return true;
                case "RadioTopPanel":
                    RadioTopPanel = ColorConv.FromHex(value);
                    return true;
                case "EditorBackColor":
                    EditorBackColor = ColorConv.FromHex(value);
                    return true;
                case "EditorDisabedBackColor":
                    EditorDisabledBackColor = ColorConv.FromHex(value);
                    return true;
                case "EditorDisabedTextColor":
                    EditorDisabledTextColor = ColorConv.FromHex(value);
                    return true;

                case "EditorTextColor":
                    EditorTextColor = ColorConv.FromHex(value);
                    return true;


                case "epg_day_header_back_color":
                    epg_day_header_back_color = ColorConv.FromHex(value);
                    return true;
                case "epg_archive_mark_color":
                    epg_archive_mark_color = ColorConv.FromHex(value);
                    return true;
                case "epg_list_record_mark_color":
                    epg_list_record_mark_color = ColorConv.FromHex(value);
                    return true;
                case "epg_list_reminder_mark_color":
                    epg_list_reminder_mark_color = ColorConv.FromHex(value);
                    return true;
                case "epg_grid_record_mark_color":
                    epg_grid_record_mark_color = ColorConv.FromHex(value);
                    return true;
                case "epg_grid_reminder_mark_color":
                    epg_grid_reminder_mark_color = ColorConv.FromHex(value);
                    return true;
                case "epg_special_mark":
                    epg_special_mark = ColorConv.FromHex(value);
                    return true;


                case "EpgActiveButNotFocusedColor":
                    EpgActiveButNotFocusedColor = ColorConv.FromHex(value);
                    return true;

                case "portret_epg_div_color":
                    portret_epg_div_color = ColorConv.FromHex(value);
                    return true;

                case "GoodSignalColor":
                    GoodSignalColor = ColorConv.FromHex(value);
                    return true;

                case "BadSignalIndicator":
                    BadSignalColor = ColorConv.FromHex(value);
                    return true;


                case "TsCursorNormalFrame":
                    TsCursorNormalFrame = ColorConv.FromHex(value);
                    return true;
                case "TsCursorNormalColor":
                    TsCursorNormalColor = ColorConv.FromHex(value);
                    return true;
                case "TsCursorNormalDisabledFrame":
                    TsCursorNormalDisabledFrame = ColorConv.FromHex(value);
                    return true;
                case "TsCursorNormalDisabledColor":
                    TsCursorNormalDisabledColor = ColorConv.FromHex(value);
                    return true;
                case "TsCursorTouchedFrame":
                    TsCursorTouchedFrame = ColorConv.FromHex(value);
                    return true;
                case "TsCursorTouchedColor":
                    TsCursorTouchedColor = ColorConv.FromHex(value);
                    return true;

                case "TsTimerMarkerColor":
                    TsTimerMarkerColor = ColorConv.FromHex(value);
                    return true;

                case "TsScaleBufferFullness":
                    TsScaleBufferFullness = ColorConv.FromHex(value);
                    return true;
                case "TsScaleFrame":
                    TsScaleFrame = ColorConv.FromHex(value);
                    return true;
                case "TsScaleBackground":
                    TsScaleBackground = ColorConv.FromHex(value);
                    return true;
                case "TsScaleDisabledBackground":
                    TsScaleDisabledBackground = ColorConv.FromHex(value);
                    return true;
                case "TsScaleDisabledFrame":
                    TsScaleDisabledFrame = ColorConv.FromHex(value);
                    return true;
                case "TsScaleMouseOverFrame":
                    TsScaleMouseOverFrame = ColorConv.FromHex(value);
                    return true;
                case "TsScaleMouseOverBackground":
                    TsScaleMouseOverBackground = ColorConv.FromHex(value);
                    return true;

                case "ClockColor":
                    ClockColor = ColorConv.FromHex(value);
                    return true;
            }
            return false;
        }
    };
}
