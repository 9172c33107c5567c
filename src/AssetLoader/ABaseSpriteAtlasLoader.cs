/*
 * Loads one sprite atlas at a time through AssetLoadManager and keeps it in SpriteAtlasData, with
 * subclasses supplying the path through GetAssetPath. Calls may overlap. A call made while an
 * earlier one is still awaiting marks the earlier path in LoadedSpriteLists. When that earlier
 * load returns, it releases its own reference instead of publishing its atlas. RemoveSpriteAtlas
 * releases the atlas that is held, or cancels the pending load if none is held yet.
 */
using UnityEngine;
using UnityEngine.U2D;
using System.Threading.Tasks;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Seldalia.AppCommon.Extension;

namespace Seldalia.AppCommon.AssetLoader
{
    /// <summary>
    /// スプライトアトラスの読み込みのベーススクリプト
    /// </summary>
    public abstract class ABaseSpriteAtlasLoader
    {
        /// <summary>
        /// スプライトアトラスの読み込みパスを返す
        /// </summary>
        /// <returns>パス</returns>
        protected abstract string GetAssetPath();

        /// <summary>
        /// SpriteAtlasのデータ
        /// 監視に追加していい
        /// </summary>
        public SpriteAtlas SpriteAtlasData { get; protected set; }

        /// <summary>
        /// ロード中か
        /// </summary>
        protected bool IsLoading { get; set; } = false;

        /// <summary>
        /// 読み込むアセットのパス
        /// </summary>
        protected string LoadAssetPath { get; set; }

        /// <summary>
        /// ロード中のSprite名リスト
        /// </summary>
        protected List<string> LoadedSpriteLists { get; set; } = new List<string>();

        /// <summary>
        /// アセットの取得キャンセル用
        /// </summary>
        protected CancellationTokenSource CancelTokenSource { get; set; }

        /// <summary>
        /// SpriteAtlasの読み込み
        /// </summary>
        /// <returns></returns>
        public virtual async Task LoadSpriteAtlas()
        {
            //ロード中の場合は積む
            if (IsLoading)
            {
                // A load is still pending, so its path is queued for discarding. When that earlier
                // call resumes, it finds its path here and releases its reference rather than
                // overwriting SpriteAtlasData.
                LoadedSpriteLists.Add(LoadAssetPath);
            }
            else //ロード中以外はアセットを解放する
            {
                // With nothing pending, the reference taken by the last completed load is dropped
                // before a new one is taken.
                RemoveSpriteAtlas();
            }

            //キャンセルの可能性があれば設定する
            var cancelTokenSource = new CancellationTokenSource();
            CancelTokenSource = cancelTokenSource;
            //次に読み込むパスを取得する
            var nextLoadPath = GetAssetPath();
            //ロードパスの設定
            LoadAssetPath = nextLoadPath;
            //ロード中の設定
            IsLoading = true;

            // A new token source replaces any earlier one, so only the latest load can be
            // cancelled through RemoveSpriteAtlas; each load disposes only its own.
            Debug.LogFormat("画像パスの読み込み:{0}", LoadAssetPath);

            //アセットを読み込む
            var spriteAtlas = await AssetLoadManager.Instance.LoadAsset<SpriteAtlas>(nextLoadPath, cancelTokenSource.Token);

            //データが削除されていたら削除する
            if (LoadedSpriteLists.Contains(nextLoadPath))
            {
                // This load has been superseded, so its atlas is dropped and its reference given
                // back. IsLoading stays true because the newer call that queued this path clears
                // it when that call finishes. Example: load A is pending and load B starts and
                // queues A; A returns and takes this branch, then B sets SpriteAtlasData.
                SpriteAtlasData = null;
                AssetLoadManager.Instance.RemoveAssetReference(nextLoadPath);
                LoadedSpriteLists.Remove(nextLoadPath);
            }
            else //データが積まれていたら
            {
                //データが積まれていたら
                if (LoadedSpriteLists.Any())
                {
                    //解放が待ち終わるまで待つ
                    await WaitRemoveSpriteAtlas();
                }

                //読み込んだSpriteを設定する
                SpriteAtlasData = spriteAtlas;

                //ロード中のフラグを落とす
                IsLoading = false;
            }

            //キャンセル用のトークンを解放する
            cancelTokenSource.Dispose();
            // A newer call may have installed its own source in the meantime. The field is cleared
            // only if it still holds the source just disposed, so the newer load stays
            // cancellable.
            if (CancelTokenSource == cancelTokenSource)
            {
                CancelTokenSource = null; //削除
            }
        }

        /// <summary>
        /// データの解放待ち
        /// </summary>
        /// <returns></returns>
        protected IEnumerator WaitRemoveSpriteAtlas()
        {
            // Completes once every superseded load has removed its path from the list, so a newer
            // atlas is not published before the older ones are released.
            yield return new WaitUntil(() => !LoadedSpriteLists.Any());
        }

        /// <summary>
        /// ロードしたアセットの解放
        /// </summary>
        public void RemoveSpriteAtlas()
        {
            // If no atlas is held, either nothing was loaded or a load is still in flight. In the
            // second case the current token is cancelled, and AssetLoadManager then returns null
            // for that request.
            if (SpriteAtlasData == null)
            {
                if (CancelTokenSource != null)
                {
                    CancelTokenSource.Cancel();
                    Debug.LogWarningFormat("Task読み込みをキャンセルしました：{0}", LoadAssetPath);
                }

                return;
            }

            Debug.LogFormat("画像パスの解放:{0}", LoadAssetPath);

            //解放
            SpriteAtlasData = null;
            // Gives back the reference taken when this atlas was loaded; the manager unloads the
            // asset once its count reaches zero.
            AssetLoadManager.Instance.RemoveAssetReference(LoadAssetPath);
        }
    }
}
