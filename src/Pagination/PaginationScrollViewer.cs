/*
 * Scrolls a horizontal container of art pages, one screen width per page, and keeps the shared
 * current page in RuntimeDataManager in step with it. Init sizes the container, restores the saved
 * page without animation and waits for the page images to load. NextPage and PreviousPage check
 * the page bounds, then animate through MoveToPage. IsMoving blocks new moves until the current
 * one finishes, and after each move the art image viewer trims images and reports a wait time to
 * the caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Seldalia.AppCommon.Extension;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.RuntimeData;
using Seldalia.AppCommon.Localize;

namespace Seldalia.AppCommon.Pagination
{
    [RequireComponent(typeof(PaginationArtImageViewer))]
    public class PaginationScrollViewer : MonoBehaviour
    {
        [SerializeField] private RectTransform targetContainerRectTransform;
        [SerializeField] private PaginationArtImageViewer targetArtImageViewer;
        [SerializeField] private Image targetBackgroundImage;

        private Color backgroundImageDefaultColor;

        private bool IsMoving { get; set; }
        private int MaxPageCount { get; set; }
        private int CurrentPage { get; set; }
        private float PaginationTime { get; set; }
        private float ScreenWidth { get; set; }
        private Action<float> WaitSelectableImageAction { get; set; }

        public List<LocalizedArtImage> ArtImages => targetArtImageViewer.ArtImages;

        private void Reset()
        {
            targetArtImageViewer = GetComponent<PaginationArtImageViewer>();
        }

        /// <summary>
        /// Caches the background colour so that UpdateBackgroundImageDefaultColor can restore it
        /// after the scene-loading black; call it before that method.
        /// </summary>
        public void Init()
        {
            backgroundImageDefaultColor = targetBackgroundImage.color;
        }

        public async Task Init(int maxPageCount,
                               float screenWidth,
                               Action<int, int> mouseSelectCursorUIAction,
                               Action mouseUpdateSelectedCursorUIAction,
                               Action mouseExitCursorUIAction,
                               Action<float> waitSelectableImageAction,
                               PaginationArtImageLayout[] targetArtImageLayoutArray,
                               Func<bool> isSelectableArtImageAction)
        {
            MaxPageCount = maxPageCount;
            ScreenWidth = screenWidth;
            WaitSelectableImageAction = waitSelectableImageAction;

            //横ページサイズ数を算出し、コンテナのRectTransformに反映  
            var paginationWidth = ScreenWidth * (MaxPageCount - 1);
            // For example, a width of 1920 with 3 pages gives offsetMax.x 3840, two screens beyond
            // the first; a single page gives 0.
            targetContainerRectTransform.offsetMax = new Vector2(paginationWidth, 0);

            CurrentPage = Singleton<RuntimeDataManager>.Instance.CurrentSelectedPage;

            //作品画像の初期化処理
            targetArtImageViewer.Init(mouseSelectCursorUIAction, mouseUpdateSelectedCursorUIAction, mouseExitCursorUIAction, targetArtImageLayoutArray, isSelectableArtImageAction);

            // Jumps to the saved page without animation before waiting on the art image viewer's
            // loading.
            await MoveToPage(false);

            await targetArtImageViewer.WaitLoadingPaginationImages();
        }

        public void SetPaginationTime(float paginationTime)
        {
            PaginationTime = paginationTime;
        }

        public async Task NextPage()
        {
            var page = CurrentPage + 1;

            // With 3 pages and CurrentPage 2, page 3 meets MaxPageCount <= page, so the call
            // returns; a move already in progress also returns.
            if (IsMoving || MaxPageCount <= page)
            {
                return;
            }

            CurrentPage = page;

            await MoveToPage();
        }

        public async Task PreviousPage()
        {
            var page = CurrentPage - 1;

            if (IsMoving || page < 0)
            {
                return;
            }

            CurrentPage = page;

            await MoveToPage();
        }

        public void UpdateBackgroundImageSceneLoadingColor()
        {
            targetBackgroundImage.color = Color.black;
        }

        public void UpdateBackgroundImageDefaultColor()
        {
            targetBackgroundImage.color = backgroundImageDefaultColor;
        }

        //次のページへの処理
        private IEnumerator MoveToPage(bool isAnimation = true)
        {
            IsMoving = true;

            targetArtImageViewer.SetPaginationImages(CurrentPage, ScreenWidth, PaginationTime);

            // Each page sits one screen further left, e.g. page 2 at width 1920 ends at x -3840.
            var endPosX = -ScreenWidth * CurrentPage;
            if (isAnimation)
            {
                var startPosX = targetContainerRectTransform.localPosition.x;

                var delta = 0f;
                while (delta < 1)
                {
                    yield return null;

                    // delta grows by the frame time divided by PaginationTime, e.g. 0.5 s at 60
                    // fps takes about 30 steps; Lerp clamps any delta above 1 to the end position.
                    delta += Time.deltaTime / PaginationTime;

                    targetContainerRectTransform.localPosition = new Vector2(Mathf.Lerp(startPosX, endPosX, delta), 0);
                }
            }

            // Snapping to endPosX makes the final position exact and also covers the jump without
            // animation.
            targetContainerRectTransform.localPosition = new Vector2(endPosX, 0);

            //現在のページ数を体験者側に保存しておく
            Singleton<RuntimeDataManager>.Instance.CurrentSelectedPage = CurrentPage;

            targetArtImageViewer.DeactivateUnnecessaryImage();

            // The callback receives the viewer's wait time computed from PaginationTime; IsMoving
            // is cleared only after the callback returns.
            WaitSelectableImageAction(targetArtImageViewer.GetWaitTimeForSelectingImage(PaginationTime));

            IsMoving = false;
        }
    }
}
