/*
 * One stage's settings: LevelSetting holds its attributes as text ("name" and "desc" are
 * localization keys), PresetType says who makes the "hero", "army" and "skill" picks.
 */
using System.Collections.Generic;

public class LevelDefinition {
    public Dictionary<string, string> LevelSetting = new Dictionary<string, string>();
    public Dictionary<string, Preset> PresetType = new Dictionary<string, Preset>();
}
