/*
 * Controls one entry in the language list. It shows or hides its cursor and radio images, swaps
 * its label sprite between selected and unselected, and exposes the language it stands for. It
 * reports clicks and pointer hover back to the list through callbacks from Init, which must run
 * before any hover event because OnPointerEnter invokes the stored callback directly.
 */
using Seldalia.AppCommon.Localize;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Seldalia.AppCommon.LanguageSetting
{
    /// <summary>
    /// ゲーム中に変更できる言語のボタン一つを制御するコンポーネント
    /// </summary>
    public class LanguageButtonListCellViewer : MonoBehaviour, IPointerEnterHandler
    {
        [SerializeField]
        private Button targetButton;

        [SerializeField]
        private Image cursorImage;

        [SerializeField]
        private Image targetTextImage;

        [SerializeField]
        private Sprite selectedTextSprite;

        [SerializeField]
        private Sprite notSelectedTextSprite;
        
        [SerializeField]
        private Image radioButtonImage;

        [SerializeField]
        private LocalizeLanguage targetLocalizeLanguege;

        /// <summary>
        /// This cell's position in the owning list's array, passed back on hover so the list can
        /// move its cursor here.
        /// </summary>
        private int ButtonIndex { get; set; }

        private Action<int> SelectedButtonAction { get; set; }

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        /// <param name="clickButtonAction">クリックしたときに指定したアクションメソッド</param>
        /// <param name="selectedButtonAction">マウスにフォーカスされたときに指定したアクションメソッド</param>
        /// <param name="buttonIndex">自身を指す数値</param>
        public void Init(Action clickButtonAction,
            Action<int> selectedButtonAction,
            int buttonIndex)
        {
            // The click callback carries no index; the list acts on its own current index, which
            // hovering this cell has already set. Each Init call adds another listener.
            targetButton.onClick.AddListener(() =>
            {
                clickButtonAction();
            });
            SelectedButtonAction = selectedButtonAction;
            ButtonIndex = buttonIndex;
        }

        /// <summary>
        /// ボタンのカーソルを表示するかどうかを制御するメソッド
        /// </summary>
        /// <param name="isActive">trueならカーソルを表示、falseなら非表示</param>
        public void SetActiveCursorImage(bool isActive)
        {
            cursorImage.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// 強調画像を設定するメソッド
        /// </summary>
        /// <param name="isSelect">上にマウスカーソルが当たっているかどうか</param>
        public void SetTextImage(bool isSelect)
        {
            // "Selected" here means the cursor is on this cell; the chosen language is shown by
            // the radio image instead.
            targetTextImage.sprite = isSelect ? selectedTextSprite : notSelectedTextSprite;
        }

        /// <summary>
        /// ラジオボタンを表示するかどうかを制御するメソッド
        /// </summary>
        /// <param name="isActive">trueならラジオボタンを表示。falseなら非表示。</param>
        public void SetActiveRadioButtonImage(bool isActive)
        {
            radioButtonImage.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// ラジオボタンに関連付けられた言語を取得するメソッド
        /// </summary>
        /// <returns>ラジオボタンに関連付けられた言語</returns>
        public LocalizeLanguage GetTargetLocalizeLanguege()
        {
            // The list compares this value with its current language to decide which cells show
            // the radio image.
            return targetLocalizeLanguege;
        }

        /// <summary>
        /// マウスポインタが指定したオブジェクトに入ったときに呼び出されるメソッド
        /// </summary>
        /// <param name="eventData">マウスポインタのデータ</param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hovering with the mouse moves the list's cursor to this cell through the index
            // stored in Init.
            SelectedButtonAction.Invoke(ButtonIndex);
        }
    }
}
