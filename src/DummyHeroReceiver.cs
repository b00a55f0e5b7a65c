/*
 * Empty private methods whose names and parameters match hero sound and attack callbacks, so
 * messages sent by name to this object find a receiver and have no effect.
 */
using UnityEngine;

public class DummyHeroReceiver : MonoBehaviour {

    private void PlayUnitSfx(int index) {
    }

    private void FireMightyShot() {
    }

    private void TriggerSpecialAttackEffect(int index) {
    }

    private void DoSpecialMeleeDamage(int index) {
    }

    private void DoMeleeDamage() {
    }

    private void FireSpecialShot(int index) {
    }
    
    private void FireShot(int index) {
    }
}
