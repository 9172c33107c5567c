/*
 * Persists local data keyed only by its type; new() lets LoadData build a fresh T.
 */
namespace Seldalia.AppCommon.LocalStorage
{
    /// <summary>
    /// 端末保存ロジック
    /// </summary>
    public interface ILocalStorage
    {
        void SaveData<T>(T data) where T : ALocalStorageData;

        T LoadData<T>() where T : ALocalStorageData, new();
    }
}
