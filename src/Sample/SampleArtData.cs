using UnityEngine;

namespace Seldalia.AppCommon.Sample
{
    /// <summary>
    /// アートデータ
    /// </summary>
    [global::System.Serializable]
    public class SampleArtData
    {
        /// <summary>
        /// 参照するスプライト名
        /// </summary>
        [SerializeField]
        private string spriteName;

        /// <summary>
        /// 参照するスプライト名
        /// </summary>
        public string SpriteName { get => spriteName; private set => spriteName = value; }

        /// <summary>
        /// スプライトがあるページ数
        /// </summary>
        [SerializeField]
        private int pageNumber;

        /// <summary>
        /// スプライトがあるページ数
        /// </summary>
        public int PageNumber { get => pageNumber; private set => pageNumber = value; }
    }
}
