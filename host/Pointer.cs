// The host's touch input, as Unity's event system delivers it: the joystick's drag area gets pointer
// down / begin drag / drag / pointer up / end drag; a tap on a named UI object gets down, up and click.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    static class Pointer
    {
        const int kDragFrames = 4;

        static GameObject sPressed;
        static Vector2 sPos, sPressPos;
        static bool sDown, sDragging;

        // The home and success screens go on at the joystick's touch (HandlePanel.OnMoveStart).
        public static void Touch(Vector2 pos)
        {
            if (sDown)
                Release();
            GameObject area = JoystickArea();
            if (area == null)
            {
                Console.WriteLine("touch: no joystick");
                return;
            }
            sPressed = area;
            sDown = true;
            sDragging = false;
            sPos = sPressPos = pos;
            Send<IPointerDownHandler>(area, h => h.OnPointerDown(Data(area, pos)));
        }

        // Moves the finger to pos over a few frames; the first move begins the drag.
        public static void Drag(Vector2 to)
        {
            if (!sDown)
            {
                Console.WriteLine("drag: no touch");
                return;
            }
            Vector2 from = sPos;
            for (int i = 1; i <= kDragFrames; i++)
            {
                Vector2 pos = from + (to - from) * ((float)i / kDragFrames);
                Vector2 last = sPos;
                sPos = pos;
                if (sPressed)
                {
                    PointerEventData data = Data(sPressed, pos);
                    data.delta = pos - last;
                    if (!sDragging)
                        Send<IBeginDragHandler>(sPressed, h => h.OnBeginDrag(data));
                    sDragging = true;
                    Send<IDragHandler>(sPressed, h => h.OnDrag(data));
                }
                Program.Frame();
            }
        }

        // Pointer up, then a click when the finger did not drag, then end drag (Unity's order).
        public static void Release()
        {
            if (!sDown)
                return;
            GameObject go = sPressed;
            bool dragged = sDragging;
            sDown = sDragging = false;
            sPressed = null;
            if (!go)
                return;
            PointerEventData data = Data(go, sPos);
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            if (!dragged)
                Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            else
                Send<IEndDragHandler>(go, h => h.OnEndDrag(data));
        }

        // The topmost (last drawn) active object named name under Canvas: pointer down, up and click.
        public static void Tap(string name)
        {
            GameObject canvas = GameObject.Find("Canvas"), go = null;
            foreach (Transform t in canvas ? canvas.GetComponentsInChildren<Transform>() : new Transform[0])
                if (t.name == name)
                    go = t.gameObject;
            if (go == null)
            {
                Console.WriteLine("tap: no " + name);
                return;
            }
            // A panel moving or fading (CanvasGroup.blocksRaycasts off) takes no touch.
            for (Transform t = go.transform; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() && !t.GetComponent<CanvasGroup>().blocksRaycasts)
                {
                    Console.WriteLine("tap: blocked " + name);
                    return;
                }
            PointerEventData data = Data(go, ScreenPoint(go.transform));
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        }

        static GameObject JoystickArea()
        {
            GameObject canvas = GameObject.Find("Canvas");
            HandlePanel panel = canvas ? canvas.GetComponentInChildren<HandlePanel>() : null;
            Component area = panel ? panel.GetComponentInChildren<IPointerDownHandler>() as Component : null;
            return area ? area.gameObject : null;
        }

        // The object's centre in screen pixels (origin bottom-left).
        static Vector2 ScreenPoint(Transform t)
        {
            Transform canvas = t.root;
            Vector2 size = ((RectTransform)canvas).sizeDelta;
            float x = 0, y = 0;
            for (; t != null && t != canvas; t = t.parent)
            {
                x += t.localPosition.x;
                y += t.localPosition.y;
            }
            return new Vector2(Screen.width * (0.5f + x / size.x), Screen.height * (0.5f + y / size.y));
        }

        static PointerEventData Data(GameObject go, Vector2 pos)
        {
            return new PointerEventData(EventSystem.current)
            {
                position = pos, pressPosition = sDown ? sPressPos : pos, pointerEnter = go, pointerPress = go
            };
        }

        // As ExecuteEvents.ExecuteHierarchy: the nearest object up from go with an active handler of T.
        static void Send<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                bool handled = false;
                foreach (T h in t.GetComponents<T>())
                {
                    if (h is Behaviour b && !b.isActiveAndEnabled)
                        continue;
                    handled = true;
                    Program.Call(() => call(h));
                }
                if (handled)
                    return;
            }
        }
    }
}
