/*
 * The table of the shop packages.
 */
public class PackageConfiguration : Configuration {
}
