/*
 * Decides once which device the game runs on and stores it as DeviceModel, which the canvas,
 * screen mode and render choices elsewhere read. Init runs from the Singleton base constructor
 * when the instance is created. Non-UWP platforms resolve straight to PlayStation or PC, while UWP
 * players normalise SystemInfo.deviceModel and match it against Xbox names. The Is... helpers only
 * compare the stored value, so their answers do not change after startup.
 */
using Seldalia.AppCommon.System;
using UnityEngine;

namespace Seldalia.AppCommon.RuntimeDevice
{
    public class RuntimeDeviceManager : Singleton<RuntimeDeviceManager>
    {
        /// <summary>
        /// Stays null on every non-UWP platform, which Init uses as the signal to skip name
        /// matching.
        /// </summary>
        private string DeviceModelName { get; set; }
        public DeviceModelType DeviceModel { get; private set; }

        /// <summary>
        /// SingletonがInstance取得時に最初に一回実行する処理
        /// </summary>
        protected override void Init()
        {
            //UWP(Xbox)実行時はデバイス名を取得する
            if (Application.platform == RuntimePlatform.WSAPlayerX86 || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerARM)
            {
                DeviceModelName = SystemInfo.deviceModel;
            }

            //EditorとStandAlone実行時

            if (DeviceModelName == null)
            {
                // DeviceModelName is set only on the UWP players; any other platform than PS4,
                // editor included, counts as PC.
                DeviceModel = Application.platform == RuntimePlatform.PS4 ? DeviceModelType.PlayStation : DeviceModelType.PC;
                return;
            }

            //スペースを除いて大文字にする
            DeviceModelName = DeviceModelName.Replace(" ", "").ToUpper();

            //以下のパターンで全てのデバイスに対応しているので、予期しない値が入った場合はDeviceModelTypeののデフォルト値が適応される
            //"XboxOne"
            //"Xbox Series S"
            //"Xbox Series X"
            DeviceIdentification();
        }

        /// <summary>
        /// 文字列の先頭から値になっているのでStringメソッドのCompareで判定をとると、
        /// SeriesSとSeriesCの判定を入れないといけなくなるためContains関数を使って判定を取る
        /// </summary>
        private void DeviceIdentification()
        {
            // Any name matching none of the checks below stays PC, so an unrecognised UWP device
            // scales and switches screen modes like a PC. Example: "Xbox Series S" was normalised
            // to XBOXSERIESS, fails the first two checks and gives XboxUpscaleUhd.
            DeviceModel = DeviceModelType.PC;

            //Xbox One
            if (DeviceModelName == "XBOXONE")
            {
                // This check uses equality rather than Contains because XBOXONEX and XBOXONES also
                // contain XBOXONE and must reach the checks below.
                DeviceModel = DeviceModelType.XboxHd;
                return;
            }

            //Xbox Series X/One X
            if (DeviceModelName.Contains("XBOXSERIESX") || DeviceModelName.Contains("XBOXONEX"))
            {
                DeviceModel = DeviceModelType.XboxNativeUhd;
                return;
            }

            //Xbox Series S/One S
            if (DeviceModelName.Contains("XBOXSERIESS") || DeviceModelName.Contains("XBOXONES"))
            {
                DeviceModel = DeviceModelType.XboxUpscaleUhd;
                return;
            }
        }

        /// <summary>
        /// 実行環境がPCかどうかを判定する
        /// </summary>
        /// <returns></returns>
        public bool IsRuntimeOnPC()
        {
            return DeviceModel == DeviceModelType.PC;
        }

        /// <summary>
        /// 実行環境がプレイステーションかどうかを判定する
        /// </summary>
        /// <returns></returns>
        public bool IsRuntimeOnPlayStation()
        {
            return DeviceModel == DeviceModelType.PlayStation;
        }

        /// <summary>
        /// 実行環境がXBOXかどうかを判定する
        /// </summary>
        /// <returns></returns> 
        public bool IsRuntimeOnXbox()
        {
            // Starts false, so the default branch for an unexpected enum value also reports
            // not-Xbox.
            var isRuntimeOnXbox = false;
            switch (DeviceModel)
            {
                case DeviceModelType.PC:
                case DeviceModelType.PlayStation:
                    break;
                case DeviceModelType.XboxHd:
                case DeviceModelType.XboxUpscaleUhd:
                case DeviceModelType.XboxNativeUhd:
                    isRuntimeOnXbox = true;
                    break;
                default:
                    Debug.LogWarning("デバイスの判別で不正な値が入っています");
                    break;
            }
            return isRuntimeOnXbox;
        }
    }
}
