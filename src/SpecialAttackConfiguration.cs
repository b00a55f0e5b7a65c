/*
 * The table of the special skills.
 */
public class SpecialAttackConfiguration : Configuration {
}
