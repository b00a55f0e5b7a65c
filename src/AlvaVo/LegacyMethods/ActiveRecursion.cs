/*
 * The old engine's SetActiveRecursively: sets an object and every object under it active or
 * inactive.
 */
using UnityEngine;

namespace AlvaVo.LegacyMethods {
    public static class ActiveRecursion {
        public static void SetActiveRecursivelyLegacy(this GameObject go, bool active) {
            foreach (Transform child in go.transform) {
                child.gameObject.SetActiveRecursivelyLegacy(active);
            }
            go.SetActive(active);
        }
    }
}
