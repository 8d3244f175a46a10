// Stand-in for the Unity engine (a host program, not rebuilt here): the UI components the game sets
// (Text, Image, RawImage, Button, ScrollRect; nothing is drawn) and the event system (nothing selected).
using System;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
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
        float fill = 1f;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp(value, 0f, 1f); }
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class ScrollRect : Behaviour
    {
        public Vector2 velocity;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        static EventSystem currentSystem = new EventSystem();

        public static EventSystem current
        {
            get { return currentSystem; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return null; }
        }
    }
}
