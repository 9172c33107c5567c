/*
 * Tracks two separate selections over an array of language cells: the cursor index, moved by hover
 * or the four directional methods, and the current language, marked by the radio image. Selecting
 * takes the language under the cursor and, if it differs from the stored one, saves it through
 * LocalizeManager and reloads the guide and dialog text resources. It then closes the screen
 * through the callback from Init. Init reads the saved language, wires each cell with its index
 * and draws both markers, so it must run before any input.
 */
using Seldalia.AppCommon.CommonDialog;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserData;
using Seldalia.AppCommon.UserInput;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Seldalia.AppCommon.LanguageSetting
{
    /// <summary>
    /// ゲーム中に変更できる言語リスト全体を制御するコンポーネント
    /// </summary>
    public class LanguageButtonListViewer : MonoBehaviour
    {
        [SerializeField]
        private LanguageButtonListCellViewer[] languageButtonArray;

        [SerializeField]
        private Button closeButton;

        /// <summary>
        /// Index into languageButtonArray; it starts at 0, so Init places the cursor on the first
        /// cell.
        /// </summary>
        private int CurrentSelectButtonIndex { get; set; }

        /// <summary>
        /// Column height of the grid: with 14 cells, moving right from index 3 gives 10, and moving
        /// right from 10 gives 17 - 14 = 3.
        /// </summary>
        private const int MoveHorizontalIndexValue = 7;
        /// <summary>
        /// Stays None until Init reads the saved language.
        /// </summary>
        private LocalizeLanguage CurrentSelectLanguage { get; set; } = LocalizeLanguage.None;

        private Action HideLanguageSettingAction { get; set; }

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        /// <param name="hideLanguageSettingAction">言語選択画面を非表示するメソッドを取得</param>
        public void Init(Action hideLanguageSettingAction)
        {
            // 現状の言語設定に基づき、立ち上げ時のラジオボタンを設定する
            CurrentSelectLanguage = UserDataManager.Instance.SelectedLocalizeLanguage;

            // Every cell gets the same click handler and the same hover handler, plus its own
            // index.
            for (int i = 0; i < languageButtonArray.Length; i++)
            {
                languageButtonArray[i].Init(
                    SelectLanguage,
                    SelectButton,
                    i);
            }

            HideLanguageSettingAction = hideLanguageSettingAction;

            // The close button reuses the hide path that Cancel input takes.
            closeButton.onClick.AddListener(() => HideLanguageSettingAction.Invoke());

            // The radio image shows the saved language and the cursor starts on index 0; the two
            // need not be on the same cell.
            MoveRadioButton();
            MoveCursorUI();
        }

        /// <summary>
        /// 言語を選択するメソッド
        /// </summary>
        public async void SelectLanguage()
        {
            // The language comes from the cursor cell, not from the clicked button; a mouse click
            // works because hover has already moved the cursor there.
            CurrentSelectLanguage = languageButtonArray[CurrentSelectButtonIndex].GetTargetLocalizeLanguege();
            MoveRadioButton();

            // Picking the language that is already saved skips saving and reloading and only
            // closes the screen.
            if (CurrentSelectLanguage != UserDataManager.Instance.SelectedLocalizeLanguage)
            {
                // Writes the language into UserDataManager and saves it, so the comparison above
                // is equal from here on.
                LocalizeManager.Instance.SetLocalizeLanguage(CurrentSelectLanguage);

                // プレイ中(ゲーム中・キャラストーリー)には入力方法のセットされている言語を変更できないためawaitは使用しない
                // ゲームの入力ガイドの文言リソースファイルを再度読み込む
                SingletonMonoBehaviour<UserInputManager>.Instance.LoadInputKeyGuideSpriteAtlas();
                
                // ゲームのダイアログの文言リソースファイルを再度読み込む
                await SingletonMonoBehaviour<CommonDialogManager>.Instance.LoadDialogMasterData();
            }

            // When the language changed, this runs only after the dialog data reload finishes; the
            // method is async void, so callers never wait for it.
            HideLanguageSettingAction.Invoke();
        }

        /// <summary>
        /// カーソルを設定するメソッド
        /// </summary>
        /// <param name="index">カーソルを設定する対象の番号</param>
        private void SelectButton(int index)
        {
            CurrentSelectButtonIndex = index;
            MoveCursorUI();
        }

        /// <summary>
        /// カーソルを右側の文字に設定するメソッド
        /// </summary>
        public void SelectRightSideButton()
        {
            var sidePosition = CurrentSelectButtonIndex + MoveHorizontalIndexValue;
            
            if (sidePosition >= languageButtonArray.Length)
            {
                sidePosition -= languageButtonArray.Length;
            }
            
            SelectButton(sidePosition);
        }
        
        /// <summary>
        /// カーソルを左側の文字に設定するメソッド
        /// </summary>
        public void SelectLeftSideButton()
        {
            // With 14 cells, moving left from index 2 gives -5 + 14 = 9.
            var sidePosition = CurrentSelectButtonIndex - MoveHorizontalIndexValue;
            
            if (sidePosition < 0)
            {
                sidePosition += languageButtonArray.Length;
            }

            SelectButton(sidePosition);
        }
        
        /// <summary>
        /// カーソルを下側の文字に設定するメソッド
        /// </summary>
        public void SelectDownSideButton()
        {
            // Up and down wrap end to end: moving down from the last index goes to 0, and moving
            // up from 0 goes to the last index.
            var sidePosition = CurrentSelectButtonIndex + 1;

            if (sidePosition >= languageButtonArray.Length)
            {
                sidePosition = 0;
            }
            
            SelectButton(sidePosition);
        }
        
        /// <summary>
        /// カーソルを上側の文字に設定するメソッド
        /// </summary>
        public void SelectUpSideButton()
        {
            var sidePosition = CurrentSelectButtonIndex - 1;
            
            if (sidePosition < 0)
            {
                sidePosition = languageButtonArray.Length - 1;
            }
            
            SelectButton(sidePosition);
        }

        /// <summary>
        /// カーソル移動を再現するメソッド
        /// </summary>
        private void MoveCursorUI()
        {
            // The cursor image and the highlighted text sprite follow the same index, so only one
            // cell looks selected.
            for (int i = 0; i < languageButtonArray.Length; i++)
            {
                languageButtonArray[i].SetActiveCursorImage((i == CurrentSelectButtonIndex));
                languageButtonArray[i].SetTextImage(i == CurrentSelectButtonIndex);
            }
        }

        /// <summary>
        /// ラジオボタンを移動するメソッド
        /// </summary>
        private void MoveRadioButton()
        {
            for (int i = 0; i < languageButtonArray.Length; i++)
            {
                // Every cell whose language equals the current one shows the mark; while the
                // current language is None, no cell shows it.
                languageButtonArray[i].SetActiveRadioButtonImage(languageButtonArray[i].GetTargetLocalizeLanguege() ==
                                                                 CurrentSelectLanguage);
            }
        }
        
        /// <summary>
        /// Entry point for Submit input; it does the same thing as a mouse click.
        /// </summary>
        public void ClickButtonAction()
        {
            SelectLanguage();
        }

    }
}
