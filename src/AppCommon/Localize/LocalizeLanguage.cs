namespace Seldalia.AppCommon.Localize
{
    /// <summary>言語を切り替えできるかのフラグ</summary>
    public interface ILocalizeLanguase
    {
        /// <summary>
        /// Maps the platform system language to a supported language, with None when no match
        /// exists.
        /// </summary>
        LocalizeLanguage GetLocalizeLanguaseInSystemLanguase();
    }

    public enum LocalizeLanguage
    {
        /// <summary>
        /// -1 keeps Japanese at 0; the rest number in order, so inserting a member shifts every
        /// later value.
        /// </summary>
        None = -1,
        Japanese = 0, // 日本語
        English,  // 英語（アメリカ／イギリス）
        French,   // フランス語
        German,   // ドイツ語
        Italian,  // イタリア語
        Spanish,  // スペイン語国際
        BrazilianPortuguese,  // ブラジルポルトガル語
        Korean,   // 韓国語
        ChineseTraditional,  // 繁体字中国語
        ChineseSimplified,    // 簡体字中国語
        Polish,  // ポーランド語
        Russian,    // ロシア語
        MexicanSpanish,    // メキシコスペイン語
        Thai,    // タイ語
        Arabic,    // アラビア語
    }
}
