/*
 * Blocks PS4 video recording through three native calls in the PS4AppCommon plugin, which
 * SystemRestrictManager makes in the order Init, RestrictSystem, Terminate. Each native result is
 * only logged, never checked, so a failing call does not stop the next one.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Seldalia.AppCommon.SystemRestrict
{
    public class PS4VideoRecodingRestrict : ABaseSystemRestrict
    {
        [DllImport("PS4AppCommon", EntryPoint = "InitializeVideoRecording")]
        private static extern int InitializeVideoRecording();

        [DllImport("PS4AppCommon", EntryPoint = "ForbitVideoRecording")]
        private static extern int ForbitVideoRecording();

        [DllImport("PS4AppCommon", EntryPoint = "TerminateVideoRecording")]
        private static extern int TerminateVideoRecording();

        public override void Init()
        {
            int nResult = InitializeVideoRecording();
            Debug.LogFormat("ライブラリ（VideoRecording）の初期化結果：{0}", nResult);
        }

        public override void RestrictSystem()
        {
            // Runs after InitializeVideoRecording from Init, per the manager's call order, and
            // Terminate follows straight after in Start.
            int nResult = ForbitVideoRecording();
            Debug.LogFormat("録画機能を禁止した結果：{0}", nResult);
        }

        public override void Terminate()
        {
            int nResult = TerminateVideoRecording();
            Debug.LogFormat("ライブラリ（VideoRecording）の終了結果：{0}", nResult);
        }

        /// <summary>
        /// Returning true makes the manager release the library right after restricting instead of
        /// on quit.
        /// </summary>
        public override bool IsTerminatePostRestrict()
        {
            return true;
        }
    }
}
