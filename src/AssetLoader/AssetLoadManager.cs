/*
 * Caches assets loaded from Resources by path, with one ResourceCacheModel per path. It counts
 * references so that an asset stays loaded until every LoadAsset call has been matched by a
 * RemoveAssetReference call. A new request waits while the IsLoading flag is set by the load in
 * progress. The cancellation token is checked both before and after loading.
 */
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.Extension;

namespace Seldalia.AppCommon.AssetLoader
{
    public class AssetLoadManager : Singleton<AssetLoadManager>
    {
        /// <summary>
        /// ロード中か
        /// </summary>
        private bool IsLoading { get; set; } = false;

        /// <summary>
        /// 読みこんだアセットデータ
        /// </summary>
        private Dictionary<string, ResourceCacheModel> LoadedAssetList { get; set; } = new Dictionary<string, ResourceCacheModel>();

        /// <summary>
        /// アセットの取得
        /// </summary>
        /// <param name="path">取得アセットのパス</param>
        /// <param name="cancelToken">キャンセルトークン型</param>
        /// <returns></returns>
        public async Task<T> LoadAsset<T>(string path, CancellationToken cancelToken = default) where T : Object
        {
            //ロード中の場合は待つ
            if (IsLoading)
            {
                // Waits until the current load clears IsLoading before touching the cache.
                await WaitLoading();
            }

            // Cancelled while waiting, so the call returns before any reference is taken and the
            // caller has nothing to release.
            if (cancelToken.IsCancellationRequested)
            {
                Debug.LogWarningFormat("アセットの読み込みはキャンセルされました:{0}", path);
                return null;
            }

            //ロード中に切り替える
            IsLoading = true;

            // Resources上のアセットの読み込みは、オーバーヘッドが大きいので、
            // 参照カウントは1以上のアセットのリファレンスを保持しておく。
            // 
            // ただし、ResourceCacheModelクラスのインスタンスを「明示的」に解放することはしない
            if (!LoadedAssetList.ContainsKey(path))
            {
                Debug.LogFormat("アセットが読み込まれていないため、読み込みます:{0}", path);
                var assetData = new ResourceCacheModel();
                LoadedAssetList.Add(path, assetData);
            }

            // Each call raises the entry's reference count by one, even when the asset is already
            // cached.
            await LoadedAssetList[path].LoadAsset(path);

            //処理が行われていたら再度読み込み
            if (LoadedAssetList.ContainsKey(path) && LoadedAssetList[path] == null)
            {
                Debug.LogWarningFormat("読み込みに失敗したため、再度読み込みます:{0}", path);
                await LoadedAssetList[path].LoadAsset(path);
            }

            IsLoading = false;

            // Cancelled during the load: the reference just taken is given back so the count stays
            // balanced, and the caller gets null.
            if (cancelToken.IsCancellationRequested)
            {
                Debug.LogWarningFormat("アセットの読み込みはキャンセルされていました:{0}", path);
                RemoveAssetReference(path);
                return null;
            }

            try
            {
                // The cast throws if the cached object is not a T, for example when a SpriteAtlas
                // is requested at a texture path; the error is logged and null is returned.
                return (T)LoadedAssetList[path].Asset;
            }
            catch (global::System.Exception e)
            {
                Debug.LogErrorFormat("読み込みエラー:{0}\n{1}", path, e.Message);
                return null;
            }

        }

        /// <summary>
        /// アセットの参照を解除する
        /// </summary>
        /// <param name="path">解放したいアセットのリソースパス</param>
        public void RemoveAssetReference(string path)
        {
            // Resources上のアセットの読み込みは、オーバーヘッドが大きいので、
            // 参照カウントは1以上のアセットのリファレンスを保持しておく。
            // 
            // ただし、ResourceCacheModelクラスのインスタンスを「明示的」に解放することはしない
            if (path == null || !LoadedAssetList.ContainsKey(path))
            {
                // A null or unknown path, including a second release after the entry was removed,
                // only logs a warning.
                Debug.LogWarningFormat("このパスで読み込まれたアセットは登録されていません。：{0}", path);
                return;
            }

            LoadedAssetList[path].RemoveAssetReference();
            // At zero the cache model has already unloaded its asset. Dropping the entry makes the
            // next LoadAsset for this path create a fresh model and load from Resources again.
            if (LoadedAssetList[path].ReferenceCount <= 0)
            {
                LoadedAssetList.Remove(path);
                Resources.UnloadUnusedAssets();
                Debug.LogFormat("アセットを解放しました。：{0}", path);
            }
        }

        /// <summary>
        /// ロード終了を監視
        /// </summary>
        /// <returns></returns>
        private IEnumerator WaitLoading()
        {
            // WaitUntil keeps checking until the load in progress clears the flag.
            yield return new WaitUntil(() => !IsLoading);
        }
    }
}
