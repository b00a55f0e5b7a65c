/*
 * On click it passes its summonIndex to the profile panel, which switches the selected hero; it
 * also exposes its glow sprite through GlowImage.
 */
using UnityEngine;

public class SelectHeroButton : MonoBehaviour {
    public int summonIndex;
    public UserProfilePanel userProfilePanel;

    [SerializeField]
    private UISprite glow;
    public UISprite GlowImage {
        get {
            return glow;
        }
        set {
            glow = value;
        }
    }
    public void Start() {
    }

    public void OnClick() {
        userProfilePanel.SetupUserProfile(summonIndex);
    }
}
