/*
 * Singleton front for local storage that forwards every save and load to a backend; the
 * constructor sets that backend to DefaultLocalStorage.
 */
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.LocalStorage
{
    public class LocalStorageManager : Singleton<LocalStorageManager>, ILocalStorage
    {
        /// <summary>
        /// Only the constructor sets this, so every call goes to DefaultLocalStorage.
        /// </summary>
        private ILocalStorage TargetLocalStorage { get; set; }

        public LocalStorageManager()
        {
            TargetLocalStorage = new DefaultLocalStorage();
        }

        /// <summary>
        /// 設定されたロジックの方式でLocalStorageにデータを書き込む
        /// </summary>
        /// <param name="data">書き込みたいデータ</param>
        public void SaveData<T>(T data) where T : ALocalStorageData
        {
            // Null data is left to the backend; DefaultLocalStorage logs a warning and saves
            // nothing.
            TargetLocalStorage.SaveData(data);
        }

        /// <summary>
        /// 設定されたロジックの方式でLocalStorageからデータを読み込む
        /// </summary>
        /// <returns>読み込んだデータ</returns>
        public T LoadData<T>() where T : ALocalStorageData, new()
        {
            return TargetLocalStorage.LoadData<T>();
        }
    }
}
