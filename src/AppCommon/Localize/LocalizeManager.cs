using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserData;

namespace Seldalia.AppCommon.Localize
{
    /// <summary>ローカライズ言語を設定するマネージャークラス</summary>
    public class LocalizeManager : Singleton<LocalizeManager>
    {
        /// <summary>
        /// The system language is read through this implementation; the constructor sets it to the
        /// default one.
        /// </summary>
        private ILocalizeLanguase TargetLocalizeLanguase { get; set; }

        public LocalizeManager()
        {
            TargetLocalizeLanguase = new DefaultLocalizeLanguase();
        }

        /// <summary>システム設定の言語をユーザーデータの選択言語に設定する</summary>
        public void SetLocalizeLanguageFromSystemSettingLanguage()
        {
            Singleton<UserDataManager>.Instance.SelectedLocalizeLanguage = TargetLocalizeLanguase.GetLocalizeLanguaseInSystemLanguase();
        }
    }
}
