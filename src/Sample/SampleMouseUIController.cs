/*
 * Shows the mouse UI on Start, then lets Keypad1 and Keypad2 toggle the pagination UI and the
 * back-to-top button. It keeps a local flag for each, because the state sent to MouseUIManager is
 * decided here and never read back.
 */
using Seldalia.AppCommon.MouseUI;
using Seldalia.AppCommon.System;
using UnityEngine;

namespace Seldalia.AppCommon.Sample
{
    /// <summary>
    /// マウスUIのサンプルコントローラー
    /// </summary>
    public class SampleMouseUIController : MonoBehaviour
    {
        private bool IsShowPaginationMouseUI { get; set; }
        private bool IsShowBackToTopSceneButton { get; set; }
        
        private void Start()
        {
            SingletonMonoBehaviour<MouseUIManager>.Instance.ShowMouseUI();
            // Both flags start true to match the UI just shown, so the first Keypad1 press flips
            // the flag to false and hides the pagination UI.
            IsShowPaginationMouseUI = true;
            IsShowBackToTopSceneButton = true;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Keypad1))
            {
                IsShowPaginationMouseUI = !IsShowPaginationMouseUI;
                SingletonMonoBehaviour<MouseUIManager>.Instance.SetActivePaginationMouseUI(IsShowPaginationMouseUI);
            }

            if (Input.GetKeyDown(KeyCode.Keypad2))
            {
                IsShowBackToTopSceneButton = !IsShowBackToTopSceneButton;
                SingletonMonoBehaviour<MouseUIManager>.Instance.SetActiveBackToTopSceneButton(IsShowBackToTopSceneButton);
            }
        }
    }
}
