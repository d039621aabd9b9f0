// Stands in for Unity's input, screen and camera: the host sets the keys down this frame, the axes,
// the mouse and the touches; Camera.main is the camera tagged MainCamera.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        Alpha1 = 49,
        Q = 113,
        F1 = 282
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static bool mouseDown;
        internal static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }

        public static int touchCount { get { return touchList.Length; } }

        public static Touch[] touches { get { return touchList.ToArray(); } }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static float GetAxisRaw(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 is ever down in this stub, unlike Unity, which also reports button 1
            // (right) and button 2 (middle).
            return button == 0 && mouseDown;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            touchList = touchList.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => new Touch { position = t.position, phase = t.phase == TouchPhase.Began ? TouchPhase.Stationary : t.phase })
                .ToArray();
        }

        internal static void Clear()
        {
            keysDown.Clear();
            axes.Clear();
            mouseDown = false;
            mousePosition = Vector3.zero;
            touchList = new Touch[0];
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 in this stub, unlike Unity, where width and height give the current
        /// window or display size in pixels.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
        }

        /// <summary>
        /// A ray from the camera through a screen point, by its vertical field of view.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float height = System.MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float width = height * Screen.width / Screen.height;
            Vector3 direction = new Vector3((2f * position.x / Screen.width - 1f) * width, (2f * position.y / Screen.height - 1f) * height, 1f);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }
}
