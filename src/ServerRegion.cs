/*
 * The cloud regions a versus game may prefer (PhotonNetworkManager.perferServerRegion).
 */
public enum ServerRegion {
    EU,
    US,
    Asia,
    JP
}
