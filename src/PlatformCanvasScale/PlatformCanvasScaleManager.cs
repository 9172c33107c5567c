/*
 * Sizes the shared screen render texture, the output canvas scaler's reference resolution and, on
 * Xbox, a raw image canvas, once at Start according to the device model that RuntimeDeviceManager
 * detected. It also tells other canvases how to render: GetRenderMode and GetMainCamera give
 * camera-space rendering with mainCamera on Xbox and overlay rendering with no camera elsewhere,
 * and callers such as ABaseScene apply both together. The sizes and both answers depend only on
 * RuntimeDeviceManager's DeviceModel, which is fixed once that singleton is created.
 */
using Seldalia.AppCommon.RuntimeDevice;
using Seldalia.AppCommon.System;
using UnityEngine;
using UnityEngine.UI;

namespace Seldalia.AppCommon.PlatformCanvasScale
{
    public class PlatformCanvasScaleManager : SingletonMonoBehaviour<PlatformCanvasScaleManager>
    {
        [SerializeField] private CanvasScaler outputCanvasScaler = default;
        [SerializeField] private RenderTexture screenRenderTexture = default;
        [SerializeField] private RectTransform rawImageCanvasRectTransform = default;
        [SerializeField] private Camera mainCamera = default;

        private Vector2Int HdScreen { get; set; } = new Vector2Int(1920, 1080);
        private Vector2Int UhdScreen { get; set; } = new Vector2Int(3840, 2160);

        private void Start()
        {
            UpdateCanvasScale();
        }

        /// <summary>
        /// アスペクト比が異なるときはReferenceResolutionの高さを参照する
        /// </summary>
        private void UpdateCanvasScale()
        {
            // Example: an Xbox One reports XBOXONE and becomes XboxHd, so it gets a 1920x1080
            // texture, raw image size and reference resolution. PC and PlayStation get 3840x2160
            // but keep the raw image size as serialized.
            switch (Singleton<RuntimeDeviceManager>.Instance.DeviceModel)
            {
                case DeviceModelType.PlayStation:
                case DeviceModelType.PC:
                    screenRenderTexture.width = UhdScreen.x;
                    screenRenderTexture.height = UhdScreen.y;
                    outputCanvasScaler.referenceResolution = UhdScreen;
                    break;
                case DeviceModelType.XboxHd:
                    screenRenderTexture.width = HdScreen.x;
                    screenRenderTexture.height = HdScreen.y;
                    rawImageCanvasRectTransform.sizeDelta = HdScreen;
                    outputCanvasScaler.referenceResolution = HdScreen;
                    break;
                case DeviceModelType.XboxNativeUhd:
                    screenRenderTexture.width = UhdScreen.x;
                    screenRenderTexture.height = UhdScreen.y;
                    rawImageCanvasRectTransform.sizeDelta = UhdScreen;
                    outputCanvasScaler.referenceResolution = UhdScreen;
                    break;
                case DeviceModelType.XboxUpscaleUhd:
                    screenRenderTexture.width = HdScreen.x;
                    screenRenderTexture.height = HdScreen.y;
                    rawImageCanvasRectTransform.sizeDelta = HdScreen;
                    outputCanvasScaler.referenceResolution = HdScreen;
                    break;
                // An unexpected model changes nothing, so the serialized sizes stay in use.
                default:
                    Debug.LogWarning("デバイスの判別で不正な値が入っています");
                    break;
            }
        }

        public RenderMode GetRenderMode()
        {
            if (Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnXbox())
            {
                Debug.Log("RenderMode.ScreenSpaceCameraで描画します");
                return RenderMode.ScreenSpaceCamera;
            }

            Debug.Log("RenderMode.ScreenSpaceOverlayで描画します");
            return RenderMode.ScreenSpaceOverlay;
        }

        public Camera GetMainCamera()
        {
            if (Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnXbox())
            {
                return mainCamera;
            }

            // Returning null off Xbox matches GetRenderMode, since an overlay canvas does not use
            // a world camera.
            return null;
        }
    }
}
