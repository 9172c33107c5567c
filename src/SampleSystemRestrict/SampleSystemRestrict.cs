/*
 * At Start, labels a Text element with the platform family and the raw RuntimePlatform name.
 */
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.RuntimeDevice;
using UnityEngine;
using UnityEngine.UI;

namespace Seldalia.AppCommon.SampleSystemRestrict
{
    public class SampleSystemRestrict : MonoBehaviour
    {
        [SerializeField]
        private Text platformText;

        private void Start()
        {
            // Uses the same grouping as AssetDataModel's platform folder choice: WSA players count
            // as Xbox, PS4 as PlayStation, and everything else as other.
            switch(Application.platform)
            {
                case RuntimePlatform.WSAPlayerX86:
                case RuntimePlatform.WSAPlayerX64:
                case RuntimePlatform.WSAPlayerARM:
                    platformText.text = "XBOX(UWP)出力 \n " + Application.platform.ToString();
                    break;
                case RuntimePlatform.PS4:
                    platformText.text = "PSシリーズ \n " + Application.platform.ToString();
                    break;
                default:
                    platformText.text = "その他 \n " + Application.platform.ToString();
                    // Here return ends Start just as break would, since nothing follows the
                    // switch.
                    return;
            }
        }
    }
}
