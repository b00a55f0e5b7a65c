/*
 * While it lasts its unit takes no damage: Character keeps the health of a unit that carries one.
 * It removes itself when it ends, so that a later revive can shield the unit again.
 */
public class InvincibleBuff : Buff {
    protected override void Reset() {
        Destroy(this);
    }
}
