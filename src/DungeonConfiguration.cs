/*
 * The table of dungeons: one Definition a dungeon, keyed by its number, with one Level a stage,
 * whose stageLevel is the stage's number counted across all dungeons.
 */
public class DungeonConfiguration : Configuration {
    /// <summary>
    /// The global number of a dungeon's stage, the progress level that gates upgrades; 0 for a
    /// stage the table does not hold.
    /// </summary>
    public int GetStageLevel(int dungeon, int stage) {
        ObjectLevelDefinition level = GetSpecificLevel(dungeon.ToString(), stage);
        if (level == null || level.GetAttributeValue("stageLevel") == null) {
            return 0;
        }
        return int.Parse(level.GetAttributeValue("stageLevel"));
    }
}
