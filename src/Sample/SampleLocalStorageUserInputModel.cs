/*
 * An input model that exercises local storage through five actions. Submit fills the in-memory
 * record, Cancel prints it, Export saves it through LocalStorageManager, KeyGuide replaces it with
 * the loaded copy, and Next deletes the PlayerPrefs key named after the record's type. All
 * handlers share the one TargetLocalStorageData property, so what Cancel prints depends on which
 * of the others ran last.
 */
using Seldalia.AppCommon.LocalStorage;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Seldalia.AppCommon.Sample
{
    /// <summary>
    /// ローカルストレージのサンプルUI入力マネージャー
    /// </summary>
    public class SampleLocalStorageUserInputModel : IUserInputActionModel
    {
        /// <summary>
        /// The property is expression-bodied, so each read builds a new array with new
        /// UserInputAction objects.
        /// </summary>
        public UserInputAction[] UserInputActionArray => new UserInputAction[]
        {
            new UserInputAction(UserInputActionMap.Submit, SetSampleLocalStorageData, ActionType.Started),
            new UserInputAction(UserInputActionMap.Cancel, ViewSampleLocalStorageData, ActionType.Started),
            new UserInputAction(UserInputActionMap.Export, SaveSampleLocalStorageData, ActionType.Started),
            new UserInputAction(UserInputActionMap.KeyGuide, LoadSampleLocalStorageData, ActionType.Started),
            new UserInputAction(UserInputActionMap.Next, DeleteSampleLocalStorageData, ActionType.Started),
        };

        public virtual bool IsLongHoldInputProcess { get; }
        public bool IsEnableLongHoldInput { get; set; }
        public virtual string GetKeyGuideImagePath() => "KeyGuide";
        public KeyGuideViewMode KeyGuideViewModeType { get; set; } = KeyGuideViewMode.ShowSelf;
        
        private SampleLocalStorageData TargetLocalStorageData { get; set; } = new SampleLocalStorageData();

        private void SetSampleLocalStorageData(InputAction.CallbackContext context)
        {
            TargetLocalStorageData.StorageName = "SampleTestName";
            TargetLocalStorageData.StorageNumber = 100;
            // The int overload of Random.Range excludes the upper bound, so the value cast to the
            // enum runs from 0 to 14.
            TargetLocalStorageData.SelectLanguage = (Localize.LocalizeLanguage)UnityEngine.Random.Range(0, 15);
            
            Debug.LogFormat("設定：\n名前：{0}\n番号：{1}\n言語：{2}", TargetLocalStorageData.StorageName, TargetLocalStorageData.StorageNumber, TargetLocalStorageData.SelectLanguage.ToString());
        }

        private void SaveSampleLocalStorageData(InputAction.CallbackContext context)
        {
            Singleton<LocalStorageManager>.Instance.SaveData(TargetLocalStorageData);
            
            Debug.LogFormat("セーブ後：\n名前：{0}\n番号：{1}\n言語：{2}", TargetLocalStorageData.StorageName, TargetLocalStorageData.StorageNumber, TargetLocalStorageData.SelectLanguage.ToString());
        }

        private void LoadSampleLocalStorageData(InputAction.CallbackContext context)
        {
            // This assigns the returned object instead of copying into the old one, so later Set
            // and View calls act on the loaded record.
            TargetLocalStorageData = Singleton<LocalStorageManager>.Instance.LoadData<SampleLocalStorageData>();
            
            Debug.LogFormat("ロード後：\n名前：{0}\n番号：{1}\n言語：{2}", TargetLocalStorageData.StorageName, TargetLocalStorageData.StorageNumber, TargetLocalStorageData.SelectLanguage.ToString());
        }

        private void DeleteSampleLocalStorageData(InputAction.CallbackContext context)
        {
            Debug.Log("ストレージデータを削除しました。");
            // This removes only the PlayerPrefs key "SampleLocalStorageData", taken from the type
            // name. TargetLocalStorageData is left as it is, so a following Cancel still prints
            // the old values.
            PlayerPrefs.DeleteKey(typeof(SampleLocalStorageData).Name);
        }

        private void ViewSampleLocalStorageData(InputAction.CallbackContext context)
        {
            Debug.LogFormat("表示：\n名前：{0}\n番号：{1}\n言語：{2}", TargetLocalStorageData.StorageName, TargetLocalStorageData.StorageNumber, TargetLocalStorageData.SelectLanguage.ToString());
        }
    }
}
