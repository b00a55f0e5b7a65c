/*
 * The battle screen's mana button; hero control sets AllowPass once the player has control.
 */
using UnityEngine;

public class MPButton : MonoBehaviour {
    public bool AllowPass;
}
