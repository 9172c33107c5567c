/*
 * Applies platform capture restrictions once at Start: UWP gets one restriction, PS4 gets four and
 * other platforms get an empty list. Each restriction is initialised, applied, and then either
 * terminated at once or kept until application quit, depending on its IsTerminatePostRestrict
 * answer. That answer must stay the same between the two calls for each restriction to be
 * terminated exactly once.
 */
using UnityEngine;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.SystemRestrict
{
    public class SystemRestrictManager : SingletonMonoBehaviour<SystemRestrictManager>
    {
        private ABaseSystemRestrict[] RestrictSystemArray { get; set; }
        void Start()
        {
            switch (Application.platform)
            {
                //UWP
                case RuntimePlatform.WSAPlayerX86:
                case RuntimePlatform.WSAPlayerX64:
                case RuntimePlatform.WSAPlayerARM:
                    RestrictSystemArray = new ABaseSystemRestrict[] { new UWPCaptureRestrict() };
                    break;
                //PS4
                case RuntimePlatform.PS4:
                    RestrictSystemArray = new ABaseSystemRestrict[] { new PS4VideoRecodingRestrict(), new PS4LiveStreamingRestrict(),
                        new PS4SharePlayRestrict(), new PS4ScreenShotRestrict() };
                    break;
                default:
                    // An empty array lets both loops run with nothing to do, with no null checks
                    // needed.
                    RestrictSystemArray = new ABaseSystemRestrict[] {};
                    break;
            }
            foreach (var restrictSystem in RestrictSystemArray)
            {
                restrictSystem.Init();
                restrictSystem.RestrictSystem();
                // PS4VideoRecodingRestrict answers true, so its library is released here.
                if (restrictSystem.IsTerminatePostRestrict())
                {
                    restrictSystem.Terminate();
                }
            }
        }

        /// <summary>
        /// Terminate is called for every restriction not already terminated in Start.
        /// </summary>
        void OnApplicationQuit()
        {
            foreach (var restrictSystem in RestrictSystemArray)
            {
                if (!restrictSystem.IsTerminatePostRestrict())
                {
                    restrictSystem.Terminate();
                }
            }
        }
    }
}
