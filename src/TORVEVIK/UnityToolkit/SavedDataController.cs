/*
 * Base for a scene component that owns one player-data object. It loads the data lazily from a
 * JSON file under persistent data on first access and writes it back on SaveData. Subclasses only
 * supply default values through FillInitialData, which is used when no readable file exists and on
 * ResetData.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace TORVEVIK.UnityToolkit {
    public abstract class SavedDataController<DataType> : MonoBehaviour where DataType : class, new() {
        [SerializeField] private string dataPath;

        public UnityEvent onStoredPlayerDataUpdated = new UnityEvent();

        private DataType savedData;
        public DataType SavedData
        {
            get
            {
                if (savedData == null) savedData = LoadData();
                return savedData;
            }

            private set => savedData = value;
        }

        private DataType LoadData() {
            if (!PersitantDataUtils.LoadData(dataPath, out DataType data)) {
                data = GetInitialData();
                // The data is stored before SaveData runs because SaveData reads SavedData;
                // without this, the getter would call LoadData again and recurse.
                this.savedData = data;
                SaveData();
            }

            return data;
        }

        private DataType GetInitialData() {
            DataType initialData = new DataType();

            FillInitialData(initialData);

            return initialData;
        }

        protected abstract void FillInitialData(DataType initialData);

        public void SaveData() {
            try {
                // Listener exceptions are logged so the file is still written.
                onStoredPlayerDataUpdated.Invoke();
            } catch (Exception e) {
                Debug.LogException(e);
            }
            PersitantDataUtils.SaveData(dataPath, SavedData);
        }

        public void ResetData() {
            SavedData = GetInitialData();
            SaveData();
        }
    }
}
