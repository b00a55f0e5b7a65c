/*
 * The per-language font and size of a label, as UIEnhancedLocalize applies them to its own widget:
 * a font's name is a localization key whose value is the Resources path of the font to use, and a
 * size table holds one scale per language, in the order of Localization.languages.
 */
using System;
using UnityEngine;

namespace AlvaVo.LocalizationWorkaround {
    public static class LocalizationUtil {
        /// <summary>
        /// Falls back to the given font when the path leads to no font.
        /// </summary>
        public static UIFont GetFontTextrure(Localization loc, UIFont originalFont) {
            try {
                GameObject go = Resources.Load(loc.Get(originalFont.name)) as GameObject;
                return go.GetComponent<UIFont>();
            } catch (Exception ex) {
                Debug.Log("** Exception : fail to load Font, key: " + originalFont.name + ", value: " + loc.Get(originalFont.name) + ", " + ex.Message);
            }
            return originalFont;
        }

        public static void AdjustLangStyle(UILabel lbl, int[] sizes) {
            for (int i = 0; i < sizes.Length && i < Localization.instance.languages.Length; i++) {
                if (Localization.instance.currentLanguage == Localization.instance.languages[i].name) {
                    lbl.transform.localScale = new Vector3(sizes[i], sizes[i], sizes[i]);
                }
            }
        }
    }
}
