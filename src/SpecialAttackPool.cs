/*
 * The special attack a hero is about to play: its number, 0 when none is pending. DoSpecialAttack
 * plays the clip "SP" and that number in two digits.
 */
using UnityEngine;

public class SpecialAttackPool : MonoBehaviour {
    public int pendingSpecialAttack;
}
