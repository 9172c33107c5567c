/*
 * Wraps one dialog selection button: it places the button from a Rect, manages its click listeners
 * and reports pointer hover to a callback along with the button's index.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Seldalia.AppCommon.CommonDialog
{
    [Serializable]
    [RequireComponent(typeof(Button))]
    [RequireComponent(typeof(RectTransform))]
    public class CommonDialogButton: MonoBehaviour
    {
        [SerializeField]
        private Button targetButton;

        public Button TargetButton
        {
            get => targetButton;
            private set => targetButton = value;
        }
        
        [SerializeField]
        private RectTransform targetRectTransform;
        
        private int ButtonIndex { get; set; }

        [SerializeField]
        private EventTrigger targetEventTrigger;
        
        private void Reset()
        {
            targetButton = GetComponent<Button>();
            targetRectTransform = GetComponent<RectTransform>();
            targetEventTrigger = GetComponent<EventTrigger>();
        }

        /// <summary>
        /// Each call adds another PointerEnter entry; the listener reads ButtonIndex when it fires,
        /// so a later call also changes the index that earlier entries report.
        /// </summary>
        public void SetSelectEvent(Action<int> selectAction, int index)
        {
            ButtonIndex = index;
            
            var entry = new EventTrigger.Entry{eventID = EventTriggerType.PointerEnter};
            entry.callback.AddListener(eventData => selectAction(ButtonIndex));
            targetEventTrigger.triggers.Add(entry);
        }

        public void AddClickAction(UnityAction clickAction)
        {
            targetButton.onClick.AddListener(clickAction);
        }

        public void RemoveAllClickAction()
        {
            targetButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// The Rect's x and y become the local position, and its width and height become the size;
        /// for example, Rect(10, -20, 200, 60) puts the button at (10, -20) with a size of 200 by
        /// 60.
        /// </summary>
        public void SetRect(Rect rect)
        {
            transform.localPosition = new Vector2(rect.x, rect.y);
            targetRectTransform.sizeDelta = new Vector2(rect.width, rect.height);
        }
    }
}
