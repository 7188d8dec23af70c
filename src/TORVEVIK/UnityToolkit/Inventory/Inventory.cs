/*
 * Counts of typed items, serializable by JsonUtility. A type is a category and an id, equal by
 * value, so a type read back from a file finds the count stored under an equal static key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TORVEVIK.UnityToolkit.Inventory {
    [Serializable]
    public class TUTypeStrId<TCategory> {
        public TCategory category;
        public string id;

        public TUTypeStrId(TCategory category, string id) {
            this.category = category;
            this.id = id ?? string.Empty;
        }

        public override bool Equals(object obj) {
            return obj is TUTypeStrId<TCategory> other && category.Equals(other.category) && id == other.id;
        }

        public override int GetHashCode() {
            return category.GetHashCode() * 31 + (id ?? string.Empty).GetHashCode();
        }
    }

    [Serializable]
    public class TransactionUnit<T> {
        public T type;
        public int count;

        public TransactionUnit(T type, int count) {
            this.type = type;
            this.count = count;
        }
    }

    [Serializable]
    public class TransactionUnitList<TU> {
        public List<TU> units = new List<TU>();
    }

    [Serializable]
    public class Inventory<T> {
        [SerializeField] private List<TransactionUnit<T>> units = new List<TransactionUnit<T>>();

        /// <summary>
        /// 0 when the inventory holds nothing of this type.
        /// </summary>
        public int GetCount(T type) {
            TransactionUnit<T> unit = units.Find(u => u.type.Equals(type));
            return unit != null ? unit.count : 0;
        }

        public void SetCount(T type, int count) {
            TransactionUnit<T> unit = units.Find(u => u.type.Equals(type));
            if (unit != null) {
                unit.count = count;
            } else {
                units.Add(new TransactionUnit<T>(type, count));
            }
        }
    }
}
