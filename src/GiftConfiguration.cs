/*
 * The table of the gifts.
 */
public class GiftConfiguration : Configuration {
}
