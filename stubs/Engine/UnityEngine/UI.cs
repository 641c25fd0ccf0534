// Stand-in for Unity's UI (UnityEngine.UI), EventSystems, Events and SceneManagement: the
// components keep the values that the scripts set, so that the player's `screen` can print each
// active Text; nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public virtual Texture mainTexture { get { return null; } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// Empty here; Unity's SetNativeSize resizes the RectTransform to the sprite's size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public override Texture mainTexture { get { return texture; } }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class ToggleGroup : Behaviour { }

    public class Slider : Selectable
    {
        public float maxValue = 1f;
        float current;
        /// <summary>
        /// Setting only clamps to 0..maxValue; unlike Unity's Slider, there is no minValue and no
        /// onValueChanged event fires.
        /// </summary>
        public float value { get { return current; } set { current = Mathf.Clamp(value, 0f, maxValue); } }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public Vector2 velocity;
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
        public Vector2 referenceResolution = new Vector2(720, 1280);
        public float scaleFactor = 1f;
    }

    public class GridLayoutGroup : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get { return Object.FindObjectOfType<EventSystem>(); } }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }
}
