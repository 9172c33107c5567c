/*
 * ScriptableObject asset that holds the dialog info entries; CommonDialogManager takes the first
 * entry whose DialogType matches the requested type.
 */
using UnityEngine;

namespace Seldalia.AppCommon.CommonDialog
{
    [CreateAssetMenu(menuName = "ScriptableObject/CommonDialogInfoMasterData")]
    public class CommonDialogInfoMasterData : ScriptableObject
    {
        [SerializeField]
        private CommonDialogInfoMaster[] dialogInfoArray;
        public CommonDialogInfoMaster[] DialogInfoArray
        {
            get => dialogInfoArray;
            private set => dialogInfoArray = value;
        }
    }
}
