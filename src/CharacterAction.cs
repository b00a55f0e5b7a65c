/*
 * Base of a unit's abilities. The ability has a target while a living unit of the other side,
 * counted by GameCore's UnitManager, stands within range of it along the lane.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterAction : MonoBehaviour {
    /// <summary>
    /// Reach along the lane, in world units.
    /// </summary>
    public float range;

    protected Character character;

    protected virtual void Awake() {
        character = GetComponent<Character>();
    }

    public bool HasTarget {
        get { return UnitsInRange(true).Count > 0; }
    }

    /// <summary>
    /// The living units of the other side (opposing) or of the unit's own side (itself left out) that
    /// stand within range.
    /// </summary>
    protected List<Character> UnitsInRange(bool opposing) {
        List<Character> units = new List<Character>();
        GameObject gameCore = GameObject.Find("GameCore");
        if (gameCore == null) {
            return units;
        }
        UnitCounter counter = gameCore.GetComponent<UnitManager>().UnitCounter;
        bool player = (character.UnitOwner == UnitOwner.Player) != opposing;
        foreach (Character unit in (player ? counter.PlayerSpawnList : counter.EnemySpawnList).Values) {
            if (unit != character && !unit.IsDead && Mathf.Abs(unit.transform.position.x - transform.position.x) <= range) {
                units.Add(unit);
            }
        }
        return units;
    }
}
