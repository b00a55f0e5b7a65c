/*
 * The table of the game's starting settings.
 */
public class GameConfiguration : Configuration {
}
