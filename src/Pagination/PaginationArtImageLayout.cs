/*
 * Holds one art image's placement and display settings: its page, its order, its sprite, its local
 * position and size, and the selection flags, timings and category that other code reads. Unity's
 * serializer writes the backing fields directly, outside code reads them through properties whose
 * setters are private, and the constructor fills every field for entries built in code.
 */
using System;
using UnityEngine;

namespace Seldalia.AppCommon.Pagination
{
    [Serializable]
    public class PaginationArtImageLayout
    {
        /// <summary>
        /// Zero-based page index: the controller counts pages as the highest value plus one, and
        /// the image offset multiplies the screen width by it.
        /// </summary>
        [SerializeField] private int targetPage;
        [SerializeField] private int sequence;
        [SerializeField] private string spriteName;
        [SerializeField] private float positionX;
        [SerializeField] private float positionY;
        [SerializeField] private float width;
        [SerializeField] private float height;
        [SerializeField] private bool isSelectable;
        [SerializeField] private float waitTime;
        [SerializeField] private float fadeTime;
        [SerializeField] private bool isGeneratedSprite;
        [SerializeField] private ImageCategory targetImageCategory;

        public int TargetPage
        {
            get => targetPage;
            private set => targetPage = value;
        }

        public int Sequence
        {
            get => sequence;
            private set => sequence = value;
        }

        public string SpriteName
        {
            get => spriteName;
            private set => spriteName = value;
        }

        public float PositionX
        {
            get => positionX;
            private set => positionX = value;
        }

        public float PositionY
        {
            get => positionY;
            private set => positionY = value;
        }

        public float Width
        {
            get => width;
            private set => width = value;
        }

        public float Height
        {
            get => height;
            private set => height = value;
        }

        public bool IsSelectable
        {
            get => isSelectable;
            private set => isSelectable = value;
        }

        public bool IsGeneratedSprite
        {
            get => isGeneratedSprite;
            private set => isGeneratedSprite = value;
        }

        public float WaitTime
        {
            get => waitTime;
            private set => waitTime = value;
        }
        
        public float FadeTime
        {
            get => fadeTime;
            private set => fadeTime = value;
        }

        public ImageCategory TargetImageCategory
        {
            get => targetImageCategory;
            private set => targetImageCategory = value;
        }

        /// <summary>
        /// The parameters do not follow the field order, since isGeneratedSprite comes before
        /// waitTime and fadeTime, so positional callers must follow this signature.
        /// </summary>
        public PaginationArtImageLayout(int targetPage, int sequence, string spriteName, float positionX,
            float positionY, float width, float height, bool isSelectable, bool isGeneratedSprite,
            float waitTime, float fadeTime, ImageCategory targetImageCategory)
        {
            this.targetPage = targetPage;
            this.sequence = sequence;
            this.spriteName = spriteName;
            this.positionX = positionX;
            this.positionY = positionY;
            this.width = width;
            this.height = height;
            this.isSelectable = isSelectable;
            this.isGeneratedSprite = isGeneratedSprite;
            this.waitTime = waitTime;
            this.fadeTime = fadeTime;
            this.targetImageCategory = targetImageCategory;
        }

        /// <summary>
        /// Builds a new Rect on each read from the same x, y, width and height that AdjustImage
        /// applies, with x and y taken as the rect's corner.
        /// </summary>
        public Rect LayoutRect => new(PositionX, PositionY, Width, Height);
    }
}
