/*
 * A summon button of the battle screen's AutoHeroControl group, for an auto hero.
 */
public class AutoHeroSummonButton : SummonButton {
}
