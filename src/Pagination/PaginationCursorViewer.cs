/*
 * Places a cursor image over the work chosen on a paging screen and fades it in and out. Init
 * stores the master data and screen width that UpdateCursorUI needs. MoveCursorUI uses gamepad
 * fade timings when a pad is in use and mouse timings otherwise. The fade times are set on a
 * single shared visibility component, so each show or hide sets them right before it acts.
 */
using Seldalia.AppCommon.AutoVisibility;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using System.Linq;
using UnityEngine;

namespace Seldalia.AppCommon.Pagination
{
    /// <summary>
    /// マウスで選択した作品に配置するカーソルUIを管理する
    /// </summary>
    public class PaginationCursorViewer : MonoBehaviour
    {
        /// <summary>
        /// 作品に実際に配置するカーソルUI（アートイメージ）
        /// </summary>
        [SerializeField]
        private LocalizedArtImage cursorArtImage;

        [SerializeField]
        private UIAutoVisibility cursorUIAutoVisibility;

        /// <summary>
        /// 表示時のフェードインにかける時間
        /// </summary>
        [SerializeField]
        private float fadeInTimeForPad;

        /// <summary>
        /// 非表示時のフェードアウトにかける時間
        /// </summary>
        [SerializeField]
        private float fadeOutTimeForPad;

        /// <summary>
        /// 表示時のフェードインにかける時間
        /// </summary>
        [SerializeField]
        private float fadeTimeForMouse;

        /// <summary>
        /// Pagination描画のマスタデータ
        /// </summary>
        private PaginationArtImageMasterData MasterData { get; set; }

        /// <summary>
        /// スクリーンイメージの幅
        /// </summary>
        private float ScreenWidth { get; set; }

        /// <summary>
        /// マスターデータ登録処理
        /// </summary>
        /// <param name="masterData">表示に関するデータ群</param>
        /// <param name="screenWidth">スクリーンイメージの幅</param>
        public void Init(PaginationArtImageMasterData masterData, float screenWidth)
        {
            MasterData = masterData;
            ScreenWidth = screenWidth;
        }

        /// <summary>
        /// カーソルUIを移動させる処理
        /// </summary>
        /// <param name="page">ページ番号</param>
        /// <param name="sequence">作品番号</param>
        public void MoveCursorUI(int page, int sequence)
        {
            // The input mode is checked on every move, so switching between pad and mouse changes
            // the fade timing at the next selection.
            if (SingletonMonoBehaviour<UserInputManager>.Instance.IsUsingGamepad)
            {
                UpdateCursorUI(page, sequence);
                ShowCursorUIByPad();
            }
            else
            {
                UpdateCursorUIByMouse(page,sequence);
            }
        }
        private void UpdateCursorUI(int page,int sequence)
        {
            // The cursor has its own layout, with category Cursor, for each page and sequence.
            var imageArtData = MasterData.TargetImageLayoutArray.FirstOrDefault(imageLayout => imageLayout.TargetPage == page && imageLayout.Sequence == sequence && imageLayout.TargetImageCategory == ImageCategory.Cursor);
            if (imageArtData == null)
            {
                // With no cursor layout the cursor stays where it was, and on the gamepad path it
                // is still shown there.
                Debug.LogWarningFormat("このアートの選択カーソル画像はデータに登録されていませんでした。\nページ：{0}\n識別番号：{1}", page, sequence);
                return;
            }

            // A do-nothing callback and zero wait and paging times make the cursor appear at once
            // with no action when chosen.
            cursorArtImage.SetArtImage(imageArtData, ScreenWidth, (_, _) => { return; }, 0, 0);//カーソルは常に表示
        }
        public void ShowCursorUIByPad()
        {
            cursorUIAutoVisibility.SetFadeInTime(fadeInTimeForPad);
            // Pad timings are written before each show because the mouse path changes the same
            // component.
            cursorUIAutoVisibility.SetFadeOutTime(fadeOutTimeForPad);
            cursorUIAutoVisibility.ShowHideAutomatically();
        }
        public void UpdateCursorUIByMouse(int page,int sequence)
        {
            UpdateCursorUI(page, sequence);
            ShowCursorUIByMouse();
        }

        public void ShowCursorUIByMouse()
        {
            cursorUIAutoVisibility.SetFadeInTime(fadeTimeForMouse);
            // The fade-in uses the mouse time while the fade-out keeps the pad time; the fade-out
            // changes to the mouse time only when HideCursorUIByMouse is called.
            cursorUIAutoVisibility.SetFadeOutTime(fadeOutTimeForPad);
            cursorUIAutoVisibility.ShowHideAutomatically();
        }

        public void ShowCursorUIAgainByMouse()
        {
            // The cursor is shown again only when it is hidden and the mouse has moved, so an idle
            // pointer does not bring it back.
            if (!cursorUIAutoVisibility.IsShowing && SingletonMonoBehaviour<UserInputManager>.Instance.IsMouseUpdated())
            {
                ShowCursorUIByMouse();
            }
        }

        public void HideCursorUIByMouse()
        {
            // The fade-out time set here stays in place until the next show sets it again.
            cursorUIAutoVisibility.SetFadeOutTime(fadeTimeForMouse);
            cursorUIAutoVisibility.Hide();
        }
    }
}
