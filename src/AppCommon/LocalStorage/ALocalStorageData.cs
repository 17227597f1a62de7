namespace Seldalia.AppCommon.LocalStorage
{
    /// <summary>ローカルストレージに保存するデータ</summary>
    public abstract class ALocalStorageData
    {
    }
}
