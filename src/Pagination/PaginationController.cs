/*
 * Builds a paginated art image view. It loads the layout master data, derives the page count from
 * it and then connects the scroll, cursor and input viewers through each other's callbacks. The
 * steps run in a fixed order because the cursor, input and scroll viewers read MasterData or
 * MaxPageCount, which exist only once loading has been awaited. On PC runtimes it also turns on
 * the shared mouse UI with the back-to-top action.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.MouseUI;
using Seldalia.AppCommon.RuntimeDevice;
using Seldalia.AppCommon.System;
using UnityEngine;

namespace Seldalia.AppCommon.Pagination
{
    [RequireComponent(typeof(PaginationArtImageMasterDataLoader))]
    public class PaginationController : MonoBehaviour
    {
        [SerializeField] private RectTransform thisRectTransform;

        [SerializeField] private PaginationScrollViewer targetPaginationScrollViewer;

        [SerializeField] private PaginationArtImageMasterDataLoader targetArtImageMasterDataLoader;
        [SerializeField] private PaginationArtImageInputViewer targetArtImageInputViewer;
        [SerializeField] private PaginationCursorViewer cursorViewer;
        [SerializeField] private float paginationTime;
        /// <summary>
        /// Stays 0 until LoadMaxPageCount runs, after which it is one more than the highest
        /// TargetPage.
        /// </summary>
        private int MaxPageCount { get; set; }

        private void Reset()
        {
            targetArtImageMasterDataLoader = GetComponent<PaginationArtImageMasterDataLoader>();
        }

        public async Task Init(Action backToTopSceneAction, bool isShowUI = true)
        {
            targetPaginationScrollViewer.Init();
            targetPaginationScrollViewer.UpdateBackgroundImageSceneLoadingColor();

            // Has to finish first, since the calls below read MasterData and MaxPageCount.
            await LoadMaxPageCount();

            cursorViewer.Init(targetArtImageMasterDataLoader.MasterData, GetScreenWidth());

            // The input viewer gets a lambda for ArtImages instead of the array itself, so each
            // call reads whatever the scroll viewer holds at that moment.
            targetArtImageInputViewer.Init(targetPaginationScrollViewer.NextPage,
                targetPaginationScrollViewer.PreviousPage,
                () => targetPaginationScrollViewer.ArtImages,
                backToTopSceneAction,
                cursorViewer.ShowCursorUIByPad,
                cursorViewer.MoveCursorUI,
                MaxPageCount,
                isShowUI);

            await targetPaginationScrollViewer.Init(MaxPageCount,
                GetScreenWidth(),
                cursorViewer.UpdateCursorUIByMouse,
                cursorViewer.ShowCursorUIAgainByMouse,
                cursorViewer.HideCursorUIByMouse,
                targetArtImageInputViewer.WaitForSelectingImage,
                targetArtImageMasterDataLoader.MasterData.TargetImageLayoutArray,
                targetArtImageInputViewer.IsSelectableArtImage);

            targetPaginationScrollViewer.SetPaginationTime(paginationTime);
            targetArtImageInputViewer.Active();

            if (RuntimeDeviceManager.Instance.IsRuntimeOnPC())
            {
                MouseUIManager.Instance.SetBackToTopSceneAction(backToTopSceneAction);
                MouseUIManager.Instance.SetActiveBackToTopSceneButton(true);
                MouseUIManager.Instance.SetActivePaginationMouseUI(true);
                MouseUIManager.Instance.ShowMouseUI();
            }
        }

        public void InactiveArtImageInputViewer()
        {
            targetArtImageInputViewer.Inactive();
        }

        /// <summary>
        /// Width of this rect in local units, handed to the cursor and scroll viewers as the width
        /// of one page.
        /// </summary>
        public float GetScreenWidth()
        {
            return thisRectTransform.rect.width;
        }

        public void UpdatePaginationBackgroundImageDefaultColor()
        {
            targetPaginationScrollViewer.UpdateBackgroundImageDefaultColor();
        }

        private async Task LoadMaxPageCount()
        {
            await targetArtImageMasterDataLoader.LoadMasterData();
            // Example: entries on pages 0, 0, 1 and 3 give a Max of 3, so MaxPageCount is 4 even
            // though page 2 has no image; an empty array makes Max throw
            // InvalidOperationException.
            MaxPageCount = targetArtImageMasterDataLoader.MasterData.TargetImageLayoutArray.Max(x => x.TargetPage) + 1;
        }
    }
}
