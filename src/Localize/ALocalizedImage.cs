/*
 * Loads a localized Sprite into the required Image, hiding the image by zeroing its alpha until
 * the load finishes. Full alpha is restored only when a sprite arrived. A non-null
 * CancelTokenSource marks a load in flight: a new request waits for it to clear, and destruction
 * cancels it instead of releasing the asset. Once loaded, the asset reference for LoadAssetPath is
 * released on destroy.
 */
using System.Collections;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.Extension;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.Localize
{
    [RequireComponent(typeof(Image))]
    public abstract class ALocalizedImage : ABaseLocalizeContent<Sprite>
    {
        [SerializeField] protected Image targetImage;

        protected string LoadAssetPath { get; set; }

        /// <summary>
        /// Unity calls this in the editor when the component is added or reset, wiring in the Image
        /// that RequireComponent guarantees.
        /// </summary>
        protected virtual void Reset()
        {
            targetImage = GetComponent<Image>();
        }

        protected async Task SetLocalizeImageContent()
        {
            //読み込み中のタスクを待機してから新べつのプロセスに移行（複数回切り替えた時に、読み込みのプロセスが並行で行われることを防止）
            if(CancelTokenSource != null)
            {
                await WaitLoading();
            }

            CancelTokenSource = new CancellationTokenSource();

            // Alpha 0 keeps the previous sprite, or an empty image, from showing while the new one
            // loads.
            targetImage.color = new Color(targetImage.color.r, targetImage.color.g, targetImage.color.b, 0f);

            LoadAssetPath = GetLocalizeContentFilePath();
            Debug.LogFormat("Obj:{0} Path:{1}", gameObject.name, LoadAssetPath);

            var localizeSprite = await LoadLocalizeContent(LoadAssetPath);

            // Destroyed while loading: OnDestroy cancelled the load and the Image is gone.
            if (this == null)
            {
                return;
            }

            SetLocalizeContent(localizeSprite);

            CancelTokenSource.Dispose();
            CancelTokenSource = null;

            if (localizeSprite == null)
            {
                Debug.LogWarningFormat("読み込みが失敗したか、キャンセルされたため、透明状態で表示：{0}",LoadAssetPath);

                return;
            }

            targetImage.color = new Color(targetImage.color.r, targetImage.color.g, targetImage.color.b, 1f);
        }

        protected override void SetLocalizeContent(Sprite localizeContent)
        {
            targetImage.sprite = localizeContent;
        }

        private void OnDestroy()
        {
            if (LoadAssetPath == null)
            {
                return;
            }

            RemoveLoadedAsset();
        }

        protected void RemoveLoadedAsset()
        {
            // While a load is in flight, this only cancels it: the sprite is not cleared and no
            // reference is released here.
            if (CancelTokenSource != null)
            {
                CancelTokenSource.Cancel();
                Debug.LogWarningFormat("Task読み込みをキャンセルしました：{0}",LoadAssetPath);

                return;
            }

            targetImage.sprite = null;

            Singleton<AssetLoadManager>.Instance.RemoveAssetReference(LoadAssetPath);
        }

        /// <summary>
        /// Completes once the running load has disposed CancelTokenSource and set it to null.
        /// </summary>
        private IEnumerator WaitLoading()
        {
            yield return new WaitUntil( ()=>{
                return CancelTokenSource == null;
            });
        }
    }
}
