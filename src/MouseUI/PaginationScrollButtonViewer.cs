/*
 * Wires the next and previous page buttons to replaceable actions and dims whichever button points
 * past the first or last page, using the shared current page. Handlers are registered by method
 * reference and read the stored action at click time. Re-initializing therefore swaps the action
 * without stacking listeners. Dimming only changes alpha; the buttons stay clickable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Seldalia.AppCommon.RuntimeData;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.MouseUI
{
    public class PaginationScrollButtonViewer : MonoBehaviour
    {
        [SerializeField] private CanvasGroup nextButtonCanvasGroup;
        [SerializeField] private CanvasGroup prevButtonCanvasGroup;
        [SerializeField] private Button nextPageUIButton;
        [SerializeField] private Button prevPageUIButton;

        private int MaxPageCount { get; set; }
        private Action NextPageAction { get; set; }
        private Action PrevPageAction { get; set; }

        public void Init(int maxPageCount, Action nextPageAction, Action prevPageAction)
        {
            MaxPageCount = maxPageCount;

            SetNextPageButtonClickEvent(nextPageAction);

            SetPrevPageButtonClickEvent(prevPageAction);
            
            UpdateValidScrollButton();
        }

        private void ChangeButtonImageAlpha(bool isActive, CanvasGroup buttonCanvasGroup)
        {
            buttonCanvasGroup.alpha = isActive ? 1f : 0.5f;
        }

        /// <summary>
        /// With MaxPageCount 3, page 0 gives next alpha 1 and prev alpha 0.5, and page 2 gives next
        /// 0.5 and prev 1; with a single page, both are 0.5.
        /// </summary>
        public void UpdateValidScrollButton()
        {
            //表示中のページによりボタンの有効・無効をを切り替える
            ChangeButtonImageAlpha(Singleton<RuntimeDataManager>.Instance.CurrentSelectedPage != MaxPageCount - 1, nextButtonCanvasGroup);
            ChangeButtonImageAlpha( 0 != Singleton<RuntimeDataManager>.Instance.CurrentSelectedPage, prevButtonCanvasGroup);
        }

        public void SetNextPageButtonClickEvent(Action nextPageAction)
        {
            NextPageAction = nextPageAction;

            // Removing first keeps exactly one listener even when this method is called again.
            nextPageUIButton.onClick.RemoveListener(OnClickNextPage);
            nextPageUIButton.onClick.AddListener(OnClickNextPage);
        }

        public void SetPrevPageButtonClickEvent(Action prevPageAction)
        {
            PrevPageAction = prevPageAction;

            prevPageUIButton.onClick.RemoveListener(OnClickPrevPage);
            prevPageUIButton.onClick.AddListener(OnClickPrevPage);
        }

        public void SetActivePaginationMouseUI(bool isActive)
        {
            // A request to show is honored only with more than one page, e.g. MaxPageCount 1 hides
            // both buttons; a request to hide always applies.
            if(isActive)
            {    
                isActive = (MaxPageCount > 1);
            }

            nextPageUIButton.gameObject.SetActive(isActive);
            prevPageUIButton.gameObject.SetActive(isActive);
        }

        private void OnClickNextPage()
        {
            NextPageAction?.Invoke();
        }

        private void OnClickPrevPage()
        {
            PrevPageAction?.Invoke();
        }


    }
}
