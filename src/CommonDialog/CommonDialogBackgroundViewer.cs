/*
 * Applies a dialog's layout to its background image: it uses the large sprite for
 * DialogBackgroundType.Large and the small sprite for any other type, then sets the image's local
 * position and size from the dialog info.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Seldalia.AppCommon.CommonDialog
{
    public class CommonDialogBackgroundViewer: MonoBehaviour
    {
        [SerializeField]
        private Image backgroundImage;
        
        [SerializeField]
        private Sprite smallBackgroundSprite;

        [SerializeField]
        private Sprite largeBackgroundSprite;

        public void UpdateBackgroundImage(CommonDialogModel dialogModel)
        {
            backgroundImage.sprite =
                dialogModel.DialogInfo.BackgroundType == DialogBackgroundType.Large ? largeBackgroundSprite: smallBackgroundSprite;
            backgroundImage.transform.localPosition = dialogModel.DialogInfo.DialogPosition;
            backgroundImage.rectTransform.sizeDelta = dialogModel.DialogInfo.DialogSize;
        }
    }
}
