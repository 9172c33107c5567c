/*
 * Shows one localized art gallery image. SetArtImage sizes it through PaginationAdjustedArtImage
 * and loads its sprite from a sprite atlas chosen by page and category. The full overload also
 * schedules when the image becomes clickable and fades it in after a delay. Loading is async void,
 * so IsLoading is the only sign that a load is still running. Pointer events report the image's
 * page and sequence to callbacks from Init, and a click passes them to the close-up callback from
 * the last full SetArtImage.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.Fade;
using Seldalia.AppCommon.Pagination;
using Seldalia.AppCommon.System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.U2D;

namespace Seldalia.AppCommon.Localize
{
    /// <summary>
    /// アートギャラリーの画面のローカライズ画像を制御するコンポーネント
    /// </summary>
    [RequireComponent(typeof(UIFadeController))]
    public class LocalizedArtImage : ALocalizedImage, IPointerEnterHandler, IPointerExitHandler, IUpdateSelectedHandler
    {
        [SerializeField]
        private PaginationAdjustedArtImage targetAdjustedArtImage;

        [SerializeField]
        private UIFadeController targetUIFadeController;

        [SerializeField]
        private Button uiButton;
        
        /// <summary>
        /// 現在の画像のレイアウトの情報
        /// </summary>
        public PaginationArtImageLayout TargetArtImageLayout { get; private set; }

        /// <summary>
        /// 画像が読み込みの処理中かどうかを返すプロパティ
        /// </summary>
        public bool IsLoading { get; private set; } = false;

        private Action<int, int> CloseUpAction { get; set; }

        /// <summary>
        /// Handle of the pending delay-before-clickable coroutine, kept so the next SetArtImage can
        /// stop it.
        /// </summary>
        private Coroutine WaitingCoroutine { get; set; }

        private Action<int, int> MouseSelectCursorUIAction { get; set; }

        private Action MouseUpdateSelectedCursorUIAction { get; set; }

        private Action MouseExitCursorUIAction { get; set; }

        /// <summary>
        /// コンポーネント初期化メソッド
        /// </summary>
        protected override void Reset()
        {
            // Reset runs in the editor when the component is added or reset, and fills both
            // references from the same GameObject.
            base.Reset();
            targetAdjustedArtImage = GetComponent<PaginationAdjustedArtImage>();
            targetUIFadeController = GetComponent<UIFadeController>();
        }

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        /// <param name="mouseSelectCursorUIAction">カーソルの移動を制御するメソッドを取得</param>
        /// <param name="mouseUpdateSelectedCursorUIAction">カーソルの移動を制御するメソッドを取得</param>
        /// <param name="mouseExitCursorUIAction">カーソルを画像から離すときに、カーソル移動を制御するメソッドを取得</param>
        public void Init(
            Action<int, int> mouseSelectCursorUIAction,
            Action mouseUpdateSelectedCursorUIAction,
            Action mouseExitCursorUIAction)
        {
            SetSelectEvent(mouseSelectCursorUIAction);
            SetUpdateSelectedEvent(mouseUpdateSelectedCursorUIAction);
            SetExitEvent(mouseExitCursorUIAction);
            SetClickEvent();
        }

        /// <summary>
        /// This overload only resizes and loads; it leaves CloseUpAction, clickability and alpha as
        /// they were.
        /// </summary>
        public void SetArtImage(PaginationArtImageLayout localizeLayout)
        {
            targetAdjustedArtImage.AdjustImage(localizeLayout);
            LoadLocalizedImage(localizeLayout);
        }

        /// <summary>
        /// 画像を設定するメソッド
        /// </summary>
        /// <param name="localizeLayout">画像のレイアウトの情報</param>
        /// <param name="screenWidth">画面幅</param>
        /// <param name="closeUpAction">画像を拡大するメソッドを取得</param>
        /// <param name="waitSelectableTime">選択可能になるまでの時間</param>
        /// <param name="paginationTime">ページが変更されてから表示されるまでの時間</param>
        public void SetArtImage(PaginationArtImageLayout localizeLayout, float screenWidth, Action<int, int> closeUpAction, float waitSelectableTime = 0, float paginationTime = 0)
        {
            CloseUpAction = closeUpAction;
            targetAdjustedArtImage.AdjustImage(localizeLayout, screenWidth);
            LoadLocalizedImage(localizeLayout);
            // Clickability and fade-in run on separate timers: waitSelectableTime for one, the
            // layout's wait plus paginationTime for the other.
            SetImageSelectable(localizeLayout.IsSelectable, waitSelectableTime);
            StartCoroutine(FadeInArtImage(localizeLayout, paginationTime));
        }

        /// <summary>
        /// 拡大画面を表示するメソッド
        /// </summary>
        public void CloseUpArtImage()
        {
            // Page and sequence identify which image to enlarge; CloseUpAction is set only by the
            // full SetArtImage overload.
            CloseUpAction.Invoke(TargetArtImageLayout.TargetPage,
                TargetArtImageLayout.Sequence);
        }

        /// <summary>
        /// asyncを使用して画像の読み込み処理を行うメソッド
        /// </summary>
        /// <param name="imagelayout">対象の画像のレイアウト情報</param>
        private async void LoadLocalizedImage(PaginationArtImageLayout imagelayout)
        {
            // Compares layout references, so only the same layout object with a sprite already
            // shown is skipped; an equal but separate layout object reloads.
            if (imagelayout == TargetArtImageLayout && targetImage.sprite != null)
            {
                Debug.LogFormat("同じデータのため、読み込み処理は行わない:{0}", imagelayout.SpriteName);
                return;
            }

            if (TargetArtImageLayout != null)
            {
                // Releases the previous layout's asset through the inherited method before
                // switching layouts.
                RemoveLoadedAsset();
            }

            TargetArtImageLayout = imagelayout;

            // Brackets the awaited load, so IsLoading is true from here until the sprite has been
            // set.
            IsLoading = true;
            await SetLocalizeImageContent();
            IsLoading = false;
        }

        /// <summary>
        /// 画像読み込みに使用するアセットバンドルのパスを取得するメソッド
        /// </summary>
        /// <returns>画像読み込みに使用するアセットバンドルのパス</returns>
        protected override string GetLocalizeContentFilePath()
        {
            // The atlas path depends only on page and category, so images that share both load the
            // same atlas.
            return AssetPathManager.Instance.GetSpriteAtlasPath(TargetArtImageLayout.TargetPage, TargetArtImageLayout.TargetImageCategory);
        }

        /// <summary>
        /// 画像読み込み処理に使用する画像のスプライトアトラスをアセットバンドルから読み込むメソッド
        /// </summary>
        /// <param name="path">画像のスプライトアトラスのアセットバンドルのパス</param>
        /// <returns>取得した画像のスプライトアトラス</returns>
        protected override async Task<Sprite> LoadLocalizeContent(string path)
        {
            // Uses the inherited cancellation token source, so the load can be cancelled through
            // it.
            var spriteAtlas = await AssetLoadManager.Instance.LoadAsset<SpriteAtlas>(path, CancelTokenSource.Token);
            // A null atlas gives a null sprite instead of throwing on GetSprite.
            return (spriteAtlas != null) ? spriteAtlas.GetSprite(TargetArtImageLayout.SpriteName) : null;
        }

        /// <summary>
        /// クリックによって、画像に対して命令を与えるメソッド
        /// </summary>
        private void SetClickEvent()
        {
            // Works without a button assigned; each Init call adds another click listener.
            uiButton?.onClick.AddListener(CloseUpArtImage);
        }

        /// <summary>
        /// カーソル移動をマウス入力で制御するメソッドをセットするメソッド
        /// </summary>
        /// <param name="selectAction">カーソル移動を実装したメソッド</param>
        private void SetSelectEvent(Action<int, int> selectAction)
        {
            MouseSelectCursorUIAction = selectAction;
        }
        
        /// <summary>
        /// カーソル移動をマウス入力で制御するメソッドをセットするメソッド
        /// </summary>
        /// <param name="updateSelectedAction">カーソル移動を実装したメソッド</param>
        private void SetUpdateSelectedEvent(Action updateSelectedAction)
        {
            MouseUpdateSelectedCursorUIAction = updateSelectedAction;
        }

        /// <summary>
        /// カーソルを画像から離したときに、カーソル移動をマウス入力で制御するメソッドをセットするメソッド
        /// </summary>
        /// <param name="exitAction">カーソル移動を実装したメソッド</param>
        private void SetExitEvent(Action exitAction)
        {
            MouseExitCursorUIAction = exitAction;
        }

        private void SetEnableUpdateSelectedEvent(bool isEnable)
        {
            // Making this object the EventSystem's selection lets it receive OnUpdateSelected
            // every frame while the pointer is over it; clearing the selection on exit stops that.
            EventSystem.current.SetSelectedGameObject(isEnable ? gameObject : null);
        }

        /// <summary>
        /// 画像をフェードインさせるメソッド
        /// </summary>
        /// <param name="imagelayout">対象の画像のレイアウト情報</param>
        /// <param name="paginationTime">ページが変更されてから表示されるまでの時間</param>
        private IEnumerator FadeInArtImage(PaginationArtImageLayout imagelayout, float paginationTime)
        {
            // Hidden at once, even if shown before, so the image stays invisible during the wait.
            targetUIFadeController.SetUIAlpha(0);

            // paginationTime is added only when the layout has a wait or a fade: WaitTime 0.2,
            // FadeTime 0.3 and pagination 0.5 give 0.7, while WaitTime 0 and FadeTime 0 give 0 and
            // the image appears at once.
            var waitTime = (imagelayout.WaitTime + imagelayout.FadeTime) > 0
                ? imagelayout.WaitTime + paginationTime : imagelayout.WaitTime;
            
            Debug.LogFormat("{0}の待ち時間：{1}", imagelayout.SpriteName, waitTime);
            yield return new WaitForSeconds(waitTime);
            
            Debug.LogFormat("{0}のフェード時間：{1}", imagelayout.SpriteName, imagelayout.FadeTime);
            // A FadeTime of 0 makes FadeIn set the end alpha in the same frame.
            yield return targetUIFadeController.FadeIn(imagelayout.FadeTime);
            Debug.LogFormat("{0}のフェード時間終了", imagelayout.SpriteName);
        }

        private void SetImageSelectable(bool isSelectable, float waitTime)
        {
            // Unclickable from the start of every call, even for a selectable image, until its
            // delay ends.
            targetImage.raycastTarget = false;

            if (WaitingCoroutine != null)
            {
                // Stops an earlier timer so it cannot make the new layout clickable too early.
                StopCoroutine(WaitingCoroutine);
                WaitingCoroutine = null;
            }

            if (!isSelectable)
            {
                // A non-selectable image keeps raycastTarget false, so it gets no pointer events
                // through its Image.
                return;
            }

            WaitingCoroutine = StartCoroutine(WaitingForSelectingImage(waitTime));
        }

        private IEnumerator WaitingForSelectingImage(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            targetImage.raycastTarget = true;
            // Clears the handle so the next call does not try to stop a coroutine that has already
            // finished.
            WaitingCoroutine = null;
        }

        /// <summary>
        /// PointerEnterイベント(マウスでポインタが要素上に入ったときのイベント)実行時に、カーソル移動を制御するメソッド
        /// </summary>
        public void OnPointerEnter(PointerEventData pointerEventData)
        {
            // Reports the image's page and sequence, then selects this object so per-frame update
            // events start.
            MouseSelectCursorUIAction?.Invoke(TargetArtImageLayout.TargetPage,
                TargetArtImageLayout.Sequence);
            SetEnableUpdateSelectedEvent(true);
        }
        
        public void OnUpdateSelected(BaseEventData data)
        {
            // Fires every frame while this object is selected, i.e. between pointer enter and
            // exit.
            MouseUpdateSelectedCursorUIAction?.Invoke();
        }

        /// <summary>
        /// カーソルを画像から離したとき、カーソル移動を制御するメソッド
        /// </summary>
        public void OnPointerExit(PointerEventData pointerEventData)
        {
            MouseExitCursorUIAction?.Invoke();
            // Clearing the selection ends the per-frame OnUpdateSelected calls.
            SetEnableUpdateSelectedEvent(false);
        }
    }
}
