/*
 * Holds a replaceable action; after Init registers the listener, a click runs whichever action was
 * most recently set, read at click time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Seldalia.AppCommon.MouseUI
{
    public class BackToTopSceneButton : MonoBehaviour
    {
        [SerializeField] private Button targetButton;

        private Action BackToTopSceneAction { get; set; }

        public void Init()
        {
            targetButton.onClick.AddListener(() => BackToTopSceneAction());
        }

        public void SetBackToTopSceneAction(Action backToTopSceneAction)
        {
            BackToTopSceneAction = backToTopSceneAction;
        }

    }
}
