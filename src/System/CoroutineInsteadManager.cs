/*
 * Lets code without its own MonoBehaviour run an IEnumerator as a coroutine on this singleton and
 * get a callback once it finishes.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Seldalia.AppCommon.System
{
    public class CoroutineInsteadManager : SingletonMonoBehaviour<CoroutineInsteadManager>
    {
        public void RegisterCoroutine(IEnumerator targetCoroutine, Action callback)
        {
            StartCoroutine(ProcessCoroutine(targetCoroutine, callback));
        }

        private IEnumerator ProcessCoroutine(IEnumerator targetCoroutine, Action callback)
        {
            yield return targetCoroutine;
            callback();
        }
    }
}
