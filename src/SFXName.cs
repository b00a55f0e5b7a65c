/*
 * Sound effects played by name from Resources/Audio/SFX.
 */
public enum SFXName {
    newmedia_bell
}
