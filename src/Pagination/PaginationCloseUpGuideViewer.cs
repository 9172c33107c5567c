/*
 * Shows the scroll hint on the close-up screen with a sprite chosen for the device and input in
 * use, then lets the auto-visibility component show and hide it.
 */
using Seldalia.AppCommon.AutoVisibility;
using Seldalia.AppCommon.RuntimeDevice;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using UnityEngine;
using UnityEngine.UI;

namespace Seldalia.AppCommon.Pagination
{
    /// <summary>
    /// ページング後の拡大表示画面の説明の表示を管理するクラス
    /// </summary>
    public class PaginationCloseUpGuideViewer : MonoBehaviour
    {
        /// <summary>
        /// PC用画像
        /// </summary>
        [SerializeField]
        private Sprite mouseScrollGuideUISprite;

        /// <summary>
        /// XBOX用画像
        /// </summary>
        [SerializeField]
        private Sprite xboxScrollGuideUISprite;

        /// <summary>
        /// PlayStation用画像
        /// </summary>
        [SerializeField]
        private Sprite playStationScrollGuideUISprite;

        /// <summary>
        /// 説明を表示するUI画像
        /// </summary>
        [SerializeField]
        private Image targetScrollGuideUIImage;

        /// <summary>
        /// 説明の表示時、非表示についての情報
        /// </summary>
        [SerializeField]
        private UIAutoVisibility targetScrollGuideUIVisibility;

        /// <summary>
        /// 説明を表示する
        /// </summary>
        public void ShowScrollGuideUIView()
        {
            // The close-up viewer turns this object off when the image fits the viewport, so the
            // hint appears only for images that can be scrolled.
            if (!gameObject.activeSelf)
            {
                return;
            }

            // The sprite is swapped before the hint becomes visible, so the hint shown matches the
            // current input.
            UpdateScrollGuideUIImage();
            targetScrollGuideUIVisibility.ShowHideAutomatically();
        }

        /// <summary>
        /// デバイス操作に合わせて説明の画像を更新する
        /// </summary>
        private void UpdateScrollGuideUIImage()
        {
            // On PC the choice follows whether a gamepad is in use right now, and any gamepad gets
            // the Xbox sprite.
            var deviceType = Singleton<RuntimeDeviceManager>.Instance.DeviceModel;
            switch (deviceType)
            {
                case DeviceModelType.PC:
                    targetScrollGuideUIImage.sprite = SingletonMonoBehaviour<UserInputManager>.Instance.IsUsingGamepad ? xboxScrollGuideUISprite : mouseScrollGuideUISprite;

                    break;
                case DeviceModelType.PlayStation:
                    targetScrollGuideUIImage.sprite = playStationScrollGuideUISprite;
                    break;
                case DeviceModelType.XboxHd:
                case DeviceModelType.XboxNativeUhd:
                case DeviceModelType.XboxUpscaleUhd:
                    targetScrollGuideUIImage.sprite = xboxScrollGuideUISprite;
                    break;
                default:
                    // An unknown device only logs a warning and keeps whatever sprite was set
                    // before.
                    Debug.LogWarning("デバイスの判別で不正な値が入っています");
                    break;
            }
        }
    }
}
