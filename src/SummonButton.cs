/*
 * A summon button of the battle screen. PlayDebuffEffect shows or hides the silence effect on it
 * while the player's summons are silenced.
 */
using UnityEngine;

public class SummonButton : MonoBehaviour {
    public GameObject debuffEffect;

    public void PlayDebuffEffect(bool play) {
        debuffEffect.SetActive(play);
    }
}
