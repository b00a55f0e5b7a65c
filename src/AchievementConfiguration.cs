/*
 * The table of the achievements.
 */
public class AchievementConfiguration : Configuration {
}
