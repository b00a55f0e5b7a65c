/*
 * A unit with no attack of its own that still holds its ground while an enemy is within range.
 */
public class IdleAction : CharacterAction {
}
