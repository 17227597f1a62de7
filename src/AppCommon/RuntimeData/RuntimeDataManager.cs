using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.RuntimeData
{
    /// <summary>実行中だけ保持するデータ</summary>
    public class RuntimeDataManager : Singleton<RuntimeDataManager>
    {
        /// <summary>ページ送りで現在選択中のページ（0始まり）</summary>
        public int CurrntSelectedPage { get; set; }
    }
}
