/*
 * The generic widgets: localized labels and sprites, image buttons, sprite animations, and the
 * receiver of hero animation messages.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Builds widgets by hand and checks how they react to language changes, input messages and frame
/// timing. The localization tests supply a French text asset whose entries map text, font, image
/// and atlas keys. Setting Localization.instance.currentLanguage is expected to update live widgets
/// at once. The sprite-animation helpers sample the sprite name after each 0.1 s step at 10 fps,
/// one frame per step.
/// </summary>
public class WidgetTests {
    [Fact]
    public void LocalizedWidgetsFollowTheLanguage() {
        TestGame.Start();
        GameObject atlasPrefab = new GameObject("Flags_fr");
        atlasPrefab.SetActive(false);
        UIAtlas frenchAtlas = atlasPrefab.AddComponent<UIAtlas>();
        // Registered under the path that the French "ats_flags" entry names, so switching to
        // French loads this atlas.
        EngineHost.RegisterPrefab("Atlases/Flags_fr", atlasPrefab);
        TextAsset french = new TextAsset("txt_HowToPlay = Comment jouer\nThorTxt_Small_en = Fonts/ThorTxt_Small_fr\nimg_flag = flag_fr\nats_flags = Atlases/Flags_fr");
        french.name = "French";
        Localization.instance.languages[1] = french;

        GameObject root = new GameObject("Widgets");
        root.SetActive(false);
        UILabel label = TestGame.Widget<UILabel>(root, "Label");
        label.text = "txt_HowToPlay";
        UIEnhancedLocalize localizeLabel = label.gameObject.AddComponent<UIEnhancedLocalize>();
        localizeLabel.lblSize = new int[] { 1, 2 };
        UISprite sprite = TestGame.Widget<UISprite>(root, "Flag");
        UIEnhancedLocalize localizeSprite = sprite.gameObject.AddComponent<UIEnhancedLocalize>();
        localizeSprite.ImageKey = "flag";
        localizeSprite.AtlasKey = "flags";
        root.SetActive(true);
        TestGame.Run(0.1f);
        Assert.Equal("How to play", label.text);
        Assert.Equal("ThorTxt_Small_en", label.font.name);
        Assert.Equal(Vector3.one, label.transform.localScale);

        Localization.instance.currentLanguage = "French";
        Assert.Equal("Comment jouer", label.text);
        Assert.Equal("ThorTxt_Small_fr", label.font.name);
        Assert.Equal(new Vector3(2f, 2f, 2f), label.transform.localScale);
        Assert.Equal("flag_fr", sprite.spriteName);
        Assert.Same(frenchAtlas, sprite.atlas);
    }

    [Fact]
    public void ALabelComesBackToEnglishTextAndFontAfterFrench() {
        TestGame.Start();
        GameObject root = new GameObject("Widgets");
        root.SetActive(false);
        UILabel label = TestGame.Widget<UILabel>(root, "Label");
        label.text = "txt_Warning";
        label.gameObject.AddComponent<UIEnhancedLocalize>();
        root.SetActive(true);
        TestGame.Run(0.1f);
        Localization.instance.currentLanguage = "French";
        Assert.Equal("ThorTxt_Small_fr", label.font.name);
        string log = TestGame.Logged(delegate { Localization.instance.currentLanguage = "English"; });
        Assert.Equal("Warning", label.text);
        Assert.Equal("ThorTxt_Small_en", label.font.name);
        Assert.DoesNotContain("fail to load Font", log);
    }

    [Fact]
    public void ImageButtonShowsEachStatesImage() {
        TestGame.Start();
        GameObject go = new GameObject("Button");
        go.SetActive(false);
        go.AddComponent<BoxCollider>();
        UIEnhancedImageButton button = go.AddComponent<UIEnhancedImageButton>();
        button.target = go.AddComponent<UISprite>();
        button.normalSprite = "normal";
        button.hoverSprite = "hover";
        button.pressedSprite = "pressed";
        button.disabledSprite = "disabled";
        go.SetActive(true);
        Assert.Equal("normal", button.target.spriteName);
        go.SendMessage("OnHover", true);
        Assert.Equal("hover", button.target.spriteName);
        go.SendMessage("OnPress", true);
        Assert.Equal("pressed", button.target.spriteName);
        go.SendMessage("OnPress", false);
        Assert.Equal("normal", button.target.spriteName);
        button.enabled = false;
        Assert.Equal("disabled", button.target.spriteName);
        go.SendMessage("OnHover", true);
        Assert.Equal("disabled", button.target.spriteName);
    }

    /// <summary>
    /// The atlas lists run3, idle, run1 and run2 out of order; with prefix "run" the frames play as
    /// run1, run2, run3, and idle is left out.
    /// </summary>
    private static UISpriteAnimationAdvanced Animation(UISpriteAnimationAdvanced.AnimationMode mode, bool loop) {
        GameObject go = new GameObject("Animation");
        go.SetActive(false);
        UIAtlas atlas = go.AddComponent<UIAtlas>();
        foreach (string name in new string[] { "run3", "idle", "run1", "run2" }) {
            UIAtlas.Sprite frame = new UIAtlas.Sprite();
            frame.name = name;
            atlas.spriteList.Add(frame);
        }
        go.AddComponent<UISprite>().atlas = atlas;
        UISpriteAnimationAdvanced animation = go.AddComponent<UISpriteAnimationAdvanced>();
        animation.mode = mode;
        animation.loop = loop;
        animation.mFPS = 10;
        animation.mPrefix = "run";
        go.SetActive(true);
        return animation;
    }

    /// <summary>
    /// Each step runs 0.1 s, one frame at 10 fps, and then records the sprite name.
    /// </summary>
    private static string Frames(UISpriteAnimationAdvanced animation, int count) {
        string frames = "";
        for (int i = 0; i < count; i++) {
            TestGame.Run(0.1f);
            frames += animation.GetComponent<UISprite>().spriteName + " ";
        }
        return frames.Trim();
    }

    [Fact]
    public void SpriteAnimationPlaysItsFramesInEachMode() {
        TestGame.Start();
        // The first sample is already run2, so playback starts on run1 and moves once per step.
        // Reverse steps back and wraps around, and PingPong turns at run3 and at run1.
        Assert.Equal("run2 run3 run1 run2", Frames(Animation(UISpriteAnimationAdvanced.AnimationMode.Normal, true), 4));
        Assert.Equal("run2 run1 run3 run2", Frames(Animation(UISpriteAnimationAdvanced.AnimationMode.Reverse, true), 4));
        Assert.Equal("run2 run3 run2 run1 run2", Frames(Animation(UISpriteAnimationAdvanced.AnimationMode.PingPong, true), 5));

        // Without looping, the animation stays on run3 and disables itself.
        UISpriteAnimationAdvanced once = Animation(UISpriteAnimationAdvanced.AnimationMode.Normal, false);
        Assert.Equal("run2 run3 run3 run3", Frames(once, 4));
        Assert.False(once.enabled);

        // Play(true) restarts, so the next sample is run2, and after Stop the sprite shows run1.
        // With the prefix changed to idle, Play(false) still leaves run1 showing.
        once.Play(true);
        Assert.Equal("run2", Frames(once, 1));
        once.Stop();
        Assert.Equal("run1", Frames(once, 1));
        once.namePrefix = "idle";
        once.Play(false);
        Assert.Equal("run1", Frames(once, 1));
    }

    [Fact]
    public void DummyHeroTakesTheHeroMessages() {
        TestGame.Start();
        GameObject hero = new GameObject("DummyHero");
        hero.AddComponent<DummyHeroReceiver>();
        Assert.Equal("", TestGame.Logged(delegate {
            hero.SendMessage("PlayUnitSfx", 1);
            hero.SendMessage("FireMightyShot");
            hero.SendMessage("TriggerSpecialAttackEffect", 1);
            hero.SendMessage("DoSpecialMeleeDamage", 1);
            hero.SendMessage("DoMeleeDamage");
            hero.SendMessage("FireSpecialShot", 1);
            hero.SendMessage("FireShot", 1);
        }));
    }
}
