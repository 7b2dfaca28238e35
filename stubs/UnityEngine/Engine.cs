// Stand-in for Unity's player loop internals: the live objects, reflection messages, the serialized-reference fill, Instantiate copying, deferred Destroy, coroutines, Invoke and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Action> later = new List<Action>();
        internal static readonly List<AsyncOperation> asyncOps = new List<AsyncOperation>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static bool building;
        internal static bool inFrame;
        internal static int frame;

        internal class InvokeCall
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double at;
        }

        #region Messages

        private const BindingFlags DeclaredFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>A method of the script's own classes (any access level), not of the engine's base classes.</summary>
        internal static MethodInfo FindMethod(Type type, string name, Type[] args)
        {
            (Type, string, int) key = (type, name, args.Length);
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethod(name, DeclaredFlags, null, args, null);
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        internal static void SendMessage(object target, string name)
        {
            SendMessage(target, name, Type.EmptyTypes, null);
        }

        internal static void SendMessage(object target, string name, Type[] types, object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, types);
            if (m == null) return;
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Awake (once) and OnEnable for a component whose object is active.</summary>
        private static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!c.filled) Fill(c);
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour) SendMessage(c, "Awake");
            }
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            Behaviour b = c as Behaviour;
            if ((b == null || b.enabled) && !c.enabledState)
            {
                c.enabledState = true;
                if (c is MonoBehaviour) SendMessage(c, "OnEnable");
            }
        }

        /// <summary>go has just become active in the hierarchy: wake it and its active children.</summary>
        internal static void Activate(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Wake(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.m_Active) Activate(child.gameObject);
        }

        /// <summary>go has just become inactive in the hierarchy: OnDisable, and its coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.enabledState)
                {
                    c.enabledState = false;
                    if (c is MonoBehaviour) SendMessage(c, "OnDisable");
                }
                if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.m_Active) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (building || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else if (b.enabledState)
            {
                b.enabledState = false;
                if (b is MonoBehaviour) SendMessage(b, "OnDisable");
            }
        }

        internal static Component AddComponent(GameObject go, Type type, bool wake)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(req.type) == null) AddComponent(go, req.type, wake);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.components.Add(c);
            components.Add(c);
            if (wake && go.activeInHierarchy && !building) Wake(c);
            return c;
        }

        internal static void SendToAll(string name, Type[] types, object[] args)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && c.enabledState && c.gameObject.activeInHierarchy)
                    SendMessage(c, name, types, args);
        }

        #endregion

        #region Serialized fields

        private static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>Fields Unity would serialize: public or [SerializeField], of a serializable type; base classes first.</summary>
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (fieldCache.TryGetValue(type, out list)) return list;
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            list = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(DeclaredFlags))
                {
                    if (f.IsInitOnly || f.IsLiteral || ((int)f.Attributes & 0x80) != 0 /* [NonSerialized] */) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializableType(f.FieldType, true)) continue;
                    list.Add(f);
                }
            }
            fieldCache[type] = list;
            return list;
        }

        internal static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.Assembly == typeof(object).Assembly || t.IsGenericType || t.IsAbstract) return false;
            if (t.IsValueType && t.Assembly == typeof(Engine).Assembly) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>
        /// Stands in for the scene's and prefabs' inspector data: null serialized fields of a game component get
        /// a component of their type on the same object or a parent, else on a root object of the scene, else a
        /// new blank child named after the field. Lists and arrays become empty, strings "", serializable classes new.
        /// </summary>
        internal static void Fill(Component c)
        {
            c.filled = true;
            if (c.GetType().Assembly == typeof(Engine).Assembly) return;
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                Type ft = f.FieldType;
                object v = null;
                if (ft == typeof(GameObject))
                    v = BlankChild(c, f.Name);
                else if (ft == typeof(Sprite))
                    v = new Sprite { name = f.Name };
                else if (typeof(Component).IsAssignableFrom(ft))
                {
                    v = FindForField(c, ft);
                    if (v == null && !ft.IsAbstract) v = AddComponent(BlankChild(c, f.Name), ft, true);
                }
                else if (ft == typeof(string))
                    v = "";
                else if (ft.IsArray)
                    v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType)
                    v = Activator.CreateInstance(ft);
                else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    v = Activator.CreateInstance(ft);
                if (v != null) f.SetValue(c, v);
            }
        }

        private static GameObject BlankChild(Component c, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.Attach(c.transform);
            return child;
        }

        private static Component FindForField(Component c, Type type)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                Component found = t.gameObject.GetComponent(type);
                if (found != null) return found;
            }
            if (c.gameObject.InAsset) return null;
            foreach (GameObject go in objects)
            {
                if (go.destroyed || go.isAsset || go.transform.parent != null) continue;
                Component found = go.GetComponent(type);
                if (found != null) return found;
            }
            return null;
        }

        #endregion

        #region Instantiate and Destroy

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject)
            {
                Object so = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, so, map, 0);
                so.name = original.name + "(Clone)";
                return so;
            }
            GameObject src = original as GameObject;
            if (src == null) src = ((Component)original).gameObject;
            GameObject root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            if (src.InAsset) root.m_Active = true;
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            if (parent != null) root.transform.Attach(parent);
            Activate(root);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(src.name);
            copy.m_Active = src.m_Active;
            map[src] = copy;
            map[src.transform] = copy.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = copy;
                cc.filled = c.filled;
                copy.components.Add(cc);
                components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.transform.children)
            {
                if (child.destroyed) continue;
                CloneTree(child.gameObject, map).transform.Attach(copy.transform);
            }
            return copy;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        /// <summary>A serialized value for the copy: references into the copied hierarchy point to the copies.</summary>
        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object)
            {
                object mapped;
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            Type vt = value.GetType();
            if (vt.IsValueType || vt == typeof(string)) return value;
            if (vt.IsArray)
            {
                Array a = (Array)value;
                Array r = Array.CreateInstance(vt.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return r;
            }
            if (value is IList)
            {
                IList r = (IList)Activator.CreateInstance(vt);
                foreach (object e in (IList)value) r.Add(CopyValue(e, map, depth));
                return r;
            }
            if (depth >= 10) return null;
            object copy = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt);
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }

        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj) || pendingDestroy.Contains(obj)) return;
            pendingDestroy.Add(obj);
        }

        internal static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                go.transform.Attach(null);
            }
            else if (c is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
            }
            else if (c != null)
            {
                if (c.enabledState)
                {
                    c.enabledState = false;
                    if (c is MonoBehaviour) SendMessage(c, "OnDisable");
                }
                if (c is MonoBehaviour)
                {
                    StopCoroutines((MonoBehaviour)c);
                    if (c.awoken) SendMessage(c, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                StopCoroutines((MonoBehaviour)c);
                if (c.awoken && !c.destroyed) SendMessage(c, "OnDestroy");
            }
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                components.Remove(c);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        #endregion

        #region Coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                // Unity reports this as an error, not a warning.
                Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (ReferenceEquals(co.owner, owner)) Finish(co);
        }

        internal static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        /// <summary>Runs the coroutine until its next yield; a yielded IEnumerator runs nested.</summary>
        private static void Step(Coroutine co)
        {
            co.lastFrame = frame;
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = y;
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null) co.resumeAt = Time.time_ + ws.seconds;
                return;
            }
        }

        private static bool Ready(Coroutine co)
        {
            object w = co.wait;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.time_ >= co.resumeAt - 1e-6;
            if (w is WaitUntil) return ((WaitUntil)w).predicate();
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is Coroutine) return ((Coroutine)w).done;
            return true;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.lastFrame == frame) continue;
                if (Object.IsNull(co.owner) || !co.owner.gameObject.activeInHierarchy)
                {
                    Finish(co);
                    continue;
                }
                bool ready;
                try
                {
                    ready = Ready(co);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    continue;
                }
                if (ready) Step(co);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new InvokeCall { owner = owner, method = method, at = Time.time_ + delay });
        }

        private static void RunInvokes()
        {
            foreach (InvokeCall call in invokes.ToArray())
            {
                if (Time.time_ < call.at - 1e-6) continue;
                invokes.Remove(call);
                if (Object.IsNull(call.owner)) continue;
                if (FindMethod(call.owner.GetType(), call.method, Type.EmptyTypes) == null)
                    Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.method + " couldn't be called.");
                else
                    SendMessage(call.owner, call.method);
            }
        }

        #endregion

        #region Frames and scenes

        private static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (Component c in components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed || c.started || !c.awoken || !c.enabledState || !c.gameObject.activeInHierarchy) continue;
                    c.started = true;
                    any = true;
                    SendMessage(c, "Start");
                }
                if (!any) return;
            }
        }

        private static void RunUpdates(string name)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && c.started && c.enabledState && c.gameObject.activeInHierarchy)
                    SendMessage(c, name);
        }

        internal static void Frame(float deltaTime)
        {
            inFrame = true;
            try
            {
                frame++;
                Time.BeginFrame(deltaTime);
                Input.BeginFrame();
                Action[] actions = later.ToArray();
                later.Clear();
                foreach (Action a in actions)
                {
                    try { a(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                StepAsyncOperations();
                RunStarts();
                RunUpdates("Update");
                RunInvokes();
                RunCoroutines();
                Host.RaiseTick(Time.deltaTime);
                RunUpdates("LateUpdate");
                FlushDestroy();
                Input.EndFrame();
            }
            finally
            {
                inFrame = false;
            }
        }

        private static void StepAsyncOperations()
        {
            foreach (AsyncOperation op in asyncOps.ToArray())
            {
                // Loading takes a fixed nine frames whatever the scene; Unity's progress also
                // stops at 0.9 while allowSceneActivation is false, but its pace follows the real
                // load.
                if (op.steps < 9) op.steps++;
                op.progress = op.steps / 10f;
                if (op.steps >= 9 && op.allowSceneActivation)
                {
                    asyncOps.Remove(op);
                    LoadScene(op.sceneIndex);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }

        internal static void LoadScene(int index)
        {
            Action builder;
            // Unity logs an error and loads nothing for a scene missing from the build; this
            // throws instead.
            if (!scenes.TryGetValue(index, out builder)) throw new ArgumentException("Scene " + index + " is not registered");
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.isAsset && !go.dontDestroy) DestroyNow(go);
            Time.LevelLoaded();
            building = true;
            try
            {
                builder();
                bool any = true;
                while (any)
                {
                    any = false;
                    foreach (Component c in components.ToArray())
                    {
                        if (c.filled || c.destroyed || c.gameObject.InAsset) continue;
                        Fill(c);
                        any = true;
                    }
                }
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (!go.activeInHierarchy) break;
                    Wake(c);
                }
            }
        }

        #endregion
    }
}
