/*
 * Adds a manager canvas to the MonoBehaviour singleton, and UpdateManagerUICanvas switches it to
 * PlatformCanvasScaleManager's render mode and camera, the same pairing ABaseScene applies to
 * scene canvases.
 */
using Seldalia.AppCommon.PlatformCanvasScale;
using UnityEngine;

namespace Seldalia.AppCommon.System
{
    public class SingletonMonoBehaviourWithCanvas<T> : SingletonMonoBehaviour<T> where T : SingletonMonoBehaviour<T>
    {
        [SerializeField] private Canvas managerUICanvas = default;
        /// <summary>
        /// renderModeに応じて参照するCanvasを切り替える
        /// </summary>
        public void UpdateManagerUICanvas()
        {
            managerUICanvas.renderMode = PlatformCanvasScaleManager.Instance.GetRenderMode();
            managerUICanvas.worldCamera = PlatformCanvasScaleManager.Instance.GetMainCamera();
        }
    }
}
