// Stand-in for the Oculus runtime (OVRManager, OVRInput, OVRHaptics, OVRHapticsClip): it keeps the
// controller state, focus and recentre events that the host or a test plays, and records the
// vibration and haptic clips that the project starts. It drives no device.
using System;
using System.Collections.Generic;
using UnityEngine;

public class OVRManager : MonoBehaviour
{
    public static event Action InputFocusAcquired;

    public static event Action InputFocusLost;

    // Exists once an OVRManager is awake.
    public static OVRDisplay display { get; private set; }

    static OVRManager()
    {
        Engine.resetting += () =>
        {
            InputFocusAcquired = null;
            InputFocusLost = null;
            display = null;
        };
    }

    private void Awake()
    {
        if (display == null)
        {
            display = new OVRDisplay();
        }
    }

    // The host: the headset got back or lost input focus.
    public static void SetInputFocus(bool focused)
    {
        (focused ? InputFocusAcquired : InputFocusLost)?.Invoke();
    }
}

public class OVRDisplay
{
    public event Action RecenteredPose;

    // The host: the user recentred the headset.
    public void Recenter()
    {
        RecenteredPose?.Invoke();
    }
}

public static class OVRInput
{
    public enum Controller
    {
        None,
        LTrackedRemote,
        RTrackedRemote,
        Touch,
        Gamepad,
        Active
    }

    public enum Button
    {
        PrimaryIndexTrigger,
        PrimaryTouchpad
    }

    public enum Axis2D
    {
        PrimaryTouchpad
    }

    public enum RawAxis2D
    {
        LThumbstick,
        RThumbstick
    }

    public enum RawButton
    {
        A,
        B,
        X,
        Y,
        Back,
        Start,
        LIndexTrigger,
        RIndexTrigger
    }

    public enum RawTouch
    {
        LThumbRest,
        RThumbRest
    }

    public enum RawAxis1D
    {
        LIndexTrigger,
        RIndexTrigger,
        LHandTrigger,
        RHandTrigger
    }

    // The state that the host or a test sets for the active controller, frame by frame: the
    // buttons and touches held (Button, RawButton and RawTouch values) and the axes.
    public static Controller activeController = Controller.None;

    public static readonly HashSet<Enum> held = new HashSet<Enum>();

    public static readonly Dictionary<Enum, Vector2> axes2D = new Dictionary<Enum, Vector2>();

    public static readonly Dictionary<Enum, float> axes1D = new Dictionary<Enum, float>();

    public static Quaternion remoteRotation = Quaternion.identity;

    // The frequency and amplitude last set for each controller.
    public static readonly Dictionary<Controller, (float frequency, float amplitude)> vibration = new Dictionary<Controller, (float, float)>();

    private static readonly HashSet<Enum> previous = new HashSet<Enum>();

    static OVRInput()
    {
        Engine.frameEnded += () =>
        {
            previous.Clear();
            previous.UnionWith(held);
        };
        Engine.resetting += () =>
        {
            activeController = Controller.None;
            held.Clear();
            previous.Clear();
            axes2D.Clear();
            axes1D.Clear();
            vibration.Clear();
            remoteRotation = Quaternion.identity;
        };
    }

    private static Controller Resolve(Controller controller) => controller == Controller.Active ? activeController : controller;

    // Only the active controller answers.
    private static bool Answers(Controller controller) => Resolve(controller) == activeController && activeController != Controller.None;

    private static bool Held(Enum control, Controller controller) => Answers(controller) && held.Contains(control);

    private static bool Down(Enum control, Controller controller) => Held(control, controller) && !previous.Contains(control);

    private static bool Up(Enum control, Controller controller) => Answers(controller) && !held.Contains(control) && previous.Contains(control);

    private static Vector2 Axis(Enum axis, Controller controller) => Answers(controller) && axes2D.TryGetValue(axis, out Vector2 v) ? v : Vector2.zero;

    public static Controller GetActiveController() => activeController;

    public static bool Get(Button button, Controller controller) => Held(button, controller);

    public static bool GetDown(Button button, Controller controller) => Down(button, controller);

    public static bool GetUp(Button button, Controller controller) => Up(button, controller);

    public static bool GetDown(RawButton button, Controller controller) => Down(button, controller);

    public static bool GetUp(RawButton button, Controller controller) => Up(button, controller);

    public static bool Get(RawTouch touch, Controller controller) => Held(touch, controller);

    public static Vector2 Get(Axis2D axis, Controller controller) => Axis(axis, controller);

    public static Vector2 Get(RawAxis2D axis, Controller controller) => Axis(axis, controller);

    public static float Get(RawAxis1D axis, Controller controller) => Answers(controller) && axes1D.TryGetValue(axis, out float v) ? v : 0.0f;

    public static Quaternion GetLocalControllerRotation(Controller controller) => Answers(controller) ? remoteRotation : Quaternion.identity;

    public static void SetControllerVibration(float frequency, float amplitude, Controller controller)
    {
        vibration[Resolve(controller)] = (frequency, amplitude);
    }
}

public class OVRHapticsClip
{
    public byte[] Samples { get; }

    // An empty clip sized to the runtime's haptic buffer.
    public OVRHapticsClip()
    {
        Samples = new byte[OVRHaptics.bufferSamples];
    }

    public OVRHapticsClip(byte[] samples, int samplesCount)
    {
        Samples = new byte[samplesCount];
        Array.Copy(samples, Samples, samplesCount);
    }
}

public static class OVRHaptics
{
    // The runtime's haptic buffer; 0 where it has no haptics.
    public static int bufferSamples = 256;

    public static readonly OVRHapticsChannel LeftChannel = new OVRHapticsChannel();

    public static readonly OVRHapticsChannel RightChannel = new OVRHapticsChannel();

    static OVRHaptics()
    {
        Engine.resetting += () =>
        {
            bufferSamples = 256;
            LeftChannel.clip = RightChannel.clip = null;
        };
    }
}

public class OVRHapticsChannel
{
    // The clip that the channel plays.
    public OVRHapticsClip clip;

    public void Preempt(OVRHapticsClip clip)
    {
        this.clip = clip;
    }
}
