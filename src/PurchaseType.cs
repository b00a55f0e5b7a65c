/*
 * What an upgrade raises: the hero, a partner hero, an army unit, a special skill, a support entry,
 * the base, or a consumable item.
 */
public enum PurchaseType {
    Hero,
    AutoHero,
    Unit,
    SpecialSkill,
    Support,
    Base,
    Item
}
