/*
 * Routes Input System events to one model at a time and shows that model's key guide. Init binds
 * the started, performed and canceled events of each named action to ReceiveInput, which hands
 * each event to the top model of a stack reordered by EnableUserInputAction and
 * DisableUserInputAction. A counter from DisableInputViewer pauses both routing and the guide.
 * Visibility depends on IsShowingGuide, the top model's KeyGuideViewMode and, for FullIfPadUsed,
 * gamepad use. Every change ends in UpdateUserInputGuideView.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Seldalia.AppCommon.AutoVisibility;
using Seldalia.AppCommon.System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Seldalia.AppCommon.UserInput
{
    /// <summary>
    /// Input Systemの入力をスタックの一番上のモデルにだけ渡し、そのモデルのキーガイドを表示するマネージャー
    /// </summary>
    public class UserInputManager : SingletonMonoBehaviourWithCanvas<UserInputManager>
    {
        /// <summary>
        /// UserInputActionMapの名前のアクションを持つアセット
        /// </summary>
        [SerializeField]
        private InputActionAsset inputActionAsset;

        [SerializeField]
        private Image keyGuideImage;

        [SerializeField]
        private UIAutoVisibility keyGuideVisibility;

        /// <summary>
        /// 最後の入力がゲームパッドからか
        /// </summary>
        public bool IsUsingGamepad { get; private set; }

        private CustomStack<IUserInputActionModel> UserInputActionModelStack { get; } = new CustomStack<IUserInputActionModel>();

        /// <summary>
        /// 0より大きい間は入力を止め、キーガイドを隠す
        /// </summary>
        private int DisableInputViewerCount { get; set; }

        private bool IsShowingGuide { get; set; }

        private bool IsShowingByPad { get; set; }

        private bool IsMouseMoved { get; set; }

        private Vector3 PreviousMousePosition { get; set; }

        private InputKeyGuideSpriteAtlasLoader KeyGuideSpriteAtlasLoader { get; } = new InputKeyGuideSpriteAtlasLoader();

        private IUserInputActionModel TopModel => UserInputActionModelStack.LastOrDefault();

        protected override void Init()
        {
            // Seeded here so the first Update does not count the starting position as a mouse
            // move.
            PreviousMousePosition = Input.mousePosition;

            foreach (UserInputActionMap actionMap in Enum.GetValues(typeof(UserInputActionMap)))
            {
                // Any has no action of its own; ReceiveInput matches it against other actions'
                // Started events.
                if (actionMap == UserInputActionMap.Any)
                {
                    continue;
                }

                // FindAction gives null for a name the asset lacks, and the += below would then
                // throw.
                var inputAction = inputActionAsset.FindAction(actionMap.ToString());
                // The foreach variable is fresh on each pass, so each lambda keeps its own
                // actionMap.
                inputAction.started += context => ReceiveInput(actionMap, ActionType.Started, context);
                inputAction.performed += context => ReceiveInput(actionMap, ActionType.Performed, context);
                inputAction.canceled += context => ReceiveInput(actionMap, ActionType.Canceled, context);
                inputAction.Enable();
            }
        }

        private void Start()
        {
            // Not awaited: Start returns before the atlas loads, and the guide image stays empty
            // until it does.
            LoadInputKeyGuideSpriteAtlas();
        }

        private void Update()
        {
            IsMouseMoved = Input.mousePosition != PreviousMousePosition;
            PreviousMousePosition = Input.mousePosition;

            if (IsMouseMoved)
            {
                // Moving the mouse switches back from gamepad; ReceiveInput sets the flag again on
                // the next input.
                IsUsingGamepad = false;
            }
        }

        /// <summary>
        /// 前のフレームからマウスが動いたか
        /// </summary>
        public bool IsMouseUpdated()
        {
            return IsMouseMoved;
        }

        /// <summary>
        /// 一番上のモデルのうち、アクション名とフェーズが合う処理を全て呼ぶ
        /// 押された時は、Anyの処理も呼ぶ
        /// </summary>
        private void ReceiveInput(UserInputActionMap actionMap, ActionType actionType, InputAction.CallbackContext context)
        {
            // Set before the disabled check, so even ignored input updates the device.
            IsUsingGamepad = context.control.device is Gamepad;

            var topModel = TopModel;
            if (DisableInputViewerCount > 0 || topModel == null)
            {
                return;
            }

            // Example: a Submit Started event on a model with handlers Submit/Started, Any/Started
            // and Submit/Performed calls Any/Started first, then Submit/Started; false sorts
            // before true, and OrderBy is stable.
            var targetActions = topModel.UserInputActionArray
                .Where(action => action.ActionType == actionType &&
                                 (action.ActionMap == actionMap || (actionType == ActionType.Started && action.ActionMap == UserInputActionMap.Any)))
                .OrderBy(action => action.ActionMap != UserInputActionMap.Any)
                .ToArray();

            // The array is built first, so handlers that push or remove models do not change this
            // dispatch.
            foreach (var action in targetActions)
            {
                action.Action(context);
            }
        }

        /// <summary>
        /// モデルをスタックの一番上に積む（積まれていれば一番上に移す）
        /// </summary>
        public void EnableUserInputAction(IUserInputActionModel model)
        {
            // Removing first keeps each model in the stack once, even when it is enabled again.
            UserInputActionModelStack.Remove(model);
            UserInputActionModelStack.Push(model);
            UpdateUserInputGuideView();
        }

        /// <summary>
        /// モデルをスタックから外す（入力は新しく一番上になったモデルに戻る）
        /// </summary>
        public void DisableUserInputAction(IUserInputActionModel model)
        {
            UserInputActionModelStack.Remove(model);
            UpdateUserInputGuideView();
        }

        /// <summary>
        /// 入力を止める（EnableInputViewerと対で呼ぶ）
        /// </summary>
        public void DisableInputViewer()
        {
            // Calls nest: two DisableInputViewer calls need two EnableInputViewer calls before
            // input flows again.
            DisableInputViewerCount++;
            UpdateUserInputGuideView();
        }

        public void EnableInputViewer()
        {
            // Extra enables are ignored, so the count never goes below zero.
            if (DisableInputViewerCount > 0)
            {
                DisableInputViewerCount--;
            }

            UpdateUserInputGuideView();
        }

        /// <summary>
        /// 一番上のモデルのキーガイドを表示する
        /// </summary>
        public void ShowUserInputGuideView()
        {
            var topModel = TopModel;
            if (topModel == null || topModel.KeyGuideViewModeType == KeyGuideViewMode.NotShow)
            {
                return;
            }

            // FullIfPadUsed shows only after gamepad input and marks the guide as pad-shown for
            // ResetIsShowingByPad; ShowSelf and NeedSupport are treated alike here.
            if (topModel.KeyGuideViewModeType == KeyGuideViewMode.FullIfPadUsed)
            {
                if (!IsUsingGamepad)
                {
                    return;
                }

                IsShowingByPad = true;
            }

            IsShowingGuide = true;
            UpdateUserInputGuideView();
        }

        public void SwitchShowUserInputGuideView()
        {
            if (!IsShowingGuide)
            {
                ShowUserInputGuideView();
                return;
            }

            // A second call hides the guide and drops the pad mark.
            IsShowingGuide = false;
            IsShowingByPad = false;
            UpdateUserInputGuideView();
        }

        /// <summary>
        /// キーガイドの画像と表示を一番上のモデルに合わせる
        /// </summary>
        public void UpdateUserInputGuideView()
        {
            var topModel = TopModel;
            // IsShowingGuide survives a pause, so the guide comes back when the count returns to
            // zero.
            if (!IsShowingGuide || DisableInputViewerCount > 0 || topModel == null || topModel.KeyGuideViewModeType == KeyGuideViewMode.NotShow)
            {
                keyGuideVisibility.Hide();
                return;
            }

            // While the atlas is not loaded the sprite becomes null; LoadInputKeyGuideSpriteAtlas
            // calls this again afterwards.
            keyGuideImage.sprite = KeyGuideSpriteAtlasLoader.SpriteAtlasData?.GetSprite(topModel.GetKeyGuideImagePath());
            keyGuideVisibility.Show();
        }

        public void HideUserInputGuideViewImmediately()
        {
            // Only sets alpha; IsShowingGuide is left as is.
            keyGuideVisibility.SetUIAlpha(0);
        }

        /// <summary>
        /// パッド入力で表示したキーガイドを隠す
        /// </summary>
        public void ResetIsShowingByPad()
        {
            // Only a guide shown through the FullIfPadUsed path is hidden here.
            if (!IsShowingByPad)
            {
                return;
            }

            IsShowingByPad = false;
            IsShowingGuide = false;
            UpdateUserInputGuideView();
        }

        public void SetFadeInTime(float fadeInTime)
        {
            keyGuideVisibility.SetFadeInTime(fadeInTime);
        }

        public void SetFadeOutTime(float fadeOutTime)
        {
            keyGuideVisibility.SetFadeOutTime(fadeOutTime);
        }

        /// <summary>
        /// 現在の言語のキーガイドのスプライトアトラスを読み込み、読み込めたらキーガイドを更新する
        /// </summary>
        public async Task LoadInputKeyGuideSpriteAtlas()
        {
            await KeyGuideSpriteAtlasLoader.LoadSpriteAtlas();
            UpdateUserInputGuideView();
        }
    }
}
