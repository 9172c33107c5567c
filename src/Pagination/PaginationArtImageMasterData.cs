/*
 * Editor-creatable asset holding the layout entries for every page, from which the controller
 * derives its page count.
 */
using UnityEngine;

namespace Seldalia.AppCommon.Pagination
{
    [CreateAssetMenu(menuName = "ScriptableObject/PaginationMasterData")]
    public class PaginationArtImageMasterData : ScriptableObject
    {
        [SerializeField] private PaginationArtImageLayout[] targetImageLayoutArray;

        public PaginationArtImageLayout[] TargetImageLayoutArray
        {
            get => targetImageLayoutArray;
            private set => targetImageLayoutArray = value;
        }
    }
}
