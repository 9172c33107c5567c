/*
 * Declares the three steps a localized-content component implements: resolve a content path, load
 * content of type T asynchronously, and apply it.
 */
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Seldalia.AppCommon.Localize
{
    public abstract class ABaseLocalizeContent<T> : MonoBehaviour
    {
        protected CancellationTokenSource CancelTokenSource  { get; set; }

        protected abstract string GetLocalizeContentFilePath();
        protected abstract Task<T> LoadLocalizeContent(string path);
        protected abstract void SetLocalizeContent(T localizeData);

    }
}
