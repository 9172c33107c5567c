/*
 * Blocks live streaming through three entry points of the PS4AppCommon native library, one for
 * each base-class step. Nothing here enforces the order Init, RestrictSystem, Terminate; each
 * method calls its entry point whatever ran before. The int results are only logged, so a failing
 * call does not stop the next step.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Seldalia.AppCommon.SystemRestrict
{
    /// <summary>
    /// Wraps the native live-streaming controls; each call only logs the returned status code.
    /// </summary>
    public class PS4LiveStreamingRestrict : ABaseSystemRestrict
    {
        /// <summary>
        /// Binding is by the EntryPoint string, so it must match the exported name exactly.
        /// </summary>
        [DllImport("PS4AppCommon", EntryPoint = "InitializeLiveStreaming")]
        private static extern int InitializeLiveStreaming();

        [DllImport("PS4AppCommon", EntryPoint = "ForbitLiveStreaming")]
        private static extern int ForbitLiveStreaming();

        [DllImport("PS4AppCommon", EntryPoint = "TerminateLiveStreaming")]
        private static extern int TerminateLiveStreaming();

        public override void Init()
        {
            int nResult = InitializeLiveStreaming();
            Debug.LogFormat("ライブラリ（LiveStreaming）の初期化結果：{0}", nResult);
        }

        public override void RestrictSystem()
        {
            int nResult = ForbitLiveStreaming();
            Debug.LogFormat("ライブ配信機能を禁止した結果：{0}", nResult);
        }

        public override void Terminate()
        {
            int nResult = TerminateLiveStreaming();
            Debug.LogFormat("ライブラリ（LiveStreaming）の終了結果：{0}", nResult);
        }
    }
}
