/*
 * Serializable description of one dialog type, read from master data. It holds the name of the
 * content text sprite, the background size, the dialog's position and size, and one Rect per
 * selection button. The number of rects sets how many buttons the view shows, and rect i lays out
 * the button that runs the model's click action i.
 */
using System;
using UnityEngine;

namespace Seldalia.AppCommon.CommonDialog
{
    [Serializable]
    public class CommonDialogInfoMaster
    {
        [SerializeField]
        private string contentTextSpriteName;
        
        public string ContentTextSpriteName
        {
            get => contentTextSpriteName;
            private set => contentTextSpriteName = value;
        }
        
        [SerializeField]
        private DialogBackgroundType backgroundType;

        public DialogBackgroundType BackgroundType
        {
            get => backgroundType;
            private set => backgroundType = value;
        }

        [SerializeField]
        private CommonDialogType dialogType;

        public CommonDialogType DialogType
        {
            get => dialogType;
            private set => dialogType = value;
        }

        [SerializeField]
        private Vector2 dialogPosition;
        
        public Vector2 DialogPosition
        {
            get => dialogPosition;
            private set => dialogPosition = value;
        }
        
        [SerializeField]
        private Vector2 dialogSize;

        public Vector2 DialogSize
        {
            get => dialogSize;
            private set => dialogSize = value;
        }
        
        /// <summary>
        /// Each rect is applied through CommonDialogButton.SetRect, with x and y as the local
        /// position and width and height as the size.
        /// </summary>
        [SerializeField]
        private Rect[] selectButtonRects;

        public Rect[] SelectButtonRects
        {
            get => selectButtonRects;
            private set => selectButtonRects = value;
        }

        /// <summary>
        /// Stores the arguments as given; the rect array is kept by reference, not copied.
        /// </summary>
        public CommonDialogInfoMaster(string contentTextSpriteName, DialogBackgroundType backgroundType, CommonDialogType dialogType, Vector2 dialogPosition, Vector2 dialogSize, Rect[] selectButtonRects)
        {
            this.contentTextSpriteName = contentTextSpriteName;
            this.backgroundType= backgroundType;
            this.dialogType = dialogType;
            this.dialogPosition = dialogPosition;
            this.dialogSize = dialogSize;
            this.selectButtonRects = selectButtonRects;
        }
    }
}
