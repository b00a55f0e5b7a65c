/*
 * A unit that walks and fights: its side, kind, walk direction and speed, health, and the name of
 * the last animation it played. While it lives it is counted among its side's units by the
 * UnitManager on the GameCore object.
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

    public float Hp;

    public float MaxHp;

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

    protected virtual void OnDestroy() {
        if (unitCounter != null) {
            unitCounter.Remove(this, spawnId);
        }
    }

    /// <summary>
    /// Pushes the unit back: player units to the left, the enemy's to the right.
    /// </summary>
    public void Knockback() {
        Vector3 position = transform.localPosition;
        position.x += (UnitOwner == UnitOwner.Player) ? -knockbackDistance : knockbackDistance;
        transform.localPosition = position;
    }
}
