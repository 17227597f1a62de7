/*
 * Maps Unity's Application.systemLanguage to the app's LocalizeLanguage. Each supported system
 * language gets its own value, Portuguese maps to BrazilianPortuguese, and every unlisted language
 * falls back to English. Spanish is split further by culture name into Spanish or MexicanSpanish.
 */
using UnityEngine;
using System.Globalization;

namespace Seldalia.AppCommon.Localize
{
    /// <summary>ローカライズ言語取得機能のデフォルト実装</summary>
    public class DefaultLocalizeLanguase : ILocalizeLanguase
    {
        /// <summary>
        /// Culture names are compared exactly, so a culture such as es-US stays plain Spanish.
        /// </summary>
        private const string MexicanSpanish = "es-MX";

        public LocalizeLanguage GetLocalizeLanguaseInSystemLanguase()
        {
            Debug.LogFormat("システム設定言語：{0}", Application.systemLanguage.ToString());
            LocalizeLanguage localizeLanguage;
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Japanese:
                    localizeLanguage = LocalizeLanguage.Japanese;
                    break;
                case SystemLanguage.English:
                    localizeLanguage = LocalizeLanguage.English;
                    break;
                case SystemLanguage.French:
                    localizeLanguage = LocalizeLanguage.French;
                    break;
                case SystemLanguage.German:
                    localizeLanguage = LocalizeLanguage.German;
                    break;
                case SystemLanguage.Italian:
                    localizeLanguage = LocalizeLanguage.Italian;
                    break;
                case SystemLanguage.Spanish:
                    localizeLanguage = LocalizeLanguage.Spanish;
                    // スペイン語の場合、地域がメキシコかどうかを判断する
                    if (CultureInfo.CurrentCulture.Name == MexicanSpanish
                        || CultureInfo.InstalledUICulture.Name == MexicanSpanish)
                    {
                        // Either culture matching is enough. For example, a device with Spanish
                        // system language, current culture es-ES and installed UI culture es-MX
                        // gets MexicanSpanish.
                        localizeLanguage = LocalizeLanguage.MexicanSpanish;
                    }
                    break;
                case SystemLanguage.Portuguese:
                    // There is no regional check here, so a device set to Portugal's Portuguese
                    // also gets BrazilianPortuguese.
                    localizeLanguage = LocalizeLanguage.BrazilianPortuguese;
                    break;
                case SystemLanguage.Korean:
                    localizeLanguage = LocalizeLanguage.Korean;
                    break;
                case SystemLanguage.ChineseTraditional:
                    localizeLanguage = LocalizeLanguage.ChineseTraditional;
                    break;
                case SystemLanguage.ChineseSimplified:
                    localizeLanguage = LocalizeLanguage.ChineseSimplified;
                    break;
                case SystemLanguage.Polish:
                    localizeLanguage = LocalizeLanguage.Polish;
                    break;
                case SystemLanguage.Russian:
                    localizeLanguage = LocalizeLanguage.Russian;
                    break;
                case SystemLanguage.Thai:
                    localizeLanguage = LocalizeLanguage.Thai;
                    break;
                case SystemLanguage.Arabic:
                    localizeLanguage = LocalizeLanguage.Arabic;
                    break;
                default:
                    // Any system language without a case, including SystemLanguage.Chinese and
                    // Unknown, falls back to English.
                    localizeLanguage = LocalizeLanguage.English;
                    break;
            }

            return localizeLanguage;
        }
    }
}
