/*
 * Key of the rematch answer (a bool). Byte-based, so that it arrives as the byte that the
 * receiver looks for.
 */
public enum ParamKeyRetry : byte {
    Retry
}
