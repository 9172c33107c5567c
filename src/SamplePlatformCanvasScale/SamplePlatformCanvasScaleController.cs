/*
 * At Start, shows a message on a Text element for the device model reported by
 * RuntimeDeviceManager.
 */
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.RuntimeDevice;
using UnityEngine;
using UnityEngine.UI;

namespace Seldalia.AppCommon.SamplePlatformCanvasScale
{
    public class SamplePlatformCanvasScaleController : MonoBehaviour
    {
        private Vector2Int UhdScreen { get; set; } = new Vector2Int(3840, 2160);

        [SerializeField]
        private Text deviceNameText;

        private void Start()
        {
            UpdateDeviceType();
        }

        private void UpdateDeviceType()
        {
            switch (Singleton<RuntimeDeviceManager>.Instance.DeviceModel)
            {
                // PC and PlayStation share one message, which says output is not on Xbox hardware.
                case DeviceModelType.PC:
                case DeviceModelType.PlayStation:
                    deviceNameText.text = "Xbox機器以外で出力されています";
                    break;
                // Xbox models are told apart by output resolution: HD, native 4K, or 4K by
                // upscaling.
                case DeviceModelType.XboxHd:
                    deviceNameText.text = "解像度はHDです";
                    break;
                case DeviceModelType.XboxNativeUhd:
                    deviceNameText.text = "解像度は4K画質(ネイティブ)です";
                    break;
                case DeviceModelType.XboxUpscaleUhd:
                    deviceNameText.text = "解像度は4K画質(アップスケーリング)です";
                    break;
                // Unrecognized values only log a warning and leave the text unchanged.
                default:
                    Debug.LogWarning("デバイスの判別で不正な値が入っています");
                    break;
            }
        }
    }
}
