/*
 * The table of the special skills.
 */
public class SpecialAttackConfiguration : Configuration {
    /// <summary>
    /// The damage attributes of a skill, and at the same index the attribute that says how many
    /// times that damage hits.
    /// </summary>
    public string[] KEY_ATTACK_DAMAGE = new string[] { "damage" };
    public string[] KEY_ATTACK_HIT_COUNT = new string[] { "hitCount" };
}
