/*
 * Mirrors SampleSceneLoadController1, but with its own class name in the logs. Four lifecycle
 * hooks each write a log line, Keypad1 and Keypad2 request Artwork and StreamingDisplay through
 * SceneLoadManager, and the input key scene name is "Artwork".
 */
using System.Threading.Tasks;
using Seldalia.AppCommon.SceneLoad;
using Seldalia.AppCommon.System;
using UnityEngine;

namespace Seldalia.AppCommon.Sample
{
    /// <summary>
    /// シーン遷移処理のサンプルコントローラークラス
    /// </summary>
    public class SampleSceneLoadController2 : ABaseScene
    {
        public override void PreUnloadScene()
        {
            Debug.LogFormat("{0}:遷移処理前の処理", typeof(SampleSceneLoadController2));
        }

        public override void PreImmediatelyUnloadScene()
        {
            Debug.LogFormat("{0}:遷移直前の処理", typeof(SampleSceneLoadController2));
        }

        public override async Task PostImmediatelyLoadScene()
        {
            // The base post-load step is awaited first, so this log line is written only after
            // that step completes.
            await base.PostImmediatelyLoadScene();
            Debug.LogFormat("{0}:遷移直後の処理", typeof(SampleSceneLoadController2));
        }

        public override void PostLoadScene()
        {
            Debug.LogFormat("{0}:遷移処理後の処理", typeof(SampleSceneLoadController2));
        }

        public override string GetInputKeySceneName()
        {
            return "Artwork";
        }

        private void Update()
        {
            // These are independent if blocks: if both keypads go down in one frame, LoadScene is
            // called for Artwork and then for StreamingDisplay.
            if (Input.GetKeyDown(KeyCode.Keypad1))
            {
                //SceneLoadManager経由で指定のシーンへ移動する
                SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadScene(SceneIndex.Artwork);
            }
            if (Input.GetKeyDown(KeyCode.Keypad2))
            {
                //SceneLoadManager経由で指定のシーンへ移動する
                SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadScene(SceneIndex.StreamingDisplay);
            }
        }
    }
}
