/*
 * A movement button of the battle screen: while it is held the linked HeroControl moves the hero
 * in its direction, and on release the hero stops.
 */
using HutongGames.PlayMaker.Actions;
using UnityEngine;

public class HeroControlButton : MonoBehaviour {
    public Character.Direction direction;
    public HeroControl HeroController;

    void OnPress(bool pressed) {
        if (enabled && HeroController != null) {
            HeroController.HeroMoveDirection = pressed ? direction : Character.Direction.None;
            HeroController.Move();
        }
    }
}
