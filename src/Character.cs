/*
 * A unit that walks and fights: its side, kind, walk direction and speed, health, and the name of
 * the last animation it played. While it lives it is counted among its side's units by the
 * UnitManager on the GameCore object. When the player's hero or home portal falls, GameCore's
 * ReviveManager may offer to revive it; ProcessRevive gets the answer, and a fall for good loses
 * the battle.
 */
using UnityEngine;

public class Character : Unit {
    public enum Direction {
        None,
        Left,
        Right
    }

    public Direction MoveDirection;

    /// <summary>
    /// Speed along the lane; MoveCharacter turns it into a step each fixed update.
    /// </summary>
    public float MoveSpeed;

    public UnitManager.UnitType UnitType;

    public UnitOwner UnitOwner;

    private float hp;

    public float MaxHp;

    public bool IsDead;

    /// <summary>
    /// How far a knock-back pushes the unit back toward its own side.
    /// </summary>
    public float knockbackDistance = 1f;

    public string LastAnimationName;

    private UnitCounter unitCounter;

    private string spawnId;

    protected virtual void Start() {
        GameObject gameCore = GameObject.Find("GameCore");
        if (gameCore != null) {
            unitCounter = gameCore.GetComponent<UnitManager>().UnitCounter;
            spawnId = unitCounter.Add(this);
        }
    }

    /// <summary>
    /// Health; a unit under an InvincibleBuff loses none. When the player's hero or home portal
    /// drops to 0 and no revive is offered (no ReviveManager, or none for this fall), the fall is
    /// for good at once.
    /// </summary>
    public float Hp {
        get { return hp; }
        set {
            if (value < hp && GetComponent<InvincibleBuff>() != null) {
                return;
            }
            hp = value;
            if (hp > 0f || IsDead) {
                return;
            }
            IsDead = true;
            GameObject gameCore = GameObject.Find("GameCore");
            if (gameCore == null) {
                return;
            }
            UnitManager unitManager = gameCore.GetComponent<UnitManager>();
            if (this == unitManager.SummonedHero || this == unitManager.HomePortal) {
                ReviveManager reviveManager = gameCore.GetComponent<ReviveManager>();
                if (reviveManager != null) {
                    reviveManager.StartReviveProcess(this);
                }
                if (reviveManager == null || reviveManager.targetUnit != this) {
                    ProcessRevive(false);
                }
            }
        }
    }

    /// <summary>
    /// The answer to a revive offer: revived, the unit lives on; otherwise the player has lost.
    /// </summary>
    public void ProcessRevive(bool revive) {
        if (revive) {
            IsDead = false;
        } else {
            GameObject.Find("GameCore").GetComponent<LevelManager>().ProcessGameEnd(PlayerWinLose.Lose);
        }
    }

    protected virtual void OnDestroy() {
        if (unitCounter != null) {
            unitCounter.Remove(this, spawnId);
        }
    }

    /// <summary>
    /// Pushes the unit back: player units to the left, the enemy's to the right.
    /// </summary>
    public void Knockback() {
        DoRepulse(0, knockbackDistance);
    }

    /// <summary>
    /// Pushes the unit back by distance; 0, the only kind asked for, pushes it straight back.
    /// </summary>
    public void DoRepulse(int kind, float distance) {
        Vector3 position = transform.localPosition;
        position.x += (UnitOwner == UnitOwner.Player) ? -distance : distance;
        transform.localPosition = position;
    }
}
