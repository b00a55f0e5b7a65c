/*
 * The table of the base and the support entries (MP generator, slot limits).
 */
public class EnvUnitConfiguration : Configuration {
}
