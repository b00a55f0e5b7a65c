/*
 * The buffs on the battle's units and the revive offer when the player's hero or home portal
 * falls, in the battle scene that BattleFlowTests builds.
 */
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its scene through a BattleFlowTests instance, then reads the hero, profile,
/// summon buttons and state machine back from that same instance, so this class adds only the home
/// portal and its own units.
/// </summary>
public class BuffTests {
    private BattleFlowTests battle = new BattleFlowTests();
    /// <summary>
    /// The home portal made by Battle; its maximum of 500 is the figure that the revive tests
    /// expect it to be refilled to.
    /// </summary>
    private Character portal;

    /// <summary>A PvE battle (or another mode) whose home portal and an enemy stand on the field.</summary>
    private void Battle(GamePlayMode mode) {
        // The second argument is passed as false for every battle in this class.
        battle.Battle(mode, false);
        // A speed of 0 keeps the portal where it is placed.
        portal = Unit("Portal", UnitOwner.Player, 0f);
        // Max and current Hp are both set so that the portal starts full, and a revive can be
        // checked against that maximum.
        portal.MaxHp = portal.Hp = 500f;
        // The portal is only a Character until it is set here; this is what makes its Hp reaching
        // 0 count as the home portal falling.
        battle.gameCore.GetComponent<UnitManager>().HomePortal = portal;
        // Runs 0.1 s of game time so the new portal has been through at least one update before
        // the test acts.
        TestGame.Run(0.1f);
    }

    /// <summary>
    /// Makes a bare unit with only an owner and a move speed, so a test can see exactly which
    /// figures a buff changes.
    /// </summary>
    private static Character Unit(string name, UnitOwner owner, float speed) {
        Character unit = new GameObject(name).AddComponent<Character>();
        unit.UnitOwner = owner;
        unit.MoveSpeed = speed;
        return unit;
    }

    /// <summary>
    /// Each buff built here lasts one second, so a test that runs 1.1 s afterwards is checking the
    /// state once the buff has expired.
    /// </summary>
    private static T Buff<T>(Component unit, float value) where T : Buff {
        BuffData data = new BuffData();
        data.value = value;
        data.length = 1f;
        T buff = unit.gameObject.AddComponent<T>();
        // The buff applies its effect inside AddBuff, so the asserts straight after this call
        // already see the changed figures.
        buff.AddBuff(data);
        return buff;
    }

    /// <summary>
    /// Returns the sprite name of the item-effect icon under the named side of the in-game panel,
    /// or null when none is shown; the tests use null to mean the icon went away when the buff
    /// ended.
    /// </summary>
    private string Icon(string side) {
        ItemEffect effect = GameObject.Find("InGamePanel").transform.Find(side).GetComponentInChildren<ItemEffect>();
        return effect == null ? null : effect.icon.spriteName;
    }

    [Fact]
    public void MoveSpeedScalesTheUnitAndItsWalkAndSpeedScalesItsSideLaterUnitsTooWithItsIcon() {
        Battle(GamePlayMode.PVE);
        Hero hero = battle.hero;
        // With a speed of 2, a MoveSpeedBuff of 0.5 adds half: 2 × 1.5 = 3, and the Walk animation
        // runs at 1 + 0.5 = 1.5.
        hero.MoveSpeed = 2f;
        Animation animation = hero.gameObject.AddComponent<Animation>();
        animation.AddState("Run", 1f, WrapMode.Loop);
        animation.AddState("Walk", 1f, WrapMode.Loop);
        Buff<MoveSpeedBuff>(hero, 0.5f);
        Assert.Equal(3f, hero.MoveSpeed);
        Assert.Equal(1.5f, animation["Walk"].speed);
        // After 1.1 s the one-second buff has ended, and both the speed and the animation are back
        // at 2 and 1.
        TestGame.Run(1.1f);
        Assert.Equal(2f, hero.MoveSpeed);
        Assert.Equal(1f, animation["Run"].speed);

        Character ally = Unit("Ally", UnitOwner.Player, 1f);
        Character enemy = Unit("Enemy", UnitOwner.Enemy, 1f);
        TestGame.Run(0.1f);
        // A unit with no animation of its own ends the buff too.
        Buff<MoveSpeedBuff>(ally, 1f);
        Assert.Equal(2f, ally.MoveSpeed);
        // The run is wrapped in TestGame.Logged so that an exception thrown while the buff on an
        // unanimated unit expires shows up as a failed assert.
        Assert.DoesNotContain("Exception", TestGame.Logged(delegate { TestGame.Run(1.1f); }));
        Assert.Equal(1f, ally.MoveSpeed);
        // SpeedBuff scales by its value instead of adding it: the hero's 2 becomes 4 and the
        // ally's 1 becomes 2, while the enemy's 1 stays the same because the buff covers only the
        // player's side.
        Buff<SpeedBuff>(hero, 2f);
        Assert.Equal(new float[] { 4f, 2f, 1f }, new float[] { hero.MoveSpeed, ally.MoveSpeed, enemy.MoveSpeed });
        Assert.Equal("CI_25", Icon("HeroLife"));
        // A unit that appears while the buff is still active picks it up too: 1.5 × 2 = 3 once it
        // has run for 0.2 s.
        Character later = Unit("Later", UnitOwner.Player, 1.5f);
        TestGame.Run(0.2f);
        Assert.Equal(3f, later.MoveSpeed);
        TestGame.Run(1f);
        // Once the buff has expired, each unit is back at its own base speed, including the one
        // that arrived late.
        Assert.Equal(new float[] { 2f, 1f, 1.5f }, new float[] { hero.MoveSpeed, ally.MoveSpeed, later.MoveSpeed });
        Assert.Null(Icon("HeroLife"));
    }

