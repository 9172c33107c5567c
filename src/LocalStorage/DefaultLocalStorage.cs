/*
 * Saves any ALocalStorageData subclass as JSON in PlayerPrefs under the type's short name, and
 * loads it back. When nothing is stored under that name, loading returns a new default instance.
 */
using UnityEngine;

namespace Seldalia.AppCommon.LocalStorage
{
    /// <summary>
    /// デフォルトの端末保存ロジック
    /// </summary>
    public class DefaultLocalStorage : ILocalStorage
    {
        /// <summary>
        /// 端末に保存する(JsonUtilityを利用・PlayerPrefsに保存)
        /// </summary>
        /// <param name="data">保存したいデータ</param>
        public void SaveData<T>(T data) where T : ALocalStorageData
        {
            if (data == null)
            {
                Debug.LogWarning("保存するデータがnullです。保存をキャンセルします。");
                return;
            }

            // The key is the static type's short name, so data passed as a base type is stored
            // under the base type's name.
            var typeName = typeof(T).Name;
            var jsonData = JsonUtility.ToJson(data);
            Debug.LogFormat("保存するデータ：{0}", jsonData);
            PlayerPrefs.SetString(typeName, jsonData);

            // Flushes PlayerPrefs to disk at once instead of waiting for the application to quit.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 端末からデータを読み込む(JsonUtilityを利用して、PlayerPrefsからデータを読み込む)
        /// </summary>
        /// <typeparam name="T">読み込むデータの型</typeparam>
        /// <returns>読み込んだ型のデータ群</returns>
        public T LoadData<T>() where T : ALocalStorageData, new()
        {
            var typeName = typeof(T).Name;

            if (!PlayerPrefs.HasKey(typeName))
            {
                Debug.LogWarningFormat("このキーは存在しません。新規作成したデータを返します。：{0}", typeName);
                // A missing key gives a fresh instance, never null.
                return new T();
            }

            var jsonData = PlayerPrefs.GetString(typeName);

            Debug.LogFormat("読み込んだデータ：{0}", jsonData);

            // JsonUtility fills the fields found in the stored JSON into a new T.
            return JsonUtility.FromJson<T>(jsonData);
        }
    }
}
