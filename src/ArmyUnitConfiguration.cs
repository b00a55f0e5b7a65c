/*
 * The table of the heroes Hero1 to Hero3, the partner heroes and the army units.
 */
public class ArmyUnitConfiguration : Configuration {
    public bool IsUnitKey(string key) {
        Definition def = GetDefinitionByInternalKey(key);
        return def != null && def.GetAttributeValue("type") == "Unit";
    }
}