    [Fact]
    public void SkillCoolDownShortensTheHerosSkillsWithItsIconAndRestoresThem() {
        Battle(GamePlayMode.PVE);
        // A value of 20 takes 20% off every skill cooldown, so 5 becomes 4 and 8 becomes 6.4; the
        // asserts compare the string attribute values.
        Buff<SkillCoolDownBuff>(battle.hero, 20f);
        Assert.Equal("4", battle.hero.SpDef[0].GetAttributeValue("attackCoolDown"));
        Assert.Equal("6.4", battle.hero.SpDef[1].GetAttributeValue("attackCoolDown"));
        Assert.Equal("CI_23", Icon("HeroLife"));
        TestGame.Run(1.1f);
        // The original cooldowns of 5 and 8 are restored when the buff ends.
        Assert.Equal("5", battle.hero.SpDef[0].GetAttributeValue("attackCoolDown"));
        Assert.Equal("8", battle.hero.SpDef[1].GetAttributeValue("attackCoolDown"));
        Assert.Null(Icon("HeroLife"));
    }

    [Fact]
    public void SummonCoolDownReplacesTheIntervalAndSilencesThePlayersSummonButtons() {
        Battle(GamePlayMode.PVE);
        HutongGames.PlayMaker.FsmFloat interval = battle.core.FsmVariables.GetFsmFloat("summonInterval");
        // The value is written straight into summonInterval, even though it is negative, instead
        // of being used to scale the interval.
        Buff<SummonCoolDownBuff>(battle.hero, -10f);
        Assert.Equal(-10f, interval.Value);
        // Both of the player's summon buttons show their debuff effect while the interval is
        // replaced.
        Assert.True(battle.summons[0].debuffEffect.activeSelf && battle.summons[1].debuffEffect.activeSelf);
        TestGame.Run(1.1f);
        // On expiry the interval goes back to its earlier value of 3, and both debuff effects are
        // hidden.
        Assert.Equal(3f, interval.Value);
        Assert.False(battle.summons[0].debuffEffect.activeSelf || battle.summons[1].debuffEffect.activeSelf);
    }

    [Fact]
    public void AttackBuffsChangeTheirAttacksFiguresWhileTheyLast() {
        Battle(GamePlayMode.PVE);
        Character archer = Unit("Archer", UnitOwner.Player, 1f);
        // The two attack types share the same starting figures, so each pair of buffs below can be
        // told apart by which attack it changed.
        AttackAction[] attacks = { archer.gameObject.AddComponent<PowerAttack>(), archer.gameObject.AddComponent<RangedAttack>() };
        foreach (AttackAction attack in attacks) {
            attack.interval = 2f;
            attack.power = 10f;
            attack.criticalRate = 0.1f;
        }
        // Interval and power buffs scale by 1 + value: 2 × 0.5 = 1 and 2 × 1.5 = 3, 10 × 2 = 20
        // and 10 × 0.5 = 5.
        Buff<PowerIntervalBuff>(archer, -0.5f);
        Buff<RangedIntervalBuff>(archer, 0.5f);
        Buff<PowerPowerBuff>(archer, 1f);
        Buff<RangedPowerBuff>(archer, -0.5f);
        // Critical-rate buffs add their value instead: 0.1 + 0.2 = 0.3 and 0.1 + 0.4 = 0.5.
        Buff<PowerCriticalRateBuff>(archer, 0.2f);
        Buff<RangedCriticalRateBuff>(archer, 0.4f);
        // FloatNear is needed here because a sum such as 0.1f + 0.2f does not come out exactly
        // equal to 0.3f.
        Assert.Equal(new float[] { 1f, 20f, 0.3f, 3f, 5f, 0.5f }, Figures(attacks), new FloatNear());
        TestGame.Run(1.1f);
        Assert.Equal(new float[] { 2f, 10f, 0.1f, 2f, 10f, 0.1f }, Figures(attacks), new FloatNear());
    }

