/*
 * Drives one CanvasGroup's alpha, interactability and raycast blocking, either set directly or
 * animated over time through an AnimationCurve. FadeIn and FadeOut are coroutines that turn
 * elapsed time into a curve position running 0→1 or 1→0. They pass that mapping to the shared Fade
 * loop, which clears IsFadeCompleted and interactability while it runs and restores both at the
 * end. Callers must run them through StartCoroutine or yield them from another coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Seldalia.AppCommon.Fade
{
    public class UIFadeController : MonoBehaviour
    {
        /// <summary>
        /// フェード完了フラグ（true:フェード(イン or アウト)完了 false:フェード中）
        /// </summary>
        public bool IsFadeCompleted { get; private set; } = true;

        [SerializeField]
        private CanvasGroup fadeCanvasGroup;

        [SerializeField]
        private AnimationCurve fadeAnimationCurve;

        /// <summary>
        /// フェード率を直接設定する
        /// </summary>
        /// <param name="alpha">フェード率</param>
        public void SetUIAlpha(float alpha)
        {
            fadeCanvasGroup.alpha = alpha;
        }

        /// <summary>
        /// 操作できるかどうかの設定
        /// </summary>
        /// <param name="isActive">trueで操作を有効にする</param>
        private void SetInteractable(bool isActive)
        {
            fadeCanvasGroup.interactable = isActive;
        }

        /// <summary>
        /// FadeのRaycastが有効かどうかの設定
        /// Raycastは画面上のオブジェクトに対してマウス入力ができるかどうかの設定
        /// </summary>
        /// <param name="isActive">trueでマウス入力を有効にする</param>
        public void SetBlocksRaycasts(bool isActive)
        {
            fadeCanvasGroup.blocksRaycasts = isActive;
        }

        /// <summary>
        /// ハンドルが表示中かどうかを返却する
        /// </summary>
        /// <returns>true:表示 false:非表示</returns>
        public bool IsShowing()
        {
            // Any alpha above zero counts as showing, including every frame of a fade in progress.
            return fadeCanvasGroup.alpha > .0f;
        }

        /// <summary>
        /// ハンドルがクリック可能かどうかを返却する
        /// </summary>
        /// <returns>true:タップ可能 false:不可</returns>
        public bool IsClickable()
        {
            // Only full opacity counts as clickable, so this stays false until a fade-in has
            // reached alpha 1.
            return fadeCanvasGroup.alpha >= 1f;
        }

        /// <summary>
        /// フェードインの処理を行うメソッド
        /// </summary>
        /// <param name="fadeTime">フェードにかける時間</param>
        public IEnumerator FadeIn(float fadeTime)
        {
            // A zero or negative time applies the end value at once and skips PreFade/PostFade,
            // leaving IsFadeCompleted and interactability unchanged.
            if (fadeTime <= 0)
            {
                SetUIAlpha(fadeAnimationCurve.Evaluate(1));
                yield break;
            }

            // With fadeTime 0.5, 0.25 s elapsed gives position 0.5; on the last frame elapsed time
            // can overshoot, e.g. 0.52 gives 1.04, and the curve evaluates that value.
            yield return Fade(fadeTime, t => t / fadeTime);
        }

        /// <summary>
        /// フェードアウトの処理を行うメソッド
        /// </summary>
        /// <param name="fadeTime">フェードにかける時間</param>
        public IEnumerator FadeOut(float fadeTime)
        {
            if (fadeTime <= 0)
            {
                SetUIAlpha(fadeAnimationCurve.Evaluate(0));
                yield break;
            }

            // Mirror mapping: 0 s gives 1 and 0.25 of 0.5 s gives 0.5, so the fade starts at the
            // FadeIn end position.
            yield return Fade(fadeTime, t => 1f - t / fadeTime);
        }

        /// <summary>
        /// フェードイン・フェードアウトに共通である、フェードの動作のメソッド
        /// </summary>
        /// <param name="fadeTime">フェードにかける時間</param>
        /// <param name="calcTime">フェードに合わせた時間計算のメソッド</param>
        private IEnumerator Fade(float fadeTime, Func<float, float> calcTime)
        {
            PreFade();
            var deltaTime = 0f;
            // Writes the start value before the first yield, so the first rendered frame already
            // shows it.
            SetUIAlpha(fadeAnimationCurve.Evaluate(calcTime(deltaTime)));

            do
            {
                // The do-while always waits at least one frame, and the value written on the frame
                // where elapsed time reaches fadeTime is the last one kept.
                yield return null;
                deltaTime += Time.deltaTime;
                SetUIAlpha(fadeAnimationCurve.Evaluate(calcTime(deltaTime)));
            } while (deltaTime < fadeTime);

            PostFade();
        }

        private void PreFade()
        {
            SetInteractable(false);
            IsFadeCompleted = false;
        }

        private void PostFade()
        {
            SetInteractable(true);
            IsFadeCompleted = true;
        }
    }
}
