/*
 * The table of the heroes Hero1 to Hero3, the partner heroes and the army units.
 */
public class ArmyUnitConfiguration : Configuration {
    /// <summary>
    /// Whether the key names an army unit (type "Unit"), not a hero or a partner.
    /// </summary>
    public bool IsUnitKey(string key) {
        Definition def = GetDefinitionByInternalKey(key);
        return def != null && def.GetAttributeValue("type") == "Unit";
    }
}