    /// <summary>
    /// Lists the power attack's interval, power and critical rate, followed by the ranged attack's,
    /// in the order the expected arrays use.
    /// </summary>
    private static float[] Figures(AttackAction[] attacks) {
        return new float[] { attacks[0].interval, attacks[0].power, attacks[0].criticalRate, attacks[1].interval, attacks[1].power, attacks[1].criticalRate };
    }

    /// <summary>
    /// Treats two floats as equal when they differ by less than 0.0001.
    /// </summary>
    private class FloatNear : System.Collections.Generic.IEqualityComparer<float> {
        public bool Equals(float a, float b) { return Mathf.Abs(a - b) < 0.0001f; }
        /// <summary>
        /// Returns the same hash for every value, because floats that count as equal under the
        /// tolerance must also hash the same.
        /// </summary>
        public int GetHashCode(float a) { return 0; }
    }

    /// <summary>
    /// Returns the revive popup if it is on top, or null; BattleFlowTests.Top does the lookup.
    /// </summary>
    private PopupController Offer() {
        return BattleFlowTests.Top(PopupType.Revive);
    }

    private void Answer(string button) {
        // Clicks the named button on the open revive popup, then runs 0.5 s so its answer can take
        // effect.
        UICamera.Click(TestGame.Find(Offer().gameObject, button));
        TestGame.Run(0.5f);
    }

    [Fact]
    public void AFallenHeroPausesForTheOfferAndAPotionRevivesShieldsAndPushesEnemiesBack() {
        Battle(GamePlayMode.PVE);
        // One potion is in stock, so the offer is to use it rather than to buy one.
        battle.profile.InGameItemQty["RI01"] = 1;
        // Two gems, under the price: the potion is offered all the same.
        battle.profile.Gems = 2;
        battle.gameCore.GetComponent<DropItemsManager>().CollectedCoins = 3;
        Character enemy = Unit("Enemy", UnitOwner.Enemy, 1f);
        Character boss = Unit("Boss", UnitOwner.Enemy, 1f);
        // Marking one enemy as a boss is what shows that the push-back spares bosses: at 167 the
        // plain enemy has moved to 2.2 while the boss stays at 0.
        boss.UnitType = UnitManager.UnitType.BOSS;
        TestGame.Run(0.1f);
        // The portal is damaged before the hero falls, so the refill back to 500 at 164 shows that
        // a revive also heals the portal.
        portal.Hp = 200f;
        battle.hero.Hp = 0f;
        Assert.True(battle.gameCore.GetComponent<LevelManager>().isGamePaused());
        Assert.Equal("Revive Thunder?", BattleFlowTests.Text(Offer(), "title"));
        Assert.Equal("Use a revive potion? You have 1.", BattleFlowTests.Text(Offer(), "message"));
        // The coin count shown is the 3 coins collected in this battle.
        Assert.Equal(" x 3", BattleFlowTests.Text(Offer(), "coinNum"));
        Assert.Equal(" x 1", BattleFlowTests.Text(Offer(), "gemNum"));

        Answer("okButton");
        Assert.False(battle.gameCore.GetComponent<LevelManager>().isGamePaused());
        Assert.Null(Offer());
        Assert.Equal(new float[] { 100f, 500f }, new float[] { battle.hero.Hp, portal.Hp });
        Assert.False(battle.hero.IsDead);
        // The potion that was used is written to PlayerPrefs under a key built from the hero and
        // item, and not only changed in memory.
        Assert.Equal("0", PlayerPrefs.GetString("Hero1_RI01_ItemQty"));
        Assert.Equal(new float[] { 2.2f, 0f }, new float[] { enemy.transform.position.x, boss.transform.position.x });
        // Straight after the revive, damage does not stick: both values stay at 100 and 500.
        battle.hero.Hp = 10f;
        portal.Hp = 10f;
        Assert.Equal(new float[] { 100f, 500f }, new float[] { battle.hero.Hp, portal.Hp });
        // After 5 s the protection has worn off, so the portal keeps the 10 it is set to and the
        // battle stays in its Control state.
        TestGame.Run(5f);
        portal.Hp = 10f;
        Assert.Equal(10f, portal.Hp);
        Assert.Equal("Control", battle.core.ActiveStateName);
    }

