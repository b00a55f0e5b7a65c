/*
 * What the computer's hero sees: an enemy ahead of it, to its right, within range.
 */
public class Vision : CharacterAction {
    public bool HasRightTarget {
        get {
            foreach (Character unit in UnitsInRange(true)) {
                if (unit.transform.position.x > transform.position.x) {
                    return true;
                }
            }
            return false;
        }
    }
}
