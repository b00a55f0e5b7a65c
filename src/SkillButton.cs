/*
 * A special-skill button of the battle screen, for the skill at spIndex in the hero's list. While
 * HeroControl links it (heroControl), a press asks it to start the skill, and the skill's
 * cool-down counts down on the button; a button with no skill behind it shows nothing. Buttons
 * sort by spIndex, the order of the selected skills.
 */
using HutongGames.PlayMaker.Actions;
using UnityEngine;

public class SkillButton : MonoBehaviour, System.IComparable {
    public int spIndex;
    public HeroControl heroControl;
    public FilledButton FilledButton;

    public int CompareTo(object other) {
        return spIndex.CompareTo(((SkillButton)other).spIndex);
    }

    public void DisableButton(bool disable) {
        FilledButton.AllowPress = !disable;
    }

    void OnClick() {
        if (heroControl != null && FilledButton.AllowPress) {
            heroControl.PressedSkillButton(spIndex);
        }
    }

    void Update() {
        if (heroControl != null && FilledButton.Triggered && spIndex < heroControl.SpCoolDownTimer.Count) {
            float left = heroControl.SpCoolDownTimer[spIndex];
            FilledButton.Label.text = left > 0f ? ((int)Mathf.Ceil(left)).ToString() : string.Empty;
        }
    }
}
