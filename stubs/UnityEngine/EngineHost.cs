// Stand-in for the Unity engine (a host program, not rebuilt here): EngineHost is HOST-ONLY, not part of
// Unity's API. It is what the engine player does around the game's scripts: registering the scenes (the
// editor's build list), loading the first one, stepping frames, feeding input, and reporting every line
// the engine would print (Debug.Log, scene loads, sounds, Android calls, opened URLs, quit).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Every line the host prints: Debug.Log text, "scene: NAME", "sound: CLIP", "android: METHOD(arg, arg)",
        // "url: URL", "quit", and the engine's own errors (e.g. "exception: ..." when a script throws).
        // Reset leaves the subscribers in place.
        public static event Action<string> Report;

        // The PlayerPrefs file (null: memory only). PlayerPrefs reads it at their first use after it is set
        // or changed, and at Reset; PlayerPrefs.Save writes it.
        public static string prefsFile;

        // What the Android activity answers to Call<bool>("isNetworkAvailable").
        public static bool networkAvailable;

        internal static void Emit(string line)
        {
            Action<string> report = Report;
            if (report != null)
            {
                report(line);
            }
        }

        // Build order = registration order: the first scene registered has build index 0.
        public static void RegisterScene(string name, Action build)
        {
            SceneEntry entry = new SceneEntry();
            entry.name = name;
            entry.build = build;
            World.scenes.Add(entry);
        }

        // A fresh world: every object gone (no messages), no scenes, time 0, no input, no pending load,
        // invokes or coroutines, networkAvailable false, the default screen,
        // Random seeded again, PlayerPrefs read again from prefsFile (empty when null or missing).
        public static void Reset()
        {
            World.Reset();
            networkAvailable = false;
            PlayerPrefs.Load();
        }

        // Loads a scene now, as Application.LoadLevel does at the end of a frame: every object but the
        // DontDestroyOnLoad ones is destroyed, the scene's builder runs, then its objects wake.
        public static void LoadScene(string name)
        {
            World.LoadSceneNow(name);
        }

        // One frame: input, Start of new scripts, Update, coroutines, invokes, OnGUI, destroys, scene load.
        public static void Step()
        {
            World.Step();
        }

        // Frames (of 1/60 s) until that much time has passed.
        public static void Run(float seconds)
        {
            double end = World.time + seconds;
            while (World.time + 1e-6 < end)
            {
                World.Step();
            }
        }

        // Press at a screen point in the next frame (mouse button 0 down, a touch Began) and release in the
        // frame after (button up, touch Ended).
        public static void Tap(Vector2 screenPoint)
        {
            InputFrame press = World.FutureFrame(0);
            press.mouseSet = true;
            press.mousePosition = screenPoint;
            press.mouseDown = true;
            Touch began = new Touch();
            began.position = screenPoint;
            began.phase = TouchPhase.Began;
            press.touches = new Touch[] { began };

            InputFrame release = World.FutureFrame(1);
            release.mouseSet = true;
            release.mousePosition = screenPoint;
            release.mouseUp = true;
            Touch ended = new Touch();
            ended.position = screenPoint;
            ended.phase = TouchPhase.Ended;
            release.touches = new Touch[] { ended };
        }

        // The touches of the next frame only; the first one also drives the mouse (Began: button down,
        // Ended: button up), as on a phone.
        public static void SetTouches(params Touch[] touches)
        {
            World.FutureFrame(0).touches = touches == null ? new Touch[0] : touches;
        }

        // The key is down (GetKeyDown, GetKey) in the next frame.
        public static void PressKey(KeyCode key)
        {
            World.FutureFrame(0).keys.Add(key);
        }

        // Takes the object and its tree out of the scene: not found, not woken, not updated, until
        // Instantiate copies it into the scene. Made inside a scene builder, it dies with that scene.
        public static void MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            Transform parent = go.transformField.parentField;
            if (parent != null)
            {
                World.RemoveRef(parent.children, go.transformField);
                go.transformField.parentField = null;
            }
        }

        // The scene's root objects (active or not, not destroyed), in creation order.
        public static IEnumerable<GameObject> RootObjects()
        {
            return World.SceneRoots();
        }

        // The name of an Animator's current state (for showing it).
        public static string AnimatorState(Animator animator)
        {
            return animator.stateName;
        }
    }
}
