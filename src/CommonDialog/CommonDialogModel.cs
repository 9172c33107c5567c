/*
 * Carries the caller's click actions, one per button by index, plus the dialog info that
 * CommonDialogManager.Open sets; DialogInfo is null until then.
 */
using UnityEngine.Events;

namespace Seldalia.AppCommon.CommonDialog
{
    public class CommonDialogModel
    {
        public CommonDialogInfoMaster DialogInfo { get; private set; }
        public UnityAction[] ClickActions{ get; private set; }

        /// <summary>
        /// ClickActions needs at least as many entries as the dialog's SelectButtonRects, because
        /// the view reads entry i for button i.
        /// </summary>
        public CommonDialogModel(UnityAction[] clickActions)
        {
            ClickActions = clickActions;
        }

        public void SetDialogInfo(CommonDialogInfoMaster dialogInfo)
        {
            DialogInfo = dialogInfo;
        }
    }
}
