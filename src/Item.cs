/*
 * An item lying on the battlefield. DestroyItem removes it.
 */
using UnityEngine;

public class Item : MonoBehaviour {
    public void DestroyItem() {
        Destroy(gameObject);
    }
}
