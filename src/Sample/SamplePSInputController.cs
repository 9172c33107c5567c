using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using UnityEngine;

namespace Seldalia.AppCommon.Sample
{
    /// <summary>
    /// PS入力マネージャーのサンプルコントローラー
    /// </summary>
    public class SamplePSInputController : MonoBehaviour
    {
        /// <summary>
        /// Instance is enabled at Start and never disabled here.
        /// </summary>
        private SamplePSConrollerInput PSUserInput { get; set; } = new();
        
        // Start is called before the first frame update
        private void Start()
        {
            SingletonMonoBehaviour<UserInputManager>.Instance.EnableUserInputAction(PSUserInput);
        }
    }
}
