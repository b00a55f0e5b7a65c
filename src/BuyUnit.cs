/*
 * The currency a price is paid in. Coins must stay 0: prices name their unit by number.
 */
public enum BuyUnit {
    Coins = 0,
    Gems = 1
}