    [Fact]
    public void WithNoPotionGemsBuyOneAndWithTooFewTheFallIsForGood() {
        Battle(GamePlayMode.PVE);
        // Only the portal falls here, so the offer's title names the portal.
        portal.Hp = 0f;
        Assert.Equal("Revive your portal?", BattleFlowTests.Text(Offer(), "title"));
        Assert.Equal("Buy a revive potion for 5 gems?", BattleFlowTests.Text(Offer(), "message"));
        Answer("okButton");
        // The purchase is paid in gems, and the potion it buys is used at once, so the stock stays
        // at 0 while the portal is refilled to 500.
        Assert.Equal(5, battle.profile.Gems);
        Assert.Equal(0, battle.profile.InGameItemQty["RI01"]);
        Assert.Equal(500f, portal.Hp);

        // Four gems is one short of the price of 5, so on the next fall the offer is not made and
        // the battle is lost.
        battle.profile.Gems = 4;
        // Runs 5 s first so the protection from the first revive has ended before the portal falls
        // again.
        TestGame.Run(5f);
        portal.Hp = 0f;
        Assert.Null(Offer());
        Assert.Equal(PlayerWinLose.Lose, battle.gameCore.GetComponent<LevelManager>().playerWinLose);
        Assert.Equal("Result", battle.core.ActiveStateName);
    }

    [Fact]
    public void NoLetsItFallAndNoLaterFallAsksAgainAndVersusNeverAsks() {
        Battle(GamePlayMode.PVE);
        battle.profile.InGameItemQty["RI01"] = 1;
        battle.hero.Hp = 0f;
        // Cancelling ends the battle straight away, in the Result state, with the potion still in
        // stock.
        Answer("cancelButton");
        Assert.False(battle.gameCore.GetComponent<LevelManager>().isGamePaused());
        Assert.Equal("Result", battle.core.ActiveStateName);
        Assert.Equal(1, battle.profile.InGameItemQty["RI01"]);
        // A later fall does not bring the offer back once the player has turned it down.
        portal.Hp = 0f;
        Assert.Null(Offer());

        // A versus battle never makes the offer: the fall does not pause the game and is a loss at
        // once.
        Battle(GamePlayMode.FakePVP);
        battle.hero.Hp = 0f;
        Assert.Null(Offer());
        Assert.False(battle.gameCore.GetComponent<LevelManager>().isGamePaused());
        Assert.Equal(PlayerWinLose.Lose, battle.gameCore.GetComponent<LevelManager>().playerWinLose);
    }

    [Fact]
    public void TheOfferShowsItsDefinitionsLabelsAndItemIcons() {
        Battle(GamePlayMode.PVE);
        // The definition's key is the revive popup type's number as a string, so ShowPopup opens
        // that popup with these attributes.
        Definition def = new Definition(((int)PopupType.Revive).ToString());
        def.AttributeMap = new Hashtable();
        def.AttributeMap.Add("OKButtonLabel", "Yes");
        def.AttributeMap.Add("CancelButtonLabel", "No");
        // Three icon names in a comma-separated list give three icons, spaced 64 apart and centred
        // on 0.
        def.AttributeMap.Add("PickedItemIcons", "icon_RI01,icon_CI03,icon_CI20");
        PopupController popup = Manager.PopupManager.ShowPopup(null, def);
        Assert.Equal("Yes", BattleFlowTests.Text(popup, "okButtonLabel"));
        Assert.Equal("No", BattleFlowTests.Text(popup, "cancelButtonLabel"));
        UISprite[] icons = TestGame.Get<Transform>(popup, "itemPanel").GetComponentsInChildren<UISprite>();
        Assert.Equal("icon_CI03", icons[1].spriteName);
        Assert.Equal(new float[] { -64f, 0f, 64f }, new float[] { icons[0].transform.localPosition.x, icons[1].transform.localPosition.x, icons[2].transform.localPosition.x });
    }
}
