/*
 * Drives the PC-only mouse overlay: two side auto-visibility triggers, a back-to-top button and
 * the page scroll buttons. On non-PC devices Start deactivates the whole object, which turns
 * ShowMouseUI and HideMouseUI into no-ops. Caller actions are wrapped before use. The back action
 * runs only while the left side is showing, and each paging action runs only while its side is
 * clickable, after ShowHideAutomatically is called on that side.
 */
using System;
using UnityEngine;
using Seldalia.AppCommon.AutoVisibility;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.RuntimeDevice;

namespace Seldalia.AppCommon.MouseUI
{
    public class MouseUIManager : SingletonMonoBehaviourWithCanvas<MouseUIManager>
    {
        [SerializeField] private UIAutoVisibilityEventTrigger leftSideUIAutoVibibirity;
        [SerializeField] private UIAutoVisibilityEventTrigger rightSideUIAutoVibibirity;
        [SerializeField] private BackToTopSceneButton backToTopSceneButton;
        [SerializeField] private PaginationScrollButtonViewer scrollButtonViewer;

        private void Start()
        {
            if (!Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnPC())
            {
                gameObject.SetActive(false);
                return;
            }

            // Init adds a click listener, so it runs once here; the back button and the paging
            // buttons both start hidden until callers enable them.
            backToTopSceneButton.Init();

            SetActiveBackToTopSceneButton(false);
            SetActivePaginationMouseUI(false);
        }

        public void ShowMouseUI()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            leftSideUIAutoVibibirity.ShowHideAutomatically();
            rightSideUIAutoVibibirity.ShowHideAutomatically();
        }

        public void HideMouseUI()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            leftSideUIAutoVibibirity.Hide();
            rightSideUIAutoVibibirity.Hide();
        }

        public void SetFadeTime(float fadeTime)
        {
            leftSideUIAutoVibibirity.SetFadeTime(fadeTime);
            rightSideUIAutoVibibirity.SetFadeTime(fadeTime);
        }

        public void SetActiveBackToTopSceneButton(bool isActive)
        {
            backToTopSceneButton.gameObject.SetActive(isActive);
        }
        public void SetActivePaginationMouseUI(bool isActive)
        {
            scrollButtonViewer.SetActivePaginationMouseUI(isActive);
        }

        public void SetBackToTopSceneAction(Action backToTopSceneAction)
        {
            // The check runs at click time against the left side only, so the right side's state
            // has no effect on this button.
            backToTopSceneButton.SetBackToTopSceneAction(() =>
            {
                if (!leftSideUIAutoVibibirity.IsShowing)
                {
                    //タップ時、ツールチップが表示されていない時は専用処理を行わない
                    return;
                }

                backToTopSceneAction();
            });
        }

        /// <summary>
        /// ページングの左右ボタンの設定の初期化処理
        /// </summary>
        /// <param name="maxPageCount"></param>
        public void InitScrollButton(int maxPageCount, Action nextPageAction, Action prevPageAction)
        {

            // The paging buttons receive wrappers, not the raw actions, so each click first passes
            // through MoveNextPage or MovePrevPage.
            scrollButtonViewer.Init(maxPageCount,
                                    () => MoveNextPage(nextPageAction),
                                    () => MovePrevPage(prevPageAction));
        }

        private void MoveNextPage(Action nextPageAction)
        {
            // The right side is shown on every click, even when the click is then ignored because
            // the side is not clickable.
            rightSideUIAutoVibibirity.ShowHideAutomatically();

            if (!rightSideUIAutoVibibirity.IsClickable)
            {
                return;
            }

            nextPageAction();

            // The selected-event update on the right side is re-enabled only after the caller's
            // page move has run.
            rightSideUIAutoVibibirity.SetEnableUpdateSelectedEvent(true);
        }

        private void MovePrevPage(Action prevPageAction)
        {
            leftSideUIAutoVibibirity.ShowHideAutomatically();

            if (!leftSideUIAutoVibibirity.IsClickable)
            {
                return;
            }

            prevPageAction();

            leftSideUIAutoVibibirity.SetEnableUpdateSelectedEvent(true);
        }

        public void UpdateValidScrollButton()
        {
            scrollButtonViewer.UpdateValidScrollButton();
        }
    }
}
