/*
 * A side's hero: a character whose prefab gives it the unit type Hero, so that it walks only
 * where it is told. HeroKey is its army-unit key ("Hero1"); once started it is its side's
 * summoned hero on the UnitManager. SpDef lists the player's hero's special skills in the order of
 * the profile's selected skills. DoHeroSPAttack queues a skill's clip ("SP01" plays clip 1) and
 * sends the hero's state machine to its special attack; Fsm is that state machine.
 */
using System.Collections.Generic;
using UnityEngine;

public class Hero : Character {
    public const string EVENT_SPECIAL_ATTACK = "SPECIAL_ATTACK";

    public string HeroKey;

    private List<Definition> spDef;

    public PlayMakerFSM Fsm {
        get { return GetComponent<PlayMakerFSM>(); }
    }

    /// <summary>
    /// The other side's hero has no skills that this player uses.
    /// </summary>
    public List<Definition> SpDef {
        get {
            if (spDef == null) {
                spDef = new List<Definition>();
                if (UnitOwner == UnitOwner.Player) {
                    foreach (string key in Manager.UserProfileManager.GetSelectedProfile().SelectedSP) {
                        spDef.Add(Manager.SpConfig.GetDefinitionByInternalKey(key));
                    }
                }
            }
            return spDef;
        }
    }

    protected override void Start() {
        base.Start();
        GameObject gameCore = GameObject.Find("GameCore");
        if (gameCore != null) {
            UnitManager unitManager = gameCore.GetComponent<UnitManager>();
            if (UnitOwner == UnitOwner.Player) {
                unitManager.SummonedHero = this;
            } else {
                unitManager.SummonedEnemyHero = this;
            }
        }
    }

    /// <summary>
    /// The skill's effect is its clip's; nothing here depends on the level.
    /// </summary>
    public void DoHeroSPAttack(int spIndex, int level) {
        GetComponent<SpecialAttackPool>().pendingSpecialAttack = int.Parse(SpDef[spIndex].Key.Substring(2));
        Fsm.Fsm.Event(EVENT_SPECIAL_ATTACK);
    }

    /// <summary>
    /// The direction as the other side sees it: left and right swap.
    /// </summary>
    public Direction FlipDirection(Direction direction) {
        if (direction == Direction.Left) {
            return Direction.Right;
        }
        if (direction == Direction.Right) {
            return Direction.Left;
        }
        return Direction.None;
    }
}
