// Stand-in for the Unity engine's events (UnityEngine.Events) and UI components
// (UnityEngine.UI): only the members the project calls. The host clicks a button with
// onClick.Invoke().
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        /// <summary>
        /// Calls only listeners added with AddListener; Unity's UnityEvent also calls persistent
        /// listeners wired in the inspector, which this stub cannot hold.
        /// </summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public sealed class Image : Graphic
    {
        public Sprite sprite;
    }

    public sealed class Text : Graphic
    {
        public string text = "";
    }

    public sealed class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        readonly ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return clicked; } }
    }

    public sealed class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public sealed class Toggle : MonoBehaviour
    {
        public bool isOn = true;
    }

    public sealed class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }

    public sealed class Scrollbar : MonoBehaviour
    {
        public float size = 0.2f;
    }

    public sealed class RectOffset
    {
        public int left, right, top, bottom;
    }

    public sealed class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 spacing;
        public RectOffset padding = new RectOffset();
        public Vector2 cellSize = new Vector2(100, 100);
    }
}
