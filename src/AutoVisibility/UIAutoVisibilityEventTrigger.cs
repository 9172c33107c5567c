/*
 * Drives the inherited show and auto-hide behaviour from pointer events that Start registers on
 * the EventTrigger. Pointer enter shows the element, starts the hide timer and makes this object
 * the EventSystem's selection so that it receives UpdateSelected every frame. Each UpdateSelected
 * shows the element again if it has auto-hidden and the mouse has moved. Pointer exit hides it and
 * clears the selection.
 */
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Seldalia.AppCommon.AutoVisibility
{
    [RequireComponent(typeof(EventTrigger))]
    public class UIAutoVisibilityEventTrigger : UIAutoVisibility
    {
        [SerializeField]
        private EventTrigger targetEventTrigger;

        protected override void Reset()
        {
            base.Reset();
            targetEventTrigger = GetComponent<EventTrigger>();
        }

        private void Start()
        {
            var entryPointerEnter = new EventTrigger.Entry {eventID = EventTriggerType.PointerEnter};
            entryPointerEnter.callback.AddListener(eventData =>
            {
                ShowHideAutomatically();
                SetEnableUpdateSelectedEvent(true);
            });

            var entryUpdateSelected = new EventTrigger.Entry { eventID = EventTriggerType.UpdateSelected };
            // Fires only while this object is selected, which pointer enter sets and pointer exit
            // clears.
            entryUpdateSelected.callback.AddListener(eventData => ShowUIAgain());
            
            var entryPointerExit = new EventTrigger.Entry { eventID = EventTriggerType.PointerExit};
            entryPointerExit.callback.AddListener(eventData =>
            {
                Hide();
                SetEnableUpdateSelectedEvent(false);
            });
            
            targetEventTrigger.triggers.Add(entryPointerEnter);
            targetEventTrigger.triggers.Add(entryUpdateSelected);
            targetEventTrigger.triggers.Add(entryPointerExit);
        }

        private void ShowUIAgain()
        {
            // Returns early while the element is visible, so mouse motion alone does not restart
            // the hide timer of a shown element.
            if (IsShowing || !SingletonMonoBehaviour<UserInputManager>.Instance.IsMouseUpdated())
            {
                return;
            }
            
            ShowHideAutomatically();
        }

        public void SetEnableUpdateSelectedEvent(bool isEnable)
        {
            EventSystem.current.SetSelectedGameObject(isEnable ? gameObject : null);
        }

        /// <summary>
        /// Any positive value also replaces both serialized defaults for later Show and Hide calls.
        /// </summary>
        public void SetFadeTime(float fadeTime)
        {
            SetFadeInTime(fadeTime);
            SetFadeOutTime(fadeTime);
        }
    }
}
