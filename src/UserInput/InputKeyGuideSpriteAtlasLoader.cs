/*
 * Supplies the key-guide atlas path from AssetPathManager to ABaseSpriteAtlasLoader's loading.
 */
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.UserInput
{
    /// <summary>
    /// 入力キーガイドのスプライトアトラスの読み込み
    /// </summary>
    public class InputKeyGuideSpriteAtlasLoader : ABaseSpriteAtlasLoader
    {
        protected override string GetAssetPath()
        {
            return Singleton<AssetPathManager>.Instance.GetInputKeySpriteAtlasPath();
        }
    }
}
