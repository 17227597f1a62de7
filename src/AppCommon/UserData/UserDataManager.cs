/*
 * Owns the loaded UserData: LoadUserData fetches it from local storage and then applies the system
 * language through the localize manager, and SaveUserData writes the same object back.
 */
using UnityEngine;
using UnityEngine.UI;
using Seldalia.AppCommon.LocalStorage;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.UserData
{
    public class UserDataManager : Singleton<UserDataManager>
    {
        private UserData TargetUserData { get; set; }

        public LocalizeLanguage SelectedLocalizeLanguage
        {
            // TargetUserData is null until LoadUserData runs, so these accessors throw before
            // loading.
            get => TargetUserData.SelectedLocalizeLanguage;
            set => TargetUserData.SelectedLocalizeLanguage = value;
        }

        public void LoadUserData()
        {
            TargetUserData = Singleton<LocalStorageManager>.Instance.LoadData<UserData>();

            // システム言語を参照し、設定対象にする。
            Singleton<LocalizeManager>.Instance.SetLocalizeLanguageFromSystemSettingLanguage();
        }

        public void SaveUserData()
        {
            Singleton<LocalStorageManager>.Instance.SaveData<UserData>(TargetUserData);
        }
    }
}
