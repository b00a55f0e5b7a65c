/*
 * The live units of each side, keyed by a spawn id that stays the same while the unit lives. A
 * character adds itself when it starts and is removed when it is destroyed.
 */
using System.Collections.Generic;

public class UnitCounter {
    public Dictionary<string, Character> PlayerSpawnList = new Dictionary<string, Character>();
    public Dictionary<string, Character> EnemySpawnList = new Dictionary<string, Character>();

    /// <summary>
    /// The versus bonus coins for each unit a side still has on the field at the end.
    /// </summary>
    public const int PVP_AWARD_PER_UNIT = 5;

    private int spawnCount = 0;

    public Dictionary<string, Character> GetSpawnList(UnitOwner owner) {
        return owner == UnitOwner.Player ? PlayerSpawnList : EnemySpawnList;
    }

    /// <summary>
    /// Counts the character on its side and returns its spawn id.
    /// </summary>
    public string Add(Character character) {
        spawnCount++;
        string spawnId = spawnCount.ToString();
        GetSpawnList(character.UnitOwner)[spawnId] = character;
        return spawnId;
    }

    public int CalculatePVPAward(UnitOwner owner) {
        return GetSpawnList(owner).Count * PVP_AWARD_PER_UNIT;
    }

    public void Remove(Character character, string spawnId) {
        GetSpawnList(character.UnitOwner).Remove(spawnId);
    }
}
