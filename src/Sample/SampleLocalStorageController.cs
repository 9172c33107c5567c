/*
 * A scene that, when loaded, registers SampleLocalStorageUserInputModel with the UserInputManager,
 * sets the fade times and shows the input guide, then awaits pagination setup. The input model
 * does the reading and writing of local storage; this class only wires it in.
 */
using System.Threading.Tasks;
using Seldalia.AppCommon.Pagination;
using Seldalia.AppCommon.SceneLoad;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using UnityEngine;

namespace Seldalia.AppCommon.Sample
{
    //サンプルでローカルストレージ内にUI状態を記録する
    public class SampleLocalStorageController : ABaseScene
    {
        [SerializeField] private SampleLocalStorageData targetLocalStorageData;
        [SerializeField] private PaginationController paginationController;
        private SampleLocalStorageUserInputModel SampleUserInput { get; set; } = new SampleLocalStorageUserInputModel();

        public override string GetInputKeySceneName()
        {
            return "Artwork";
        }

        public override async Task PostImmediatelyLoadScene()
        {
            await Init();
        }

        private async Task Init()
        {
            //入力設定
            SingletonMonoBehaviour<UserInputManager>.Instance.EnableUserInputAction(SampleUserInput);
            // Fade in is set to 0.75 and fade out to 0.5 before ShowUserInputGuideView is called,
            // so the guide is shown with both values already in place.
            SingletonMonoBehaviour<UserInputManager>.Instance.SetFadeInTime(0.75f);
            SingletonMonoBehaviour<UserInputManager>.Instance.SetFadeOutTime(0.5f);
            SingletonMonoBehaviour<UserInputManager>.Instance.ShowUserInputGuideView();
            
            //ページネーション設定
            await paginationController.Init(() => Debug.Log("トップ画面に戻る処理"), true);
        }

        private void Update()
        {
        }
    }
}
