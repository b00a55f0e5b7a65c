/*
 * The upgrade entry of the hero and of each partner hero on the hero tab.
 */
public class UpgradeHeroButton : UpgradeButton
{
}
