/*
 * The key that every versus battle message may carry: its sender, an EventSender. A received
 * table holds it as its integer, which the special attack's response check reads.
 */
public enum ParamKeyBasic {
    Sender = -19
}
