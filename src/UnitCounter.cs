/*
 * The live units of each side, keyed by a spawn id that stays the same while the unit lives. A
 * character adds itself when it starts and is removed when it is destroyed.
 */
using System.Collections.Generic;

public class UnitCounter {
    public Dictionary<string, Character> PlayerSpawnList = new Dictionary<string, Character>();
    public Dictionary<string, Character> EnemySpawnList = new Dictionary<string, Character>();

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

    public void Remove(Character character, string spawnId) {
        GetSpawnList(character.UnitOwner).Remove(spawnId);
    }
}
