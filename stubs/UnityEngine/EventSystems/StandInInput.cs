// Stand-in for UnityEngine.EventSystems (Unity UI): the stand-in's touch delivery for the start program. It does what the
// touch input module does for one finger: raycasts through the enabled raycasters and sends pointer events to handlers.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class StandInInput
    {
        static PointerEventData touch;

        /// <summary>A tap on the object: pointer down, up and click sent to its handlers (Button, Toggle, EventTrigger).</summary>
        public static bool Click(GameObject go)
        {
            // Unlike a real touch, no raycast is made. The events go to the given object's
            // handlers even if another graphic covers it, and its position only fills in the event
            // data.
            if (go == null || !go.activeInHierarchy || !HasEventSystem()) return false;
            PointerEventData e = NewEvent(ScreenPointOf(go));
            e.pointerPress = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(e)) ?? GetEventHandler<IPointerClickHandler>(go);
            Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
            GameObject clickHandler = GetEventHandler<IPointerClickHandler>(go);
            if (clickHandler == null || clickHandler != e.pointerPress) return false;
            e.clickCount = 1;
            Execute<IPointerClickHandler>(clickHandler, h => h.OnPointerClick(e));
            return true;
        }

        /// <summary>A finger touches the screen (pixels, origin bottom-left); false if nothing is under it.</summary>
        public static bool PointerDown(Vector2 screen)
        {
            // Only one touch is tracked at a time. A new press drops any unfinished one without
            // sending it pointer up or end drag, whereas Unity's touch input module tracks each
            // finger.
            touch = null;
            if (!HasEventSystem()) return false;
            PointerEventData e = NewEvent(screen);
            touch = e;
            GameObject hit = Raycast(screen);
            if (hit == null) return false;
            e.pointerPress = ExecuteHierarchy<IPointerDownHandler>(hit, h => h.OnPointerDown(e)) ?? GetEventHandler<IPointerClickHandler>(hit);
            e.pointerDrag = GetEventHandler<IDragHandler>(hit);
            Execute<IInitializePotentialDragHandler>(e.pointerDrag, h => h.OnInitializePotentialDrag(e));
            return true;
        }

        /// <summary>The touching finger moves; past the drag threshold the pressed object is dragged.</summary>
        public static bool PointerDrag(Vector2 screen)
        {
            PointerEventData e = touch;
            if (e == null) return false;
            e.delta = screen - e.position;
            e.position = screen;
            if (e.pointerDrag == null) return false;
            // With no event system the threshold is 5 pixels, matching this stub's EventSystem
            // default rather than Unity's 10.
            float threshold = e.eventSystem == null ? 5f : e.eventSystem.pixelDragThreshold;
            if (!e.dragging && (!e.useDragThreshold || (e.pressPosition - e.position).sqrMagnitude >= threshold * threshold))
            {
                Execute<IBeginDragHandler>(e.pointerDrag, h => h.OnBeginDrag(e));
                e.dragging = true;
            }
            if (!e.dragging) return true;
            if (e.pointerPress != e.pointerDrag)
            {
                Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
                e.eligibleForClick = false;
                e.pointerPress = null;
            }
            Execute<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
            return true;
        }

        /// <summary>The finger lifts: pointer up, a click if it ends over the pressed object, and the end of a drag.</summary>
        public static bool PointerUp(Vector2 screen)
        {
            PointerEventData e = touch;
            if (e == null) return false;
            touch = null;
            e.delta = screen - e.position;
            e.position = screen;
            Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
            GameObject over = GetEventHandler<IPointerClickHandler>(Raycast(screen));
            if (e.pointerPress != null && e.pointerPress == over && e.eligibleForClick)
            {
                e.clickCount = 1;
                Execute<IPointerClickHandler>(e.pointerPress, h => h.OnPointerClick(e));
            }
            // No drop event is sent when a drag ends over another object, and no enter or exit
            // events are sent at all, unlike Unity's touch input module.
            if (e.pointerDrag != null && e.dragging) Execute<IEndDragHandler>(e.pointerDrag, h => h.OnEndDrag(e));
            e.dragging = false;
            e.pointerPress = null;
            e.pointerDrag = null;
            return true;
        }

        static bool HasEventSystem()
        {
            if (EventSystem.current != null) return true;
            Debug.LogWarning("Touch ignored: there is no enabled EventSystem.");
            return false;
        }

        static PointerEventData NewEvent(Vector2 screen)
        {
            return new PointerEventData(EventSystem.current)
            {
                position = screen,
                pressPosition = screen,
                eligibleForClick = true,
                button = PointerEventData.InputButton.Left
            };
        }

        static Vector2 ScreenPointOf(GameObject go)
        {
            Graphic g = go.GetComponent<Graphic>();
            if (g != null && g.canvas != null)
            {
                return RectTransformUtility.WorldToScreenPoint(g.canvas.EventCamera, g.transform.TransformPoint(g.rectTransform.rect.center));
            }
            Camera cam = Camera.main;
            return cam == null ? Vector2.zero : (Vector2)cam.WorldToScreenPoint(go.transform.position);
        }

        struct Hit
        {
            public GameObject go;
            public int overlay;
            public float cameraDepth;
            public int physics;
            public int sortingOrder;
            public float order;
        }

        /// <summary>The topmost object under the screen point that a GraphicRaycaster or Physics2DRaycaster can hit.</summary>
        public static GameObject Raycast(Vector2 screen)
        {
            RectTransformUtility.PlaceRootCanvases();
            List<Hit> hits = new List<Hit>();
            List<BaseRaycaster> raycasters = new List<BaseRaycaster>();
            foreach (Component c in Engine.LiveComponents())
            {
                if (c is BaseRaycaster r && r.isActiveAndEnabled) raycasters.Add(r);
            }
            foreach (BaseRaycaster r in raycasters)
            {
                Camera cam = r.eventCamera;
                if (r is GraphicRaycaster)
                {
                    Canvas canvas = r.GetComponent<Canvas>();
                    if (canvas == null) continue;
                    Graphic[] graphics = canvas.GetComponentsInChildren<Graphic>();
                    for (int i = 0; i < graphics.Length; i++)
                    {
                        Graphic g = graphics[i];
                        if (!g.raycastTarget || !g.isActiveAndEnabled || !BlocksRaycasts(g.transform)) continue;
                        if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, screen, cam)) continue;
                        hits.Add(new Hit
                        {
                            go = g.gameObject,
                            overlay = cam == null ? 0 : 1,
                            cameraDepth = cam == null ? 0f : cam.depth,
                            sortingOrder = canvas.sortingOrder,
                            order = -i
                        });
                    }
                }
                else if (r is Physics2DRaycaster p && cam != null)
                {
                    Vector2 world = cam.ScreenToWorldPoint(screen);
                    int mask = p.eventMask & cam.cullingMask;
                    foreach (Component c in Engine.LiveComponents())
                    {
                        if (!(c is Collider2D col) || ((1 << col.gameObject.layer) & mask) == 0 || !col.OverlapPoint(world)) continue;
                        hits.Add(new Hit
                        {
                            go = col.gameObject,
                            overlay = 1,
                            cameraDepth = cam.depth,
                            physics = 1,
                            order = col.transform.position.z - cam.transform.position.z
                        });
                    }
                }
            }
            if (hits.Count == 0) return null;
            // This is a simplified order. Overlay graphics with no camera come first, then higher
            // camera depth, then graphics before 2D colliders, then higher canvas sortingOrder,
            // then the later graphic in hierarchy order or the collider nearest along z. Unity's
            // raycast comparer also weighs sorting layers, which this ignores.
            hits.Sort((a, b) =>
            {
                if (a.overlay != b.overlay) return a.overlay.CompareTo(b.overlay);
                if (a.cameraDepth != b.cameraDepth) return b.cameraDepth.CompareTo(a.cameraDepth);
                if (a.physics != b.physics) return a.physics.CompareTo(b.physics);
                if (a.sortingOrder != b.sortingOrder) return b.sortingOrder.CompareTo(a.sortingOrder);
                return a.order.CompareTo(b.order);
            });
            return hits[0].go;
        }

        static bool BlocksRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled) continue;
                if (!g.blocksRaycasts) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }

        static bool Receives(Component c)
        {
            return !(c is Behaviour b) || b.isActiveAndEnabled;
        }

        static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
            {
                foreach (Component c in t.GetComponents<Component>())
                {
                    if (c is T && Receives(c)) return t.gameObject;
                }
            }
            return null;
        }

        static bool Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            if (go == null) return false;
            bool any = false;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is T handler && c != null && Receives(c))
                {
                    call(handler);
                    any = true;
                }
            }
            return any;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(go);
            Execute(handler, call);
            return handler;
        }
    }
}
