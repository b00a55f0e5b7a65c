/*
 * Runs the language picker. Each button is labelled from its own language's text table, buttons
 * beyond the number of loaded languages are hidden, and a bar marks the current language. A click
 * on another language stores it in the profile, switches the localization and reloads the options
 * scene. Button order must match both the Localization languages array and the GameLanguage enum,
 * because one index is used for all three.
 */
using UnityEngine;

public class LanguageButtonControl : MonoBehaviour
{
    [SerializeField]
    private UIButtonEventDispatcher[] langButtonDispatchers;

    [SerializeField]
    private UISprite currentLangBar;

    /// <summary>
    /// Parses the whole text asset of the given language on every call, and returns the key itself
    /// when that table lacks it.
    /// </summary>
    private string LocalizationGet(string key, int languageIndex)
    {
        TextAsset asset = Localization.instance.languages[languageIndex];
        ByteReader reader = new ByteReader(asset);
        System.Collections.Generic.Dictionary<string, string> dict = reader.ReadDictionary();

        string langTxt;
        if (dict.TryGetValue(key, out langTxt))
        {
            return langTxt;
        }
        return key;
    }

    void OnEnable()
    {
        // Detached first, so that each enable leaves one handler on each loaded language's button.
        foreach (var buttonDispatcher in langButtonDispatchers)
        {
            buttonDispatcher.ClickHandler -= HandleLanguageButtonClick;
        }

        for (int i = 0; i < langButtonDispatchers.Length; i++)
        {
            if (i < Localization.instance.languages.Length)
            {
                langButtonDispatchers[i].ClickHandler += HandleLanguageButtonClick;
                UILabel label = langButtonDispatchers[i].GetComponentInChildren<UILabel>();
                if (label != null)
                {
                    // Each language table supplies, under the same keys, the resource path of its
                    // own small font and the text shown on its button.
                    GameObject fontObj = (GameObject)Resources.Load(LocalizationGet("ThorTxt_Small_en", i));
                    if (fontObj != null)
                    {
                        label.font = fontObj.GetComponent<UIFont>();
                    }

                    label.text = LocalizationGet("txt_Eng", i);
                }

                //initialize current language bar.
                if ((int)Manager.UserProfileManager.CurrentLanguage == i)
                {
                    // The bar sits 40 units below the button of the language in use.
                    currentLangBar.cachedTransform.localPosition = langButtonDispatchers[i].transform.localPosition + new Vector3(0.0f, -40.0f, 0.0f);
                }

            }
            else
            {
                // Buttons with no loaded language behind them are deactivated together with their
                // children.
                AlvaVo.LegacyMethods.ActiveRecursion.SetActiveRecursivelyLegacy(langButtonDispatchers[i].gameObject, false);
            }
        }
    }

    void HandleLanguageButtonClick(GameObject sender)
    {
        for (int i = 0; i < langButtonDispatchers.Length; i++)
        {
            if (sender == langButtonDispatchers[i].gameObject)
            {
                // Clicking the language already in use does nothing.
                if ((int)Manager.UserProfileManager.CurrentLanguage != i)
                {
                    OnSelectedLanguage(i);
                }
                break;
            }
        }
    }

    private void OnSelectedLanguage(int langIndex)
    {
        Manager.UserProfileManager.CurrentLanguage = (GameLanguage)langIndex;
        // The GameLanguage member name is passed to the localization as the language name, and the
        // Option scene then reloads behind a loading screen.
        Localization.instance.currentLanguage = System.Enum.GetName(typeof(GameLanguage), Manager.UserProfileManager.CurrentLanguage);

        Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Option);
    }

}
