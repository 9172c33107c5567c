/*
 * Builds the relative folder part of an asset path from the selected language and, optionally, the
 * running platform; callers add CommonPath in front and Name after it themselves.
 */
using Seldalia.AppCommon.UserData;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.AssetLoader
{
    public class AssetDataModel
    {
        /// <summary>
        /// This folder is used in place of a language name when IsLocalize is false.
        /// </summary>
        private const string NotLocalizePath = "_Common";

        public string CommonPath { get; set; }
        public string Name { get; set; }
        public bool IsAffectedPlatform { get; set; }

        public bool IsLocalize { get; set; } = true;

        public enum Platform
        {
            None = 0,
            PC,
            XBOX,
            PS,
        }

        private string GetLocalizePath()
        {
            if (!IsLocalize)
            {
                return NotLocalizePath;
            }

            return Singleton<UserDataManager>.Instance.SelectedLocalizeLanguage.ToString();
        }

        private string GetPlatformPath()
        {
            // WSA players map to XBOX, PS4 maps to PS, and every other platform falls back to PC.
            switch(UnityEngine.Application.platform)
            {
                case UnityEngine.RuntimePlatform.WSAPlayerX86:
                case UnityEngine.RuntimePlatform.WSAPlayerX64:
                case UnityEngine.RuntimePlatform.WSAPlayerARM:
                    return Platform.XBOX.ToString();
                case UnityEngine.RuntimePlatform.PS4:
                    return Platform.PS.ToString();
                default:
                    return Platform.PC.ToString();
            }
        }

        public string GetAssetPath()
        {
            if (!IsAffectedPlatform)
            {
                return GetLocalizePath();
            }

            // Example: with IsAffectedPlatform true on PS4 the result is "<selected language>/PS";
            // with IsLocalize false on a desktop build it is "_Common/PC".
            return string.Format("{0}/{1}", GetLocalizePath(), GetPlatformPath());
        }
    }
}
