/*
 * The currency a price is paid in. Coins must stay 0: prices name their unit by number and
 * UpgradeManager tests for 0.
 */
public enum BuyUnit {
    Coins = 0,
    Gems = 1
}
