// Stand-in for Unity's value types, UI components (UnityEngine.UI) and pointer events
// (UnityEngine.EventSystems): plain data, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 back { get { return new Vector3(0, 0, -1); } }

        public static Vector3 operator *(Vector3 v, float f)
        {
            return new Vector3(v.x * f, v.y * f, v.z * f);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color red { get { return new Color(1, 0, 0); } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        /// <summary>
        /// A plain field, so null stays null here, whereas Unity's Text.text setter stores an empty
        /// string for null.
        /// </summary>
        public string text = string.Empty;
        public Color color = new Color(1, 1, 1);
    }

    public class Image : Component
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            public void Invoke()
            {
                foreach (Action call in listeners.ToArray())
                {
                    call();
                }
            }
        }

        internal override Component Clone()
        {
            Button clone = (Button)base.Clone();
            clone.onClick = new ButtonClickedEvent();
            return clone;
        }
    }

    /// <summary>Its text shows in the Text it names, as Unity's does.</summary>
    public class InputField : Component
    {
        public Text textComponent;
        string value = string.Empty;

        public string text
        {
            get { return value; }
            set
            {
                this.value = value;
                if (textComponent != null) textComponent.text = value;
            }
        }
    }

    public class ScrollRect : Component
    {
        /// <summary>
        /// A plain field: setting it moves nothing, whereas Unity's property scrolls the content to
        /// that position.
        /// </summary>
        public float verticalNormalizedPosition;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Has a parameterless constructor and no data, whereas Unity's PointerEventData is built from
    /// an EventSystem and carries position and button.
    /// </summary>
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
