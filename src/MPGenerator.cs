/*
 * The player's mana, on the GameCore object: while TriggerTimer is set it grows by rate a second
 * up to MaxMP.
 */
using UnityEngine;

public class MPGenerator : MonoBehaviour {
    public bool TriggerTimer = true;
    public float MP;
    public float MaxMP = 100f;
    public float rate = 5f;

    void Update() {
        if (TriggerTimer) {
            MP = Mathf.Clamp(MP + rate * Time.deltaTime, 0f, MaxMP);
        }
    }
}
