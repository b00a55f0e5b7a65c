/*
 * The units' PlayMaker actions, each run in a small FSM on a unit as its prefab would hold it, on
 * a battlefield whose GameCore object counts the units and bounds the map.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds small PlayMaker FSMs in code on test units and steps the engine to see which state each
/// unit action leads to. Every test first calls Battlefield, which starts the game and makes the
/// GameCore object with its unit and environment managers and a map bound. Unit makes an inactive
/// unit, Ability adds its abilities, and Fsm adds the states, activates the object and steps one
/// frame, so the start state's actions have already run once. CheckStates and Check form a loop: a
/// Check state sends an outcome event, and each outcome state returns to Check on CHECK, so one
/// decision can be read per call.
/// </summary>
public class BattleUnitTests {
    /// <summary>The game started, and a GameCore whose map spans x 0 to 10.</summary>
    private static void Battlefield() {
        TestGame.Start();
        GameObject gameCore = new GameObject("GameCore");
        gameCore.AddComponent<UnitManager>();
        // The rect spans x 0 to 10 and y 0 to 5; the walking test expects a unit that starts at
        // 9.5 to stop at x 10.
        gameCore.AddComponent<EnvManager>().BgBound = new Rect(0f, 0f, 10f, 5f);
    }

    /// <summary>An inactive unit at x, to be given its abilities and FSM before it is activated.</summary>
    private static T Unit<T>(UnitOwner owner, float x) where T : Character {
        GameObject go = new GameObject(typeof(T).Name);
        // Kept inactive so the abilities and FSM are all added before activation runs the
        // components' start-up code; Fsm does the activating.
        go.SetActive(false);
        go.transform.position = new Vector3(x, 0f, 0f);
        T unit = go.AddComponent<T>();
        // Targeting depends on the owner: Player and Enemy units treat each other as foes, and
        // units of the same side as allies.
        unit.UnitOwner = owner;
        return unit;
    }

    /// <summary>
    /// Tests set coolDownTime on the returned ability afterwards to make it not ready, as the
    /// assertions on each following check show.
    /// </summary>
    private static T Ability<T>(Component unit, float range) where T : CharacterAction {
        T ability = unit.gameObject.AddComponent<T>();
        ability.range = range;
        return ability;
    }

    /// <summary>Gives the object an FSM that starts in the first state, activates it and runs a frame.</summary>
    private static PlayMakerFSM Fsm(Component owner, params FsmState[] states) {
        PlayMakerFSM fsm = owner.gameObject.AddComponent<PlayMakerFSM>();
        fsm.Fsm.States = states;
        // The first state given is the start state, so callers put the deciding state first.
        fsm.Fsm.StartState = states[0].Name;
        owner.gameObject.SetActive(true);
        // One frame enters the start state and runs its actions, so a caller can read the first
        // decision from ActiveStateName.
        EngineHost.Step(Program.FrameTime);
        return fsm;
    }

    /// <summary>A state of its actions and its transitions, written "EVENT>State".</summary>
    internal static FsmState State(string name, params object[] parts) {
        FsmState state = new FsmState();
        state.Name = name;
        List<FsmStateAction> actions = new List<FsmStateAction>();
        List<FsmTransition> transitions = new List<FsmTransition>();
        foreach (object part in parts) {
            // Any part that is not an action is cast to string, so any other type throws an
            // InvalidCastException.
            if (part is FsmStateAction) {
                actions.Add((FsmStateAction)part);
            } else {
                FsmTransition transition = new FsmTransition();
                // "GO>Walk" gives event GO and target state Walk; a string with no '>' throws at
                // index 1.
                transition.FsmEvent = new FsmEvent(((string)part).Split('>')[0]);
                transition.ToState = ((string)part).Split('>')[1];
                transitions.Add(transition);
            }
        }
        state.Actions = actions.ToArray();
        state.Transitions = transitions.ToArray();
        return state;
    }

    /// <summary>The check state, and a state per outcome that CHECK leads back from.</summary>
    private static FsmState[] CheckStates(FsmStateAction check, params string[] outcomes) {
        List<FsmState> states = new List<FsmState>();
        List<object> parts = new List<object>();
        parts.Add(check);
        foreach (string outcome in outcomes) {
            // An outcome "Heal" adds the transition "HEAL>Heal", which matches the event names
            // that CheckTarget and the other check actions are given.
            parts.Add(outcome.ToUpper() + ">" + outcome);
            // Each outcome state has no actions and leaves only on CHECK, so the FSM waits there
            // until Check is called.
            states.Add(State(outcome, "CHECK>Check"));
        }
        // Inserted at the front after the loop so that Check becomes the start state in Fsm.
        states.Insert(0, State("Check", parts.ToArray()));
        return states.ToArray();
    }

    private static string Check(PlayMakerFSM fsm) {
        // From an outcome state this returns to Check, and the frame lets the check action send
        // its next outcome; if it sends nothing, the FSM stays in "Check".
        fsm.Fsm.Event("CHECK");
        EngineHost.Step(Program.FrameTime);
        return fsm.ActiveStateName;
    }

    /// <summary>
    /// Each test lists in CheckStates only the outcome states it expects to reach, in the same
    /// upper-case naming.
    /// </summary>
    private static CheckTarget CheckTarget() {
        CheckTarget check = new CheckTarget();
        check.noTargetsEvent = new FsmEvent("WALK");
        check.cooldownEvent = new FsmEvent("WAIT");
        check.healingEvent = new FsmEvent("HEAL");
        check.mightyAttackEvent = new FsmEvent("MIGHTY");
        check.powerAttackEvent = new FsmEvent("POWER");
        check.meleeAttackEvent = new FsmEvent("MELEE");
        check.rangedAttackEvent = new FsmEvent("RANGED");
        return check;
    }

    [Fact]
    public void CheckTargetPicksTheAbilityForItsTargets() {
        Battlefield();
        // The enemy is 1 from the unit at 5 and the ally is 1 away with 50 of 100 HP, so both are
        // within every ability's range of 2.
        Character enemy = Unit<Character>(UnitOwner.Enemy, 6f);
        enemy.gameObject.SetActive(true);
        Character ally = Unit<Character>(UnitOwner.Player, 4f);
        ally.MaxHp = 100f;
        ally.Hp = 50f;
        ally.gameObject.SetActive(true);
        Character unit = Unit<Character>(UnitOwner.Player, 5f);
        HealingSpell heal = Ability<HealingSpell>(unit, 2f);
        MightyAttack mighty = Ability<MightyAttack>(unit, 2f);
        PowerAttack power = Ability<PowerAttack>(unit, 2f);
        MeleeAttack melee = Ability<MeleeAttack>(unit, 2f);
        PlayMakerFSM fsm = Fsm(unit, CheckStates(CheckTarget(), "Heal", "Mighty", "Power", "Melee", "Wait", "Walk"));
        // With nothing cooling down and the ally hurt, healing is chosen first.
        Assert.Equal("Heal", fsm.ActiveStateName);

        // Each cooldown makes that ability not ready, so the next check falls to the next choice
        // in order: heal, mighty, power, melee, then wait.
        heal.coolDownTime = 1f;
        Assert.Equal("Mighty", Check(fsm));
        // Against an air enemy the mighty attack is passed over while still ready, and the power
        // attack is chosen.
        enemy.UnitType = UnitManager.UnitType.Air;
        Assert.Equal("Power", Check(fsm));
        power.coolDownTime = 1f;
        Assert.Equal("Melee", Check(fsm));
        melee.coolDownTime = 1f;
        Assert.Equal("Wait", Check(fsm));

        // No target: the enemy is beaten, though counted until it goes; the healer waits by its
        // ally, and walks on once alone.
        enemy.Hp = 0f;
        Assert.Equal("Wait", Check(fsm));
        // The ally now stands 4 from the unit at 5, past the heal range of 2, so nothing holds the
        // unit and it walks.
        ally.transform.position = new Vector3(1f, 0f, 0f);
        Assert.Equal("Walk", Check(fsm));
    }

    [Fact]
    public void InAVersusRoomOnlyTheHostDecides() {
        Battlefield();
        // The PVP game mode is set as well, and both together give the room this test expects no
        // decision in.
        TestGame.Versus(new ExitGames.Client.Photon.LoadBalancing.LoadBalancingClient(), false);
        Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVP;
        Unit<Character>(UnitOwner.Enemy, 6f).gameObject.SetActive(true);
        Character unit = Unit<Character>(UnitOwner.Player, 5f);
        Ability<MeleeAttack>(unit, 2f);
        PlayMakerFSM fsm = Fsm(unit, CheckStates(CheckTarget(), "Melee", "Wait", "Walk"));
        // After 0.2 s the FSM is still in Check, though an enemy stands 1 away within melee range
        // 2, so the check sent none of its events.
        TestGame.Run(0.2f);
        Assert.Equal("Check", fsm.ActiveStateName);
    }

    [Fact]
    public void CheckTargetShootsWhenTheUnitHasNoMeleeAttack() {
        Battlefield();
        Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.Local;
        // The player unit is activated and given a frame before the archer is built.
        Unit<Character>(UnitOwner.Player, 3f).gameObject.SetActive(true);
        EngineHost.Step(Program.FrameTime);
        Character archer = Unit<Character>(UnitOwner.Enemy, 7f);
        // The archer at 7 is 4 from the player at 3, inside its ranged reach of 5, and it has no
        // melee ability.
        RangedAttack ranged = Ability<RangedAttack>(archer, 5f);
        PlayMakerFSM fsm = Fsm(archer, CheckStates(CheckTarget(), "Ranged", "Wait", "Walk"));
        Assert.Equal("Ranged", fsm.ActiveStateName);

        // A check whose event is unset sends nothing and stays.
        ranged.coolDownTime = 1f;
        ((CheckTarget)fsm.Fsm.States[0].Actions[0]).cooldownEvent = null;
        Assert.Equal("Check", Check(fsm));
    }

    [Fact]
    public void CoolDownActionsMakeTheAbilitiesReadyAgain() {
        Battlefield();
        Character unit = Unit<Character>(UnitOwner.Player, 5f);
        // Held as AttackAction so that all five share coolDownTime and CanAttack in the loops
        // below.
        AttackAction[] abilities = new AttackAction[] {
            Ability<HealingSpell>(unit, 1f), Ability<MightyAttack>(unit, 1f), Ability<PowerAttack>(unit, 1f),
            Ability<RangedAttack>(unit, 1f), Ability<MeleeAttack>(unit, 1f)
        };
        foreach (AttackAction ability in abilities) {
            ability.coolDownTime = 0.2f;
        }
        // One Rest state runs all five cool-down actions side by side for as long as the test
        // runs.
        Fsm(unit, State("Rest", new CoolDownHealingSpell(), new CoolDownMightyAttack(), new CoolDownPowerAttack(),
            new CoolDownRangedAttack(), new CoolDownMeleeAttack()));
        TestGame.Run(0.1f);
        // After 0.1 s the 0.2 s cooldown has not run out.
        Assert.False(abilities[0].CanAttack);
        // By 0.3 s in all, every 0.2 s cooldown has run out.
        TestGame.Run(0.2f);
        foreach (AttackAction ability in abilities) {
            Assert.True(ability.CanAttack);
        }

        // A unit lacking the other abilities still cools its own down.
        Character soldier = Unit<Character>(UnitOwner.Player, 5f);
        MeleeAttack melee = Ability<MeleeAttack>(soldier, 1f);
        melee.coolDownTime = 0.1f;
        // The soldier has no HealingSpell, yet CoolDownHealingSpell sits in the same state, and
        // melee's 0.1 s cooldown still ends within 0.2 s.
        Fsm(soldier, State("Rest", new CoolDownHealingSpell(), new CoolDownMeleeAttack()));
        TestGame.Run(0.2f);
        Assert.True(melee.CanAttack);
    }

    /// <summary>
    /// Idle moves to Walk when its check sends GO, and Walk, which also runs MoveCharacter, returns
    /// to Idle when its check sends STOP; the hero test shows GO once the hero has a direction and
    /// its knockdown clip is over, and STOP once the direction is None.
    /// </summary>
    private static FsmState[] Walker() {
        CheckNeedMove start = new CheckNeedMove();
        start.yesOrNo = true;
        start.sendEvent = new FsmEvent("GO");
        CheckNeedMove stop = new CheckNeedMove();
        stop.yesOrNo = false;
        stop.sendEvent = new FsmEvent("STOP");
        return new FsmState[] { State("Idle", start, "GO>Walk"), State("Walk", new MoveCharacter(), stop, "STOP>Idle") };
    }

    [Fact]
    public void UnitsWalkTowardTheEnemyInsideTheMap() {
        Battlefield();
        // At speed 50 the player would pass x 10 in 0.1 s, so the assertion checks that it is held
        // at the map's right edge.
        Character player = Unit<Character>(UnitOwner.Player, 9.5f);
        player.MoveSpeed = 50f;
        Fsm(player, State("Walk", new MoveCharacter()));
        Character enemy = Unit<Character>(UnitOwner.Enemy, 5f);
        enemy.MoveSpeed = 50f;
        Fsm(enemy, State("Walk", new MoveCharacter()));
        Hero hero = Unit<Hero>(UnitOwner.Player, 5f);
        hero.UnitType = UnitManager.UnitType.Hero;
        hero.MoveSpeed = 50f;
        Animation heroAnimation = hero.gameObject.AddComponent<Animation>();
        PlayMakerFSM heroFsm = Fsm(hero, Walker());
        Assert.Equal("Idle", heroFsm.ActiveStateName);

        TestGame.Run(0.1f);
        Assert.Equal(10f, player.transform.position.x, 3);
        // The enemy starts at 5 and must end below 4.5, so Enemy units walk toward lower x.
        Assert.True(enemy.transform.position.x < 4.5f);
        // The hero's FSM sits in Idle, where no MoveCharacter runs, so it stays at 5.
        Assert.Equal(5f, hero.transform.position.x, 3);

        // The hero walks the way it is told; a knockdown holds it back to the clip's end.
        heroAnimation.AddState("Knockdown", 0.1f, WrapMode.Once);
        heroAnimation.Play("Knockdown");
        hero.MoveDirection = Character.Direction.Left;
        EngineHost.Step(Program.FrameTime);
        Assert.Equal("Idle", heroFsm.ActiveStateName);
        TestGame.Run(0.1f);
        Assert.Equal("Walk", heroFsm.ActiveStateName);
        // The hero ends at 4.7, left of its start, after walking only once the knockdown was over.
        Assert.Equal(4.7f, hero.transform.position.x, 3);
        hero.MoveDirection = Character.Direction.None;
        EngineHost.Step(Program.FrameTime);
        Assert.Equal("Idle", heroFsm.ActiveStateName);
    }

    [Fact]
    public void TheComputersHeroRetreatsAttacksOrAdvances() {
        Battlefield();
        // Vision reaches 3 and melee 1 from x 5.
        Hero hero = Unit<Hero>(UnitOwner.Enemy, 5f);
        Ability<Vision>(hero, 3f);
        MeleeAttack melee = Ability<MeleeAttack>(hero, 1f);
        CheckFakeHeroTarget check = new CheckFakeHeroTarget();
        check.cooldownEvent = new FsmEvent("WAIT");
        check.meleeAttackEvent = new FsmEvent("MELEE");
        check.goForwardEvent = new FsmEvent("FORWARD");
        check.goBackwardEvent = new FsmEvent("BACKWARD");
        PlayMakerFSM fsm = Fsm(hero, CheckStates(check, "Wait", "Melee", "Forward", "Backward"));
        // With no player unit on the field the hero advances.
        Assert.Equal("Forward", fsm.ActiveStateName);

        Character player = Unit<Character>(UnitOwner.Player, 7f);
        player.gameObject.SetActive(true);
        // The player is 2 away: inside vision 3 but outside melee 1, and the hero backs off.
        Assert.Equal("Backward", Check(fsm));
        hero.transform.position = new Vector3(10f, 0f, 0f);
        player.transform.position = new Vector3(10.5f, 0f, 0f);
        // Now the player is 0.5 away, within melee reach 1.
        Assert.Equal("Melee", Check(fsm));
        melee.coolDownTime = 1f;
        Assert.Equal("Wait", Check(fsm));

        // A ranged hero that cannot shoot yet steps back.
        Hero archer = Unit<Hero>(UnitOwner.Enemy, 10f);
        Ability<Vision>(archer, 3f);
        Ability<RangedAttack>(archer, 2f).coolDownTime = 1f;
        CheckFakeHeroTarget archerCheck = new CheckFakeHeroTarget();
        archerCheck.stepBackwardEvent = new FsmEvent("STEP");
        Assert.Equal("Step", Fsm(archer, CheckStates(archerCheck, "Step")).ActiveStateName);
    }

    [Fact]
    public void SummonerCastsAtItsMarker() {
        Battlefield();
        // The marker is 1 right of the summoner at 5.
        GameObject marker = new GameObject("Marker");
        marker.transform.position = new Vector3(6f, 0f, 0f);
        Character summoner = Unit<Character>(UnitOwner.Player, 5f);
        summoner.MoveSpeed = 50f;
        summoner.gameObject.AddComponent<SummoningSpell>().marker = marker.transform;
        CheckMarker check = new CheckMarker();
        check.summoningEvent = new FsmEvent("SUMMON");
        // Walk moves the unit while CheckMarker watches for the marker; the Summon state has no
        // actions, so movement stops once the FSM gets there.
        PlayMakerFSM fsm = Fsm(summoner, State("Walk", new MoveCharacter(), check, "SUMMON>Summon"), State("Summon"));
        Assert.Equal("Walk", fsm.ActiveStateName);
        TestGame.Run(0.2f);
        Assert.Equal("Summon", fsm.ActiveStateName);
        // At speed 50 and without stopping, the unit would be far past 6.5 after 0.2 s.
        Assert.True(summoner.transform.position.x < 6.5f);
    }

    [Fact]
    public void VisibilityChecksBranchOnRendererAndUnit() {
        Battlefield();
        // Each round sets the renderer and the unit's own visibility flag opposite, so the two
        // checks must read different sources to give "Invisible" then "Visible".
        foreach (bool visible in new bool[] { true, false }) {
            Character unit = Unit<Character>(UnitOwner.Player, 5f);
            unit.gameObject.AddComponent<Renderer>().enabled = visible;
            unit.IsVisible = !visible;
            CheckVisibility renderer = new CheckVisibility();
            renderer.visibleEvent = new FsmEvent("SHOWN");
            renderer.invisibleEvent = new FsmEvent("HIDDEN");
            CheckUnitVisibility game = new CheckUnitVisibility();
            game.visibleEvent = new FsmEvent("VISIBLE");
            game.invisibleEvent = new FsmEvent("INVISIBLE");
            PlayMakerFSM fsm = Fsm(unit, State("Renderer", renderer, "SHOWN>Shown", "HIDDEN>Hidden"),
                State("Shown", game, "INVISIBLE>Invisible"), State("Hidden", game, "VISIBLE>Visible"),
                State("Visible"), State("Invisible"));
            // With visible true: renderer on gives Shown, then IsVisible false gives Invisible;
            // with false the path is Hidden then Visible.
            Assert.Equal(visible ? "Invisible" : "Visible", fsm.ActiveStateName);
        }
    }

    [Fact]
    public void CountdownFiresAfterARandomWait() {
        Battlefield();
        List<PlayMakerFSM> fsms = new List<PlayMakerFSM>();
        // The first countdown waits between 0.3 and 0.5 s; the second has its minimum above its
        // maximum.
        foreach (float max in new float[] { 0.5f, 0.1f }) {
            CountdownAction countdown = new CountdownAction();
            // Reset comes before the fields are set so that it cannot overwrite them.
            countdown.Reset();
            countdown.minTime = 0.3f;
            countdown.maxTime = max;
            countdown.sendEvent = new FsmEvent("TIME");
            fsms.Add(Fsm(Unit<Character>(UnitOwner.Player, 5f), State("Wait", countdown, "TIME>Go"), State("Go")));
        }
        TestGame.Run(0.1f);
        // 0.1 s is below the 0.3 s minimum.
        Assert.Equal("Wait", fsms[0].ActiveStateName);
        // 0.5 s in all reaches the 0.5 s maximum, so the event has fired whatever wait was drawn.
        TestGame.Run(0.4f);
        Assert.Equal("Go", fsms[0].ActiveStateName);
        // min above max: no wait, no event.
        Assert.Equal("Wait", fsms[1].ActiveStateName);
    }

    [Fact]
    public void SpecialAttackPlaysItsClipToTheEnd() {
        Battlefield();
        Hero hero = Unit<Hero>(UnitOwner.Player, 5f);
        Animation animation = hero.gameObject.AddComponent<Animation>();
        // A 0.5 s clip that holds its last frame, so only the action's own timing can end the
        // state.
        animation.AddState("SP03", 0.5f, WrapMode.ClampForever);
        SpecialAttackPool pool = hero.gameObject.AddComponent<SpecialAttackPool>();
        // With this pending value the action is expected to play "SP03", as the next assertions
        // check.
        pool.pendingSpecialAttack = 3;
        PlayMakerFSM fsm = Fsm(hero, State("Special Attack", new DoSpecialAttack(), "SPECIAL_ATTACK_FINISHED>Idle", "FINISHED>Failed"),
            State("Idle"), State("Failed"));
        Assert.True(animation.IsPlaying("SP03"));
        Assert.Equal("SP03", hero.LastAnimationName);
        TestGame.Run(0.3f);
        // At 0.3 s the 0.5 s clip is still running.
        Assert.Equal("Special Attack", fsm.ActiveStateName);
        TestGame.Run(0.4f);
        Assert.Equal("Idle", fsm.ActiveStateName);
        // After the clip the FSM leaves on SPECIAL_ATTACK_FINISHED and the pending value is
        // cleared to 0.
        Assert.Equal(0, pool.pendingSpecialAttack);

        // Without a special attack pool the action gives up at once.
        Hero plain = Unit<Hero>(UnitOwner.Player, 5f);
        plain.gameObject.AddComponent<Animation>();
        Assert.Equal("Failed", Fsm(plain, State("Special Attack", new DoSpecialAttack(), "FINISHED>Failed"), State("Failed")).ActiveStateName);
    }

    [Fact]
    public void BeatenUnitsRestAndLeave() {
        Battlefield();
        Character unit = Unit<Character>(UnitOwner.Player, 5f);
        exSpriteAnimation sprite = unit.gameObject.AddComponent<exSpriteAnimation>();
        // Made so the test can read where the Defeat action moves the unit's body collider object.
        Transform body = ManagerPrefab.Child(ManagerPrefab.Child(unit.gameObject, "Colliders"), "Body").transform;
        LogAnimation log = new LogAnimation();
        log.animName = new FsmString();
        log.animName.Value = "Hurt";
        // Logging, knockback and defeat run in one state and frame.
        Fsm(unit, State("Hit", log, new Knockback(), new Defeat()));
        Assert.Equal("Hurt", unit.LastAnimationName);
        // The knockback moves the Player unit from 5 back to 4.
        Assert.Equal(4f, unit.transform.position.x, 3);
        Assert.True(sprite.IsPlaying("Idle"));
        // The body is moved out to x 32767, and the unit is still counted once in the player list.
        Assert.Equal(32767f, body.position.x);
        Assert.Single(GameObject.Find("GameCore").GetComponent<UnitManager>().UnitCounter.PlayerSpawnList);

        Character doomed = Unit<Character>(UnitOwner.Player, 5f);
        Fsm(doomed, State("Dead", new GoToHell()));
        // Unity's == reports a destroyed object as null, so this checks that GoToHell removed the
        // unit.
        Assert.True(doomed == null);
        // The player list still holds a single entry after the doomed unit is gone.
        Assert.Single(GameObject.Find("GameCore").GetComponent<UnitManager>().UnitCounter.PlayerSpawnList);

        GameObject item = new GameObject("SnowPile");
        item.SetActive(false);
        item.AddComponent<Item>();
        // Fsm also activates the inactive item before DestoryItem runs.
        Fsm(item.transform, State("Melt", new DestoryItem()));
        Assert.True(item == null);
    }
}
