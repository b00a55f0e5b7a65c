/*
 * The languages the game offers, in the order of the language buttons and of the per-language size
 * tables. Each name is the name of its language file, which Localization loads by that name.
 */
public enum GameLanguage {
    English,
    French,
    German,
    Spanish,
    Italian,
    Japanese,
    Chinese
}
