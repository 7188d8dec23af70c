/*
 * Stand-in for the Unity engine (not Unity): the scene and its frame loop. Not Unity API: the host
 * and the tests drive the engine through StandIn (step a frame, press input, send application
 * pause and quit, clear the scene). Messages are found by name at any access level, inherited ones
 * included, and an exception thrown by one is logged and the frame goes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class StandIn
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly HashSet<long> overlaps = new HashSet<long>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        private static bool nextMouseDown;
        private static KeyCode nextKeyUp;
        private static float fixedAccumulator;
        private static int phase;
        private static int frameCount;

        /// <summary>Presses the mouse button for the next frame.</summary>
        public static void PressMouse() { nextMouseDown = true; }

        /// <summary>Presses and releases a key for the next frame.</summary>
        public static void PressKey(KeyCode key) { nextKeyUp = key; }

        /// <summary>Runs one frame of the given unscaled duration.</summary>
        public static void Frame(float unscaledDelta)
        {
            frameCount++;
            Input.mouseDown = nextMouseDown;
            Input.keyUp = nextKeyUp;
            nextMouseDown = false;
            nextKeyUp = KeyCode.None;

            float scaledDelta = unscaledDelta * Time.timeScale;
            Time.unscaledTime += unscaledDelta;
            Time.unscaledDeltaTime = unscaledDelta;
            Time.time += scaledDelta;

            fixedAccumulator += scaledDelta;
            // Unity limits fixed steps per frame by Time.maximumDeltaTime; this loop has no cap,
            // so one long frame runs as many FixedUpdate steps as fit in it.
            while (Time.timeScale > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                // Unity calls Start before a script's first FixedUpdate; here Start runs after the
                // fixed steps, so a script new this frame gets no FixedUpdate until the next
                // frame.
                ForEachLive(b => b.started, b => Send(b, "FixedUpdate"));
                ResumeRoutines(r => r.waitingFor is WaitForFixedUpdate);
                CheckTriggers();
            }

            Time.deltaTime = scaledDelta;
            ForEachLive(b => !b.started, b => { b.started = true; Send(b, "Start"); });
            // Unity sends LateUpdate after every Update; this loop sends none, so a LateUpdate
            // method is never called.
            ForEachLive(b => b.started, b => Send(b, "Update"));
            // Unity also resumes after a yielded Coroutine, IEnumerator or CustomYieldInstruction,
            // and treats any other value as the next frame; here a yield of anything but null,
            // WaitForSeconds, WaitForFixedUpdate or WaitForEndOfFrame is never resumed.
            ResumeRoutines(r => r.frame < frameCount && (r.waitingFor == null || (r.waitingFor is WaitForSeconds && Time.time >= r.resumeTime)));
            ResumeRoutines(r => r.waitingFor is WaitForEndOfFrame);

            Input.mouseDown = false;
            Input.keyUp = KeyCode.None;
            FlushDestroys();
        }

        public static void SendApplicationPause(bool paused)
        {
            ForEachLive(b => true, b => Send(b, "OnApplicationPause", paused));
        }

        public static void SendApplicationQuit()
        {
            ForEachLive(b => true, b => Send(b, "OnApplicationQuit"));
        }

        /// <summary>Destroys every object and resets time and input, as a fresh scene.</summary>
        public static void Clear()
        {
            foreach (GameObject root in objects.FindAll(o => o.transform.parent == null))
            {
                DestroyNow(root);
            }
            FlushDestroys();
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            overlaps.Clear();
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            fixedAccumulator = 0f;
            nextMouseDown = false;
            nextKeyUp = KeyCode.None;
        }

        private static void ForEachLive(Predicate<MonoBehaviour> filter, Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.enabledSent && filter(b)) action(b);
            }
        }

        internal static void Add(GameObject go)
        {
            go.live = true;
            objects.Add(go);
        }

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour behaviour) behaviours.Add(behaviour);
        }

        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), message, args.Length);
            if (method == null) return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            string key = type.FullName + ":" + message;
            if (messages.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == message && m.GetParameters().Length == argCount && !m.IsAbstract) { found = m; break; }
                }
            }
            messages[key] = found;
            return found;
        }

        /// <summary>Sends Awake, OnEnable and OnDisable where the hierarchy's activation changed.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed || !go.live) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                bool active = go.activeInHierarchy;
                if (active && !b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                bool enable = go.activeInHierarchy && b.enabled && b.awoken && !b.destroyed;
                if (enable && !b.enabledSent)
                {
                    b.enabledSent = true;
                    Send(b, "OnEnable");
                }
                else if (!enable && b.enabledSent)
                {
                    b.enabledSent = false;
                    Send(b, "OnDisable");
                }
                if (!go.activeInHierarchy) StopRoutines(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        private static void StopRoutines(MonoBehaviour owner)
        {
            foreach (Coroutine r in routines)
            {
                if (r.owner == owner) r.stopped = true;
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Coroutine { owner = owner, body = body };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return routine;
            }
            routines.Add(routine);
            Advance(routine);
            return routine;
        }

        private static void ResumeRoutines(Predicate<Coroutine> ready)
        {
            phase++;
            foreach (Coroutine r in routines.ToArray())
            {
                if (!r.stopped && r.phase < phase && ready(r)) Advance(r);
            }
            routines.RemoveAll(r => r.stopped);
        }

        private static void Advance(Coroutine routine)
        {
            routine.phase = phase;
            routine.frame = frameCount;
            bool more;
            try
            {
                more = routine.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                routine.stopped = true;
                return;
            }
            routine.waitingFor = routine.body.Current;
            if (routine.waitingFor is WaitForSeconds wait) routine.resumeTime = Time.time + wait.seconds;
        }

        /// <summary>
        /// Unity needs a Rigidbody on one side and also sends OnTriggerStay and OnTriggerExit; this
        /// check pairs enabled BoxColliders, at least one a trigger, by world bounds alone and
        /// sends only OnTriggerEnter.
        /// </summary>
        private static void CheckTriggers()
        {
            var colliders = new List<BoxCollider>();
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is BoxCollider box && box.enabled && !box.destroyed) colliders.Add(box);
                }
            }

            var current = new HashSet<long>();
            var entered = new List<KeyValuePair<BoxCollider, BoxCollider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                BoxCollider a = colliders[i];
                Vector3 aMin, aMax;
                a.WorldBounds(out aMin, out aMax);
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Vector3 bMin, bMax;
                    b.WorldBounds(out bMin, out bMax);
                    if (aMin.x > bMax.x || bMin.x > aMax.x || aMin.y > bMax.y || bMin.y > aMax.y || aMin.z > bMax.z || bMin.z > aMax.z) continue;
                    long key = ((long)a.GetInstanceID() << 32) ^ (uint)b.GetInstanceID();
                    current.Add(key);
                    if (!overlaps.Contains(key)) entered.Add(new KeyValuePair<BoxCollider, BoxCollider>(a, b));
                }
            }
            overlaps.Clear();
            overlaps.UnionWith(current);

            foreach (var pair in entered)
            {
                SendTrigger(pair.Key, pair.Value);
                SendTrigger(pair.Value, pair.Key);
            }
        }

        private static void SendTrigger(Collider receiver, Collider other)
        {
            if (receiver.destroyed || !receiver.gameObject.activeInHierarchy) return;
            foreach (Component c in receiver.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && !b.destroyed) Send(b, "OnTriggerEnter", other);
            }
        }

        private static void FlushDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                Object[] batch = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Collect(go, all);
                go.transform.Detach();
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray()) Disable(c);
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray()) Finish(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Component component && !(obj is Transform))
            {
                Disable(component);
                Finish(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                // Unity refuses to destroy a Transform and logs an error; here a Transform falls
                // to this branch too and is only marked destroyed, staying in its GameObject's
                // component list.
                obj.destroyed = true;
            }
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, all);
        }

        private static void Disable(Component c)
        {
            if (c is MonoBehaviour b && b.enabledSent && !b.destroyed)
            {
                b.enabledSent = false;
                Send(b, "OnDisable");
            }
        }

        private static void Finish(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                StopRoutines(b);
                if (b.awoken) Send(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }
    }
}
