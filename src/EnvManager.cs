/*
 * The battlefield, on the GameCore object: the background's bounds, inside which the units are
 * kept. Each versus player sees its own side on the left, so a position sent to the other is
 * mirrored about the background's middle.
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

    public Vector3 ConvertPositionToOtherSide(UnitOwner owner, Vector3 position) {
        return new Vector3(BgBound.x + BgBound.xMax - position.x, position.y, position.z);
    }
}
