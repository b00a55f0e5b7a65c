/*
 * The table of the tutorial steps.
 */
public class TutorialConfiguration : Configuration {
}
