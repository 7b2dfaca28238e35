// Stand-in for what the Unity player does around the scripts: the one static entry through which the example and the tests build scenes, register assets, run frames and deliver input.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Raised each frame with the scaled deltaTime, after Update and the coroutines.</summary>
        public static event Action<float> Tick;

        /// <summary>Application.internetReachability reads it.</summary>
        public static bool InternetReachable = true;

        internal static void RaiseTick(float deltaTime)
        {
            if (Tick == null) return;
            try { Tick(deltaTime); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Destroys every object (with OnDisable/OnDestroy) and clears time, input, coroutines and pending callbacks; keeps registered scenes and assets.</summary>
        public static void Reset()
        {
            HashSet<GameObject> kept = new HashSet<GameObject>();
            foreach (Object asset in Engine.assets.Values)
            {
                GameObject go = asset as GameObject;
                if (go == null && asset is Component) go = ((Component)asset).gameObject;
                if (go != null) kept.Add(go.transform.root.gameObject);
            }
            // As when the player quits: every object gets OnDisable and OnDestroy, so static events lose their listeners.
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.transform.parent == null && !kept.Contains(go)) Engine.DestroyNow(go);
            }
            DG.Tweening.TweenManager.tweens.Clear();
            Engine.coroutines.Clear();
            Engine.invokes.Clear();
            Engine.pendingDestroy.Clear();
            Engine.later.Clear();
            Engine.asyncOps.Clear();
            Engine.building = false;
            Engine.frame = 0;
            Time.Reset();
            Input.Reset();
            Resources.ClearLoaded();
        }

        /// <summary>The builder creates the scene's objects; Awake/OnEnable wait until it returns.</summary>
        public static void RegisterScene(int index, Action builder) { Engine.scenes[index] = builder; }

        /// <summary>
        /// Resources.Load(path) returns it. A prefab is an inactive root object: it leaves the scene, and its
        /// components' serialized references are filled now.
        /// </summary>
        public static void RegisterAsset(string path, Object asset)
        {
            Engine.assets[path] = asset;
            GameObject go = asset as GameObject;
            if (go == null && asset is Component) go = ((Component)asset).gameObject;
            if (go != null) MakeAsset(go.transform.root.gameObject);
        }

        internal static void MakeAsset(GameObject root)
        {
            bool was = root.activeInHierarchy;
            root.isAsset = true;
            if (was) Engine.Deactivate(root);
            FillTree(root);
        }

        private static void FillTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (!c.filled) Engine.Fill(c);
            foreach (Transform child in go.transform.children.ToArray()) FillTree(child.gameObject);
        }

        /// <summary>Synchronous: destroys the old scene, runs the builder, then Awake/OnEnable for all, in creation order.</summary>
        public static void LoadScene(int index) { Engine.LoadScene(index); }

        /// <summary>One frame: Later() callbacks, Start, Update, Invoke, coroutines, Tick, LateUpdate, deferred Destroy.</summary>
        public static void Frame(float deltaTime) { Engine.Frame(deltaTime); }

        /// <summary>A Button (interactable, active) gets onClick; else OnMouseDown on an object with an enabled Collider2D.</summary>
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            bool done = PressButton(go);
            if (!done)
            {
                Collider2D collider = go.GetComponent<Collider2D>();
                if (collider != null && collider.enabled)
                {
                    foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                        if (mb.enabled) Engine.SendMessage(mb, "OnMouseDown");
                    done = true;
                }
            }
            AfterInput();
            return done;
        }

        public static bool Click(string path) { return Click(GameObject.Find(path)); }

        /// <summary>onClick of go's Button if it can be pressed; false if there is none such.</summary>
        private static bool PressButton(GameObject go)
        {
            Button button = go.GetComponent<Button>();
            if (button == null || !button.interactable || !button.enabled) return false;
            try { button.onClick.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        private static GameObject pressed;

        /// <summary>IPointerDownHandler (EventTrigger included) on go or its nearest parent that has one.</summary>
        public static void PointerDown(GameObject go)
        {
            pressed = go;
            foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(go))
            {
                try { h.OnPointerDown(new PointerEventData()); }
                catch (Exception e) { Debug.LogException(e); }
            }
            AfterInput();
        }

        /// <summary>IPointerUpHandler as PointerDown finds it; released on the object where it went down, a Button there (interactable, active) gets onClick, as the EventSystem's click.</summary>
        public static void PointerUp(GameObject go)
        {
            foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(go))
            {
                try { h.OnPointerUp(new PointerEventData()); }
                catch (Exception e) { Debug.LogException(e); }
            }
            if (go != null && go == pressed && go.activeInHierarchy) PressButton(go);
            pressed = null;
            AfterInput();
        }

        private static List<T> Handlers<T>(GameObject go)
        {
            List<T> found = new List<T>();
            if (go == null || !go.activeInHierarchy) return found;
            for (Transform t = go.transform; t != null && found.Count == 0; t = t.parent)
                foreach (Component c in t.gameObject.components.ToArray())
                    if (c is T && c is Behaviour && ((Behaviour)c).enabled) found.Add((T)(object)c);
            return found;
        }

        /// <summary>Input.GetKeyDown(key) is true during the next frame only.</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }

        /// <summary>OnApplicationPause(paused), then OnApplicationFocus(!paused), to every active MonoBehaviour.</summary>
        public static void Pause(bool paused)
        {
            Engine.SendToAll("OnApplicationPause", new[] { typeof(bool) }, new object[] { paused });
            Engine.SendToAll("OnApplicationFocus", new[] { typeof(bool) }, new object[] { !paused });
            AfterInput();
        }

        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit", Type.EmptyTypes, null);
            AfterInput();
        }

        /// <summary>Runs at the start of the next Frame.</summary>
        public static void Later(Action action) { Engine.later.Add(action); }

        /// <summary>Every live scene object, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (!go.destroyed && !go.InAsset) yield return go;
        }

        /// <summary>Input between frames acts like input during a frame: destroys then take effect.</summary>
        private static void AfterInput()
        {
            if (!Engine.inFrame) Engine.FlushDestroy();
        }
    }
}
