using UnityEngine;
namespace Seldalia.AppCommon.AssetLoader
{
    /// <summary>
    /// ページネーションで必要なデータ
    /// </summary>
    public class PaginationDataModel
    {
        /// <summary>
        /// 映像のデータ
        /// </summary>
        public AssetDataModel SpriteAtlasData { get; set; }

        /// <summary>
        /// ページレイアウトのデータ
        /// </summary>
        public AssetDataModel PageLayoutData { get; set; }
    }
}
