/*
 * Holds app-wide constants: theme colors, card limits, the category keys other classes switch on,
 * the default deck keys, the supported languages and the text-to-speech codes. It also has a
 * helper that sizes tabs to fit the canvas width.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Common {
    public class AppConfig {
        public static readonly Color ThemeColor = new Color(1.0f, 221.0f / 255.0f, 51.0f / 255.0f);
        public static readonly Color ShadowColor = new Color(200.0f / 255.0f, 200.0f / 255.0f, 200.0f / 255.0f);
        public static readonly Color OrangeColor = new Color(250.0f / 255.0f, 168.0f / 255.0f, 38.0f / 255.0f);
        public static readonly Color GreenColor = new Color(70.0f / 255.0f, 200.0f / 255.0f, 70.0f / 255.0f);
        public static readonly Color RedColor = new Color(1.0f, 119.0f / 255.0f, 52.0f / 255.0f);
        public static readonly Color BrownColor = new Color(120.0f / 255.0f, 80.0f / 255.0f, 0f);

        public const int MaxHistory = 20;
        public const int MaxOriginal = 100;
        public const int MaxFreeOriginal = 3;
        /// <summary>
        /// These category keys are case labels in CardManager.CategorizedCards, so they must stay
        /// compile-time constants.
        /// </summary>
        public const string HistoryCategory = "history";
        public const string OriginalCategory = "original";
        public const string CreditsCategory = "credits";

        public static readonly string[] DefaultDeckKeys = {
            "water",
            "giveMe",
            "toilet",
            "wantToGo",
        };

        public static readonly float DefaultTabWidth = 60f;
        /// <summary>
        /// Shifts each tab by the leftover width minus half a tab, split over the whole tabs that
        /// fit. For example, a 400-wide canvas fits 6 tabs with 40 left over, so adjust = -(30 -
        /// 40) / 6 ≈ 1.67 and each tab is about 61.67 wide.
        /// </summary>
        public static float TabWidth(RectTransform canvas) {
            int number = (int)(canvas.rect.width / DefaultTabWidth);
            float diff = canvas.rect.width % DefaultTabWidth;
            float adjust = -(DefaultTabWidth / 2 - diff) / number;
            return DefaultTabWidth + adjust;
        }
        /// <summary>
        /// MoveSceneButtonPresenter waits this many frames before acting on a click when it has no
        /// ripple effect.
        /// </summary>
        public static readonly int ClickDelay = 4;
        public static readonly List<SystemLanguage> LanguageList = new List<SystemLanguage> {
            SystemLanguage.English,
            SystemLanguage.Japanese,
            SystemLanguage.French,
            SystemLanguage.German,
            SystemLanguage.Portuguese,
            SystemLanguage.Russian,
            SystemLanguage.Spanish,
            SystemLanguage.Korean,
            SystemLanguage.ChineseSimplified,
            SystemLanguage.ChineseTraditional,
        };
        /// <summary>
        /// Only Korean has an entry here.
        /// </summary>
        public static readonly Dictionary<SystemLanguage, string> TtsLanguageCodeDict = new Dictionary<SystemLanguage, string> {
            {SystemLanguage.Korean, "ko-KR"}
        };
    }
}
