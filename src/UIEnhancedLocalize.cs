/*
 * Swaps a label's text and font, or a sprite's name and atlas, for values looked up in the current
 * Localization. Keys come from textKey, imageKey and atlasKey. Fonts and atlases are loaded from
 * Resources at the path that Localization returns for the key. The lookup runs on Start, on each
 * enable after Start, and whenever OnLocalize is called, but it is skipped if the language has not
 * changed since the last run.
 */
using UnityEngine;
using System;

/// <summary>
/// This class makes it possible to automatically localize the attached widget,
/// be it a UILabel or a UISprite.
/// </summary>

[AddComponentMenu("NGUI/UI/EnchancedLocalize")]
[RequireComponent (typeof(UIWidget))]

public class UIEnhancedLocalize : MonoBehaviour
{
    /// <summary>
    /// These setters add the "ats_", "img_" or "txt_" prefix when it is missing, so "title" becomes
    /// "txt_title" and "txt_title" stays unchanged. The public fields themselves are not
    /// normalized.
    /// </summary>
    public string AtlasKey
    {
        get { return atlasKey; }
        set
        {
            if (value.StartsWith("ats_")) atlasKey = value;
            else atlasKey = "ats_" + value;
        }
    }
    public string ImageKey
    {
        get { return imageKey; }
        set
        {
            if (value.StartsWith("img_")) imageKey = value;
            else imageKey = "img_" + value;
        }
    }
    public string TextKey
    {
        get { return textKey; }
        set
        {
            if (value.StartsWith("txt_")) textKey = value;
            else textKey = "txt_" + value;
        }
    }
    public string atlasKey;
    public string imageKey;
    public string textKey;
    /// <summary>
    /// One uniform scale per language, indexed in the same order as Localization.languages.
    /// </summary>
    public int[] lblSize;
    public bool makePixelPerfect = true;
    bool mStarted = false;
    /// <summary>
    /// The last language applied. It is null before the first run, which lets that first run take
    /// the label's own text as its key.
    /// </summary>
    string mLanguage;

    void OnLocalize (Localization loc)
    {
        if (mLanguage != loc.currentLanguage)
        {
            UIWidget wdt = GetComponent<UIWidget>();
            UILabel lbl = wdt as UILabel;
            UISprite sp = wdt as UISprite;
            // On the first run with no textKey, the label's current text becomes the key. For
            // example, a label typed as "txt_play" in the editor then localizes itself.
            if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(textKey) && lbl != null) textKey = lbl.text;

            if (lbl != null)
            {
                lbl.font = GetFontTextrure(loc, lbl.font);
                // With no key at all, the widget's object name is used as the lookup key.
                string val = string.IsNullOrEmpty(textKey) ? loc.Get(wdt.name) : loc.Get(textKey);
                lbl.text = val;
                AdjustLangStyle(lbl);
            }
            else if (sp != null) 
            {
                sp.atlas = GetAltasTextrure(loc, sp.atlas);
                // Without an imageKey the sprite name stays as it is, and only the atlas may
                // change.
                string val = string.IsNullOrEmpty(imageKey) ? sp.spriteName : loc.Get(imageKey);
                sp.spriteName = val;
                if (makePixelPerfect) sp.MakePixelPerfect();
            }
            mLanguage = loc.currentLanguage;
        }
    }

    private UIFont GetFontTextrure(Localization loc, UIFont originalFont)
    {
        try
        {
            // The font's own name is the localization key, and its value is a Resources path. If
            // the prefab is missing, go is null; the exception this causes is caught, and the
            // original font is kept.
            GameObject go = Resources.Load(loc.Get(originalFont.name)) as GameObject;
            return go.GetComponent<UIFont>();
        }
        catch (Exception ex)
        {
            Debug.Log("** Exception : fail to load Font, key: " + originalFont.name + ", value: " + loc.Get(originalFont.name) + ", " + ex.Message);
        }
        return originalFont;
    }

    private UIAtlas GetAltasTextrure(Localization loc, UIAtlas originalAtlas)
    {
        try
        {
            // With no atlasKey, the original atlas is returned unchanged.
            if (!string.IsNullOrEmpty(atlasKey))
            {
                GameObject go = Resources.Load(loc.Get(atlasKey)) as GameObject;
                return go.GetComponent<UIAtlas>();
            }
        }
        catch (Exception ex)
        {
            Debug.Log("** Exception : fail to load Altas, key: " + atlasKey + ", value: " + loc.Get(atlasKey) + ", Exception information: " + ex);
        }
        return originalAtlas;
    }

    /// <summary>
    /// Localize the widget on enable, but only if it has been started already.
    /// </summary>

    void OnEnable () { if (mStarted && Localization.instance != null) OnLocalize(Localization.instance); }


    void Start()
    {
        Manager.LoadManager();
        mStarted = true;
        if (Localization.instance != null) OnLocalize(Localization.instance);
    }

    private void AdjustLangStyle(UILabel lbl)
    {
        for (int i = 0;i < lblSize.Length;i++)
        {
            if (Localization.instance.currentLanguage == Localization.instance.languages[i].name)
            {
                // For example, lblSize {1, 2} with the second language active gives a local scale
                // of (2, 2, 2). Because the entries are ints, only whole-number scales are
                // possible.
                transform.localScale = new Vector3(lblSize[i], lblSize[i], lblSize[i]);
            }
        }
    }
}
