/*
 * The battle's units, on the GameCore object: the counter of each side's live units, which the
 * units' abilities search for targets, each side's hero once it has started, and the player's home
 * portal, which the scene gives it.
 */
using UnityEngine;

public class UnitManager : MonoBehaviour {
    /// <summary>
    /// The kind of a unit: a hero keeps the direction it is given, a mighty attack is not used
    /// on an air unit.
    /// </summary>
    public enum UnitType {
        Ground,
        Air,
        Hero,
        BOSS
    }

    public UnitCounter UnitCounter = new UnitCounter();

    public Hero SummonedHero;
    public Hero SummonedEnemyHero;
    public Character HomePortal;
}
