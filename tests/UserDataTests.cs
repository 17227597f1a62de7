/*
 * Checks that user data is written to and read from local storage, and how the selected language
 * is chosen when nothing is stored. Each test calls Game.Reset first, so it starts from an empty
 * store.
 */
using System.Globalization;
using System.IO;
using Seldalia.AppCommon.LocalStorage;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserData;
using UnityEngine;
using Xunit;

namespace Seldalia.Tests
{
    /// <summary>Job 14: the selected language is saved and loaded through local storage.</summary>
    public class UserDataTests
    {
        [Fact]
        public void SelectedLanguageIsSavedAndLoadedThroughLocalStorage()
        {
            Game.Reset();
            var data = new UserData { SelectedLocalizeLanguage = LocalizeLanguage.Japanese };
            Singleton<LocalStorageManager>.Instance.SaveData(data);

            // The save goes into PlayerPrefs.json under the persistent data path, and the file
            // must contain the UserData entry.
            Assert.Contains("UserData", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
            Assert.Equal(LocalizeLanguage.Japanese, Singleton<LocalStorageManager>.Instance.LoadData<UserData>().SelectedLocalizeLanguage);
        }

        [Fact]
        public void MissingDataGivesDefaultsAndLoadingTakesTheSystemLanguage()
        {
            Game.Reset();
            // With nothing saved, loading returns a fresh object whose language is None.
            Assert.Equal(LocalizeLanguage.None, Singleton<LocalStorageManager>.Instance.LoadData<UserData>().SelectedLocalizeLanguage);

            // The UI culture is process-wide, so it is saved here and restored in the finally
            // block to keep it from leaking into other tests.
            CultureInfo culture = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
                Singleton<UserDataManager>.Instance.LoadUserData();
                Assert.Equal(LocalizeLanguage.Japanese, Singleton<UserDataManager>.Instance.SelectedLocalizeLanguage);

                // Swedish serves as a culture with no matching language, and it gives English.
                CultureInfo.CurrentUICulture = new CultureInfo("sv-SE");
                Singleton<UserDataManager>.Instance.LoadUserData();
                Assert.Equal(LocalizeLanguage.English, Singleton<UserDataManager>.Instance.SelectedLocalizeLanguage);
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
        }
    }
}
