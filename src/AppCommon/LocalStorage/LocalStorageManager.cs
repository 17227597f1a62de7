/*
 * Singleton entry point for local storage that forwards every save and load to the ILocalStorage
 * chosen in its constructor, so callers never work with PlayerPrefs directly.
 */
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.LocalStorage
{
    /// <summary>ローカルストレージをアクセスするマネージャークラス</summary>
    public class LocalStorageManager : Singleton<LocalStorageManager>, ILocalStorage
    {
        private ILocalStorage TargetLocalStorage { get; set; }

        public LocalStorageManager()
        {
            TargetLocalStorage = new DefaultLocalStorage();
        }

        public void SaveData<T>(T data) where T : ALocalStorageData
        {
            TargetLocalStorage.SaveData(data);
        }

        public T LoadData<T>() where T : ALocalStorageData, new()
        {
            return TargetLocalStorage.LoadData<T>();
        }
    }
}
