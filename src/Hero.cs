/*
 * A side's hero: a character whose prefab gives it the unit type Hero, so that it walks only
 * where it is told.
 */
public class Hero : Character {
}
