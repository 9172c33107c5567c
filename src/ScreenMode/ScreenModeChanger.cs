/*
 * Toggles a PC build between full screen at the canvas scaler's reference resolution and a
 * maximized window, using the Win32 ShowWindow call for the maximize. ChangeScreenMode does
 * nothing off PC and otherwise picks the direction from Screen.fullScreen. Leaving full screen
 * waits one frame before maximizing, and entering it waits one frame before adjusting the cursor
 * and logging the new size.
 */
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using Seldalia.AppCommon.RuntimeDevice;
using UnityEngine.UI;

namespace Seldalia.AppCommon.ScreenMode
{
    public class ScreenModeChanger : MonoBehaviour
    {
        //WIN32 API 関連
        public static readonly int MaximizeWindowCommandValue = 3; // WIN32 API SW_MAXIMIZE
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(global::System.IntPtr handleToWindow, int commandValue);
        [DllImport("user32.dll")]
        public static extern global::System.IntPtr GetActiveWindow();

        [SerializeField]
        private CanvasScaler targetCanvasScaler = default;


        /// <summary>
        /// Logs on every read, and ChangeScreenMode reads it twice per call.
        /// </summary>
        protected bool IsFullScreen
        {
            get
            {
                var isFullScreenMode = Screen.fullScreen;
                Debug.LogFormat("フルスクリーンモード化:{0}", isFullScreenMode.ToString());
                return isFullScreenMode;
            }
        }

        public virtual void Init()
        {
        }

        public void ChangeScreenMode()
        {
            if (!Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnPC())
            {
                return;
            }

            Debug.LogFormat("ScreenMode:{0}", IsFullScreen);
            if (IsFullScreen)
            {
                ChangeToWindowMode();
                return;
            }
            StartCoroutine(ChangeToFullScreen());
        }

        /// <summary>
        /// From full screen this turns full screen off and maximizes one frame later, while an
        /// already windowed game is maximized at once.
        /// </summary>
        public void ChangeToWindowMode()
        {
            if (IsFullScreen)
            {
                StartCoroutine(ChangeToMaximizeWindow());
            }
            else
            {
                MaximizeWindow();
            }
        }

        public virtual IEnumerator ChangeToFullScreen()
        {
            // Example: a 1920x1080 reference resolution requests a 1920x1080 full-screen mode, and
            // the frame wait lets Screen.width and Screen.height show it in the log below.
            Screen.SetResolution((int)targetCanvasScaler.referenceResolution.x, (int)targetCanvasScaler.referenceResolution.y, true);
            yield return null;
            //下記処理はリザルトシーンやワールドマップシーンでの演出に干渉する可能性があるため、ゲームを跨いでの状態は遷移させない
            if (SingletonMonoBehaviour<UserInputManager>.Instance.IsUsingGamepad)
            {
                // The cursor is hidden only for gamepad users, and mouse users keep their current
                // cursor state.
                Cursor.visible = false;
            }

            Debug.Log("フルスクリーンモード");
            Debug.LogFormat("Screen width:{0} height:{1}", Screen.width, Screen.height);
        }

        private IEnumerator ChangeToMaximizeWindow()
        {
            Screen.fullScreen = false;
            yield return null;
            //下記処理はリザルトシーンやワールドマップシーンでの演出に干渉する可能性があるため、ゲームを跨いでの状態は遷移させない
            Cursor.visible = true;


            // ウィンドウの設定処理
            MaximizeWindow();
        }

        protected virtual void MaximizeWindow()
        {
            // GetActiveWindow gives the active window attached to the calling thread, which is the
            // window this maximizes.
            ShowWindow(GetActiveWindow(), MaximizeWindowCommandValue); // WIN32 API で最大化
            Debug.Log("ウィンドウモード");
        }
    }
}
