/*
 * The battle screen's mana button; AllowPass lets presses through once the hero is under
 * control.
 */
using UnityEngine;

public class MPButton : MonoBehaviour {
    public bool AllowPass;
}
