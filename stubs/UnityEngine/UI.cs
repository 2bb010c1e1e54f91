// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): graphics,
// buttons, toggles and the raycast and click that a tap makes, plainly (nothing is drawn; a
// rectangle is its anchoredPosition as the screen centre and its size). It is not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
                call();
        }
    }

    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        static Selectable pressed;

        /// <summary>A press and release on the same active Button or Toggle clicks it.</summary>
        internal static void Process()
        {
            if (Input.down)
                pressed = SelectableAt(Input.mousePosition);
            if (Input.up)
            {
                Selectable target = pressed;
                pressed = null;
                if (target && target == SelectableAt(Input.mousePosition))
                    target.Click();
            }
        }

        static Selectable SelectableAt(Vector2 position)
        {
            var hits = new List<RaycastResult>();
            foreach (Component c in Engine.LiveComponents(typeof(GraphicRaycaster)))
                ((GraphicRaycaster)c).Raycast(new PointerEventData(null) { position = position }, hits);
            if (hits.Count == 0)
                return null;
            var s = hits[0].gameObject.GetComponentInParent<Selectable>();
            return s && s.isActiveAndEnabled ? s : null;
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Image : Graphic
    {
        float fill = 1;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public Image image
        {
            get { return GetComponent<Image>(); }
        }

        internal virtual void Click()
        {
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// Nothing checks an interactable flag here, whereas Unity's Button ignores clicks while it
        /// is not interactable.
        /// </summary>
        internal override void Click()
        {
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [NonSerialized] public ToggleEvent onValueChanged = new ToggleEvent();
        bool on = true;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }

        internal override void Click()
        {
            isOn = !isOn;
        }
    }

    public class Scrollbar : Selectable
    {
        float barSize = 0.2f;

        /// <summary>Setting it lays out the bar's handle, which a destroyed bar no longer has.</summary>
        public float size
        {
            get { return barSize; }
            set
            {
                if (destroyed)
                    throw new MissingReferenceException("The Scrollbar has been destroyed but you are still trying to access it.");
                barSize = Mathf.Clamp01(value);
            }
        }
    }

    public class GraphicRaycaster : Behaviour
    {
        /// <summary>The active raycast-target Graphics of this canvas under the position, topmost first
        /// (later in the hierarchy is drawn on top).</summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                Graphic g = graphics[i];
                if (g.enabled && g.raycastTarget && g.rectTransform != null && g.rectTransform.Contains(eventData.position))
                    resultAppendList.Add(new RaycastResult { gameObject = g.gameObject });
            }
        }
    }
}
