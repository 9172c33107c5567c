/*
 * Blocks share play through three PS4AppCommon native entry points, one for each base-class step.
 * Each method calls its entry point whatever ran before it. The results are written to the log and
 * nothing else, so a failing call stops no later step.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Seldalia.AppCommon.SystemRestrict
{
    /// <summary>
    /// Wraps the native share-play controls; each call only logs the returned status code.
    /// </summary>
    public class PS4SharePlayRestrict : ABaseSystemRestrict
    {
        [DllImport("PS4AppCommon", EntryPoint = "InitializeSharePlay")]
        private static extern int InitializeSharePlay();

        [DllImport("PS4AppCommon", EntryPoint = "ForbitSharePlay")]
        private static extern int ForbitSharePlay();

        [DllImport("PS4AppCommon", EntryPoint = "TerminateSharePlay")]
        private static extern int TerminateSharePlay();

        public override void Init()
        {
            int nResult = InitializeSharePlay();
            Debug.LogFormat("ライブラリ（SharePlay）の初期化結果：{0}", nResult);
        }

        public override void RestrictSystem()
        {
            int nResult = ForbitSharePlay();
            Debug.LogFormat("シェアプレイ機能を禁止した結果：{0}", nResult);
        }

        public override void Terminate()
        {
            int nResult = TerminateSharePlay();
            Debug.LogFormat("ライブラリ（SharePlay）の終了結果：{0}", nResult);
        }
    }
}
