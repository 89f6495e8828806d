// Stands in for the Unity engine: the built-in components and assets that the scripts use; nothing
// is drawn or heard.
using System;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    /// <summary>
    /// A silent clip of a given length in seconds.
    /// </summary>
    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Plays nothing: isPlaying holds until the clip's length has passed, or for ever when looping.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool played;
        double startTime;

        public bool isPlaying => played && (loop || Engine.time - startTime < clip.length);

        public void Play()
        {
            played = clip != null;
            startTime = Engine.time;
        }
    }

    /// <summary>
    /// Keeps the name of the state that it was asked to play.
    /// </summary>
    public class Animator : Behaviour
    {
        public string state;

        public void CrossFade(string stateName, float normalizedTransitionDuration) => state = stateName;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The active camera tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1;
    }

    /// <summary>
    /// A trigger box taken from its object's RectTransform.
    /// </summary>
    public class Collider2D : Behaviour { }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Something drawn; the pointer hits the topmost enabled one.
    /// </summary>
    public class Graphic : Behaviour
    {
        public Material material;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Text : Graphic
    {
        public string text;
    }

    /// <summary>
    /// onClick is what the scene wires to the button; the host runs it.
    /// </summary>
    public class Button : Behaviour
    {
        public bool interactable = true;
        public Action onClick;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
