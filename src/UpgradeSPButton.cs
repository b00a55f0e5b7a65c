/*
 * The upgrade entry of a special skill on the hero tab.
 */
public class UpgradeSPButton : UpgradeButton
{
}
