/*
 * Shows the hero for the coming stage, and for dungeon -10 also the level's localized description.
 * When the stage's hero preset is Default or Config, the model for the profile's IngameHeroKey is
 * shown at once. For RandomSelect a three-second iTween countdown cycles random hero icons, then
 * CompleteRandomCountDown reveals the hero and plays its voice clip. The Next button triggers that
 * reveal early.
 */
using System;
using AlvaVo.LegacyMethods;
using AlvaVo.LocalizationWorkaround;
using UnityEngine;

public class SelectionMenu : MonoBehaviour
{
    private const float COUNT_DOWN_LIMIT = 3f;

    [SerializeField]
    private UILabel stageIntro;
    [SerializeField]
    private Transform[] heroModel;
    [SerializeField]
    private UISprite heroIcon;
    [SerializeField]
    private UISprite randonIcon;
    [SerializeField]
    private UILabel countDownMessage;

    [SerializeField]
    private UIButtonEventDispatcher nextButtonDispatcher;

    private UserProfile currentProfile;
    private AudioSource playingVO;
    /// <summary>
    /// Counts UpdateCountDown calls so the icon changes on every third one.
    /// </summary>
    private float timeCounter = 0;

    private static int[] introLabelSizes = new int[]{20, 18,20,20,20,20,18};

    // Use this for initialization
    private void Start()
    {
        countDownMessage.enabled = false;
        randonIcon.transform.parent.gameObject.SetActiveRecursivelyLegacy(false);
        
        currentProfile = Manager.UserProfileManager.GetSelectedProfile();

        var stage = Manager.LevelConfig.GetLevel(currentProfile.CurrentDungeon, currentProfile.CurrentStage);
        if (currentProfile.CurrentDungeon == -10 && stageIntro)
        {
            stageIntro.text = Localization.instance.Get(stage.LevelSetting["desc"]);
            stageIntro.font = LocalizationUtil.GetFontTextrure(Localization.instance, stageIntro.font);
            LocalizationUtil.AdjustLangStyle(stageIntro, introLabelSizes);
        }

        Preset heroPreset;
        if (stage.PresetType.TryGetValue("hero", out heroPreset))
        {
            if (heroPreset == Preset.Default || heroPreset == Preset.Config)
            {
                ShowHeroModel(currentProfile.IngameHeroKey);
            }
            else if (heroPreset == Preset.RandomSelect)
            {
                iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
					    {
						    "from", COUNT_DOWN_LIMIT,
						    "to", 0,
						    "speed", 1,
						    "time", COUNT_DOWN_LIMIT,
						    "easetype", iTween.EaseType.linear,
						    "onupdate", "UpdateCountDown",
						    "oncomplete", "CompleteRandomCountDown"
					    }));
                countDownMessage.text = COUNT_DOWN_LIMIT.ToString();
                countDownMessage.enabled = true;
                randonIcon.transform.parent.gameObject.SetActiveRecursivelyLegacy(true);
                countDownMessage.GetComponent<TweenScale>().enabled = true;

                foreach (var hero in heroModel)
                {
                    hero.gameObject.SetActiveRecursivelyLegacy(false);
                }
            }
        }

        if (this.nextButtonDispatcher != null)
        {
            this.nextButtonDispatcher.ClickHandler += this.HandleNextButtonClick;
        }
    }


    /// <summary>
    /// Shows value plus one as a whole number, so the 3-to-0 tween never displays 0; a value of 1.2
    /// shows 2. Every third call sets heroIcon to a random hero icon, from icon_A01 up to the
    /// number of models. Once the roulette is hidden, it changes nothing.
    /// </summary>
    private void UpdateCountDown(float value)
    {
        if (!randonIcon.gameObject.activeInHierarchy)
        {
            return;
        }
        timeCounter++;
        countDownMessage.text = (value + 1).ToString("0.");
        if(timeCounter % 3 == 0)
        {
            heroIcon.spriteName = "icon_A0" + (UnityEngine.Random.Range(0, heroModel.Length) + 1);
            timeCounter = 0;
        }
    }

    private void CompleteRandomCountDown()
    {
        // Runs only while the random icon is visible. It hides that group, so a later Next click
        // or tween end does nothing. In the Default or Config case Start has already hidden the
        // group.
        if (randonIcon.gameObject.activeInHierarchy)
        {
            countDownMessage.text = " ";
            countDownMessage.enabled = false;
            randonIcon.transform.parent.gameObject.SetActiveRecursivelyLegacy(false);
            ShowHeroModel(currentProfile.IngameHeroKey);
            
            if (playingVO != null)
            {
                Destroy(playingVO.gameObject);
            }
            // The sound index is the hero number after the key's first four characters, minus one,
            // plus 9, so hero number 2 plays sound 10. Any clip still playing from an earlier
            // reveal is destroyed first.
            int voiceIndex = int.Parse(currentProfile.IngameHeroKey.Substring(4)) - 1 + 9;
            playingVO = Manager.Audio.SoundControl.PlaySFX(voiceIndex);
        }
    }

	private void HandleNextButtonClick(GameObject sender)
	{
		this.CompleteRandomCountDown();
	}



    /// <summary>
    /// Activates only the model at the key's number minus one and hides the rest. A number outside
    /// 1 to heroModel.Length leaves every model hidden, and int.Parse throws if no number follows
    /// the key's fourth character.
    /// </summary>
    private void ShowHeroModel(string key)
    {
        var id = int.Parse(key.Substring(4)) - 1;
        for (int i = 0; i < heroModel.Length; i++)
        {
            heroModel[i].gameObject.SetActiveRecursivelyLegacy(i == id);

        }
        heroIcon.spriteName = "icon_A0" +(id+1);
    }
}
