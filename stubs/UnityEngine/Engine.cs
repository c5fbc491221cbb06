// A stand-in for the Unity engine: the scene, the frame loop, coroutines, 2D triggers and cloning.
// The host builds the scene, calls Step once a frame and reads what was printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class WaitForFixedUpdate
    {
    }

    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
            public double? until;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<BoxCollider2D> colliders = new List<BoxCollider2D>();
        static readonly List<Animator> animators = new List<Animator>();
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static int frame;
        static bool routinesDone;
        static double now;

        /// <summary>Every line the game printed (logs, sounds, addresses) since the scene was made.</summary>
        public static readonly List<string> Printed = new List<string>();

        /// <summary>Set by Application.Quit: the host stops.</summary>
        public static bool QuitRequested;

        public static void Print(string line)
        {
            Printed.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>Unloads the scene (OnDestroy on every script) and starts an empty one.</summary>
        public static void Reset()
        {
            foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToArray()) Destroy(root);
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            animators.Clear();
            routines.Clear();
            contacts.Clear();
            Printed.Clear();
            Input.touches.Clear();
            Input.keys.Clear();
            Time.timeScale = 1;
            Time.deltaTime = 0;
            now = frame = 0;
            QuitRequested = false;
        }

        /// <summary>Makes a hierarchy an asset (a prefab): it leaves the scene and only its clones
        /// take part.</summary>
        public static void MakeAsset(GameObject asset)
        {
            asset.inScene = false;
            objects.Remove(asset);
            foreach (Transform child in asset.transform.children) MakeAsset(child.gameObject);
        }

        /// <summary>One frame of dt seconds: Start, Update, coroutines, 2D triggers, animations.</summary>
        public static void Step(float dt = 1 / 60f)
        {
            frame++;
            routinesDone = false;
            Time.deltaTime = dt * Time.timeScale;
            now += Time.deltaTime;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.started && IsLive(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && IsLive(behaviour)) Call(behaviour, "Update");
            }
            foreach (Routine routine in routines.ToArray())
            {
                bool due = routine.until.HasValue ? now >= routine.until.Value - 1e-6 : frame >= routine.frame;
                if (due && routines.Contains(routine)) Advance(routine);
            }
            routinesDone = true;
            // Trigger messages go out once per frame, after Update and the coroutines; Unity sends
            // them from its fixed-step physics, before Update.
            Triggers();
            foreach (Animator animator in animators.ToArray())
            {
                if (IsLive(animator)) animator.Tick(Time.deltaTime);
            }
        }

        static bool IsLive(Component component) =>
            component.gameObject.activeInHierarchy && component.gameObject.components.Contains(component);

        internal static void Attach(GameObject gameObject, Component component)
        {
            component.gameObject = gameObject;
            gameObject.components.Add(component);
            if (component is MonoBehaviour behaviour) behaviours.Add(behaviour);
            if (component is BoxCollider2D collider) colliders.Add(collider);
            if (component is Animator animator) animators.Add(animator);
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            Call(behaviour, "OnEnable");
        }

        /// <summary>An object became active or inactive in the hierarchy, and so did its children
        /// that are active themselves. Deactivation stops coroutines and leaves trigger pairs.</summary>
        internal static void Activate(GameObject gameObject, bool active)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is not MonoBehaviour behaviour) continue;
                if (active) Wake(behaviour);
                else routines.RemoveAll(r => r.owner == behaviour);
            }
            if (!active) contacts.RemoveWhere(p => p.Item1.gameObject == gameObject || p.Item2.gameObject == gameObject);
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Activate(child.gameObject, active);
            }
        }

        /// <summary>Calls a message (private ones too) if the script has it; an exception is logged
        /// and the frame goes on, as in Unity.</summary>
        internal static void Call(Component target, string method, params object[] args)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; info == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method);
                }
                messages[(type, method)] = info;
            }
            if (info == null) return;
            try
            {
                info.Invoke(target, info.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Print("Exception: " + e.InnerException);
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Advance(routine);
        }

        /// <summary>Runs a coroutine to its next yield and notes when it is due again.</summary>
        static void Advance(Routine routine)
        {
            bool more;
            try
            {
                more = routine.steps.MoveNext();
            }
            catch (Exception e)
            {
                Print("Exception: " + e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(routine);
                return;
            }
            object wait = routine.steps.Current;
            routine.until = wait is WaitForSeconds seconds ? now + seconds.seconds : null;
            // A WaitForEndOfFrame yielded from Start or Update resumes in this frame's coroutine
            // pass, before triggers and animations. Yielded from anywhere else it waits until the
            // next frame, as WaitForFixedUpdate and any other value always do. Unity resumes the
            // first after rendering and the second after the next physics step.
            routine.frame = wait is WaitForEndOfFrame && !routinesDone ? frame : frame + 1;
        }

        /// <summary>Sends OnTriggerEnter2D to both objects of a pair of active colliders that starts
        /// to overlap (one of them a trigger), and OnTriggerExit2D for a pair that stops.</summary>
        static void Triggers()
        {
            BoxCollider2D[] live = colliders.Where(IsLive).ToArray();
            HashSet<(BoxCollider2D, BoxCollider2D)> old = contacts;
            contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    // Any two overlapping colliders form a pair when one of them is a trigger;
                    // Unity also needs a Rigidbody2D on one of the two before it sends trigger
                    // messages.
                    if ((live[i].isTrigger || live[j].isTrigger) && live[i].Overlaps(live[j])) contacts.Add((live[i], live[j]));
                }
            }
            foreach ((BoxCollider2D a, BoxCollider2D b) in contacts.ToArray())
            {
                if (!old.Contains((a, b))) SendPair(a, b, "OnTriggerEnter2D");
            }
            foreach ((BoxCollider2D a, BoxCollider2D b) in old)
            {
                if (!contacts.Contains((a, b)) && IsLive(a) && IsLive(b)) SendPair(a, b, "OnTriggerExit2D");
            }
        }

        static void SendPair(BoxCollider2D a, BoxCollider2D b, string message)
        {
            foreach ((BoxCollider2D self, BoxCollider2D other) in new[] { (a, b), (b, a) })
            {
                foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (IsLive(self) && IsLive(other)) Call(behaviour, message, other);
                }
            }
        }

        internal static BoxCollider2D ColliderAt(Vector2 point) => colliders.FirstOrDefault(c => IsLive(c) && c.Holds(point));

        internal static void Destroy(Object obj)
        {
            // The object is removed at once here, with OnDestroy sent inside this call; Unity's
            // Object.Destroy waits until the end of the current frame.
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray()) Destroy(child.gameObject);
                foreach (Component component in gameObject.components.ToArray())
                {
                    if (component is not Transform) Destroy(component);
                }
                gameObject.transform.parentTransform?.children.Remove(gameObject.transform);
                gameObject.inScene = false;
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                routines.RemoveAll(r => r.owner == component);
                if (component is MonoBehaviour behaviour)
                {
                    behaviours.Remove(behaviour);
                    if (behaviour.awoken) Call(behaviour, "OnDestroy");
                }
            }
        }

        /// <summary>Copies a hierarchy with every component's fields; references (in arrays too) to
        /// parts of the copied hierarchy point at their copies. Awake and OnEnable follow when the
        /// copy is active.</summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<object, object> copies = new Dictionary<object, object>();
            GameObject copy = Copy(original, copies);
            foreach (object component in copies.Values.Where(c => c is Component && c is not Transform).ToArray())
            {
                for (Type t = component.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(component);
                        if (value is Object && copies.TryGetValue(value, out object other))
                        {
                            field.SetValue(component, other);
                        }
                        else if (value is Object[] array)
                        {
                            Array remapped = (Array)array.Clone();
                            for (int i = 0; i < array.Length; i++)
                            {
                                if (array[i] != null && copies.TryGetValue(array[i], out other)) remapped.SetValue(other, i);
                            }
                            field.SetValue(component, remapped);
                        }
                    }
                }
            }
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            if (copy.activeInHierarchy) Activate(copy, true);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<object, object> copies)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Where(c => c is not Transform))
            {
                // Every field is copied, private and unserialized ones too, and a list or other
                // non-Object reference is shared between original and copy. Unity's Instantiate
                // copies only serialized fields and gives the copy its own lists.
                Component clone = (Component)memberwiseClone.Invoke(component, null);
                if (clone is MonoBehaviour behaviour) behaviour.awoken = behaviour.started = false;
                Attach(copy, clone);
                copies[component] = clone;
            }
            foreach (Transform child in original.transform.children)
            {
                GameObject childCopy = Copy(child.gameObject, copies);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }
    }
}
