/*
 * Handles pad, keyboard and mouse-wheel input for a paged gallery of art images and tracks which
 * image the cursor selects. Init stores callbacks from the owner for changing pages, listing
 * images, returning to the top scene and showing or moving the cursor, so it must run before any
 * handler fires. Selection is an index into ActiveSelectableArtImages, rebuilt by
 * UpdateActiveSelectableArtImages either directly or after the delay started by
 * WaitForSelectingImage. D-pad vertical input steps through that array with wrap-around, and
 * horizontal input searches by layout rectangles. A page move disables selection and hides the
 * cursor, awaits the owner's task, then refreshes the key guide and arrow buttons; selection stays
 * off until the next refresh.
 */
using Seldalia.AppCommon.AutoVisibility;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.MouseUI;
using Seldalia.AppCommon.RuntimeData;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Seldalia.AppCommon.Pagination
{
    public class PaginationArtImageInputViewer : ABaseUserInputViewer
    {
        /// <summary>
        /// Suffixes appended to CommonKeyGuideImagePath by GetKeyGuideImagePath, picked from where
        /// the current page sits between 0 and MaxPageCount - 1.
        /// </summary>
        private const string FirstPageKeyGuideImagePath = "_First";
        private const string MiddlePageKeyGuideImagePath = "_Middle";
        private const string LastPageKeyGuideImagePath = "_Last";

        /// <summary>
        /// Cursor visuals: alpha is zeroed when a page has no selectable image, IsClickable gates
        /// Submit, and it is hidden before every page move.
        /// </summary>
        [SerializeField] private UIAutoVisibility cursorUIAutoVisibility = default;

        //Inputの割り振り
        public override UserInputAction[] UserInputActionArray
        {
            get
            {
                // A new array is built on every read; each entry binds an action map and phase to
                // a handler, so Navigate feeds the base class's pad value on Performed and clears
                // it on Canceled.
                return new UserInputAction[] {
                    new UserInputAction(UserInputActionMap.Navigate, PressDpad, ActionType.Performed),
                    new UserInputAction(UserInputActionMap.Navigate, (x) => { ReleaseDpad();  }, ActionType.Canceled),
                    new UserInputAction(UserInputActionMap.Submit, CloseUpSelectionImage, ActionType.Started),
                    new UserInputAction(UserInputActionMap.KeyGuide, SwitchShowUserInputGuideView, ActionType.Started),
                    new UserInputAction(UserInputActionMap.Previous, MoveToPreviousPage, ActionType.Started),
                    new UserInputAction(UserInputActionMap.Next, MoveToNextPage, ActionType.Started),
                    new UserInputAction(UserInputActionMap.Cancel, TransitionToTopScene, ActionType.Started),
                    new UserInputAction(UserInputActionMap.ScrollWheel, ScrollPage, ActionType.Started),
                    new UserInputAction(UserInputActionMap.Any, ShowUI, ActionType.Started),
                };
            }
        }
        /// <summary>
        /// Set to true only by UpdateActiveSelectableArtImages after it finds at least one image,
        /// and reset by PrePageMoving; every reader of CurrentActiveArtImageIndex checks it first.
        /// </summary>
        private bool IsSelectable { get; set; } = false;

        /// <summary>
        /// Index into ActiveSelectableArtImages, not a page-wide sequence number; it is reset to 0
        /// on each successful refresh.
        /// </summary>
        private int CurrentActiveArtImageIndex { get; set; } = 0;

        /// <summary>
        /// Valid pages run from 0 to MaxPageCount - 1 and are compared with
        /// RuntimeDataManager.CurrentSelectedPage.
        /// </summary>
        private int MaxPageCount { get; set; } = 1;

        /// <summary>
        /// 現在選択可能な画像
        /// </summary>
        private LocalizedArtImage[] ActiveSelectableArtImages { get; set; }

        /// <summary>
        /// 直近の待機コルーチン
        /// </summary>
        private Coroutine WaitingCoroutine { get; set; }

        /// <summary>
        /// Awaited between PrePageMoving and PostPageMoving, so the guide and arrows refresh only
        /// once the page task completes.
        /// </summary>
        private Func<Task> NextPageAction { get; set; }

        private Func<Task> PreviousPageAction { get; set; }

        private Func<List<LocalizedArtImage>> GetArtImageListAction { get; set; }

        private Action TransitionToTopSceneAction { get; set; }

        private Action ShowCursorUIAction { get; set; }

        /// <summary>
        /// Receives the selected image's TargetPage and Sequence, not screen coordinates.
        /// </summary>
        private Action<int, int> MoveCursorUIAction { get; set; }

        /// <summary>
        /// 一定以上の長押しで連続して処理をする場合にtrue
        /// </summary>
        public override bool IsLongHoldInputProcess { get; } = true;

        /// <summary>
        /// 非アクティブ化
        /// </summary>
        public override void Inactive()
        {
            // After the base deactivation, the pad-driven display flag is reset so a page change
            // made with the D-pad does not leave the pad display on.
            base.Inactive();

            //Dpadでページ遷移して非アクティブになった時に、キーによる表示を切る。
            SingletonMonoBehaviour<UserInputManager>.Instance.ResetIsShowingByPad();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="nextPageAction">次のページに遷移するアクション</param>
        /// <param name="previousPageAction">戻るページに遷移するアクション</param>
        /// <param name="getArtImageListAction">表示中のArtImage一覧を取得するアクション</param>
        /// <param name="transitionToTopSceneAction">トップシーンに戻るアクション</param>
        /// <param name="showCursorUIAction">カーソルを表示するアクション</param>
        /// <param name="moveCursorUIAction">選択中の画像のページと順番を渡してカーソル位置を同期するためのアクション</param>
        /// <param name="maxPageCount">総ページ数</param>
        /// <param name="isShowGuide">キーガイドの表示モードを切り替えます。</param>
        public void Init(
            Func<Task> nextPageAction,
            Func<Task> previousPageAction,
            Func<List<LocalizedArtImage>> getArtImageListAction,
            Action transitionToTopSceneAction,
            Action showCursorUIAction,
            Action<int, int> moveCursorUIAction,
            int maxPageCount,
            bool isShowGuide)
        {
            // None of these delegates are null-checked, and the input handlers invoke them
            // directly.
            this.NextPageAction = nextPageAction;
            this.PreviousPageAction = previousPageAction;
            this.GetArtImageListAction = getArtImageListAction;
            this.TransitionToTopSceneAction = transitionToTopSceneAction;
            this.ShowCursorUIAction = showCursorUIAction;
            this.MoveCursorUIAction = moveCursorUIAction;
            this.MaxPageCount = maxPageCount;
            // true maps to NeedSupport and false to FullIfPadUsed; the scroll arrows are then set
            // up with the page count and this class's page-move methods.
            this.KeyGuideViewModeType = isShowGuide ? KeyGuideViewMode.NeedSupport : KeyGuideViewMode.FullIfPadUsed;

            //矢印UIの処理
            SingletonMonoBehaviour<MouseUIManager>.Instance.InitScrollButton(MaxPageCount, MoveToNextPage, MoveToPreviousPage);
        }

        /// <summary>
        /// IngameKeyGuideImageの表示に必要なImageのパスを追加して返す。
        /// </summary>
        /// <returns></returns>
        public override string GetKeyGuideImagePath()
        {
            // Example with MaxPageCount 5: page 0 gives "_First", pages 1–3 give "_Middle", page 4
            // gives "_Last". With MaxPageCount 1, page 0 matches the first branch, so it gets
            // "_First".
            var path = CommonKeyGuideImagePath;

            if (Singleton<RuntimeDataManager>.Instance.CurrentSelectedPage <= 0)
            {
                path += FirstPageKeyGuideImagePath;
            }
            else if (0 < Singleton<RuntimeDataManager>.Instance.CurrentSelectedPage && Singleton<RuntimeDataManager>.Instance.CurrentSelectedPage < (MaxPageCount - 1))
            {
                path += MiddlePageKeyGuideImagePath;
            }
            else if ((MaxPageCount - 1) <= Singleton<RuntimeDataManager>.Instance.CurrentSelectedPage)
            {
                path += LastPageKeyGuideImagePath;
            }

            return path;
        }

        /// <summary>
        /// Dpadの入力値を反映してカーソルを移動する
        /// </summary>
        protected override void ApplyDpadInputValue()
        {
            // The base class calls this hook with the stored D-pad value; both axes are applied in
            // a single call.
            MoveCursor();
        }

        /// <summary>
        /// 選択可能なLocalizedArtImageを更新
        /// </summary>
        public void UpdateActiveSelectableArtImages()
        {
            // Keeps only images whose GameObject is active and whose layout is selectable. The
            // order from the owner's list is kept, and vertical navigation follows that order.
            ActiveSelectableArtImages =
                GetArtImageListAction.Invoke()
                .Where(artImage =>
                    artImage.gameObject.activeSelf &&
                    artImage.TargetArtImageLayout.IsSelectable).ToArray();

            //一つも存在しない場合は処理を中断して、カーソルなどを隠す
            if (!ActiveSelectableArtImages.Any())
            {
                // The old index is left as is; this does no harm because every index user returns
                // early while IsSelectable is false.
                IsSelectable = false;
                // Alpha 0 makes the cursor invisible at once instead of going through Hide.
                cursorUIAutoVisibility.SetUIAlpha(0);

                Debug.Log("このページには選択可能な画像がありません。");
                return;
            }

            //一つでも存在する場合添字を戻して処理を進行
            CurrentActiveArtImageIndex = 0;
            // IsSelectable must be true before MoveCursorUI, which otherwise returns without
            // moving the cursor.
            IsSelectable = true;

            MoveCursorUI();
        }

        /// <summary>
        /// Padでのカーソル移動
        /// </summary>
        private void MoveCursor()
        {
            // Vertical input is applied first, so on a diagonal the horizontal search starts from
            // the index the vertical step may already have changed.
            var padValue = CurrentInputDpadValue;

            //垂直方向の入力
            MoveCursorInVertical(padValue.y);

            //水平方向の入力
            MoveCursorInHorizontal(padValue.x);
        }

        /// <summary>
        /// 上下入力時にカーソルを移動する
        /// </summary>
        /// <param name="verticalValue"></param>
        private void MoveCursorInVertical(float verticalValue)
        {
            // With zero or one image there is nowhere to move. The IsSelectable check also keeps a
            // null array from being read before the first refresh.
            if (!IsSelectable || ActiveSelectableArtImages.Length <= 1) return;

            var newSelectableArtImageIndex = CurrentActiveArtImageIndex;

            // Up steps backward through the array and down steps forward, both with wrap-around.
            // With 4 images, up from index 0 gives 3 and down from index 3 gives 0. A zero value
            // returns without moving the cursor UI.
            if (verticalValue > 0)
            {
                newSelectableArtImageIndex--;

                //添字が0未満になったら、末尾の画像に戻る
                if (newSelectableArtImageIndex < 0)
                {
                    newSelectableArtImageIndex = ActiveSelectableArtImages.Length - 1;
                }
            }
            else if (verticalValue < 0)
            {
                newSelectableArtImageIndex++;

                //添字が最大値を越えていたら、先頭の画像に戻る
                if (newSelectableArtImageIndex >= ActiveSelectableArtImages.Length)
                {
                    newSelectableArtImageIndex = 0;
                }
            }
            else
            {
                return;
            }

            CurrentActiveArtImageIndex = newSelectableArtImageIndex;

            //カーソルの移動
            MoveCursorUI();
        }

        /// <summary>
        /// 横入力時にカーソルを移動する
        /// </summary>
        /// <param name="horizontalValue"></param>
        private void MoveCursorInHorizontal(float horizontalValue)
        {
            if (!IsSelectable || ActiveSelectableArtImages.Length <= 1) return;

            // No horizontal input means no move; exact zero is the only value treated as idle.
            if (horizontalValue == 0) return;

            var newSelectableArtImageIndex = CurrentActiveArtImageIndex;
            // The selected image's rectangle is the reference for every candidate test and
            // distance below.
            var selectedImageRect = ActiveSelectableArtImages[CurrentActiveArtImageIndex].TargetArtImageLayout.LayoutRect;

            if (horizontalValue < 0)
            {
                //左側に同じ水平距離の画像が存在するか探す
                var selectLeftImageIndexIfExist =
                GetImageIndexOnLeft(selectedImageRect, contentPosition => GetDistanceOfImageSelectByLeftInput(selectedImageRect.x, contentPosition));

                //左側に無かったら右側から探索
                if (!selectLeftImageIndexIfExist.HasValue)
                {
                    // Fallback that wraps around. The candidate's left edge is subtracted from the
                    // selected right edge, which gives negative values, so the ascending sort
                    // picks the farthest right image. Example: selected right edge 200, candidates
                    // at 250 and 600 give −50 and −400, so 600 wins.
                    selectLeftImageIndexIfExist =
                    GetImageIndexOnRight(selectedImageRect, contentPosition => GetDistanceOfImageSelectByLeftInput(selectedImageRect.x + selectedImageRect.width, contentPosition));
                }

                //左右に画像が存在しなかったら、処理を抜ける
                if (!selectLeftImageIndexIfExist.HasValue) return;

                newSelectableArtImageIndex = selectLeftImageIndexIfExist.Value;
            }
            else
            {
                //右側に同じ水平距離の画像が存在するか探す
                var selectRightImageIndexIfExist =
                GetImageIndexOnRight(selectedImageRect, contentPosition => GetDistanceOfImageSelectByRightInput(selectedImageRect.x + selectedImageRect.width, contentPosition));

                //右側に無かったら左側から探索
                if (!selectRightImageIndexIfExist.HasValue)
                {
                    // Wrap-around fallback. The candidate's right edge minus the selected left
                    // edge is negative, so the farthest left image wins. Example: selected left
                    // edge 500, candidate right edges 100 and 400 give −400 and −100, so 100 wins.
                    selectRightImageIndexIfExist =
                    GetImageIndexOnLeft(selectedImageRect, contentPosition => GetDistanceOfImageSelectByRightInput(selectedImageRect.x, contentPosition));
                }

                //左右に画像が存在しなかったら、処理を抜ける
                if (!selectRightImageIndexIfExist.HasValue) return;

                newSelectableArtImageIndex = selectRightImageIndexIfExist.Value;
            }

            CurrentActiveArtImageIndex = newSelectableArtImageIndex;

            //カーソルの移動
            MoveCursorUI();
        }

        /// <summary>
        /// Pairs each image with its index so the result refers to ActiveSelectableArtImages. Among
        /// the wholly-left, vertically overlapping images, it keeps those with no other candidate
        /// above them in an overlapping column. The survivors are ordered by the caller's distance
        /// applied to each candidate's right edge. An empty result gives null.
        /// </summary>
        private int? GetImageIndexOnLeft(Rect selectedImageRect, Func<float, float> selectImageRangeCondition)
        {
            //左側に存在するArtImage
            var existLeftImageArray =
                ActiveSelectableArtImages
                .Select((content, index) => new { Content = content, Index = index })
                .Where(image => ExistOtherImageLeftSide(image.Content, selectedImageRect))
                .ToArray();

            //左側に存在する画像その物の配列
            var comparedArtImageArray = existLeftImageArray.Select(image => image.Content).ToArray();

            //左側に存在するArtImageで、上に他の画像が無い物から、右端までの距離が最も小さい画像を獲得する
            var selectLeftImageIndexIfExist = existLeftImageArray
                .Where(image => ExistOtherImageAbove(image.Content, comparedArtImageArray))
                .OrderBy(image => selectImageRangeCondition.Invoke(image.Content.TargetArtImageLayout.PositionX + image.Content.TargetArtImageLayout.Width))
                .FirstOrDefault();

            //該当する画像がない場合はnull
            return selectLeftImageIndexIfExist?.Index;
        }

        /// <summary>
        /// Mirrors GetImageIndexOnLeft for images wholly to the right, but passes each candidate's
        /// left edge to the distance function.
        /// </summary>
        private int? GetImageIndexOnRight(Rect selectedImageRect, Func<float, float> selectImageRangeCondition)
        {
            //右側に存在するArtImage
            var existRightImageArray =
                ActiveSelectableArtImages
                .Select((content, index) => new { Content = content, Index = index })
                .Where(image => ExistOtherImageRightSide(image.Content, selectedImageRect))
                .ToArray();

            //右側に存在する画像その物の配列
            var comparedArtImageArray = existRightImageArray.Select(image => image.Content).ToArray();

            //右側に存在するArtImageで、上に他の画像が無い物から、左端までの距離が最も小さい画像を獲得する
            var selectRightImageIndexIfExist =
                    existRightImageArray
                    .Where(image => ExistOtherImageAbove(image.Content, comparedArtImageArray))
                    .OrderBy(image => selectImageRangeCondition.Invoke(image.Content.TargetArtImageLayout.PositionX))
                    .FirstOrDefault();

            //該当する画像がない場合はnull
            return selectRightImageIndexIfExist?.Index;
        }

        /// <summary>
        /// 左入力時に対象画像までの距離を求める際に利用する。
        /// </summary>
        /// <param name="selectedImagePositionX"></param>
        /// <param name="targetImagePositionX"></param>
        /// <returns></returns>
        private float GetDistanceOfImageSelectByLeftInput(float selectedImagePositionX, float targetImagePositionX) => selectedImagePositionX - targetImagePositionX;

        /// <summary>
        /// 右入力時に対象画像までの距離を求める際に利用する。
        /// </summary>
        /// <param name="selectedImagePositionX"></param>
        /// <param name="targetImagePositionX"></param>
        /// <returns></returns>
        private float GetDistanceOfImageSelectByRightInput(float selectedImagePositionX, float targetImagePositionX) => targetImagePositionX - selectedImagePositionX;

        /// <summary>
        /// 対象画像が左側に存在しているか。
        /// </summary>
        private bool ExistOtherImageLeftSide(LocalizedArtImage targetArtImage, Rect selectedImageRect)
        => targetArtImage.TargetArtImageLayout.PositionX + targetArtImage.TargetArtImageLayout.Width < selectedImageRect.x &&
        ExistOtherImageHorizontally(targetArtImage, selectedImageRect);

        /// <summary>
        /// 対象画像が右側に存在しているか。
        /// </summary>
        private bool ExistOtherImageRightSide(LocalizedArtImage targetArtImage, Rect selectedImageRect)
        => targetArtImage.TargetArtImageLayout.PositionX > selectedImageRect.x + selectedImageRect.width &&
        ExistOtherImageHorizontally(targetArtImage, selectedImageRect);

        /// <summary>
        /// 水平方向で該当画像の一部または全部が選択画像のレンジ内に位置しているか。
        /// </summary>
        /// <param name="targetArtImage"></param>
        /// <param name="selectedImageRect"></param>
        /// <returns></returns>
        private bool ExistOtherImageHorizontally(LocalizedArtImage targetArtImage, Rect selectedImageRect)
        {
            // Y is treated as a top edge with the height extending downward, so the bottom is y -
            // height. Example: selected spans 200–300, target spans 50–250: 300 ≥ 50 and 200 ≤
            // 250, so they overlap. Touching edges also count.
            bool IsUpValueContainedInSelectedImageVerticalRange()
                => selectedImageRect.y >= targetArtImage.TargetArtImageLayout.PositionY - targetArtImage.TargetArtImageLayout.Height;

            bool IsDownValueContainedInSelectedImageVerticalRange()
                => selectedImageRect.y - selectedImageRect.height <= targetArtImage.TargetArtImageLayout.PositionY;

            //上下方向の範囲が選択画像の上下端の範囲と重なっているか
            if (IsUpValueContainedInSelectedImageVerticalRange() &&
            IsDownValueContainedInSelectedImageVerticalRange())
                return true;

            return false;
        }

        /// <summary>
        /// 水平方向でカーソル画像より上に存在している物が無いか。
        /// </summary>
        private bool ExistOtherImageAbove(LocalizedArtImage targetArtImage, LocalizedArtImage[] comparedArtImageArray)
        {
            // LayoutRect.y and PositionY are compared directly, so both are taken to be the same
            // top-edge coordinate.
            var targetImageRect = targetArtImage.TargetArtImageLayout.LayoutRect;

            // Another candidate blocks the target when its bottom is at or above the target's top
            // and their horizontal spans overlap or touch. The method returns true only when no
            // candidate blocks the target, which keeps the topmost image in each column.
            foreach (var comparedImage in comparedArtImageArray)
            {
                //同じ画像だったら処理を飛ばす
                if (comparedImage == targetArtImage) continue;

                //比較画像の下端が対象画像の上端より低い位置にある場合
                if (comparedImage.TargetArtImageLayout.PositionY - comparedImage.TargetArtImageLayout.Height < targetImageRect.y) continue;

                //比較画像の左端が対象画像の右端より右側にある場合
                if (comparedImage.TargetArtImageLayout.PositionX > targetImageRect.x + targetImageRect.width) continue;

                //比較画像の右端が対象画像の左端より左側にある場合
                if (comparedImage.TargetArtImageLayout.PositionX + comparedImage.TargetArtImageLayout.Width < targetImageRect.x) continue;

                return false;
            }

            return true;
        }

        /// <summary>
        /// 選択画像を大きく表示
        /// </summary>
        private void CloseUpSelectionImage(InputAction.CallbackContext context)
        {
            // Requires a refreshed selection; IsClickable is also checked so the cursor must be
            // settled before an image is enlarged.
            if (!IsSelectable) return;
            //カーソルが移動中なら操作を受け付けない
            if (!cursorUIAutoVisibility.IsClickable) return;

            // Valid because IsSelectable is true only after a refresh that set the index within
            // the array.
            ActiveSelectableArtImages[CurrentActiveArtImageIndex].CloseUpArtImage();
        }

        /// <summary>
        /// 次のページに移動
        /// </summary>
        private void MoveToNextPage(InputAction.CallbackContext context)
        {
            MoveToNextPage();
        }

        /// <summary>
        /// 前のページに移動
        /// </summary>
        private void MoveToPreviousPage(InputAction.CallbackContext context)
        {
            MoveToPreviousPage();
        }

        /// <summary>
        /// ページ遷移ボタンのスクロール
        /// </summary>
        private void ScrollPage(InputAction.CallbackContext context)
        {
            // Wheel up goes to the previous page and wheel down to the next; a zero y value is
            // ignored.
            var inputScrollDelta = context.ReadValue<Vector2>();

            if (inputScrollDelta.y > 0)
            {
                MoveToPreviousPage(context);
            }
            else if (inputScrollDelta.y < 0)
            {
                MoveToNextPage(context);
            }
        }

        /// <summary>
        /// UI表示
        /// </summary>
        private void ShowUI(InputAction.CallbackContext context)
        {
            //キーガイドを表示
            SingletonMonoBehaviour<UserInputManager>.Instance.ShowUserInputGuideView();

            // The key guide is shown on any input, but the cursor is shown only when the page has
            // a selectable image.
            if (!IsSelectable) return;

            ShowCursorUIAction.Invoke();
        }

        /// <summary>
        /// 故郷（トップ）に帰る処理
        /// </summary>
        private void TransitionToTopScene(InputAction.CallbackContext context)
        {
            TransitionToTopSceneAction.Invoke();
        }


        /// <summary>
        /// キーガイドの表示状態を反転
        /// </summary>
        private void SwitchShowUserInputGuideView(InputAction.CallbackContext context)
        {
            SingletonMonoBehaviour<UserInputManager>.Instance.SwitchShowUserInputGuideView();
        }

        /// <summary>
        /// ページを左に、右に送る場合の、事前の共通処理
        /// </summary>
        private void PrePageMoving()
        {
            // Selection is disabled so D-pad, Submit and ShowUI do not act on the outgoing page's
            // images. PostPageMoving does not turn it back on; a later refresh does.
            IsSelectable = false;
            //カーソルを隠す
            if (cursorUIAutoVisibility.IsShowing) cursorUIAutoVisibility.Hide();
        }
        /// <summary>
        /// ページを左に、右に送る場合の、事後の共通処理
        /// </summary>
        private void PostPageMoving()
        {
            //キーガイドの表示を更新
            SingletonMonoBehaviour<UserInputManager>.Instance.UpdateUserInputGuideView();
            //矢印UIの更新
            SingletonMonoBehaviour<MouseUIManager>.Instance.UpdateValidScrollButton();
        }

        /// <summary>
        /// 選択中の画像の位置へカーソルを移動する
        /// </summary>
        private void MoveCursorUI()
        {
            // Without a selection the index may be stale or the array empty.
            if (!IsSelectable) return;

            // Passes both values from the same selected image's layout to the owner's cursor
            // callback.
            MoveCursorUIAction(ActiveSelectableArtImages[CurrentActiveArtImageIndex].TargetArtImageLayout.TargetPage, ActiveSelectableArtImages[CurrentActiveArtImageIndex].TargetArtImageLayout.Sequence);
        }

        /// <summary>
        /// 次のページに移動
        /// </summary>
        private async void MoveToNextPage()
        {
            //現在のページが最大ページだったら処理を抜ける
            if (Singleton<RuntimeDataManager>.Instance.CurrentSelectedPage == MaxPageCount - 1) return;

            // async void: the page check runs first, then the cursor is hidden before the owner's
            // task swaps images. The guide and arrows update only after the await, so they reflect
            // the new page. Exceptions from the task do not reach the caller.
            PrePageMoving();
            await NextPageAction();
            PostPageMoving();
        }

        /// <summary>
        /// 前のページに移動
        /// </summary>
        private async void MoveToPreviousPage()
        {
            //現在のページが0だったら処理を抜ける
            if (Singleton<RuntimeDataManager>.Instance.CurrentSelectedPage == 0) return;

            // Same sequence as MoveToNextPage, but page 0 is the boundary and PreviousPageAction
            // is awaited.
            PrePageMoving();
            await PreviousPageAction();
            PostPageMoving();
        }

        /// <summary>
        /// 画像が選択可能になるまで待機する処理
        /// </summary>
        /// <param name="waitTime"></param>
        public void WaitForSelectingImage(float waitTime)
        {
            //直近の待機コルーチンを中断
            if (WaitingCoroutine != null)
            {
                // Stopping the pending wait means only the latest request triggers a refresh;
                // calls repeated within the delay keep restarting the timer.
                StopCoroutine(WaitingCoroutine);
                WaitingCoroutine = null;
            }

            //待機コルーチンを新たに開始して保持
            WaitingCoroutine = StartCoroutine(WaitingForSelectingImage(waitTime));
        }

        private IEnumerator WaitingForSelectingImage(float waitTime)
        {
            // WaitForSeconds uses scaled time, so a time scale of 0 would hold the refresh.
            yield return new WaitForSeconds(waitTime);
            // Re-reads the image list and re-enables selection if the page has any selectable
            // image.
            UpdateActiveSelectableArtImages();

            //コルーチン終了を登録
            WaitingCoroutine = null;
            yield break;
        }

        /// <summary>
        /// 選択可能な画像があるか
        /// </summary>
        /// <returns></returns>
        public bool IsSelectableArtImage()
        {
            // Reflects the last refresh; it is false during a page move until the next refresh
            // finishes.
            return IsSelectable;
        }
    }
}
