/*
 * Saves and loads ALocalStorageData subtypes by type; loading requires a parameterless
 * constructor.
 */
using UnityEngine;
using Seldalia.AppCommon.Localize;

namespace Seldalia.AppCommon.LocalStorage
{
    public interface ILocalStorage
    {
        void SaveData<T>(T data) where T : ALocalStorageData;
        T LoadData<T>() where T : ALocalStorageData, new();
    }
}
