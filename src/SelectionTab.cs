/*
 * The steps of the selection screen: allies, skills, then the before-game item (PvE) or the
 * in-game items (versus). The name builds the title key, txt_Select<name>.
 */
public enum SelectionTab {
    Ally,
    Skill,
    Item,
    PVPItem
}
