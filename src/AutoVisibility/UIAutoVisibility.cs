/*
 * Fades a UI element in and out through a UIFadeController and can hide it again automatically
 * after hideTime seconds. Show and Hide each stop the running fade coroutine before starting their
 * own, so at most one fade runs at a time. HideCoroutine holds a pending timed hide, which Show,
 * Hide and a new timer all cancel. Fade durations come from CurrentFadeInTime and
 * CurrentFadeOutTime, which fall back to the serialized defaults while they are zero or less. With
 * IsBlocksRaycastsAutomatically set, raycasts are blocked only after a fade-in completes and
 * released before a fade-out begins.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using Seldalia.AppCommon.Fade;

namespace Seldalia.AppCommon.AutoVisibility
{
    [RequireComponent(typeof(UIFadeController))]
    public class UIAutoVisibility : MonoBehaviour
    {
        [SerializeField]
        private UIFadeController targetUIFadeController;

        [SerializeField]
        private float fadeInTime = 0.5f;

        [SerializeField]
        private float fadeOutTime = 0.5f;

        [SerializeField]
        private float hideTime = 5f;

        public bool IsShowing
        {
            get { return targetUIFadeController.IsShowing(); }
        }

        public bool IsClickable
        {
            get { return targetUIFadeController.IsClickable(); }
        }

        /// <summary>
        /// When true, the fade coroutines turn raycast blocking on after fading in and off before
        /// fading out; when false they leave it untouched.
        /// </summary>
        public bool IsBlocksRaycastsAutomatically { get; set; }

        private Coroutine FadeCoroutine { get; set; }

        private Coroutine HideCoroutine{ get; set; }

        /// <summary>
        /// Zero until SetFadeInTime or the first Show; any value above zero is kept, so the
        /// serialized fadeInTime is only a fallback.
        /// </summary>
        private float CurrentFadeInTime { get; set; }
        
        private float CurrentFadeOutTime { get; set; }

        protected virtual void Reset()
        {
            targetUIFadeController = GetComponent<UIFadeController>();
        }

        public void SetBlocksRaycasts(bool isActive)
        {
            targetUIFadeController.SetBlocksRaycasts(isActive);
        }

        public void SetUIAlpha(float alpha)
        {
            targetUIFadeController.SetUIAlpha(alpha);
        }

        public bool GetFadeCompleted()
        {
            return targetUIFadeController.IsFadeCompleted;
        }

        public void Show()
        {
            // The timer is cancelled before the IsShowing check, so even a Show on an element that
            // is already visible stops a pending auto-hide.
            if (HideCoroutine != null)
            {
                StopCoroutine(HideCoroutine);
                HideCoroutine = null;
            }
            
            if (IsShowing) { return; }

            // Example: with no SetFadeInTime call the property is 0, so the first Show copies
            // fadeInTime (0.5 by default) into it.
            if (CurrentFadeInTime <= 0)
            {
                SetFadeInTime(fadeInTime);
            }
            
            if (FadeCoroutine != null)
            {
                StopCoroutine(FadeCoroutine);
                FadeCoroutine = null;
            }
            FadeCoroutine = StartCoroutine(FadeIn());
        }

        public void ShowHideAutomatically()
        {
            Show();
            HideAfterFixedTime();
        }

        public void Hide()
        {
            if (!IsShowing) { return; }

            if (HideCoroutine != null)
            {
                StopCoroutine(HideCoroutine);
                HideCoroutine = null;
            }
            
            if (CurrentFadeOutTime <= 0)
            {
                SetFadeOutTime(fadeOutTime);
            }

            if (FadeCoroutine != null)
            {
                StopCoroutine(FadeCoroutine);
                FadeCoroutine = null;
            }
            FadeCoroutine = StartCoroutine(FadeOut());
        }

        public void HideAfterFixedTime()
        {
            if (HideCoroutine != null)
            {
                StopCoroutine(HideCoroutine);
                HideCoroutine = null;
            }
            HideCoroutine = StartCoroutine(HideAfterFixedTimeCoroutine());
        }

        private IEnumerator HideAfterFixedTimeCoroutine()
        {
            yield return new WaitForSeconds(hideTime);
            // Cleared before Hide so that Hide does not stop this very coroutine through
            // HideCoroutine.
            HideCoroutine = null;
            Hide();
        }
        
        public void SetFadeInTime(float fadeInTime)
        {
            CurrentFadeInTime = fadeInTime;
        }

        public void SetFadeOutTime(float fadeOutTime)
        {
            CurrentFadeOutTime = fadeOutTime;
        }
        
        private IEnumerator FadeIn()
        {
            // PostShow runs only if the fade finishes; a Hide that stops this coroutine mid-fade
            // skips it.
            yield return targetUIFadeController.FadeIn(CurrentFadeInTime);
            PostShow();
            FadeCoroutine = null;
        }

        private IEnumerator FadeOut()
        {
            PreHide();
            yield return targetUIFadeController.FadeOut(CurrentFadeOutTime);
            FadeCoroutine = null;
        }

        private void PostShow()
        {
            if (IsBlocksRaycastsAutomatically)
            {
                SetBlocksRaycasts(true);
            }
        }

        private void PreHide()
        {
            if (IsBlocksRaycastsAutomatically)
            {
                SetBlocksRaycasts(false);
            }
        }
    }
}
