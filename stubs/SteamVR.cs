// Stand-in for SteamVR and OpenVR: the controllers, tracked objects, play area and events that the
// host or a test plays. SteamVR_Render, SteamVR_RenderModel and SteamVR_Camera are plain
// components: the renderer is not rebuilt.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using Valve.VR;

public static class SteamVR_Controller
{
    public enum DeviceRelation
    {
        Leftmost,
        Rightmost
    }

    public static class ButtonMask
    {
        public const ulong ApplicationMenu = 1ul << (int)EVRButtonId.k_EButton_ApplicationMenu;

        public const ulong Grip = 1ul << (int)EVRButtonId.k_EButton_Grip;

        public const ulong Touchpad = 1ul << (int)EVRButtonId.k_EButton_Axis0;

        public const ulong Trigger = 1ul << (int)EVRButtonId.k_EButton_Axis1;
    }

    public class Device
    {
        // What the host or a test sets for each frame: the buttons pressed and the axes.
        public ulong pressed;

        public readonly Dictionary<EVRButtonId, Vector2> axes = new Dictionary<EVRButtonId, Vector2>();

        // The haptic pulses triggered, as (duration, button).
        public readonly List<(ushort, EVRButtonId)> pulses = new List<(ushort, EVRButtonId)>();

        internal ulong previous;

        public bool GetPress(ulong buttonMask) => (pressed & buttonMask) != 0;

        public bool GetPressDown(ulong buttonMask) => (pressed & buttonMask) != 0 && (previous & buttonMask) == 0;

        public bool GetPressUp(ulong buttonMask) => (pressed & buttonMask) == 0 && (previous & buttonMask) != 0;

        public Vector2 GetAxis(EVRButtonId buttonId) => axes.TryGetValue(buttonId, out Vector2 value) ? value : Vector2.zero;

        public void TriggerHapticPulse(ushort durationMicroSec, EVRButtonId buttonId)
        {
            pulses.Add((durationMicroSec, buttonId));
        }
    }

    // The device indices of the controllers that the host connected, -1 for none.
    public static int left = -1;

    public static int right = -1;

    private static readonly Dictionary<int, Device> devices = new Dictionary<int, Device>();

    static SteamVR_Controller()
    {
        Engine.frameEnded += () =>
        {
            foreach (Device device in devices.Values)
            {
                device.previous = device.pressed;
            }
        };
        Engine.resetting += () =>
        {
            left = right = -1;
            devices.Clear();
        };
    }

    public static Device Input(int deviceIndex)
    {
        if (!devices.TryGetValue(deviceIndex, out Device device))
        {
            device = devices[deviceIndex] = new Device();
        }
        return device;
    }

    public static int GetDeviceIndex(DeviceRelation relation, ETrackedDeviceClass deviceClass, int relativeTo = 0)
    {
        return relation == DeviceRelation.Leftmost ? left : right;
    }
}

public class SteamVR_TrackedObject : MonoBehaviour
{
    public int index = -1;

    public void SetDeviceIndex(int index)
    {
        this.index = index;
    }
}

public class SteamVR_ControllerManager : MonoBehaviour
{
    public GameObject left;

    public GameObject right;

    // Gives each hand's tracked object the index of the controller on that side.
    public void UpdateTargets()
    {
        left.GetComponent<SteamVR_TrackedObject>().SetDeviceIndex(SteamVR_Controller.left);
        right.GetComponent<SteamVR_TrackedObject>().SetDeviceIndex(SteamVR_Controller.right);
    }
}

public class SteamVR_PlayArea : MonoBehaviour
{
    public enum Size
    {
        Calibrated,
        _400x300,
        _300x225,
        _200x150
    }

    public bool drawInGame = true;

    public Size size;
}

public class SteamVR_Render : MonoBehaviour
{
}

public class SteamVR_RenderModel : MonoBehaviour
{
}

public class SteamVR_Camera : MonoBehaviour
{
}

namespace Valve.VR
{
    public enum EVRButtonId
    {
        k_EButton_System = 0,
        k_EButton_ApplicationMenu = 1,
        k_EButton_Grip = 2,
        k_EButton_Axis0 = 32,
        k_EButton_Axis1 = 33
    }

    public enum ETrackedDeviceClass
    {
        Invalid,
        HMD,
        Controller
    }

    public enum EVREventType
    {
        VREvent_None,
        VREvent_SeatedZeroPoseReset
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VREvent_t
    {
        public uint eventType;
    }

    public class CVRSystem
    {
        // The events that the host or a test queued, handed out one a call.
        public readonly Queue<EVREventType> events = new Queue<EVREventType>();

        public bool PollNextEvent(ref VREvent_t pEvent, uint uncbVREvent)
        {
            if (events.Count == 0)
            {
                return false;
            }
            pEvent.eventType = (uint)events.Dequeue();
            return true;
        }
    }

    public static class OpenVR
    {
        public static readonly CVRSystem System = new CVRSystem();

        static OpenVR()
        {
            Engine.resetting += () => System.events.Clear();
        }
    }
}
