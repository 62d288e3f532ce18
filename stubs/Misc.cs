// Stand-in for the rest of UnityEngine the game calls: time, screen, input, camera, collider, assets, attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static double timeAsDouble { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        /// <summary>
        /// Width and height change at once and fullscreen is ignored; in Unity the switch takes
        /// effect after the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Always true here; in Unity it is false in the Editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
    }

    public static class Cursor
    {
    }

    public enum KeyCode
    {
        None = 0,
        Space = 32
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        /// <summary>
        /// An axis never set gives 0 here, unlike Unity, which throws for an axis not defined in
        /// the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        // Set by the example: an axis is held until changed, a key is down for one frame.
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void PressKey(KeyCode key) => pressed.Add(key);
        internal static void EndFrame() => pressed.Clear();
    }

    // A top-down orthographic view of the XZ plane, its position at the screen centre.
    public class Camera : Component
    {
        const float PixelsPerUnit = 40f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>
        /// Returns the first camera found whatever its tag, unlike Unity, which only returns a
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault();

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var eye = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - eye.x) * PixelsPerUnit,
                Screen.height / 2f + (position.z - eye.z) * PixelsPerUnit, eye.y - position.y);
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public class Canvas : Component
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);

        // Overlay canvases only: the local point is the screen point less the rect's position.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var origin = rect.position;
            localPoint = new Vector2(screenPoint.x - origin.x, screenPoint.y - origin.y);
            return true;
        }
    }

    // A trigger sphere around its transform's position.
    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        Material _material;
        public Material material => _material ??= new Material();
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => _floats[name] = value;
    }

    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class ScriptableObject : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class PropertyAttribute : Attribute
    {
    }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
