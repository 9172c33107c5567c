/*
 * Builds and tears down the dialog's visuals. PreOpenDialog sets the background, reuses pooled
 * buttons and creates more when a dialog needs extra, and wires each button to close the dialog
 * and run its model action. It then localizes the content image and shows the view, keeping
 * IsSetting true throughout. PostCloseDialog hides every pooled button and the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.System;
using UnityEngine;

namespace Seldalia.AppCommon.CommonDialog
{
    public class CommonDialogView : MonoBehaviour
    {
        [SerializeField] private LocalizedUIImage targetContentTextImage;

        public bool IsSetting { get; private set; }

        [SerializeField]
        private Transform targetParentTransform;
        
        [SerializeField]
        private CommonDialogButton prefabDialogButton;

        [SerializeField] 
        private CommonDialogBackgroundViewer backgroundViewer;
        
        private List<CommonDialogButton> SelectButtonList { get; set; } = new List<CommonDialogButton>();

        /// <summary>
        /// Returns only active buttons, in list order; because PostCloseDialog hides them all and
        /// PreOpenDialog activates the first N, position i here is button i. Example: after a
        /// three-button dialog, a two-button one reuses buttons 0 and 1, button 2 stays hidden, and
        /// two buttons are returned.
        /// </summary>
        public UnityEngine.UI.Button[] SelectableButtons => SelectButtonList
            .Where(button => button.gameObject.activeSelf)
            .Select(button => button.TargetButton)
            .ToArray();

        private Action<int> SelectButtonAction { get; set; }

        public void Init(Action<int> selectButtonAction)
        {
            SelectButtonAction = selectButtonAction;
        }
        
        public async void PreOpenDialog(CommonDialogModel dialogModel)
        {
            IsSetting = true;
            backgroundViewer.UpdateBackgroundImage(dialogModel);

            var buttonsCount = dialogModel.DialogInfo.SelectButtonRects.Length;

            for (var i = 0; i < buttonsCount; i++)
            {
                if (i >= SelectButtonList.Count)
                {
                    var dialogButton = Instantiate(prefabDialogButton, targetParentTransform);
                    // Hover entries are added only when a button is created, so reusing a button
                    // adds no duplicate entries.
                    dialogButton.SetSelectEvent(SelectButtonAction,i);
                    SelectButtonList.Add(dialogButton);
                }
                
                SelectButtonList[i].RemoveAllClickAction();
                SelectButtonList[i].gameObject.SetActive(true);
                // Close is registered before the model's action, so each click starts closing the
                // dialog and then runs the button's own action.
                SelectButtonList[i].AddClickAction(SingletonMonoBehaviour<CommonDialogManager>.Instance.Close);
                SelectButtonList[i].AddClickAction(dialogModel.ClickActions[i]);
                SelectButtonList[i].SetRect(dialogModel.DialogInfo.SelectButtonRects[i]);
            }
            await targetContentTextImage.LocalizeImage(dialogModel.DialogInfo.ContentTextSpriteName);
            gameObject.SetActive(true);
            IsSetting = false;
        }

        public void PostCloseDialog()
        {
            foreach (var button in SelectButtonList)
            {
                button.gameObject.SetActive(false);
            }
            gameObject.SetActive(false);
        }
    }
}
