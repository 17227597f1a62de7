namespace Seldalia.AppCommon.CommonDialog
{
    /// <summary>ダイアログメッセージの種類</summary>
    public enum CommonDialogType
    {
        /// <summary>
        /// Default for no dialog; the members after it number from 1 in declaration order.
        /// </summary>
        None = 0,
        /// <summary>タイトルに戻りますか。</summary>
        BackToTop,
        /// <summary>本編はスキップして、タイトルに戻り次第、ゲームを終了します。<br/>よろしいですか。</summary>
        BackToTopInSoundtrack,
        /// <summary>ゲームを終了してよろしいですか</summary>
        ApplicationQuit,
        /// <summary>楽曲を mp3 ファイルでエクスポートします。<br/>よろしいですか。</summary>
        PCExportConfirm,
        /// <summary>保存先デバイスの容量が足りません。</summary>
        PCNotCapacity,
        /// <summary>データを保存しています。</summary>
        Exporting,
        /// <summary>皆さんの PC に楽曲 mp3 が保存されました。</summary>
        ExportCompleted,
        /// <summary>楽曲の保存に失敗しました。<br/>しばらく時間をおいてから再度お試しください。</summary>
        ExportFailed,
        /// <summary>予期せぬエラーが発生しました。</summary>
        UnknownError,
        /// <summary>エクスポートがキャンセルされました。</summary>
        ExportCancelled,
        /// <summary>USBとPSを接続してから、もう一度お試しください。</summary>
        PS4USBConnection,
        /// <summary>USBに接続しているPSがビジー状態です。楽曲エクスポートが行えないためスキップします。</summary>
        PS4USBBusy,
        /// <summary>USBドライブの読み取り/書き込み権限がありません。楽曲エクスポートが行えないためスキップします。</summary>
        PS4USBAccess,
        /// <summary>ただいま接続ができない状態です。時間をおいてからゲームを再起動してください。</summary>
        ConnectError,
        /// <summary>Steam から購入せずにゲームを起動したため、楽曲のエクスポートは行われません。</summary>
        PCNotInstalledFromSteam,
        /// <summary>楽曲を .wav ファイルで PS4(R) にエクスポートします。 <br/>
        /// 保存したデータは、対応しているゲーム機で使うことができます。 </summary>
        PS4ExportConfirm,
        /// <summary>PS4 をつなげたシリアル認証済みの USB 外部ストレージが見つかりませんでした。<br/>この楽曲集をアンロックした PS4 をつなげて再起動してください。</summary>
        PS4NotFoundUSB,
        /// <summary>この USB ストレージには<br/>十分な空き容量がありません。<br/>PS4 上で空き容量を確保してください。<br/>」</summary>
        PS4NotCapacity,
        /// <summary>USBとPS5を接続してから、もう一度お試しください。</summary>
        PS5USBConnection,
        /// <summary>USBに接続しているPS5がビジー状態です。楽曲エクスポートが行えないためスキップします。</summary>
        PS5USBBusy,
        /// <summary>USBドライブの読み取り/書き込み権限がありません。楽曲エクスポートが行えないためスキップします。</summary>
        PS5USBAccess,
        /// <summary>楽曲を .wav ファイルで PS5(R) にエクスポートします。 <br/>
        /// 保存したデータは、対応しているゲーム機で使うことができます。 </summary>
        PS5ExportConfirm,
        /// <summary>PS5 をつなげたシリアル認証済みの USB 外部ストレージが見つかりませんでした。<br/>この楽曲集をアンロックした PS5 をつなげて再起動してください。</summary>
        PS5NotFoundUSB,
        /// <summary>この USB ストレージには<br/>十分な空き容量がありません。<br/>PS5 上で空き容量を確保してください。<br/>」</summary>
        PS5NotCapacity,
        /// <summary>PS4 につないだ USB ストレージに接続しています。</summary>
        PS4Mount,
        /// <summary>PS5 につないだ USB ストレージに接続しています。</summary>
        PS5Mount,
        /// <summary>PS4 につないだ USB ストレージにアクセスしています。</summary>
        PS4Export,
        /// <summary>PS5 につないだ USB ストレージにアクセスしています。</summary>
        PS5Export,
    }
}
