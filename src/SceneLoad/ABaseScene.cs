/*
 * Base for each scene's root component, whose virtual hooks SceneLoadManager calls around a scene
 * switch. UpdateSceneCanvas lets subclasses make their canvas follow the platform's render mode.
 */
using System.Threading.Tasks;
using UnityEngine;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.PlatformCanvasScale;

namespace Seldalia.AppCommon.SceneLoad
{
    public abstract class ABaseScene : MonoBehaviour
    {
        [SerializeField] protected Canvas sceneCanvas = default;

        public abstract string GetInputKeySceneName();

        public virtual void PreUnloadScene() { }

        public virtual void PreImmediatelyUnloadScene() { }

        public virtual async Task PostImmediatelyLoadScene()
        {
            // The default finishes at once, so the loader moves straight on to its second fade.
            await Task.CompletedTask;
        }

        public virtual void PostLoadScene() { }

        protected void UpdateSceneCanvas()
        {
            // renderModeに応じて参照するCanvasを切り替える
            sceneCanvas.renderMode = SingletonMonoBehaviour<PlatformCanvasScaleManager>.Instance.GetRenderMode();
            sceneCanvas.worldCamera = SingletonMonoBehaviour<PlatformCanvasScaleManager>.Instance.GetMainCamera();
        }
    }
}
