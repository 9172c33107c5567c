/*
 * Builds, reuses and hides the art images on a paging screen. Init stores the cursor callbacks and
 * the layout list, and passes the list on to the close-up viewer. SetPaginationImages picks the
 * layouts for the current page and for the pages just before and after it. Layouts that an active
 * image already shows are left as they are. Background layouts rotate through a fixed set of spare
 * images. Every other layout goes to an idle image or to a newly instantiated one.
 * DeactivateUnnecessaryImage later hides anything not on the runtime's current page, and
 * WaitLoadingPaginationImages lets a coroutine wait until no image is still loading.
 */
using Seldalia.AppCommon.RuntimeData;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.MouseUI;
using Seldalia.AppCommon.UserInput;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Seldalia.AppCommon.Pagination
{
    /// <summary>
    /// ページングの作品UI全体を管理するクラス
    /// </summary>
    public class PaginationArtImageViewer : MonoBehaviour
    {
        /// <summary>
        /// アートイメージを配置する親オブジェクトのTransform
        /// </summary>
        [SerializeField]
        private Transform targetContainerTransform;

        /// <summary>
        /// アートイメージのプレハブ
        /// </summary>
        [SerializeField]
        private LocalizedArtImage targetArtImagePrefab;

        /// <summary>
        /// 作品拡大UIを管理するクラス
        /// </summary>
        [SerializeField]
        private PaginationCloseUpViewer targetCloseUpViewer;

        /// <summary>
        /// 背景を切り替えるためのスペアのアートイメージ配列
        /// </summary>
        [SerializeField]
        private LocalizedArtImage[] backgroundArtImages;

        /// <summary>
        /// アートイメージ
        /// </summary>
        public List<LocalizedArtImage> ArtImages { get; private set; } = new List<LocalizedArtImage>();

        /// <summary>
        /// 現在、画面に表示している背景画像を扱う配列の添え字
        /// </summary>
        private int ShowingBackgroundArtIndex { get; set; }

        /// <summary>
        /// カーソルUIの動きのアクション
        /// </summary>
        private Action<int, int> MouseSelectCursorUIAction { get; set; }

        /// <summary>
        /// マウス更新中でカーソルUIの動きのアクション
        /// </summary>
        private Action MouseUpdateSelectedCursorUIAction { get; set; }

        /// <summary>
        /// マウスでカーソルUIの動きのアクション
        /// </summary>
        private Action MouseExitCursorUIAction { get; set; }

        /// <summary>
        /// このページングに該当する作品の画像データ
        /// </summary>
        private PaginationArtImageLayout[] TargetArtImageLayoutArray { get; set; }

        /// <summary>
        /// 表示または先行読み込みの対象にするべきイメージのデータ
        ///
        /// 該当ページ以外で読み込みが指定されたものも含まれる
        /// </summary>
        private PaginationArtImageLayout[] TargetPageArtImageLayoutArray { get; set; }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="mouseSelectCursorUIAction">カーソルのUI情報</param>
        /// <param name="mouseUpdateSelectedCursorUIAction">マウス更新中でカーソルUIの動きのアクション</param>
        /// <param name="mouseExitCursorUIAction">マウスでカーソルUIの動きのアクション</param>
        /// <param name="targetArtImageLayoutArray">アートイメージのデータ配列</param>
        /// <param name="isSelectableArtImageAction">作品UIを選択をマウスで可能にするか</param>
        public void Init(Action<int, int> mouseSelectCursorUIAction, Action mouseUpdateSelectedCursorUIAction, Action mouseExitCursorUIAction, PaginationArtImageLayout[] targetArtImageLayoutArray, Func<bool> isSelectableArtImageAction)
        {
            // The three cursor callbacks are kept so they can be handed to each image instantiated
            // later, so Init must run before SetPaginationImages.
            MouseSelectCursorUIAction = mouseSelectCursorUIAction;
            MouseUpdateSelectedCursorUIAction = mouseUpdateSelectedCursorUIAction;
            MouseExitCursorUIAction = mouseExitCursorUIAction;
            TargetArtImageLayoutArray = targetArtImageLayoutArray;
            // The close-up viewer gets the same layout array, because its ShowCloseUpImage is
            // passed to every image as the callback to run when that image is chosen.
            targetCloseUpViewer.Init(isSelectableArtImageAction, targetArtImageLayoutArray);

        }

        /// <summary>
        /// ページングイメージの更新処理
        /// </summary>
        /// <param name="targetPage">選択ページ</param>
        /// <param name="screenWidth">スクリーンイメージの縦</param>
        /// <param name="paginationTime">ページ送りにかかる時間</param>
        public void SetPaginationImages(int targetPage, float screenWidth, float paginationTime)
        {
            // 対象ページのアートイメージの表示、非表示
            var showTargetPageArtImageLayoutArray = TargetArtImageLayoutArray.Where(imageLayout => IsShowPaginationArtImage(imageLayout, targetPage)).ToArray();

            // 前後ページのアートイメージの先行読込
            var loadPageArtImageLayoutArray = TargetArtImageLayoutArray.Where(imageLayout => IsLoadPaginationArtImage(imageLayout, targetPage)).ToArray();

            // 該当ページを表示、または画像を読み込まないといけないもの
            TargetPageArtImageLayoutArray = showTargetPageArtImageLayoutArray.Concat(loadPageArtImageLayoutArray).ToArray();
            // Active images holding a layout are keyed by that layout so the loop can skip layouts
            // already on screen. The next two queries collect images whose layout falls in the
            // three-page window, and then the leftover images that may be reassigned. Each layout
            // may be held by at most one active image, since ToDictionary rejects duplicate keys.
            var targetPagePaginationArtImageDictionary = ArtImages.Concat(backgroundArtImages).Where(artImage => artImage.gameObject.activeSelf && artImage.TargetArtImageLayout != null).ToDictionary(artImage => artImage.TargetArtImageLayout, artImage => artImage);

            // 現在、ページングに表示中のもの
            var showingPaginationArtImageDictionary = ArtImages.Where(artImage => IsLoadPaginationArtImage(artImage.TargetArtImageLayout, targetPage) || IsShowPaginationArtImage(artImage.TargetArtImageLayout, targetPage)).ToDictionary(artImage => artImage.TargetArtImageLayout, artImage => artImage);

            // 現在、ページング以外で表示中のもの
            var unTargetArtImages = ArtImages.Except(targetPagePaginationArtImageDictionary.Values).Except(showingPaginationArtImageDictionary.Values).ToArray();

            // 対象ページのアートイメージの表示、非表示
            int index = 0;
            // Current-page layouts come before neighbour-page layouts in this array, so the
            // current page claims idle images first.
            foreach (var targetPageArtImageLayout in TargetPageArtImageLayoutArray)
            {
                // 該当ページにすでに反映されている画像の場合はスルー
                if (targetPagePaginationArtImageDictionary.ContainsKey(targetPageArtImageLayout))
                {
                    // An active image already shows this layout, so it keeps its sprite and timing
                    // instead of being set again.
                    continue;
                }

                // This is only assigned in the non-background branch; backgrounds always use the
                // spare array.
                LocalizedArtImage targetArtImage;

                // 非表示のイメージで対象画像が無い場合は、新規に作成
                if (targetPageArtImageLayout.TargetImageCategory == ImageCategory.Background)
                {
                    // Looks for a spare background that already holds this layout, for example one
                    // left inactive from an earlier visit, so its sprite can be shown again in the
                    // same slot.
                    int? arrayIndex = backgroundArtImages.Select((image, index) => new { Content = image, Index = index }).FirstOrDefault(data => data.Content.TargetArtImageLayout == targetPageArtImageLayout)?.Index;

        
                    if (arrayIndex != null)
                    {
                        // Jumping to that slot reuses it; with no match, the slot after the one
                        // used last is overwritten.
                        ShowingBackgroundArtIndex = (int)arrayIndex;
          
                    }

                    // Example with three spares: a background drawn in slot 2 moves the index to
                    // 0, so the next background goes into slot 0 and leaves slot 2 untouched.
                    backgroundArtImages[ShowingBackgroundArtIndex].gameObject.SetActive(true);
                    // GetWaitTimeForSelectingImage reads TargetPageArtImageLayoutArray, so that
                    // property has to be assigned earlier in this method, as it is.
                    backgroundArtImages[ShowingBackgroundArtIndex].SetArtImage(targetPageArtImageLayout, screenWidth, targetCloseUpViewer.ShowCloseUpImage, GetWaitTimeForSelectingImage(paginationTime), paginationTime);
                    ShowingBackgroundArtIndex = (ShowingBackgroundArtIndex + 1) % backgroundArtImages.Length;
                }
                else
                {
                    // An inactive image that still holds this layout is found here and is reused
                    // without picking a new one.
                    if (!showingPaginationArtImageDictionary.TryGetValue(targetPageArtImageLayout, out targetArtImage))
                    {
                        // Otherwise the next leftover image is taken, and index moves forward so
                        // each leftover is handed out only once per call.
                        if (index < unTargetArtImages.Length)
                        {
                            targetArtImage = unTargetArtImages[index];
                            index++;
                        }
                        else
                        {
                            // When no leftovers remain, a new instance is created under the
                            // container. It gets the stored cursor callbacks and is added to
                            // ArtImages, so later calls can reuse it; this list only grows.
                            targetArtImage = Instantiate(targetArtImagePrefab, targetContainerTransform);
                            targetArtImage.Init(
                                MouseSelectCursorUIAction,
                                MouseUpdateSelectedCursorUIAction,
                                MouseExitCursorUIAction);
                            ArtImages.Add(targetArtImage);
                        }
                    }

                    // The object is activated before SetArtImage so that the image is visible when
                    // it is set.
                    targetArtImage.gameObject.SetActive(true);
                    targetArtImage.SetArtImage(targetPageArtImageLayout, screenWidth, targetCloseUpViewer.ShowCloseUpImage, GetWaitTimeForSelectingImage(paginationTime), paginationTime);
                }
            }
        }

        /// <summary>
        /// 必要なくなったアートイメージを非表示にする処理
        ///
        /// 表示転換時、フェードアウトの邪魔をしたりする
        /// </summary>
        public void DeactivateUnnecessaryImage()
        {
            // Every paging image whose layout page differs from the runtime's current page is
            // turned off, including the preloaded neighbours. Those come back through the
            // dictionary lookup in the next SetPaginationImages.
            foreach (var artImage in ArtImages)
            {
                var page = artImage.TargetArtImageLayout?.TargetPage;
                var currentPage = RuntimeDataManager.Instance.CurrentSelectedPage;
                if (page != currentPage)
                {
                    artImage.gameObject.SetActive(false);
                }
            }

            // Spare backgrounds are checked the same way, which leaves only the background of the
            // current page active.
            foreach (var artBackgroundImage in backgroundArtImages)
            {
                var page = artBackgroundImage.TargetArtImageLayout?.TargetPage;
                var currentPage = RuntimeDataManager.Instance.CurrentSelectedPage;
                if (page != currentPage)
                {
                    artBackgroundImage.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// ページングイメージが表示対象にするべきかどうか
        /// </summary>
        /// <param name="artImageLayout">アートデータ</param>
        /// <param name="targetPage">ページ</param>
        /// <returns>表示対象にするべきかどうか</returns>
        private bool IsShowPaginationArtImage(PaginationArtImageLayout artImageLayout, int targetPage)
        {
            // A layout counts only once its sprite has been generated, so layouts not yet
            // generated are neither shown nor preloaded.
            return targetPage == artImageLayout.TargetPage &&
                   artImageLayout.IsGeneratedSprite;
        }

        /// <summary>
        /// ページングイメージが先行読み込みをすべきかどうか
        /// </summary>
        /// <param name="artImageLayout">アートデータ</param>
        /// <param name="targetPage">ページ</param>
        /// <returns>先行読み込みをするべきかどうか</returns>
        private bool IsLoadPaginationArtImage(PaginationArtImageLayout artImageLayout, int targetPage)
        {
            // Example: targetPage 3 preloads layouts on pages 2 and 4. Page 3 itself is excluded,
            // so the shown and preloaded lists in SetPaginationImages never overlap.
            return ((targetPage - 1) == artImageLayout.TargetPage ||
                   artImageLayout.TargetPage == (targetPage + 1)) &&
                   artImageLayout.IsGeneratedSprite;
        }
        /// <summary>
        /// アートイメージを作り終わるのに最大どれくらいの時間を要するか
        /// </summary>
        /// <returns>アートイメージを作り終わるのに最大どれくらいの時間を要するか</returns>
        /// <param name="paginationTime">ページングにかかる時間</param>
        public float GetWaitTimeForSelectingImage(float paginationTime)
        {
            // This takes the longest wait-plus-fade in the current window and needs at least one
            // layout there, since Max of an empty sequence throws. Example: WaitTime 0.5 and
            // FadeTime 1.0 give 1.5, and with paginationTime 0.8 the result is 2.3. A maximum of
            // zero or less is returned without adding the paging time.
            var totalTime = TargetPageArtImageLayoutArray.Max(image => image.WaitTime + image.FadeTime);
            return totalTime <= 0 ? totalTime : (totalTime + paginationTime);
        }

        /// <summary>
        /// ローディング画像待ち
        /// </summary>
        /// <returns>ローディング画像待ち</returns>
        public IEnumerator WaitLoadingPaginationImages()
        {
            // The condition is re-checked every frame and covers both the paging images and the
            // spare backgrounds.
            yield return new WaitWhile(
                () => ArtImages.Any(image => image.IsLoading) || backgroundArtImages.Any(backimage => backimage.IsLoading));
        }
    }
}
