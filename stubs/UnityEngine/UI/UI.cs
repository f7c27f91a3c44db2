// Stand-in for UnityEngine.UI (Unity UI): graphics, selectables, layout and canvas helpers that keep their values.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            // Only stores the value in this stub, whereas Unity's Graphic also marks its vertices
            // dirty so that the change is redrawn.
            set { m_Color = value; }
        }

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

    }



    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get; set; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public int fillOrigin { get; set; }
        public bool fillClockwise { get; set; } = true;
        public bool preserveAspect { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        Sprite ActiveSprite { get { return overrideSprite != null ? overrideSprite : sprite; } }

        float PixelsPerUnit
        {
            get
            {
                Sprite s = ActiveSprite;
                Canvas c = canvas;
                float reference = c == null ? 100f : c.referencePixelsPerUnit;
                return s == null ? 1f : s.pixelsPerUnit / reference;
            }
        }

        /// <summary>The sprite's size in canvas units (0 without a sprite).</summary>
        public float preferredWidth
        {
            // Every image Type uses the sprite's full rect in this stub, whereas for Sliced and
            // Tiled images Unity returns the size of the sprite's borders instead.
            get { return ActiveSprite == null ? 0f : ActiveSprite.rect.width / PixelsPerUnit; }
        }

        public float preferredHeight
        {
            get { return ActiveSprite == null ? 0f : ActiveSprite.rect.height / PixelsPerUnit; }
        }
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>Interactable, and no parent CanvasGroup forbids interaction.</summary>
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled) continue;
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool m_IsOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        /// <summary>Setting a different value notifies onValueChanged.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public class LayoutElement : UIBehaviour, ILayoutElement
    {
        /// <summary>
        /// These are plain stored values in this stub, whereas Unity's LayoutElement setters mark
        /// the layout for rebuild whenever a value changes.
        /// </summary>
        public virtual bool ignoreLayout { get; set; }
        public virtual float minWidth { get; set; } = -1f;
        public virtual float minHeight { get; set; } = -1f;
        public virtual float preferredWidth { get; set; } = -1f;
        public virtual float preferredHeight { get; set; } = -1f;
        public virtual float flexibleWidth { get; set; } = -1f;
        public virtual float flexibleHeight { get; set; } = -1f;

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
        }
    }

    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutController
    {
        readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        Vector2 m_TotalMinSize;
        Vector2 m_TotalPreferredSize;
        Vector2 m_TotalFlexibleSize;

        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

        public virtual float minWidth { get { return m_TotalMinSize.x; } }
        public virtual float preferredWidth { get { return m_TotalPreferredSize.x; } }
        public virtual float flexibleWidth { get { return m_TotalFlexibleSize.x; } }
        public virtual float minHeight { get { return m_TotalMinSize.y; } }
        public virtual float preferredHeight { get { return m_TotalPreferredSize.y; } }
        public virtual float flexibleHeight { get { return m_TotalFlexibleSize.y; } }

        /// <summary>Collects the active child rect transforms that take part in layout.</summary>
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            foreach (Transform child in transform)
            {
                RectTransform rt = child as RectTransform;
                if (rt == null || !rt.gameObject.activeInHierarchy) continue;
                LayoutElement le = rt.GetComponent<LayoutElement>();
                if (le != null && le.enabled && le.ignoreLayout) continue;
                m_RectChildren.Add(rt);
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
            m_TotalFlexibleSize[axis] = totalFlexible;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }

    /// <summary>Runs layout: element inputs bottom-up, then controllers top-down, horizontal before vertical.</summary>
    public static class LayoutRebuilder
    {
        static readonly List<RectTransform> pending = new List<RectTransform>();

        /// <summary>Rebuilds at the end of the frame.</summary>
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            // Queues exactly the given rect in this stub, whereas Unity walks up to the topmost
            // ancestor that still has a layout group and queues that one, so enclosing groups lay
            // out again too.
            if (rect != null && !pending.Contains(rect)) pending.Add(rect);
        }

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null || !layoutRoot.gameObject.activeInHierarchy) return;
            List<Component> order = new List<Component>();
            Collect(layoutRoot, order);
            for (int i = order.Count - 1; i >= 0; i--)
            {
                if (order[i] is ILayoutElement e && IsLive(order[i])) e.CalculateLayoutInputHorizontal();
            }
            foreach (Component c in order)
            {
                if (c is ILayoutController l && IsLive(c)) l.SetLayoutHorizontal();
            }
            for (int i = order.Count - 1; i >= 0; i--)
            {
                if (order[i] is ILayoutElement e && IsLive(order[i])) e.CalculateLayoutInputVertical();
            }
            foreach (Component c in order)
            {
                if (c is ILayoutController l && IsLive(c)) l.SetLayoutVertical();
            }
        }

        static bool IsLive(Component c)
        {
            return c != null && (!(c is Behaviour b) || b.isActiveAndEnabled);
        }

        static void Collect(Transform t, List<Component> order)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.GetComponents<Component>())
            {
                if (c is ILayoutElement || c is ILayoutController) order.Add(c);
            }
            foreach (Transform child in t) Collect(child, order);
        }

        internal static void RunPending()
        {
            if (pending.Count == 0) return;
            RectTransform[] list = pending.ToArray();
            pending.Clear();
            foreach (RectTransform rt in list)
            {
                if (rt != null) ForceRebuildLayoutImmediate(rt);
            }
        }

        internal static void Reset()
        {
            pending.Clear();
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public float matchWidthOrHeight { get; set; }
        public float scaleFactor { get; set; } = 1f;

        /// <summary>The canvas scale for the current screen: constant, or fitted to the reference resolution.</summary>
        internal float ScaleFor(int width, int height)
        {
            // ConstantPhysicalSize falls back to scaleFactor in this stub, whereas Unity derives
            // that scale from the screen DPI; ScaleWithScreenSize always blends by
            // matchWidthOrHeight here, without Unity's Expand and Shrink match modes.
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize || referenceResolution.x <= 0f || referenceResolution.y <= 0f)
            {
                return scaleFactor;
            }
            double w = System.Math.Log(width / referenceResolution.x, 2);
            double h = System.Math.Log(height / referenceResolution.y, 2);
            // A matchWidthOrHeight outside 0 to 1 extrapolates past the width or height scale in
            // this stub, whereas Unity blends the two with Mathf.Lerp, which clamps it.
            return (float)System.Math.Pow(2, w + (h - w) * matchWidthOrHeight);
        }
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        public bool ignoreReversedGraphics { get; set; } = true;

        public override Camera eventCamera
        {
            get
            {
                Canvas c = GetComponent<Canvas>();
                return c == null ? null : c.EventCamera;
            }
        }
    }
}
