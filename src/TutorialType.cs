/*
 * The kinds of tutorial; the battle's tutorial is the one there is.
 */
public enum TutorialType {
    Battle
}
