/*
 * Saves and loads ALocalStorageData subclasses as JSON strings in Unity PlayerPrefs, keyed by the
 * type's short name, so each type holds one saved instance. Saving writes to disk at once, and
 * loading a type that was never saved returns a new default instance.
 */
using UnityEngine;

namespace Seldalia.AppCommon.LocalStorage
{
    /// <summary>ローカルストレージ機能のデフォルト実装</summary>
    public class DefaultLocalStorage : ILocalStorage
    {
        public void SaveData<T>(T data) where T : ALocalStorageData
        {
            if (data == null)
            {
                Debug.LogWarning("保存するデータがnullです。保存をキャンセルします。");
                return;
            }

            string dataJson = JsonUtility.ToJson(data);
            Debug.LogFormat("保存するデータ：{0}", dataJson);
            // Types with the same name in different namespaces share this key.
            PlayerPrefs.SetString(typeof(T).Name, dataJson);
            PlayerPrefs.Save();
        }

        public T LoadData<T>() where T : ALocalStorageData, new()
        {
            string key = typeof(T).Name;
            if (!PlayerPrefs.HasKey(key))
            {
                Debug.LogWarningFormat("このキーは存在しません。新規作成したデータを返します。：{0}", key);
                return new T();
            }

            string dataJson = PlayerPrefs.GetString(key);
            Debug.LogFormat("読み込んだデータ：{0}", dataJson);
            return JsonUtility.FromJson<T>(dataJson);
        }
    }
}
