/*
 * The old engine's arrays as generic lists.
 */
using System.Collections.Generic;

namespace AlvaVo.LegacyMethods {
    public static class ArrayConversion {
        public static List<T> ArrayToList<T>(this T[] array) {
            return new List<T>(array);
        }
    }
}
