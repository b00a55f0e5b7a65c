/*
 * The battlefield, on the GameCore object: the background's bounds, inside which the units are
 * kept.
 */
using UnityEngine;

public class EnvManager : MonoBehaviour {
    /// <summary>
    /// The background's rectangle in world units.
    /// </summary>
    public Rect BgBound;

    /// <summary>
    /// Keeps the object's x between the background's left and right edges, moved by the given
    /// offsets (a negative offset lets it go that far further left).
    /// </summary>
    public void BoundInMap(GameObject go, int left = 0, int right = 0) {
        Vector3 position = go.transform.position;
        position.x = Mathf.Clamp(position.x, BgBound.x + left, BgBound.xMax + right);
        go.transform.position = position;
    }
}
