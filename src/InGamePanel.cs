/*
 * The battle screen's root (InGamePanel): the life bars of the player's side (HeroLife) and the
 * enemy's (EnemyLife), under which the buffs put their status icons.
 */
using UnityEngine;

public class InGamePanel : MonoBehaviour {
    public GameObject HeroLife;
    public GameObject EnemyLife;
}
