// A plain stand-in for the Unity engine's input, camera, animation, sound, materials, UI text and
// scenes, written from what src/ and the example call. Nothing is animated, played or drawn: each
// keeps what was last asked of it, so that a run can show it. The host sets the platform and, for one
// frame at a time, the input.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsEditor,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        public static bool isQuitting;

        public static void Quit() { isQuitting = true; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly List<int> mouseButtonsDown = new List<int>();
        public static readonly List<string> keysDown = new List<string>();
        public static readonly List<Touch> touches = new List<Touch>();

        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        public static bool GetMouseButtonDown(int button) { return mouseButtonsDown.Contains(button); }

        public static bool GetKeyDown(string name) { return keysDown.Contains(name); }

        internal static void Clear()
        {
            mouseButtonsDown.Clear();
            keysDown.Clear();
            touches.Clear();
        }
    }

    /// <summary>
    /// An orthographic camera on a fixed 800×600-pixel screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main { get { return Engine.activeObjects.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3(position.x - 400f, position.y - 300f, 0f) * (orthographicSize / 300f);
        }
    }

    public class Animator : Behaviour
    {
        public string state;

        public void SetTrigger(string name) { state = name; }

        public void Play(string stateName) { state = stateName; }

        public override string ToString() { return "Animator " + (enabled ? "on " : "off ") + state; }
    }

    public class AudioClip : Object
    {
        public int plays;
    }

    public class AudioSource : Behaviour
    {
        public int plays;
        public AudioClip clip;

        public void Play() { plays++; }

        // Played apart from any source, so the clip keeps the count.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { clip.plays++; }

        public override string ToString() { return "AudioSource played " + plays; }
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();

        public override string ToString() { return "MeshRenderer " + material; }
    }

    public class Material
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }

        public Vector2 GetTextureOffset(string name) { return offsets.GetValueOrDefault(name); }

        public void SetFloat(string name, float value) { floats[name] = value; }

        public float GetFloat(string name) { return floats.GetValueOrDefault(name); }

        public override string ToString()
        {
            return string.Join(" ", offsets.Keys.Select(k => k + " " + GetTextureOffset(k)).Concat(floats.Keys.Select(k => $"{k} {GetFloat(k):F3}")));
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class SerializeField : Attribute
    {
    }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;

        public override string ToString() { return "Text " + text; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads the scene at the end of the frame with the builder that the host handed in.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.sceneToLoad = sceneBuildIndex; }
    }
}
