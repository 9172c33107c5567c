/*
 * Blocks screenshots through three PS4AppCommon native entry points, one for each base-class step.
 * No call order is enforced here, and each int result is only logged, never checked, so a failing
 * step does not stop the next. IsTerminatePostRestrict is inherited and returns false.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Seldalia.AppCommon.SystemRestrict
{
    /// <summary>
    /// Wraps the native screenshot controls; each call only logs the returned status code.
    /// </summary>
    public class PS4ScreenShotRestrict : ABaseSystemRestrict
    {
        [DllImport("PS4AppCommon", EntryPoint = "InitializeScreenShot")]
        private static extern int InitializeScreenShot();

        [DllImport("PS4AppCommon", EntryPoint = "ForbitScreenShot")]
        private static extern int ForbitScreenShot();

        [DllImport("PS4AppCommon", EntryPoint = "TerminateScreenShot")]
        private static extern int TerminateScreenShot();

        public override void Init()
        {
            int nResult = InitializeScreenShot();
            Debug.LogFormat("ライブラリ（ScreenShot）の初期化結果：{0}", nResult);
        }

        public override void RestrictSystem()
        {
            int nResult = ForbitScreenShot();
            Debug.LogFormat("スクリーンショット機能を禁止した結果：{0}", nResult);
        }

        public override void Terminate()
        {
            int nResult = TerminateScreenShot();
            Debug.LogFormat("ライブラリ（ScreenShot）の終了結果：{0}", nResult);
        }
    }
}
