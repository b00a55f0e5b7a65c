/*
 * One effect given to a buff: its kind (id, such as "Armor"), its value, how many seconds it lasts
 * (length), the visual effect it names, and whether it only shows its effect (effectOnly) without
 * changing the unit's figures.
 */
public class BuffData {
    public string id;
    public float value;
    public float length;
    public string visualEffectName;
    public bool effectOnly;
}
