// Stand-in for Unity's UI components (Canvas, CanvasGroup, Camera and the Unity UI package: Graphic, Image, RawImage,
// Text, Selectable, Button, CanvasScaler, ScrollRect): they hold their state as Unity's do; the screen listing reads it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2,
    }

    /// <summary>
    /// This is an empty component that renders nothing and has none of Unity's Camera properties.
    /// </summary>
    public sealed class Camera : Behaviour { }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private Camera m_Camera;

        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }

        // Every enabled CanvasGroup on the object and its parents.
        internal static bool All(GameObject go, Func<CanvasGroup, bool> condition)
        {
            // Every group up to the root counts, because unlike Unity there is no
            // ignoreParentGroups to stop the walk.
            for (var t = go.transform; t != null; t = t.m_Parent)
            {
                foreach (var c in t.m_GameObject.m_Components)
                {
                    if (c is CanvasGroup group && group.enabled && !group.m_Destroyed && !condition(group)) return false;
                }
            }
            return true;
        }

        internal static float Alpha(GameObject go)
        {
            float alpha = 1f;
            for (var t = go.transform; t != null; t = t.m_Parent)
            {
                foreach (var c in t.m_GameObject.m_Components)
                {
                    if (c is CanvasGroup group && group.enabled && !group.m_Destroyed) alpha *= group.alpha;
                }
            }
            return alpha;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// This holds only color and the raycast flag, and nothing is drawn or raycast in this stub.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public Color color { get => m_Color; set => m_Color = value; }
        public bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }

    public class Text : MaskableGraphic
    {
        /// <summary>
        /// Only the string is kept, with no font, layout or rendering as in Unity's Text.
        /// </summary>
        [SerializeField] private string m_Text = "";
        public string text { get => m_Text; set => m_Text = value; }
    }

    [DisallowMultipleComponent]
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        // Its own flag and every CanvasGroup on it and its parents.
        internal bool IsInteractable() => m_Interactable && CanvasGroup.All(gameObject, g => g.interactable);
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored, so any pointer button clicks, while Unity's Button reacts only
            // to the left button.
            if (!IsActiveAndEnabled || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// This only stores the value, and unlike Unity it resizes no canvas.
        /// </summary>
        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
    }

    // The content's localPosition is its top-left corner relative to the viewport's top-left corner:
    // horizontal 0 → x = 0, 1 → x = -(contentW - viewW); vertical 1 → y = 0, 0 → y = contentH - viewH.
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }

        private Vector2 ViewSize => ((m_Viewport != null ? m_Viewport : transform as RectTransform)?.sizeDelta) ?? Vector2.zero;

        public float horizontalNormalizedPosition
        {
            get
            {
                // This uses only sizeDelta and localPosition, ignoring the pivots and anchors that
                // Unity's ScrollRect takes into account.
                float hidden = m_Content.sizeDelta.x - ViewSize.x, x = m_Content.localPosition.x;
                return hidden <= 0f ? (x < 0f ? 1f : 0f) : -x / hidden;
            }
            set
            {
                var p = m_Content.localPosition;
                m_Content.localPosition = new Vector3(-value * (m_Content.sizeDelta.x - ViewSize.x), p.y, p.z);
            }
        }

        public float verticalNormalizedPosition
        {
            get
            {
                float hidden = m_Content.sizeDelta.y - ViewSize.y, y = m_Content.localPosition.y;
                return hidden <= 0f ? (y < hidden ? 1f : 0f) : 1f - y / hidden;
            }
            set
            {
                var p = m_Content.localPosition;
                m_Content.localPosition = new Vector3(p.x, (1f - value) * (m_Content.sizeDelta.y - ViewSize.y), p.z);
            }
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set
            {
                horizontalNormalizedPosition = value.x;
                verticalNormalizedPosition = value.y;
            }
        }

        // Keeps the content inside the viewport's bounds after everything has moved it this frame (Unity's
        // Clamped movement; its default Elastic one springs back to the same bounds).
        private void LateUpdate()
        {
            if (m_Content == null) return;
            var p = m_Content.localPosition;
            float hiddenX = Math.Max(0f, m_Content.sizeDelta.x - ViewSize.x), hiddenY = Math.Max(0f, m_Content.sizeDelta.y - ViewSize.y);
            m_Content.localPosition = new Vector3(Math.Clamp(p.x, -hiddenX, 0f), Math.Clamp(p.y, 0f, hiddenY), p.z);
        }
    }
}
