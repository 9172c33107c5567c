/*
 * Loads a ScriptableObject of type T through the shared AssetLoadManager and exposes it as
 * MasterData. It skips reloading the same path and releases the previous asset reference when the
 * path changes. LoadMasterData creates a cancellation source for each load and disposes it when
 * done, so a non-null source means a load is in flight. OnDestroy uses that signal to either
 * cancel the pending load or release the loaded asset.
 */
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.AssetLoader;

namespace Seldalia.AppCommon.Localize
{
    public abstract class ABaseMasterDataLoader<T> : ABaseLocalizeContent<T> where T : ScriptableObject
    {
        public T MasterData { get; private set; }

        private string LoadAssetPath { get; set; }

        protected async override Task<T> LoadLocalizeContent(string path)
        {
            return await Singleton<AssetLoadManager>.Instance.LoadAsset<T>(path, CancelTokenSource.Token);
        }

        protected override void SetLocalizeContent(T localizeData)
        {
            MasterData = localizeData;
        }

        public async Task LoadMasterData()
        {
            CancelTokenSource = new CancellationTokenSource();

            var newLoadAssetPath = GetLocalizeContentFilePath();

            if (LoadAssetPath != null)
            {
                // With the same path as last time, e.g. "A" then "A", the asset is kept and no
                // load runs; with "B", the old "A" reference is released first.
                if (LoadAssetPath == newLoadAssetPath )
                {
                    Debug.LogFormat("同じデータのため、読み込み処理は行わない:{0}", newLoadAssetPath);

                    DisposeCancelTokenSource();
                    
                    return;
                }

                RemoveLoadedAsset();
            }

            LoadAssetPath = newLoadAssetPath;
            Debug.Log(LoadAssetPath);

            SetLocalizeContent(await LoadLocalizeContent(LoadAssetPath));

            DisposeCancelTokenSource();

        }

        private void DisposeCancelTokenSource()
        {
            if (CancelTokenSource == null)
            {
                return;
            }

            CancelTokenSource.Dispose();
            CancelTokenSource = null;
        }

        private void OnDestroy()
        {
            if (LoadAssetPath == null)
            {
                return;
            }

            // A load is still pending, so it is only cancelled and the reference is left alone.
            if (CancelTokenSource != null)
            {
                CancelTokenSource.Cancel();
                Debug.LogWarningFormat("Task読み込みをキャンセルしました：{0}",LoadAssetPath);
                return;
            }

            RemoveLoadedAsset();
        }

        private void RemoveLoadedAsset()
        {
            MasterData = null;
            Singleton<AssetLoadManager>.Instance.RemoveAssetReference(LoadAssetPath);
        }
    }
}
