/*
 * Extension methods on System.Random for picking booleans, integers in an inclusive range, list
 * indices and floats in a range. They also save and restore a generator's exact internal state.
 * Save serializes the Random with BinaryFormatter into a byte array held by RandomState, and
 * Restore deserializes it back; both write and read the generator's private state fields through
 * a serialization surrogate, since System.Random is not serializable on every runtime (Mono). A
 * restored generator continues the same sequence the original would have produced from that point.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
namespace TORVEVIK.UnityToolkit {
    public static class RandomExtensions {
        /// <summary>
        /// Used by Restore: only the type name of System.Random resolves, and any other type name
        /// in the data throws SerializationException.
        /// </summary>
        private sealed class RandomOnlyBinder : SerializationBinder {
            public override Type BindToType(string assemblyName, string typeName) {
                if (typeName == typeof(Random).FullName) {
                    return typeof(Random);
                }
                throw new SerializationException("Unexpected type in random state: " + typeName);
            }
        }

        /// <summary>
        /// Reads and writes the generator's private state fields, whatever the runtime names them.
        /// </summary>
        private sealed class RandomSurrogate : ISerializationSurrogate {
            private static readonly FieldInfo[] stateFields = typeof(Random).GetFields(BindingFlags.Instance | BindingFlags.NonPublic);

            public void GetObjectData(object obj, SerializationInfo info, StreamingContext context) {
                foreach (FieldInfo field in stateFields) {
                    info.AddValue(field.Name, field.GetValue(obj), field.FieldType);
                }
            }

            public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector) {
                foreach (FieldInfo field in stateFields) {
                    field.SetValue(obj, info.GetValue(field.Name, field.FieldType));
                }
                return obj;
            }
        }

        private static BinaryFormatter CreateFormatter() {
            SurrogateSelector selector = new SurrogateSelector();
            selector.AddSurrogate(typeof(Random), new StreamingContext(StreamingContextStates.All), new RandomSurrogate());
            return new BinaryFormatter { SurrogateSelector = selector };
        }

        public static RandomState Save(this Random random) {
            BinaryFormatter bf = CreateFormatter();
            using (MemoryStream ms = new MemoryStream()) {
                bf.Serialize(ms, random);
                return new RandomState(ms.ToArray());
            }
        }

        public static Random Restore(this RandomState state) {
            BinaryFormatter bf = CreateFormatter();
            bf.Binder = new RandomOnlyBinder();
            using (MemoryStream ms = new MemoryStream(state.State)) {
                return (Random)bf.Deserialize(ms);
            }
        }

        public static bool Bool(this Random random) {
            // NextDouble returns a value in [0, 1), so true and false each cover half of that
            // range.
            return random.NextDouble() >= 0.5f;
        }

        public static int MinMax(this Random random, int n1, int n2) {
            // Bounds may be given in either order, and both are included. For example, MinMax(5,
            // 2) gives fMin 2, fdelta 3 and Next() % 4, so the result runs from 2 to 5. Next() is
            // never negative, so the remainder is never negative either.
            if (n1 == n2) {
                return n1;
            }
            int fMin;
            int fMax;
            if (n1 < n2) {
                fMin = n1;
                fMax = n2;
            } else {
                fMin = n2;
                fMax = n1;
            }
            int fdelta = (fMax - fMin);
            return fMin + (random.Next() % (fdelta + 1));
        }

        public static int ListIndex(this Random random, int listCount) {
            // For a non-empty list this gives an index from 0 to listCount - 1 inclusive.
            return random.MinMax(0, listCount - 1);
        }

        public static int ListIndex(this Random random, System.Collections.ICollection collection) {
            return random.MinMax(0, collection.Count-1);
        }

        public static float MinMax(this Random random, float min, float max) {
            // The result lies in [min, max) when min is less than max; for example, min 2, max 4
            // and r 0.25 give 2.5. With swapped bounds the result falls in (max, min].
            double delta = (max - min);
            double r = random.NextDouble(); // [0,1)

            double f = (r*delta) + min; // (0, delta) + min
            return (float)f;
        }
    }

    /// <summary>
    /// Plain holder for the bytes produced by Save and read back by Restore.
    /// </summary>
    public struct RandomState {
        public readonly byte[] State;

        public RandomState(byte[] state) {
            State = state;
        }
    }
}
