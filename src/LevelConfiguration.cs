/*
 * The table of the stages' settings.
 */
public class LevelConfiguration : Configuration {
}
