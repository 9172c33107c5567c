/*
 * A serializable local storage record holding a name, a number and a selected language, which
 * stays LocalizeLanguage.None until set. The backing fields are private with [SerializeField] so
 * that Unity's serializer sees them, while the properties give plain read and write access.
 */
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.LocalStorage;
using UnityEngine;

namespace Seldalia.AppCommon.Sample
{
    /// <summary>
    /// サンプル用のローカルストレージデータ
    /// </summary>
    [global::System.Serializable]
    public class SampleLocalStorageData : ALocalStorageData
    {
        [SerializeField] private string storageName;
        [SerializeField] private int storageNumber;
        [SerializeField] private LocalizeLanguage selectLanguage = LocalizeLanguage.None;

        public string StorageName
        { 
            get => storageName;
            set => storageName = value;
        }

        public int StorageNumber
        {
            get => storageNumber;
            set => storageNumber = value;
        }

        public LocalizeLanguage SelectLanguage
        {
            get => selectLanguage;
            set => selectLanguage = value;
        }
    }
}
