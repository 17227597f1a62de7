/*
 * Serializable user settings record derived from the local storage base data type; it holds the
 * selected localize language.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Seldalia.AppCommon.UserData
{
    [global::System.Serializable]
    public class UserData : Seldalia.AppCommon.LocalStorage.ALocalStorageData
    {
        public Seldalia.AppCommon.Localize.LocalizeLanguage SelectedLocalizeLanguage
        {
            get => selectedLocalizeLanguage;
            set => selectedLocalizeLanguage = value;
        }
        /// <summary>
        /// Serialized private field so the value is stored; new data starts as None.
        /// </summary>
        [SerializeField]
        private Seldalia.AppCommon.Localize.LocalizeLanguage selectedLocalizeLanguage = Seldalia.AppCommon.Localize.LocalizeLanguage.None; // 言語設定
    }
}
