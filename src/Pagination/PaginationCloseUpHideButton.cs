/*
 * Adds a close button to the close-up screen on PC only. On any other device Init turns the button
 * off, and Show then returns early, so it stays hidden.
 */
using Seldalia.AppCommon.AutoVisibility;
using Seldalia.AppCommon.RuntimeDevice;
using Seldalia.AppCommon.System;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Seldalia.AppCommon.Pagination
{
    /// <summary>
    /// ボタンをタップして拡大画像を閉じるクラス
    /// </summary>
    public class PaginationCloseUpHideButton : MonoBehaviour
    {
        /// <summary>
        /// フォーカス中でないと見られないボタン
        /// </summary>
        [SerializeField]
        private Button hideButton;

        /// <summary>
        /// UI制御
        /// </summary>
        [SerializeField]
        private UIAutoVisibility hideButtonVisibility;

        /// <summary>
        /// モバイルデバイスでは不要なので、無効にして戻る
        /// </summary>
        /// <param name="hideCloseUpAction">拡大画像を閉じるアクション</param>
        public void Init(Action hideCloseUpAction)
        {
            // モバイルデバイスはホームボタンがあるので不要
            if (!Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnPC())
            {
                Debug.Log("デバイスがPCではないので、閉じるボタンを非表示にします。");
                hideButton.gameObject.SetActive(false);
                return;
            }

            // Each Init call adds one more listener, so Init is meant to run once per button.
            hideButton.onClick.AddListener(() =>
            {
                hideCloseUpAction();
            });
        }

        /// <summary>
        /// ボタンを表示する
        /// </summary>
        public void Show()
        {
            if (!hideButton.gameObject.activeSelf)
            {
                return;
            }

            // The alpha is reset to zero so the button fades in from invisible every time the
            // close-up opens, even if it was still showing.
            hideButtonVisibility.SetUIAlpha(0);
            hideButtonVisibility.ShowHideAutomatically();
        }
    }
}
