// A plain stand-in for the Unity engine, written from what src/ and the example call: objects, their
// components and messages, and the frame that the host plays. Nothing is drawn.
// Positions are world positions: a parent groups its children (active state, GetChild, Destroy) but
// does not carry them when it moves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        internal virtual bool alive { get { return true; } }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.alive, bNull = b is null || !b.alive;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override string ToString() { return GetType().Name; }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy(original, original.name + "(Clone)", null, position - original.transform.position);
            copy.transform.rotation = rotation;
            return Wake(copy);
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Wake(Copy(original, original.name + "(Clone)", parent, parent.position - original.transform.position));
        }

        static GameObject Copy(GameObject original, string name, Transform parent, Vector3 shift)
        {
            var copy = new GameObject(name);
            copy.SetActive(original.activeSelf);
            copy.transform.position = original.transform.position + shift;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.parent = parent;
            foreach (Component component in original.components.Skip(1))
                copy.Attach(component.Clone());
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, child.name, copy.transform, shift);
            return copy;
        }

        static GameObject Wake(GameObject copy)
        {
            foreach (GameObject g in Engine.activeObjects.Where(g => g == copy || g.transform.IsChildOf(copy.transform)))
                g.GetComponents<MonoBehaviour>().ToList().ForEach(Engine.Awake);
            return copy;
        }

        public static void Destroy(GameObject obj) { Engine.toDestroy.Add(obj); }

        public static void DontDestroyOnLoad(GameObject target) { target.kept = true; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal override bool alive { get { return !destroyed; } }

        /// <summary>
        /// This only sets the flag, so Awake of a newly active object waits for the next frame,
        /// unlike Unity, which runs it within SetActive.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        /// <summary>
        /// Awake waits for the next frame or scene load here, unlike Unity, which calls it inside
        /// AddComponent when the object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() { return Attach(new T()); }

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        /// <summary>
        /// Matches the whole name only, unlike Unity, which also accepts a path such as
        /// "Parent/Child".
        /// </summary>
        public static GameObject Find(string name) { return Engine.activeObjects.FirstOrDefault(g => g.name == name); }

        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
                received |= behaviour.Send(methodName);
            if (!received)
                Debug.Log("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        internal override bool alive { get { return gameObject.alive; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        /// <summary>
        /// This is a shallow copy: fields that point at objects inside the original keep pointing
        /// at them, unlike Unity's Instantiate, which redirects them to the matching copies; shared
        /// assets such as an AudioClip stay shared in both.
        /// </summary>
        internal Component Clone() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            // What the routine yields is never read: it resumes once each frame after Update,
            // unlike Unity, where the yielded instruction decides, and a WaitForEndOfFrame resumes
            // later in the same frame.
            if (routine.MoveNext())
                Engine.coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
        }

        // Messages are found by name, private ones included, as the engine finds them.
        internal bool Send(string message, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            return method != null;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        internal readonly List<Transform> children = new List<Transform>();
        Transform mParent;

        public Transform parent
        {
            get { return mParent; }
            set
            {
                mParent?.children.Remove(this);
                mParent = value;
                value?.children.Add(this);
            }
        }

        public int childCount { get { return children.Count; } }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.AngleAxis(Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg, Vector3.forward); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.AngleAxis(value.z, Vector3.forward); }
        }

        public Transform GetChild(int index) { return children[index]; }

        internal bool IsChildOf(Transform other) { return parent != null && (parent == other || parent.IsChildOf(other)); }

        // Along the object's own axes.
        public void Translate(Vector3 translation) { position += rotation * translation; }
    }

    /// <summary>
    /// The host's side of the stand-in: it hands in the scene builder and plays one frame at a time.
    /// </summary>
    public static class Engine
    {
        public static Action<int> sceneBuilder;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        internal static int sceneToLoad = -1;
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();

        public static List<GameObject> activeObjects { get { return objects.Where(g => g.activeInHierarchy).ToList(); } }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (awoken.Add(behaviour))
                behaviour.Send("Awake");
        }

        // The behaviours of the active objects, each woken once.
        static List<MonoBehaviour> WakeAll()
        {
            List<MonoBehaviour> behaviours = activeObjects.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
            behaviours.ForEach(Awake);
            return behaviours;
        }

        /// <summary>
        /// Destroys every object that DontDestroyOnLoad did not keep, builds the scene of that build
        /// index with the host's builder, and wakes it, as the engine does when a scene loads.
        /// </summary>
        public static void LoadScene(int index)
        {
            objects.Where(g => !Kept(g)).ToList().ForEach(Remove);
            sceneBuilder(index);
            WakeAll();
        }

        /// <summary>
        /// Plays one frame of 1/60 s.
        /// </summary>
        public static void PlayFrame()
        {
            Time.time += Time.deltaTime;
            var running = coroutines.ToList();
            List<MonoBehaviour> behaviours = WakeAll();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => started.Add(b)))
                behaviour.Send("Start");

            Physics2D.Step();

            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy))
                behaviour.Send("Update");

            foreach (var coroutine in running)
            {
                if (coroutine.Key == null || !coroutine.Key.gameObject.activeInHierarchy || !coroutine.Value.MoveNext())
                    coroutines.Remove(coroutine);
            }

            toDestroy.ForEach(Remove);
            toDestroy.Clear();
            if (sceneToLoad >= 0)
            {
                int index = sceneToLoad;
                sceneToLoad = -1;
                LoadScene(index);
            }
            Input.Clear();
        }

        static bool Kept(GameObject g) { return g.kept || (g.transform.parent != null && Kept(g.transform.parent.gameObject)); }

        static void Remove(GameObject g)
        {
            foreach (Transform child in g.transform.children.ToList())
                Remove(child.gameObject);
            g.destroyed = true;
            objects.Remove(g);
            g.transform.parent = null;
        }
    }
}
