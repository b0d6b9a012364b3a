// Stand-in for the Unity engine's frame loop and its services: Time, Input, Application, scene
// loading, the XR device and the audio listener. The host (the example or a test) gives the build
// list, connects the headset, holds each frame's input and runs the frames through Engine.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;
using UnityEngine.XR;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        internal static readonly HashSet<GameObject> persistent = new HashSet<GameObject>();

        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();

        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();

        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();

        internal static bool inFrame;

        private static float fixedTime;

        // The keys, buttons and axes that the host holds in the next frame.
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static readonly HashSet<string> buttons = new HashSet<string>();

        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        internal static readonly HashSet<KeyCode> previousKeys = new HashSet<KeyCode>();

        internal static readonly HashSet<string> previousButtons = new HashSet<string>();

        // Set by Application.Quit: the host ends its frame loop.
        public static bool quit { get; internal set; }

        // Raised at the end of each frame, so that the device stand-ins can keep the frame's state.
        public static event Action frameEnded;

        // Raised by Reset, so that the device stand-ins clear with the engine.
        public static event Action resetting;

        // The build list: a scene's index is its place in it, and build creates its objects.
        public static void AddScene(string name, Action build)
        {
            scenes.Add((name, build));
        }

        // Sends OnApplicationPause to every behaviour, as when the system pauses or resumes the app.
        public static void Pause(bool paused)
        {
            foreach (Behaviour behaviour in behaviours.ToArray())
            {
                behaviour.Send("OnApplicationPause", paused);
            }
        }

        public static void Frame(float seconds = 1.0f / 60)
        {
            inFrame = true;
            Time.frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (Behaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                SendAll("FixedUpdate");
            }
            SendAll("Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && coroutine.Ready)
                {
                    coroutine.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (AsyncOperation load in loads.ToArray())
            {
                load.progress = 0.9f;
                if (load.allowSceneActivation)
                {
                    loads.Remove(load);
                    Load(load.sceneBuildIndex);
                    load.progress = 1.0f;
                    load.isDone = true;
                }
            }
            previousKeys.Clear();
            previousKeys.UnionWith(keys);
            previousButtons.Clear();
            previousButtons.UnionWith(buttons);
            frameEnded?.Invoke();
            inFrame = false;
        }

        private static void SendAll(string message)
        {
            foreach (Behaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.Send(message);
                }
            }
        }

        // Destroys the loaded scene's objects but those kept, builds the new one, then tells sceneLoaded.
        internal static void Load(int index)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go && go.transform.parent == null && !persistent.Contains(go))
                {
                    go.Destroy();
                }
            }
            scenes[index].build();
            SceneManager.Loaded(new Scene(index));
        }

        // Forgets every object, scene, input and setting, without messages, for a new run.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            persistent.Clear();
            behaviours.Clear();
            coroutines.Clear();
            loads.Clear();
            scenes.Clear();
            keys.Clear();
            buttons.Clear();
            axes.Clear();
            previousKeys.Clear();
            previousButtons.Clear();
            quit = false;
            fixedTime = 0;
            Time.Reset();
            Application.isFocused = true;
            Application.platform = Application.MachinePlatform();
            XRDevice.model = "";
            XRSettings.loadedDeviceName = "";
            InputTracking.headPosition = Vector3.zero;
            InputTracking.headRotation = Quaternion.identity;
            AudioListener.pause = false;
            SceneManager.Reset();
            resetting?.Invoke();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float time { get; internal set; }

        public static float timeScale { get; set; } = 1.0f;

        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            deltaTime = time = 0;
            frameCount = 0;
            timeScale = 1.0f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum KeyCode
    {
        None,
        Backspace,
        Delete,
        Tab,
        Return,
        Escape,
        Space,
        Alpha0,
        Alpha1,
        Alpha2,
        Alpha3,
        A,
        B,
        D,
        E,
        F,
        I,
        K,
        M,
        Q,
        R,
        S,
        W,
        X,
        Y,
        LeftBracket,
        RightBracket,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        RightShift,
        LeftShift,
        RightControl,
        LeftControl
    }

    // Answers from what the host holds: down and up are true on the frame of the change.
    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);

        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key) && !Engine.previousKeys.Contains(key);

        public static bool GetKeyUp(KeyCode key) => !Engine.keys.Contains(key) && Engine.previousKeys.Contains(key);

        public static bool GetButton(string name) => Engine.buttons.Contains(name);

        public static bool GetButtonDown(string name) => Engine.buttons.Contains(name) && !Engine.previousButtons.Contains(name);

        public static bool GetButtonUp(string name) => !Engine.buttons.Contains(name) && Engine.previousButtons.Contains(name);

        public static float GetAxis(string name) => Engine.axes.TryGetValue(name, out float value) ? value : 0.0f;
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        Android,
        LinuxPlayer,
        LinuxEditor
    }

    public static class Application
    {
        // The host may take the focus away or set another platform.
        public static bool isFocused { get; set; } = true;

        public static RuntimePlatform platform { get; set; } = MachinePlatform();

        internal static RuntimePlatform MachinePlatform()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return RuntimePlatform.WindowsPlayer;
            }
            return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        }

        public static void Quit()
        {
            Engine.quit = true;
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AsyncOperation
    {
        internal int sceneBuildIndex;

        public bool allowSceneActivation = true;

        public bool isDone { get; internal set; }

        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(int buildIndex)
        {
            this.buildIndex = buildIndex;
        }

        public int buildIndex { get; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void Loaded(Scene scene)
        {
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            sceneLoaded = null;
        }

        // Loads at once when the host calls it between frames, else at the end of the frame.
        public static void LoadScene(int sceneBuildIndex)
        {
            if (Engine.inFrame)
            {
                Engine.loads.Add(new AsyncOperation { sceneBuildIndex = sceneBuildIndex });
            }
            else
            {
                Engine.Load(sceneBuildIndex);
            }
        }

        // The load holds at progress 0.9 until allowSceneActivation is true.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation load = new AsyncOperation { sceneBuildIndex = Engine.scenes.FindIndex(s => s.name == sceneName) };
            Engine.loads.Add(load);
            return load;
        }
    }
}

namespace UnityEngine.XR
{
    public static class XRDevice
    {
        // The model of the headset that the host connected.
        public static string model { get; set; } = "";
    }

    public static class XRSettings
    {
        public static string loadedDeviceName { get; internal set; } = "";

        public static void LoadDeviceByName(string deviceName)
        {
            loadedDeviceName = deviceName;
        }
    }

    public enum XRNode
    {
        CenterEye
    }

    public static class InputTracking
    {
        // The head pose that the host gives the headset, in tracking space.
        public static Vector3 headPosition = Vector3.zero;

        public static Quaternion headRotation = Quaternion.identity;

        public static Vector3 GetLocalPosition(XRNode node) => headPosition;

        public static Quaternion GetLocalRotation(XRNode node) => headRotation;
    }
}
