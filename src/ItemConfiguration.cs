/*
 * The table of the items.
 */
public class ItemConfiguration : Configuration {
}
