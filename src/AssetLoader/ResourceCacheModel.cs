/*
 * Wraps one Resources asset with a reference count. Each LoadAsset adds one and loads only when
 * nothing is cached; each RemoveAssetReference subtracts one and unloads the asset at zero or
 * below.
 */
using UnityEngine;
using System.Threading.Tasks;
using Seldalia.AppCommon.Extension;

namespace Seldalia.AppCommon.AssetLoader
{
    public class ResourceCacheModel
    {
        public Object Asset { get; private set; }
        public int ReferenceCount { get; private set; }

        /// <summary>
        /// シーン管理のデータを管理的に取得する
        /// </summary>
        /// <param name="path">Resourcesからのパス</param>
        /// <returns></returns>
        public async Task LoadAsset(string path)
        {
            // Later calls reuse the cached object and only increment the count.
            if (Asset == null)
            {
                Asset = await Resources.LoadAsync(path);
            }
            ReferenceCount++;
        }

        /// <summary>
        /// データ解放
        /// </summary>
        public void RemoveAssetReference()
        {
            ReferenceCount--;
            //Resourcesクラスはそもそもシーンをまたいだアセットに利用するので、明示的にResourceを解放する。
            if (ReferenceCount <= 0)
            {
                Resources.UnloadAsset(Asset);
            }
        }
    }
}
