// Not Unity API: the host entry of this engine stand-in. The host program (example/) plays the part of the
// Unity player through it: it runs the frames, hands on the player's input and starts afresh for tests.
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static bool inFrame;
        static float fixedTime;

        /// Set by Application.Quit: the host ends.
        public static bool QuitRequested { get; internal set; }

        /// Every Debug.LogError and every exception thrown by a script, in order.
        public static List<string> Errors { get; } = new List<string>();

        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
        public static void SetMouse(Vector2 screenPosition) { Input.mouse = screenPosition; }
        public static void SetMouseButton(int button, bool down) { Input.buttons[button] = down; }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) Input.keys.Add(key); else Input.keys.Remove(key);
        }

        /// A fresh start: every object goes (DontDestroyOnLoad ones too), with time, input and pending work.
        public static void Reset()
        {
            foreach (var go in Engine.Objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            Engine.Objects.Clear();
            Engine.pendingDestroy.Clear();
            Engine.pendingStart.Clear();
            Engine.coroutines.Clear();
            Engine.invokes.Clear();
            Engine.later.Clear();
            SceneManager.pending = null;
            Time.time = Time.unscaledTime = Time.realtimeSinceStartup = Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            fixedTime = 0f;
            Input.mouse = Vector3.zero;
            Input.buttons = new bool[3];
            Input.lastButtons = new bool[3];
            Input.keys.Clear();
            Input.lastKeys.Clear();
            Screen.width = 720;
            Screen.height = 1280;
            QuitRequested = false;
            Errors.Clear();
            PlayerPrefs.Forget();
            Everyplay.Reset();
            Social.Active.Clear();
        }

        /// One frame of the given length: Start, fixed physics steps, Update, coroutines and invokes, LateUpdate,
        /// end-of-frame coroutines, destroys, then a scene load asked for during the frame.
        public static void RunFrame(float seconds)
        {
            inFrame = true;
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.unscaledTime += seconds;
            Time.realtimeSinceStartup += seconds;
            Time.deltaTime = seconds * Time.timeScale;
            float frameTime = Time.time + Time.deltaTime;

            var actions = Engine.later.ToArray();
            Engine.later.Clear();
            foreach (var action in actions) action();
            Engine.RunStarts();
            while (fixedTime + Time.fixedDeltaTime <= frameTime + 0.0001f)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.time = fixedTime;
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            Time.time = frameTime;

            Engine.Broadcast("Update");
            Engine.StepCoroutines(false);
            Engine.RunInvokes();
            Engine.Broadcast("LateUpdate");
            Engine.StepCoroutines(true);

            while (Engine.pendingDestroy.Count > 0)
            {
                var obj = Engine.pendingDestroy[0];
                Engine.pendingDestroy.RemoveAt(0);
                Engine.DestroyNow(obj);
            }
            Input.EndFrame();
            inFrame = false;
            SceneManager.LoadPending();
        }
    }
}
