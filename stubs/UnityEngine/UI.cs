// Stand-in for the Unity engine's UI, events and event-system types (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems, UnityEngine.UI.ProceduralImage); SceneManagement, Assertions and Networking are only
// imported by the scripts, so their namespaces stand empty.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// A listener's exception is logged and the other listeners still run.
    /// </summary>
    public class UnityEventBase<TAction> where TAction : Delegate
    {
        private readonly List<TAction> listeners = new List<TAction>();
        public void AddListener(TAction call) { listeners.Add(call); }

        protected void Raise(params object[] args)
        {
            foreach (var listener in listeners.ToList())
            {
                try
                {
                    listener.DynamicInvoke(args);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { Raise(); }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { Raise(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class InputField : Behaviour
    {
        private string _text = "";
        public bool isFocused { get; private set; }
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        public string text
        {
            get { return _text; }
            set
            {
                var changed = _text != value;
                _text = value ?? "";
                if (changed) onValueChanged.Invoke(_text);
            }
        }

        /// <summary>
        /// Focus is set at once here, while Unity's InputField only becomes focused on its next
        /// update after ActivateInputField.
        /// </summary>
        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { isFocused = false; }
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Any click on an active and enabled button fires onClick here; Unity's Button also
            // ignores clicks that are not the left button or that land on a button that is not
            // interactable.
            if (isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class Toggle : Behaviour, IPointerClickHandler
    {
        private bool _isOn = true;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Any click flips the toggle here; Unity's Toggle also needs the left button and an
            // interactable toggle, and notifies its toggle group.
            if (isActiveAndEnabled) isOn = !isOn;
        }
    }
}

namespace UnityEngine.UI.ProceduralImage
{
    public class ProceduralImage : Image { }
}

namespace UnityEngine.SceneManagement { }
namespace UnityEngine.Assertions { }
namespace UnityEngine.Networking { }
