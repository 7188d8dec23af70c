/*
 * Stores and reads objects as JSON text files under the application's persistent data folder,
 * using paths relative to that folder.
 */
using System;
using System.IO;
using UnityEngine;
namespace TORVEVIK.UnityToolkit {
    public static class PersitantDataUtils {
    
        public static string GetFullPersitantPath(string subPath) {
            return Application.persistentDataPath + "/" + subPath;
        }

        public static bool LoadData<T>(string subPath, out T obj) {
            string fullPath = GetFullPersitantPath(subPath);
            Debug.Log("Loading " + fullPath);

            // A missing file returns false with obj set to default. A file that fails to parse is
            // logged and gives the same result. Read errors from ReadAllText are not caught here.
            if (File.Exists(fullPath)) {
                string dataStr = File.ReadAllText(fullPath);
                try {
                    obj = JsonUtility.FromJson<T>(dataStr);
                    return true;
                } catch (Exception e) {
                    Debug.LogException(e);
                    obj = default(T);
                    return false;
                }
            }
            obj = default(T);
            return false;
        }

        public static void SaveData<T>(string subPath, T obj) {
            // Serialization happens outside the try, so only write failures are caught; they are
            // logged and the caller is not told.
            string jsonData = JsonUtility.ToJson(obj);
            string fullPath = GetFullPersitantPath(subPath);
            try {
                File.WriteAllText(fullPath, jsonData);
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }

        public static void RemoveData(string subPath) {
            string fullPath = GetFullPersitantPath(subPath);
            // Removing a file that does not exist does nothing.
            if (File.Exists(fullPath)) {
                File.Delete(fullPath);
            }
        }
    }
}
