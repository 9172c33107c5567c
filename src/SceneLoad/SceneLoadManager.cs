/*
 * Switches scenes by index while running the old and new scene's ABaseScene hooks, the user input
 * changes and two fades in a fixed order. LoadScene sets a busy flag and starts the async
 * sequence. The sequence notifies the old scene, fades, loads, finds the new ABaseScene, awaits
 * its immediate hook, fades again and clears the flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Seldalia.AppCommon.Extension;
using Seldalia.AppCommon.Fade;
using Seldalia.AppCommon.UserInput;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.SceneLoad
{
    public class SceneLoadManager : SingletonMonoBehaviourWithCanvas<SceneLoadManager>
    {
        [SerializeField]
        private UIFadeController targetFadeController = default;
        [SerializeField]
        private float fadeTime = default;

        private ABaseScene TargetBaseScene { get; set; }
        public bool IsSceneUnloading { get; private set; }
        private bool IsSceneLoading { get; set; }

        public void LoadScene(int sceneId)
        {
            // A request made while a switch is running is dropped, not queued, and IsSceneLoading
            // is cleared only at the end of the sequence.
            if (IsSceneLoading)
            {
                return;
            }
            IsSceneLoading = true;
            LoadSceneCoroutine(sceneId);
        }

        private async void LoadSceneCoroutine(int sceneId)
        {
            IsSceneUnloading = true;
            SingletonMonoBehaviour<UserInputManager>.Instance.DisableInputViewer();

            //アンロード前処理
            TargetBaseScene?.PreUnloadScene();

            //フェードアウト開始
            await targetFadeController.FadeIn(fadeTime);

            //ガイド表示を消す
            SingletonMonoBehaviour<UserInputManager>.Instance.HideUserInputGuideViewImmediately();


            //即座にアンロードしても問題ない処理をしたトリガーを引く
            TargetBaseScene?.PreImmediatelyUnloadScene();

            await LoadSceneAsync(sceneId);

            //フェードイン開始
            IsSceneUnloading = false;
            SingletonMonoBehaviour<UserInputManager>.Instance.EnableInputViewer();

            //ロード直後に行う処理のトリガーを引く
            TargetBaseScene = FindObjectOfType<ABaseScene>();
            if (TargetBaseScene != null)
            {
                await TargetBaseScene.PostImmediatelyLoadScene();
            }

            await targetFadeController.FadeOut(fadeTime);

            //シーンロード後処理
            TargetBaseScene?.PostLoadScene();
            IsSceneLoading = false;
        }

        /// <summary>
        /// 移動先のシーンのInputオブジェクトのシーン名で使用する値を取得する
        /// </summary>
        /// <returns>シーン名で使用する値</returns>
        public string GetInputKeyPrefix()
        {
            // TargetBaseScene is set only after a LoadScene call has found an ABaseScene, so call
            // this after such a load.
            return TargetBaseScene.GetInputKeySceneName();
        }

        private IEnumerator LoadSceneAsync(int sceneId)
        {
            yield return SceneManager.LoadSceneAsync(sceneId);
        }
    }
}
