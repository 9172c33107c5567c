using AOT;
using UnityEngine;
using Steamworks;
using System.Text;
using UnityEngine.Events;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.CommonDialog;

namespace Seldalia.AppCommon.PurchaseCheck
{
    // https://partner.steamgames.com/doc/sdk/api
    [DisallowMultipleComponent]
    public class SteamPurchaseConfirmation : MonoBehaviour
    {
        //引数名が変わったらBuild済みbuildのシーンに登録したプレハブのインスペクター上からも適切な値に書き換える
        [SerializeField] private uint appId = default;

        
        /// <summary>
        /// Kept in a field so the delegate passed to native code is not garbage-collected.
        /// </summary>
        protected SteamAPIWarningMessageHook_t steamAPIWarningMessageHook;
        /// <summary>
        /// Set by the first enabled instance and cleared only when that instance is destroyed.
        /// </summary>
        protected static SteamPurchaseConfirmation instanceSteamPurchaseConfirmation;

        //購入を確認できた
        public bool IsPurchaseConfirmed { get; private set; }



        /// <summary>
        /// Native code calls this, so it must stay static and marked for AOT builds.
        /// </summary>
        [MonoPInvokeCallback(typeof(SteamAPIWarningMessageHook_t))]
        protected static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
        {
            Debug.LogWarning(pchDebugText);
        }


        //ステアムが初期化されている状態かを判定する,
        //オブジェクトが移らない時はUnityが再起動しないため
        protected static bool IsEverInitialized { get; set; }


        //Steamの初期化を済んだかどうか
        protected bool IsSteamapiInitialized { get; set; }

        //一度しか購入判定を行っていないことを保証する
        protected static SteamPurchaseConfirmation InstanceSteamPurchaseConfirmation
        {
            // When no instance exists, this creates a new GameObject and component, so reading it
            // has a side effect.
            get
            {
                if (instanceSteamPurchaseConfirmation == null)
                {
                    return new GameObject("SteamPurchaseConfirmation").AddComponent<SteamPurchaseConfirmation>();
                }
                else
                {
                    return instanceSteamPurchaseConfirmation;
                }
            }
        }

        //購入判定済かを判定する
        //これを使うと購入判定済のものを購入判定しようとしてしまうため使用禁止
        public static bool IsInitialized
        {
            // Reading this can create a fresh instance whose flag is still false.
            get { return InstanceSteamPurchaseConfirmation.IsSteamapiInitialized; }
        }

        //playmode実行時にIsEverInitialized, instalceSteamPurchaseConfirmationの値を初期化する
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void InitOnPlayMode()
        {
            IsEverInitialized = false;
            instanceSteamPurchaseConfirmation = null;
        }

        protected void OnEnable()
        {
            if (instanceSteamPurchaseConfirmation == null)
            {
                instanceSteamPurchaseConfirmation = this;
            }


            // The hook is only set once Steam is initialized; enabling earlier skips it.
            if (!IsSteamapiInitialized)
            {
                return;
            }

            if (steamAPIWarningMessageHook == null)
            {
                // どうやらデバック時の警告を表示するためのオブジェクトの模様
                // 消さないほうが良さそう。
                // Set up our callback to recieve warning messages from Steam.
                // You must launch with "-debug_steamapi" in the launch args to recieve warnings
                steamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
                SteamClient.SetWarningMessageHook(steamAPIWarningMessageHook);
            }
        }

        protected void OnDestroy()
        {
            // Only the registered instance shuts Steam down, so destroying a duplicate leaves
            // Steam running.
            if (instanceSteamPurchaseConfirmation != this)
            {
                return;
            }

            instanceSteamPurchaseConfirmation = null;

            if (!IsSteamapiInitialized)
            {
                return;
            }

            SteamAPI.Shutdown();
        }

        protected void Update()
        {
            if (!IsSteamapiInitialized)
            {
                return;
            }

            // Run Steam client callbacks
            SteamAPI.RunCallbacks();
        }

        public void PurchaseConfirmation()
        {
            Debug.Log("Steam版購入確認処理");

            // Steam must not be initialized twice in one process; a second call throws.
            if (IsEverInitialized)
            {
                // This should never happen if SteamAPI is handled correctly, by you.
                throw new global::System.Exception("Tried to Initialize the SteamAPI twice in one session!");
            }

            //アプリケーションの破棄タイミングはApplication.Quit()呼び出し時でOK、
            //OnApplicationQuit()を使うと、
            //破棄らないことが生じるため、OnDestroy()を使って破棄処理を行う
            DontDestroyOnLoad(gameObject);

            // It is recommended you use Steamworks.NET's included Packsize Test (./Plugins/Steamworks.NET/Scripts/Standalone/PackSizeTest.cs)
            // to ensure Steamworks.NET is running with the correct struct sizes.
            // The comments in that test file also provide advice on what you can do do about any struct-size issues.
            if (!Packsize.Test())
            {
                Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
            }

            // It is recommended you use Steamworks.NET's included Dll Check(./Plugins/Steamworks.NET/Scripts/Standalone/DllCheck.cs)
            // to ensure that the SteamAPI dll's Steamworks.NET is using are the official ones provided by Valve, and are the correct version.
            if (!DllCheck.Test())
            {
                Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
            }

            try
            {
                // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the 
                // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.
                if (SteamAPI.RestartAppIfNecessary((AppId_t)appId))
                {
                    Application.Quit();
                    return;
                }
            }
            catch (global::System.DllNotFoundException e)
            { // We catch this exception here, as it will be the first occurence of it.
                Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);
                Application.Quit();
                return;
            }

            // Initializes the Steamworks API.
            // If this returns false then this indicates one of the following conditions:
            // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
            // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline]steam_appid.txt[/code-inline] file.
            // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
            // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
            // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
            // Valve's documentation for this is located here:
            // https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
            IsSteamapiInitialized = SteamAPI.Init();
            // On failure the dialog's only action quits the game; IsEverInitialized stays false.
            if (!IsSteamapiInitialized)
            {
                var commonDialogModel = new CommonDialogModel(new UnityAction[] { () => { Application.Quit(); } });
                SingletonMonoBehaviour<CommonDialogManager>
                    .Instance.Open(CommonDialogType.PCNotInstalledFromSteam, commonDialogModel);

                Debug.LogError(
                    "[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.",
                    this);
                return;
            }

            // 処理がここまで来たら購入判定可能となってる
            IsPurchaseConfirmed = true;
            IsEverInitialized = true;
        }
    }
}
