/*
 * The table of the heroes Hero1 to Hero3, the partner heroes and the army units.
 */
public class ArmyUnitConfiguration : Configuration {
}
