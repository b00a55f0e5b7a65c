/*
 * A summoner's spell, cast once the summoner has walked to its marker: player summoners walk
 * right to it, the enemy's walk left.
 */
using UnityEngine;

public class SummoningSpell : MonoBehaviour {
    public Transform marker;

    public bool ReachedMarker {
        get {
            float x = transform.position.x;
            if (GetComponent<Character>().UnitOwner == UnitOwner.Player) {
                return x >= marker.position.x;
            }
            return x <= marker.position.x;
        }
    }
}
