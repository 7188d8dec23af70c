/*
 * Weighted random draws: each pool element carries a weight, and an element is drawn with a
 * chance proportional to it.
 */
using System.Collections.Generic;

namespace TORVEVIK.UnityToolkit {
    [System.Serializable]
    public class RandomPoolElement<T> {
        public T element;
        public float weight = 1f;
    }

    public static class RandomPoolUtils {
        public static T DrawElementFromPool<TElem, T>(System.Random random, List<TElem> pool) where TElem : RandomPoolElement<T> {
            float totalWeight = 0f;
            foreach (TElem elem in pool) {
                totalWeight += elem.weight;
            }

            // For example, weights 1 and 3 give the second element for draws from 0.25 on.
            float draw = random.MinMax(0f, totalWeight);
            foreach (TElem elem in pool) {
                if (draw < elem.weight) {
                    return elem.element;
                }
                draw -= elem.weight;
            }
            return pool[pool.Count - 1].element;
        }
    }
}
