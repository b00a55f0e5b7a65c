/*
 * The table of the stages' settings: one Definition a dungeon, keyed by its number, with one Level
 * a stage.
 */
using System;
using System.Collections;

public class LevelConfiguration : Configuration {
    /// <summary>
    /// The stage's own Level entry, with its "award" coins and "awardGems"; null for a stage the
    /// table does not hold.
    /// </summary>
    public Definition GetLevelSetting(int dungeon, int stage) {
        return GetSpecificLevel(dungeon.ToString(), stage);
    }

    /// <summary>
    /// The stage's attributes, each one whose value names a Preset also being a preset; a stage
    /// the table does not hold has none.
    /// </summary>
    public LevelDefinition GetLevel(int dungeon, int stage) {
        LevelDefinition level = new LevelDefinition();
        ObjectLevelDefinition def = GetSpecificLevel(dungeon.ToString(), stage);
        if (def != null) {
            foreach (DictionaryEntry attribute in def.AttributeMap) {
                string value = (string)attribute.Value;
                level.LevelSetting[(string)attribute.Key] = value;
                if (Enum.IsDefined(typeof(Preset), value)) {
                    level.PresetType[(string)attribute.Key] = (Preset)Enum.Parse(typeof(Preset), value);
                }
            }
        }
        return level;
    }
}
