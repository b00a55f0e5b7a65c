/*
 * Anything on the battlefield. IsVisible is the unit's own visibility in the game (a hidden unit
 * is not shown), apart from its renderer. GoToHell removes the unit for good.
 */
using UnityEngine;

public class Unit : MonoBehaviour {
    public bool IsVisible = true;

    public void GoToHell() {
        Destroy(gameObject);
    }
}
