// Stand-in for the game engine's player loop (not the engine itself). The host (the example, the tests)
// builds scenes, steps frames, feeds input and reports triggers and contacts through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>Builds the named level's objects; called when a level is loaded.</summary>
        public static Action<string> loadScene;
        /// <summary>The build list: a level's index is its place here.</summary>
        public static string[] levels = new string[0];
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int qualityLevel;
        public static Vector3 acceleration;
        public static int drawnMeshes;
        public static readonly List<string> log = new List<string>();
        public static bool echo;

        internal static int loadedLevel;
        internal static string loadedLevelName = "";
        internal static string pendingLevel;
        internal static float deltaTime;
        internal static double time, realtime;
        internal static readonly HashSet<string> keysDown = new HashSet<string>();
        internal static readonly HashSet<string> keysHeld = new HashSet<string>();
        internal static readonly List<Touch> touches = new List<Touch>();

        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Repeating> repeating = new List<Repeating>();
        static readonly List<Overlap> overlaps = new List<Overlap>();
        static readonly HashSet<string> releaseNext = new HashSet<string>();
        static bool loading;
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public double resumeAt;
            public bool endOfFrame;
            public int frame;
        }

        class Repeating
        {
            public MonoBehaviour owner;
            public string name;
            public double next;
            public float rate;
        }

        class Overlap
        {
            public GameObject a, b;
            public bool entered;
        }

        public static void Print(string line)
        {
            log.Add(line);
            if (echo) Console.WriteLine(line);
        }

        /// <summary>Forgets the scene, time, input and prefs: a fresh start of the program.</summary>
        public static void Reset()
        {
            Clear();
            PlayerPrefs.values.Clear();
            log.Clear();
            keysDown.Clear();
            keysHeld.Clear();
            releaseNext.Clear();
            touches.Clear();
            liftNext = false;
            acceleration = Vector3.zero;
            time = realtime = 0;
            frame = 0;
            Time.timeScale = 1;
            pendingLevel = null;
            platform = RuntimePlatform.LinuxPlayer;
            qualityLevel = 0;
        }

        static void Clear()
        {
            foreach (GameObject go in new List<GameObject>(scene)) Remove(go);
            scene.Clear();
            routines.Clear();
            repeating.Clear();
            overlaps.Clear();
            toDestroy.Clear();
        }

        /// <summary>Destroys the scene and builds the named level, then wakes its objects.</summary>
        public static void Load(string name)
        {
            Clear();
            loadedLevelName = name;
            loadedLevel = Array.IndexOf(levels, name);
            loading = true;
            try { loadScene(name); }
            finally { loading = false; }
            Wake(new List<GameObject>(scene));
        }

        static void Wake(List<GameObject> objects)
        {
            foreach (GameObject go in objects)
            {
                if (!go.activeSelf || go.isPrefab) continue;
                foreach (Component c in new List<Component>(go.components))
                    if (c is Behaviour b) Awaken(b);
            }
        }

        static void Awaken(Behaviour b)
        {
            if (b.awoken || b.destroyed || !b.gameObject.activeSelf) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeSelf) Call(b, "OnEnable");
        }

        /// <summary>Takes an object and its children out of the scene, to be instantiated only.</summary>
        public static void Prefab(GameObject go)
        {
            go.isPrefab = true;
            scene.Remove(go);
            foreach (Transform child in go.transform) Prefab(child.gameObject);
        }

        internal static void Register(GameObject go) { scene.Add(go); }

        public static List<GameObject> Objects() { return new List<GameObject>(scene); }

        /// <summary>Every object of the scene with this name, active or not.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in scene) if (go.name == name) return go;
            return null;
        }

        public static List<Component> Components(GameObject go) { return new List<Component>(go.components); }

        public static IEnumerable<KeyValuePair<string, object>> Prefs() { return PlayerPrefs.values; }

        // ---- components and activation ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = go;
            Serialize(c, 0);
            go.components.Add(c);
            if (!loading && !go.isPrefab && c is Behaviour b) Awaken(b);
            return c;
        }

        /// <summary>As the engine's serializer does: public fields of a serializable class type get an
        /// instance, null public arrays and lists get empty ones.</summary>
        static void Serialize(object target, int depth)
        {
            if (depth > 4) return;
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Only public fields are filled here; Unity's serializer also fills private fields
                // marked SerializeField.
                if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t.IsArray)
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(target, Activator.CreateInstance(t));
                else if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
                    && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object value = Activator.CreateInstance(t);
                    Serialize(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelf == value) return;
            go.activeSelf = value;
            if (loading || go.isPrefab) return;
            foreach (Component c in new List<Component>(go.components))
            {
                if (!(c is Behaviour b)) continue;
                if (value)
                {
                    if (!b.awoken) Awaken(b);
                    else if (b.enabled) Call(b, "OnEnable");
                }
                else if (b.awoken && b.enabled)
                {
                    Call(b, "OnDisable");
                    routines.RemoveAll(r => r.owner == b);
                }
            }
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a message on one behaviour, if it has it. Exceptions are logged, as the engine does.</summary>
        internal static object Call(Behaviour target, string name)
        {
            MethodInfo m = Method(target.GetType(), name);
            return m == null ? null : Run(target, m, null);
        }

        static object Run(object target, MethodInfo m, object value)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Print("Exception: " + e.InnerException);
                return null;
            }
        }

        /// <summary>Sends a message to every behaviour on the object that has it, with or without its
        /// parameter. Returns whether any received it.</summary>
        internal static bool Send(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in new List<Component>(go.components))
            {
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                MethodInfo m = Method(b.GetType(), name);
                if (m == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                object arg = value;
                // A string argument is parsed into a number or bool parameter here, using the
                // invariant culture; Unity's SendMessage passes the value unchanged.
                if (ps.Length == 1 && value is string text && ps[0].ParameterType.IsPrimitive)
                    arg = Convert.ChangeType(text, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
                if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) continue;
                received = true;
                Run(b, m, arg);
            }
            return received;
        }

        // ---- coroutines and repeating calls ----

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            if (body == null) return;
            Routine r = new Routine { owner = owner, body = body, name = name };
            if (Advance(r)) routines.Add(r);
        }

        internal static void StopRoutines(MonoBehaviour owner, string name)
        {
            routines.RemoveAll(r => r.owner == owner && r.name == name);
        }

        /// <summary>Runs a routine to its next yield and notes when it wants to go on.</summary>
        static bool Advance(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e)
            {
                Print("Exception: " + e);
                return false;
            }
            if (!more) return false;
            object y = r.body.Current;
            r.frame = frame;
            r.endOfFrame = y is WaitForEndOfFrame;
            r.resumeAt = y is WaitForSeconds w ? time + w.seconds - 1e-6 : 0;
            return true;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine r in new List<Routine>(routines))
            {
                if (!routines.Contains(r) || r.endOfFrame != endOfFrame) continue;
                if (r.owner.destroyed || (!endOfFrame && (r.frame == frame || time < r.resumeAt))) continue;
                routines.Remove(r);
                if (Advance(r)) routines.Add(r);
            }
        }

        internal static void AddRepeating(MonoBehaviour owner, string name, float delay, float rate)
        {
            repeating.Add(new Repeating { owner = owner, name = name, next = time + delay, rate = rate });
        }

        internal static void CancelRepeating(MonoBehaviour owner, string name)
        {
            repeating.RemoveAll(r => r.owner == owner && r.name == name);
        }

        // ---- destruction and cloning ----

        internal static void MarkDestroyed(Object obj)
        {
            if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void Remove(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) Remove(child.gameObject);
                foreach (Component c in new List<Component>(go.components)) Remove(c);
                go.transform.parent = null;
                scene.Remove(go);
            }
            else if (obj is Component c)
            {
                // Only OnDisable is sent before removal here; Unity also sends OnDestroy to a
                // behaviour that has woken.
                if (c is Behaviour b && b.awoken && b.enabled && c.gameObject.activeSelf) Call(b, "OnDisable");
                c.gameObject.components.Remove(c);
                routines.RemoveAll(r => r.owner == c);
                repeating.RemoveAll(r => r.owner == c);
            }
            obj.destroyed = true;
        }

        /// <summary>Clones an object with its children and components. A component clones its object
        /// and returns the copy's component.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> made = new List<GameObject>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CloneTree(source, null, map, made);
            loading = wasLoading;
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (!loading) Wake(made);
            return original is Component ? map[original] : copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
        {
            GameObject go = new GameObject(source.name);
            made.Add(go);
            go.tag = source.tag;
            go.activeSelf = source.activeSelf;
            go.transform.parent = parent;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType()) : (Component)c.ShallowCopy();
                copy.gameObject = go;
                if (copy is MonoBehaviour b)
                {
                    // Only what the engine serializes is copied: the public fields.
                    foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(copy, f.GetValue(c));
                    b.enabled = ((Behaviour)c).enabled;
                }
                else if (copy is Behaviour other) other.awoken = other.started = false;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform) CloneTree(child.gameObject, go.transform, map, made);
            return go;
        }

        // ---- input ----

        /// <summary>A key or button down for one frame.</summary>
        public static void Key(string name)
        {
            Hold(name);
            releaseNext.Add(name);
        }

        public static void Hold(string name) { keysDown.Add(name); keysHeld.Add(name); }
        public static void Release(string name) { keysHeld.Remove(name); }

        /// <summary>A touch that begins now and ends the next frame.</summary>
        public static void Tap(Vector2 position) { Press(position); Lift(); }

        public static void Press(Vector2 position)
        {
            touches.Add(new Touch { fingerId = touches.Count, position = position, phase = TouchPhase.Began });
        }

        /// <summary>Every touch not yet ended ends the next frame.</summary>
        public static void Lift() { liftNext = true; }
        static bool liftNext;

        static void AdvanceInput()
        {
            keysDown.Clear();
            foreach (string k in releaseNext) keysHeld.Remove(k);
            releaseNext.Clear();
            // Touches never move in this stub. A touch is Began on the frame of Press and
            // Stationary after it. It is Ended on the frame after Lift and then dropped. Unity
            // also reports Moved and updates positions.
            touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < touches.Count; i++)
            {
                Touch t = touches[i];
                t.phase = liftNext ? TouchPhase.Ended : TouchPhase.Stationary;
                touches[i] = t;
            }
            liftNext = false;
        }

        // ---- physics reports ----

        /// <summary>B overlaps A's trigger: A's scripts hear OnTriggerEnter with B's collider on the
        /// next frame that both are active.</summary>
        public static void Enter(GameObject a, GameObject b)
        {
            overlaps.Add(new Overlap { a = a, b = b });
        }

        public static void Exit(GameObject a, GameObject b)
        {
            foreach (Overlap o in overlaps.FindAll(o => o.a == a && o.b == b))
            {
                overlaps.Remove(o);
                // As with the enter, only A's scripts hear the exit here; Unity tells the scripts
                // of both objects.
                if (o.entered && a.active) Send(a, "OnTriggerExit", b.GetComponent<Collider>());
            }
        }

        /// <summary>A's scripts hear OnCollisionStay with a contact at B's position.</summary>
        public static void Contact(GameObject a, GameObject b)
        {
            Collision c = new Collision { contacts = new[] { new ContactPoint { point = b.transform.position } } };
            // Each call sends one OnCollisionStay, with one contact at B's position, to A only.
            // Unity sends it to both bodies on every physics step while they touch, with the real
            // contact points.
            Send(a, "OnCollisionStay", c);
        }

        static void Physics()
        {
            foreach (GameObject go in Objects())
            {
                Rigidbody body = go.active ? go.GetComponent<Rigidbody>() : null;
                // Only velocity moves a body here, with no gravity, mass or collision. Unity's
                // simulation also applies Physics.gravity and resolves contacts.
                if (body && !body.isKinematic) go.transform.position += body.velocity * deltaTime;
            }
            overlaps.RemoveAll(o => o.a.destroyed || o.b.destroyed);
            foreach (Overlap o in new List<Overlap>(overlaps))
            {
                bool both = o.a.active && o.b.active;
                // Only A's scripts hear the enter here; Unity sends OnTriggerEnter to the scripts
                // of both objects.
                if (both && !o.entered) Send(o.a, "OnTriggerEnter", o.b.GetComponent<Collider>());
                o.entered = both;
            }
        }

        // ---- the frame ----

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>One frame of 1/60 s real time: Start, physics, Update, repeating calls, coroutines,
        /// animation, LateUpdate, end-of-frame coroutines, destruction, input, then a pending level load.</summary>
        public static void Frame()
        {
            frame++;
            // Every frame lasts exactly 1/60 s here, scaled by timeScale; in Unity, deltaTime
            // follows the measured frame time.
            deltaTime = FrameTime * Time.timeScale;
            time += deltaTime;
            realtime += FrameTime;
            drawnMeshes = 0;
            List<Behaviour> live = Live();
            foreach (Behaviour b in live)
            {
                if (!b.started && IsLive(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // Physics runs once per frame here, before Update, over that frame's deltaTime, and
            // FixedUpdate is never called. Unity steps physics in fixed steps, calling FixedUpdate
            // zero or more times per frame.
            Physics();
            foreach (Behaviour b in live) if (b.started && IsLive(b)) Call(b, "Update");
            foreach (Repeating r in new List<Repeating>(repeating))
            {
                if (r.owner.destroyed || time < r.next - 1e-6) continue;
                r.next += r.rate;
                Call(r.owner, r.name);
            }
            Resume(false);
            foreach (Behaviour b in Live()) if (b is Animation a) a.Advance(deltaTime);
            foreach (Behaviour b in Live()) if (b.started && IsLive(b)) Call(b, "LateUpdate");
            Resume(true);
            foreach (Object o in new List<Object>(toDestroy)) Remove(o);
            toDestroy.Clear();
            AdvanceInput();
            if (pendingLevel != null)
            {
                string name = pendingLevel;
                pendingLevel = null;
                Load(name);
            }
        }

        static List<Behaviour> Live()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in scene)
                foreach (Component c in go.components)
                    if (c is Behaviour b && IsLive(b)) list.Add(b);
            return list;
        }

        static bool IsLive(Behaviour b) { return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeSelf; }
    }
}
