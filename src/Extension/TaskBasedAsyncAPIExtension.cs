/*
 * Extension GetAwaiter methods that let code await an IEnumerator or a ResourceRequest. A
 * coroutine is handed to CoroutineInsteadManager with a callback that completes the task with
 * true. A resource request completes the task with the loaded asset from its completed event.
 * TrySetResult keeps a repeated callback from throwing.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Seldalia.AppCommon.System;
using UnityEngine;

namespace Seldalia.AppCommon.Extension
{
    public static class IEnumeratorExtension
    {
        public static TaskAwaiter<bool> GetAwaiter(this IEnumerator coroutine)
        {
            var tcs = new TaskCompletionSource<bool>();
            SingletonMonoBehaviour<CoroutineInsteadManager>.Instance
                    .RegisterCoroutine(coroutine,()=>tcs.TrySetResult(true));
            return tcs.Task.GetAwaiter();
        }
    }

    public static class ResourceRequestExtension
    {
        public static TaskAwaiter<UnityEngine.Object> GetAwaiter(this ResourceRequest resourceRequest)
        {
            var tcs = new TaskCompletionSource<UnityEngine.Object>();
            resourceRequest.completed+=operation=>tcs.TrySetResult(resourceRequest.asset);
            return tcs.Task.GetAwaiter();
        }
    }
}
