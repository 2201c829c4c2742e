// Stand-in for the Unity engine: UnityEvent, the event system and the UI components. Nothing is drawn. Not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners() => calls.Clear();

        internal UnityEventBase Clone()
        {
            var e = (UnityEventBase)MemberwiseClone();
            e.calls = new List<Delegate>(calls);
            return e;
        }
    }

    /// <summary>Listeners run in the order added; an exception goes to the caller.</summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.RemoveAll(d => d.Equals(call));

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.RemoveAll(d => d.Equals(call));

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        /// <summary>
        /// The event system argument is dropped and the object carries no position, button or press
        /// data, unlike Unity's PointerEventData.
        /// </summary>
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public class EventSystem : MonoBehaviour
    {
        /// <summary>Set when an EventSystem awakes.</summary>
        public static EventSystem current { get; set; }

        void Awake()
        {
            current = this;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    /// <summary>OnPointerDown/OnPointerUp are virtual, as in Unity, for Scrollbar subclasses to override.</summary>
    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable = true;

        /// <summary>
        /// Empty in this stub, as are OnPointerUp and Select, whereas Unity's versions change the
        /// pressed state and transition and set the EventSystem's selected object.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void Select()
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>
        /// A click as the event system delivers it: ignored unless the button is active, enabled
        /// and interactable; an exception from a listener is logged like a script's.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!live || !interactable)
            {
                return;
            }
            try
            {
                onClick.Invoke();
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        float m_Value;
        public float minValue, maxValue = 1f;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        /// <summary>Clamped to minValue..maxValue; a change raises onValueChanged.</summary>
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v != m_Value)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        float m_Value;

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        /// <summary>Clamped to 0..1; a change raises onValueChanged.</summary>
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp01(value);
                if (v != m_Value)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// A plain field, so setting it raises no onValueChanged, which setting Unity's
        /// InputField.text does.
        /// </summary>
        public string text = "";
    }
}
