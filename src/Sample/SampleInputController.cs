/*
 * Toggles two input models in the UserInputManager from the keyboard: Z and X enable
 * SampleUserInput1 and SampleUserInput2, and C and V disable them.
 */
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using UnityEngine;

namespace Seldalia.AppCommon.Sample
{
    public class SampleInputController : MonoBehaviour
    {
        /// <summary>
        /// Each model is created once and kept, so a later Disable call receives the same object
        /// that Enable was given rather than a new instance.
        /// </summary>
        private SampleUserInput1 TargetSampleUserInput1 { get; set; } = new ();
        private SampleUserInput2 TargetSampleUserInput2 { get; set; } = new ();
        
        // Update is called once per frame
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Z))
            {
                SingletonMonoBehaviour<UserInputManager>.Instance.EnableUserInputAction(TargetSampleUserInput1);
            }

            if (Input.GetKeyDown(KeyCode.X))
            {
                SingletonMonoBehaviour<UserInputManager>.Instance.EnableUserInputAction(TargetSampleUserInput2);
            }
            
            if (Input.GetKeyDown(KeyCode.C))
            {
                SingletonMonoBehaviour<UserInputManager>.Instance.DisableUserInputAction(TargetSampleUserInput1);
            }
            
            if (Input.GetKeyDown(KeyCode.V))
            {
                SingletonMonoBehaviour<UserInputManager>.Instance.DisableUserInputAction(TargetSampleUserInput2);
            }
        }
    }
}
