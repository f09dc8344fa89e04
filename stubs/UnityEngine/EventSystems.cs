// Stand-in for the Unity engine's event system: pointer event data, the handler interfaces, and Pointer,
// which the start and the tests use in place of a touch screen. As in the engine, an event goes to the
// nearest object, from the one touched up through its parents, that has an active handler for it.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public int pointerId;
        public Vector2 position, delta, pressPosition;
        public bool dragging, eligibleForClick;
        public GameObject pointerPress, pointerDrag;
    }

    // Touches and clicks: Down, Drag (delta from the last position; the first drag also begins it) and Up,
    // each for one pointer id; Click is a press and release in place. Each sets Input.mousePosition.
    public static class Pointer
    {
        static readonly Dictionary<int, PointerEventData> pressed = new Dictionary<int, PointerEventData>();

        static Pointer() { EngineLoop.Resetting += pressed.Clear; }

        // Presses and releases on the object; says whether a click handler took it.
        public static bool Click(GameObject go)
        {
            Vector2 pos = Input.mousePosition;
            Down(go, pos, 0);
            return Up(go, pos, 0);
        }

        public static void Down(GameObject go, Vector2 pos, int pointerId = 0)
        {
            if (!Reachable(go)) return;
            Input.mousePosition = pos;
            var data = new PointerEventData { pointerId = pointerId, position = pos, pressPosition = pos, eligibleForClick = true };
            pressed[pointerId] = data;
            data.pointerPress = Send<IPointerDownHandler>(Handler<IPointerDownHandler>(go), data, h => h.OnPointerDown(data))
                ?? Handler<IPointerClickHandler>(go);
            data.pointerDrag = Handler<IDragHandler>(go);
        }

        // A drag with no press before it presses first, where it starts.
        public static void Drag(GameObject go, Vector2 pos, int pointerId = 0)
        {
            if (!pressed.TryGetValue(pointerId, out PointerEventData data))
            {
                Down(go, pos, pointerId);
                if (!pressed.TryGetValue(pointerId, out data)) return;
            }
            Input.mousePosition = pos;
            data.delta = pos - data.position;
            data.position = pos;
            if (!data.dragging)
            {
                data.dragging = true;
                data.eligibleForClick = false;
                Send<IBeginDragHandler>(data.pointerDrag, data, h => h.OnBeginDrag(data));
            }
            Send<IDragHandler>(data.pointerDrag, data, h => h.OnDrag(data));
        }

        // Releases the pointer over the object; says whether a click was sent.
        public static bool Up(GameObject go, Vector2 pos, int pointerId = 0)
        {
            if (!pressed.TryGetValue(pointerId, out PointerEventData data)) return false;
            pressed.Remove(pointerId);
            Input.mousePosition = pos;
            data.delta = pos - data.position;
            data.position = pos;
            Send<IPointerUpHandler>(data.pointerPress, data, h => h.OnPointerUp(data));
            bool clicked = false;
            if (data.eligibleForClick && data.pointerPress != null && Reachable(go) && data.pointerPress == Handler<IPointerClickHandler>(go))
                clicked = Send<IPointerClickHandler>(data.pointerPress, data, h => h.OnPointerClick(data)) != null;
            if (data.dragging) Send<IEndDragHandler>(data.pointerDrag, data, h => h.OnEndDrag(data));
            return clicked;
        }

        static bool Reachable(GameObject go)
        {
            if (go != null && go.activeInHierarchy) return true;
            Debug.LogWarning("Pointer: " + (go == null ? "no object" : go.name + " is not active"));
            return false;
        }

        static bool Active(Component c) => !(c is Behaviour b) || b.isActiveAndEnabled;

        // The object itself or its nearest parent with an active handler of the kind.
        static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
                foreach (T h in t.gameObject.GetComponents<T>())
                    if (Active((Component)(object)h)) return t.gameObject;
            return null;
        }

        static GameObject Send<T>(GameObject go, PointerEventData data, Action<T> call)
        {
            if (go == null) return null;
            bool any = false;
            foreach (T h in go.GetComponents<T>())
            {
                if (!Active((Component)(object)h)) continue;
                any = true;
                try { call(h); }
                catch (Exception e) { EngineLoop.Report(e); }
            }
            return any ? go : null;
        }
    }
}
