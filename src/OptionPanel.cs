/*
 * Drives the options screen. Start fills the title and labels with localized text and fonts.
 * OnEnable wires the back, tutorial and support buttons and copies the stored volumes into the two
 * sliders. Every volume change, whether it comes from a slider or from a step method, goes through
 * OnSFXSliderChange or OnBGMSliderChange. These write the value to the user profile and have the
 * audio manager reload volumes. Escape closes the topmost popup first and only leaves the scene
 * when no popup is showing.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using AlvaVo.LocalizationWorkaround;
using AlvaVo.LegacyMethods;

public class OptionPanel : MonoBehaviour {
    
    [SerializeField]
    private GameObject backButton;
    
    [SerializeField]
    private GameObject tutorialButton;
	
    [SerializeField]
    private GameObject csButton;
    
    [SerializeField]
    private UISlider sfxSlider;
    
    [SerializeField]
    private UISlider bgmSlider;
    
    [SerializeField]
    private UILabel versionLabel;
    
    [SerializeField]
    private UILabel bgmLabel;
    
    [SerializeField]
    private UILabel sfxLabel;
    
    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UILabel tutorialLabel;

    /// <summary>
    /// Last volumes taken from the sliders, in the slider's 0 to 1 range; after each change they
    /// match the profile values.
    /// </summary>
    private float sfxVolume;
    private float bgmVolume;
    
    private TweenPosition soundButtonTween;
    
    private GameLanguage orgLanguage;
    
    /// <summary>
    /// Size table passed to AdjustLangStyle for the title label only; the entries are read by that
    /// helper, not here.
    /// </summary>
    private int[] optionLblSize = new int[] {60, 50, 50, 50, 50, 60, 60};

    void Update() {
        // Escape is handled in two tiers, so one press never both closes a popup and leaves the
        // screen.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            PopupManager popupManager = Manager.PopupManager;

            if (popupManager.IsShowing) {
                popupManager.HideLastPopup();
            } else {
                Manager.SceneManager.OnClickBack();
            }
        }
    }

    /// <summary>
    /// Runs once, so labels are localized only when the panel first starts; each font goes through
    /// GetFontTextrure so the glyphs suit the current language.
    /// </summary>
    void Start() {
        Localization localization = Localization.instance;
        titleLabel.text              = localization.Get("txt_Option");
        titleLabel.font              = LocalizationUtil.GetFontTextrure(localization, titleLabel.font);
        LocalizationUtil.AdjustLangStyle(titleLabel, optionLblSize);
        
        tutorialLabel.text              = localization.Get("txt_HowToPlay");
        tutorialLabel.font              = LocalizationUtil.GetFontTextrure(localization, tutorialLabel.font);
        
        bgmLabel.text                     = localization.Get("txt_BGM");
        bgmLabel.font                 = LocalizationUtil.GetFontTextrure(localization, bgmLabel.font);
        
        sfxLabel.text                     = localization.Get("txt_SFX");
        sfxLabel.font                 = LocalizationUtil.GetFontTextrure(localization, sfxLabel.font);

    }
    
    void OnEnable() {
        versionLabel.text = Manager.Version;

        // A button without a UIButtonEventDispatcher is left unwired instead of throwing.
        UIButtonEventDispatcher backDispatcher = backButton.GetComponent<UIButtonEventDispatcher>();

        if (backDispatcher != null) {
            backDispatcher.ClickHandler += HandleBackButtonClick;
        }

        UIButtonEventDispatcher tutorialDispatcher = tutorialButton.GetComponent<UIButtonEventDispatcher>();

        if (tutorialDispatcher != null) {
            tutorialDispatcher.ClickHandler += HandleTutorialButtonClick;
        }

        UIButtonEventDispatcher csDispatcher = csButton.GetComponent<UIButtonEventDispatcher>();
        if (csDispatcher != null) {
            csDispatcher.ClickHandler += HandleCSButtonClick;
        }

        // The sliders are reset after wiring, so the panel opens showing the stored volumes each
        // time it is enabled.
        ResetUI();
    }

    private void ResetUI() {
        sfxVolume              = Manager.UserProfileManager.SoundEffectVolume;
        sfxSlider.sliderValue = sfxVolume;

        bgmVolume               = Manager.UserProfileManager.BackgroundMusicVolume;
        bgmSlider.sliderValue = bgmVolume;
    }

    private void OnSFXSliderChange(float stepValue) {
        sfxVolume = stepValue;

        // The preview effect plays only when the value really changes, so setting the same value
        // again is silent; this check has to run before the profile is overwritten below.
        if (Manager.UserProfileManager.SoundEffectVolume != sfxVolume) {
            Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Warning, sfxVolume);
        }

        Manager.UserProfileManager.SoundEffectVolume = sfxVolume;

        Debug.Log("SFX Volume: " + sfxVolume);

        Manager.Audio.ReloadSoundVolume();
    }


    private void OnBGMSliderChange(float stepValue) {
        bgmVolume = stepValue;

        // Music restarts at the new volume only on a real change; after that the value is stored
        // and volumes are reloaded.
        if (Manager.UserProfileManager.BackgroundMusicVolume != bgmVolume) {
            Manager.Audio.SoundControl.PlayBGMWithVolume(bgmVolume);
        }

        Manager.UserProfileManager.BackgroundMusicVolume = bgmVolume;

        Manager.Audio.ReloadSoundVolume();
    }

    private void HandleBackButtonClick(GameObject sender) {
        // Volumes are reloaded from the profile before the scene goes back.
        Manager.Audio.ReloadSoundVolume();
        Manager.SceneManager.OnClickBack();
    }

    private void HandleTutorialButtonClick(GameObject sender) {
		
		// Mode and tutorial flag are set on the profile before the game scene starts loading.
		Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVE;
        Manager.UserProfileManager.ActiveTutorial = true;
        
        Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
    }
	
	private void HandleCSButtonClick(GameObject sender) {
		Manager.MunerisController.ShowCustomerSupport();
	}
    
    private void SFXdecrease() {
        // Moves one fifth down, so 0.6 becomes about 0.4. A step that would go below 0 is dropped
        // instead of clamped, so from 0.1 nothing changes.
        float newValue = sfxSlider.sliderValue - 0.2f;
        Debug.Log("newValue :" + newValue + "= sliderValue :" + sfxSlider.sliderValue + " - "+ (1/sfxSlider.numberOfSteps));
        if (newValue >= 0) {
            sfxSlider.sliderValue = newValue;
            OnSFXSliderChange(newValue);
        }
    }

    private void SFXincrease() {
        // Mirror of SFXdecrease going up: from 0.9 the step to 1.1 is rejected and the value stays
        // 0.9.
        float newValue = sfxSlider.sliderValue + 0.2f;
        Debug.Log("newValue :" + newValue + "= sliderValue :" + sfxSlider.sliderValue + " + "+ (1/sfxSlider.numberOfSteps));
        if (newValue <= 1) {
            sfxSlider.sliderValue = newValue;
            OnSFXSliderChange(newValue);
        }
    }
    
    private void BGMdecrease() {
        // Music counterpart of the effect steps, with the same rule that out-of-range steps are
        // ignored.
        float newValue = bgmSlider.sliderValue - 0.2f;
        if (newValue >= 0) {
            bgmSlider.sliderValue = newValue;
            OnBGMSliderChange(newValue);
        }
    }
    
    private void BGMincrease() {
        float newValue = bgmSlider.sliderValue + 0.2f;
        if (newValue <= 1) {
            bgmSlider.sliderValue = newValue;
            OnBGMSliderChange(newValue);
        }
    }
}
