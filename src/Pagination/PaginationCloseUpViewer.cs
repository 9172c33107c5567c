/*
 * Shows one enlarged image in a scroll view. Init wires the input handler and the close button to
 * HideCloseUpImage. ShowCloseUpImage looks up the close-up layout for a page and sequence, sizes
 * the scroll content to it, activates the screen and starts a fade-in. HideCloseUpImage blocks
 * input and fades out, and the object is deactivated only after the fade ends. Only one fade
 * coroutine runs at a time: each show or hide stops the one in progress, and the mouse UI is
 * hidden while the close-up is active.
 */
using Seldalia.AppCommon.Fade;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.MouseUI;
using Seldalia.AppCommon.RuntimeDevice;
using Seldalia.AppCommon.RuntimeData;
using Seldalia.AppCommon.System;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Seldalia.AppCommon.Pagination
{
    /// <summary>
    /// 拡大画像の再生画面を管理するクラス
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    [RequireComponent(typeof(PaginationCloseUpInputViewer))]
    public class PaginationCloseUpViewer : MonoBehaviour
    {
        /// <summary>
        /// This multiplies with Time.deltaTime. At 200 frames per second the product is 1, so
        /// scrollMoveSpeed reads as the distance per frame at that rate and the same distance per
        /// second at any frame rate.
        /// </summary>
        readonly float reciprocalDeltaTime = 200f;

        /// <summary>
        /// フェードインの時間
        /// </summary>
        [SerializeField]
        private float fadeInTime;

        /// <summary>
        /// フェードアウトの時間
        /// </summary>
        [SerializeField]
        private float fadeOutTime;

        /// <summary>
        /// スクロールの速度
        /// </summary>
        [SerializeField]
        private float scrollMoveSpeed;

        /// <summary>
        /// 処理対象のScrollRect
        /// </summary>
        [SerializeField]
        private ScrollRect targetScrollRect;

        /// <summary>
        /// アートの大きさを取るためのRectTransform
        /// </summary>
        [SerializeField]
        private RectTransform targetContainerRectTransform;

        /// <summary>
        /// 画像のフェードを管理するクラス
        /// </summary>
        [SerializeField]
        private UIFadeController targetUIFadeController;

        /// <summary>
        /// 拡大画像
        /// </summary>
        [SerializeField]
        private LocalizedArtImage targetArtImage;

        /// <summary>
        /// 入力を管理するクラス
        /// </summary>
        [SerializeField]
        private PaginationCloseUpInputViewer targetPaginationCloseUpInputViewer;

        /// <summary>
        /// 説明用のUIを管理するクラス
        /// </summary>
        [SerializeField]
        private PaginationCloseUpGuideViewer targetCloseUpGuideViewer;

        /// <summary>
        /// 閉じるボタンを管理するクラス
        /// </summary>
        [SerializeField]
        private PaginationCloseUpHideButton closeUpHideButton;

        /// <summary>
        /// フェード制御のコルーチン
        /// </summary>
        private Coroutine FadingCoroutine { get; set; }

        /// <summary>
        /// マウスで作品拡大UIへの配置動作を可能にするか
        /// </summary>
        private Func<bool> IsSelectableArtImageAction { get; set; }

        /// <summary>
        /// このページングに該当する作品の画像データ
        /// </summary>
        private PaginationArtImageLayout[] TargetArtImageLayoutArray { get; set; }

        /// <summary>
        /// Reset時の処理
        /// </summary>
        private void Reset()
        {
            // Reset runs in the editor and fills both references from components that
            // RequireComponent guarantees.
            targetScrollRect = GetComponent<ScrollRect>();
            targetPaginationCloseUpInputViewer = GetComponent<PaginationCloseUpInputViewer>();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="isSelectableArtImageAction">作品UIを選択をマウスで可能にするか</param>
        /// <param name="targetArtImageLayoutArray">アートイメージのデータ配列</param>
        public void Init(Func<bool> isSelectableArtImageAction, PaginationArtImageLayout[] targetArtImageLayoutArray)
        {
            IsSelectableArtImageAction = isSelectableArtImageAction;
            TargetArtImageLayoutArray = targetArtImageLayoutArray;
            // The input handler and the close button both route to HideCloseUpImage, so every way
            // of closing runs the same fade-out.
            targetPaginationCloseUpInputViewer.Init(HideCloseUpImage, ScrollCloseUpImage);
            closeUpHideButton.Init(() =>
            {
                HideCloseUpImage();
            });
        }

        /// <summary>
        /// 拡大画像表示処理
        /// </summary>
        /// <param name="page">ページ</param>
        /// <param name="sequence">アートのシーケンス</param>
        public void ShowCloseUpImage(int page, int sequence)
        {
            // While the callback returns false, choosing an image does nothing.
            if (!IsSelectableArtImageAction())
            {
                return;
            }

            // The image that was chosen passes only its page and sequence, and the CloseUp layout
            // with the same pair is the image to enlarge.
            var targetArtImageLayout =
                TargetArtImageLayoutArray.FirstOrDefault(
                    data => data.TargetPage == page && data.Sequence == sequence &&
                            data.TargetImageCategory == ImageCategory.CloseUp);
            if (targetArtImageLayout == null)
            {
                Debug.LogErrorFormat("このアートの拡大画像はデータに登録されていませんでした。\nページ：{0}\n識別番号：{1}", page, sequence);
                return;
            }

            targetArtImage.SetArtImage(targetArtImageLayout);
            // The content is sized to the image's own width and height, so the ScrollRect can
            // scroll only when the image is larger than the viewport.
            targetContainerRectTransform.sizeDelta = new Vector2(targetArtImageLayout.Width, targetArtImageLayout.Height);

            // 画像の位置調整
            targetScrollRect.verticalNormalizedPosition = 1;
            // A vertical value of 1 with a horizontal value of 0 starts each image at its top-left
            // corner.
            targetScrollRect.horizontalNormalizedPosition = 0;

            // フェードインアウト中のキャンセル
            if (FadingCoroutine != null)
            {
                // Stopping a fade-out in progress keeps it from deactivating the screen after it
                // has just been shown again.
                StopCoroutine(FadingCoroutine);
                FadingCoroutine = null;
            }

            // Activation has to come before StartCoroutine, because Unity cannot start a coroutine
            // on an inactive object.
            SetActive(true);
            // This must be set before ShowScrollGuideUIView, which does nothing while the guide
            // object is inactive.
            targetCloseUpGuideViewer.gameObject.SetActive(IsScrollable(targetArtImageLayout));
            // Input is enabled only after the image and scroll position are set.
            targetPaginationCloseUpInputViewer.Active();
            FadingCoroutine = StartCoroutine(FadeInImage());

            targetCloseUpGuideViewer.ShowScrollGuideUIView();
            closeUpHideButton.Show();
        }

        /// <summary>
        /// 拡大画像を消す処理
        /// </summary>
        public void HideCloseUpImage()
        {
            // Input is disabled at once, so further scrolling or closing cannot happen during the
            // fade-out.
            targetPaginationCloseUpInputViewer.Inactive();

            // フェードインアウト中のキャンセル
            if (FadingCoroutine != null)
            {
                StopCoroutine(FadingCoroutine);
                FadingCoroutine = null;
            }

            FadingCoroutine = StartCoroutine(FadeOutImage());
        }

        /// <summary>
        /// ページングへのフェードイン処理
        /// </summary>
        /// <returns>ページングへのフェードイン処理</returns>
        private IEnumerator FadeInImage()
        {
            yield return StartCoroutine(targetUIFadeController.FadeIn(fadeInTime));

            // Clearing the handle keeps a later show or hide from stopping a coroutine that has
            // already finished.
            FadingCoroutine = null;
        }

        /// <summary>
        /// ページングへのフェードアウト処理
        /// </summary>
        /// <returns>ページングへのフェードアウト処理</returns>
        private IEnumerator FadeOutImage()
        {
            yield return StartCoroutine(targetUIFadeController.FadeOut(fadeOutTime));
            FadingCoroutine = null;
            // Deactivating only after the fade keeps the fade-out visible, and it also brings the
            // mouse UI back.
            SetActive(false);
        }

        private void SetActive(bool isActive)
        {
            // While this screen is active, the back-to-top button and the paging mouse UI are
            // hidden, and they are shown again when it closes.
            gameObject.SetActive(isActive);

            // MouseUIの非表示
            SingletonMonoBehaviour<MouseUIManager>.Instance.SetActiveBackToTopSceneButton(!isActive);
            SingletonMonoBehaviour<MouseUIManager>.Instance.SetActivePaginationMouseUI(!isActive);
        }

        /// <summary>
        /// 拡大画像のスクロール処理
        /// </summary>
        /// <param name="moveValue">拡大画像の移動ベクトル</param>
        private void ScrollCloseUpImage(Vector2 moveValue)
        {
            var localPosition = targetScrollRect.content.localPosition;
            // Example: with scrollMoveSpeed 2 and a 0.01-second frame, the factor is 2 × 0.01 ×
            // 200 = 4, so an input of (1, 0) moves the content 4 units.
            moveValue *= scrollMoveSpeed * Time.deltaTime * reciprocalDeltaTime;
            // The content moves against the input, so pushing right slides the image left and
            // shows more of its right side.
            localPosition.x -= moveValue.x;
            localPosition.y -= moveValue.y;
            targetScrollRect.content.localPosition = localPosition;
            Debug.LogFormat("スクロールX:{0} スクロールY:{1}", targetScrollRect.normalizedPosition.x, targetScrollRect.normalizedPosition.y);
        }

        /// <summary>
        /// スクロール可能か
        /// </summary>
        /// <param name="imageLayout">イメージデータ</param>
        /// <returns>スクロール可能か</returns>
        private bool IsScrollable(PaginationArtImageLayout imageLayout)
        {
            // Either dimension is enough: for example, a 1920×2400 image in a 1920×1080 viewport
            // can be scrolled because of its height.
            return (targetScrollRect.viewport.rect.width < imageLayout.Width ||
                    targetScrollRect.viewport.rect.height < imageLayout.Height);
        }
    }
}
