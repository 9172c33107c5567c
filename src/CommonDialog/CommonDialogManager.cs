/*
 * Singleton that opens and closes the shared dialog, one at a time. Open finds the dialog info for
 * a type, attaches it to the caller's model and runs OpenDialog. OpenDialog waits for any close
 * and any view setup to end, closes a dialog still shown, builds the view, activates keyboard
 * input and fades in. Close cancels an unfinished open and runs CloseOpenedDialog unless one is
 * already running. User input viewers are disabled while either coroutine runs and enabled again
 * when it ends or is stopped.
 */
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using Seldalia.AppCommon.Fade;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using UnityEngine;

namespace Seldalia.AppCommon.CommonDialog
{
    [RequireComponent(typeof(CommonDialogMasterDataLoader))]
    public class CommonDialogManager : SingletonMonoBehaviourWithCanvas<CommonDialogManager>
    {
        [SerializeField]
        protected float fadeInTime;
        
        [SerializeField]
        protected float fadeOutTime;

        [SerializeField]
        private UIFadeController targetUIFadeController;
        
        [SerializeField]
        private CommonDialogView targetCommonDialogView;

        [SerializeField]
        private CommonDialogInputViewer targetCommonDialogInputViewer;

        [SerializeField]
        private CommonDialogMasterDataLoader dialogInfoMasterDataLoader;

        public CommonDialogType OpeningDialogType { get; private set; }

        private bool IsOpeningDialog { get; set; }

        private Coroutine ProcessingOpenDialogCoroutine { get; set; }

        private Coroutine ProcessingCloseDialogCoroutine { get; set; }

        private void Reset()
        {
            dialogInfoMasterDataLoader = GetComponent<CommonDialogMasterDataLoader>();
        }

        private void Start()
        {
            // Links the view and the input viewer both ways: hovering a button moves the keyboard
            // cursor, and the input viewer reads its buttons from the view, so both share one
            // index.
            targetCommonDialogView.Init(targetCommonDialogInputViewer.SelectButton);
            targetCommonDialogInputViewer.Init(() => targetCommonDialogView.SelectableButtons);
            // The asset paths are set by now, so the first Open finds the master data loaded.
            LoadDialogMasterData();
        }

        public async Task LoadDialogMasterData()
        {
            await dialogInfoMasterDataLoader.LoadMasterData();
        }

        public void Open(CommonDialogType dialogType, CommonDialogModel dialogModel)
        {
            // Input is disabled before the lookup, so the not-found path below enables it again
            // before returning.
            SingletonMonoBehaviour<UserInputManager>.Instance.DisableInputViewer();
            var data = dialogInfoMasterDataLoader.MasterData.DialogInfoArray.FirstOrDefault(info => info.DialogType == dialogType);
            
            if (data == null)
            {
                Debug.LogErrorFormat("該当のダイアログ情報は見つかりませんでした：{0}",dialogType.ToString());
                SingletonMonoBehaviour<UserInputManager>.Instance.EnableInputViewer();
                return;
            }

            dialogModel.SetDialogInfo(data);

            // The stopped coroutine would have called EnableInputViewer at its end, so that call
            // is made here instead.
            if (ProcessingOpenDialogCoroutine != null)
            {
                StopCoroutine(ProcessingOpenDialogCoroutine);
                SingletonMonoBehaviour<UserInputManager>.Instance.EnableInputViewer();
                ProcessingOpenDialogCoroutine = null;
            }

            ProcessingOpenDialogCoroutine = StartCoroutine(OpenDialog(dialogModel));
        }
        
        private IEnumerator OpenDialog(CommonDialogModel dialogModel)
        {
            // Keeps a new open from overlapping a fade-out or a view whose earlier setup is still
            // running.
            yield return new WaitUntil(() => ProcessingCloseDialogCoroutine == null && !targetCommonDialogView.IsSetting);

            if (IsOpeningDialog)
            {
                // Stored so that a Close during this wait sees a close in progress and does not
                // start a second one.
                ProcessingCloseDialogCoroutine = StartCoroutine(CloseOpenedDialog());
                yield return ProcessingCloseDialogCoroutine;
            }
            
            IsOpeningDialog = true;
            // PreOpenDialog sets IsSetting before its first await, so the wait below holds until
            // the content image is localized and the view is active.
            targetCommonDialogView.PreOpenDialog(dialogModel);
            OpeningDialogType = dialogModel.DialogInfo.DialogType;
            targetCommonDialogInputViewer.Active();

            yield return new WaitUntil(() => !targetCommonDialogView.IsSetting);

            yield return StartCoroutine(targetUIFadeController.FadeIn(fadeInTime));
            SingletonMonoBehaviour<UserInputManager>.Instance.EnableInputViewer();
            ProcessingOpenDialogCoroutine = null;
        }

        public void Close()
        {
            if (ProcessingOpenDialogCoroutine != null)
            {
                StopCoroutine(ProcessingOpenDialogCoroutine);
                SingletonMonoBehaviour<UserInputManager>.Instance.EnableInputViewer();
                ProcessingOpenDialogCoroutine = null;
            }

            if (ProcessingCloseDialogCoroutine == null)
            {
                ProcessingCloseDialogCoroutine = StartCoroutine(CloseOpenedDialog());
            }
        }

        private IEnumerator CloseOpenedDialog()
        {
            targetCommonDialogInputViewer.Inactive();
            SingletonMonoBehaviour<UserInputManager>.Instance.DisableInputViewer();
            yield return StartCoroutine(targetUIFadeController.FadeOut(fadeOutTime));
            // If Close stopped an open while PreOpenDialog was still running, that method would
            // reactivate the view when it finishes; waiting here makes PostCloseDialog run after
            // it.
            yield return new WaitUntil(() => !targetCommonDialogView.IsSetting);
            targetCommonDialogView.PostCloseDialog();
            SingletonMonoBehaviour<UserInputManager>.Instance.EnableInputViewer();
            IsOpeningDialog = false;
            OpeningDialogType = CommonDialogType.None;
            ProcessingCloseDialogCoroutine = null;
        }
    }
}
