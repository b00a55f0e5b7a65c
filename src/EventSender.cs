/*
 * Which player of a versus game sent a message: the room's host or the client.
 */
public enum EventSender {
    Host,
    Client
}
