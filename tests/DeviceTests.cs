using System;

using System.Linq;

using UnityEngine;

using Xunit;

using static OVRInput;

using static Valve.VR.EVRButtonId;

using Mask = SteamVR_Controller.ButtonMask;

using Vive = SteamVR_Controller;

/// <summary>
/// Each test loads the detector scene, feeds one controller's inputs and checks the result through
/// Seen, Submit, Moved and Clock.
/// </summary>
public class DeviceTests
{
    // Seen after pressing each once: submit, submit, Start, X, Y, B.
    private static readonly string[] Toggles = { "M-HD down up", "M-HD down up", "--HD", "-PHD", "-P-D", "-P--" };

    /// <summary>
    /// GameObject.Find gives null once the scene is unloaded, which the Back checks rely on.
    /// </summary>
    private static GameObject Simulation => GameObject.Find("BelleIISimulation");

    private static float Scale => Simulation.transform.localScale.x;

    // Walked forward from the start at yaw -32, not back or sideways, and turned 45 degrees left.
    private static bool Moved => Play.Player.transform.position is { z: > -4.5f, x: < 5.0f }
        && Mathf.Abs(Scenes.Yaw(Play.Player.transform) + 77.0f) < 0.5f;

    private static float Clock => TimeManager.instance.currentTime;

    /// <summary>
    /// Transform.Find gives null for a missing child, so a renamed child fails with a null
    /// reference rather than reading as hidden.
    /// </summary>
    private static bool Shown(string child) => Simulation.transform.Find(child).gameObject.activeSelf;

    // The menu, pause, hits and dead particles ("MPHD", "-" where off).
    private static string Seen => (DiegeticMenuManager.instance.Enabled() ? "M" : "-")
        + (TimeManager.instance.GetPausedStatus() ? "P" : "-")
        + (Shown("DetectorHits") ? "H" : "-") + (Shown("DeadParticles") ? "D" : "-");

    // The submit edges of the last frame.
    private static string Submit => (Play.Player.GetSubmitButtonDown() ? " down" : "")
        + (Play.Player.GetSubmitButtonUp() ? " up" : "");

    // Holds these gamepad inputs alone, each both as a button held and as an axis at 1.
    private static void Hold(params string[] inputs)
    {
        // Clearing first means Hold() with no inputs lets go of everything, and nothing from an
        // earlier Hold stays held.
        Engine.buttons.Clear();
        Engine.buttons.UnionWith(inputs);
        Engine.axes.Clear();
        // Some mapped names are axes and some buttons; setting both lets either kind of read see
        // the input held.
        Array.ForEach(inputs, input => Engine.axes[input] = 1.0f);
    }

    // Holds each input for a frame, then lets go for one, and gives what is seen and submitted.
    private static string[] Each<T>(Action<T> hold, Action release, params T[] inputs)
    {
        // ToArray runs each press once; a lazy sequence could be enumerated again by the assert
        // and replay its frames.
        return inputs.Select(input =>
        {
            hold(input);
            Play.Frames(1);
            // Submit only reports the last frame's edges, so the press edge has to be read before
            // the release frame.
            string down = Submit;
            release();
            Play.Frames(1);
            return Seen + down + Submit;
        }).ToArray();
    }

    // Inputs: trigger, A, Start, X, Y, B, look, scrub, Back.
    [Theory]
    [InlineData(RuntimePlatform.WindowsPlayer, "Axis10 Button0 Button7 Button2 Button3 Button1 Axis4 Axis6 Button6")]
    [InlineData(RuntimePlatform.OSXPlayer, "Axis6 Button16 Button9 Button18 Button19 Button17 Axis3 Button8 Button10")]
    [InlineData(RuntimePlatform.LinuxPlayer, "Axis6 Button0 Button7 Button2 Button3 Button1 Axis4 Axis7 Button6")]
    [InlineData(RuntimePlatform.Android, "Axis12 Button0 Button10 Button2 Button3 Button1 Axis3 Axis5 Button11")]
    public void GamepadMappingsSubmitToggleWalkLookScrubAndGoBack(RuntimePlatform platform, string mapping)
    {
        string[] input = mapping.Split(' ');
        Play.Detector();
        Application.platform = platform;
        // The first six names pair with Toggles: trigger and A submit, then Start, X, Y and B.
        Assert.Equal(Toggles, Each(x => Hold(x), () => Hold(), input[..6]));
        float clock = Clock;
        Hold(input[7]);
        // Hold clears the axes, so the walk and look axes are set after the scrub is held.
        Engine.axes["AxisY"] = Engine.axes[input[6]] = -1.0f;
        Play.Frames(30);
        Assert.True(Moved);
        // Time is paused after the toggles ("-P--"), so only the scrub moves the clock: 30 frames
        // at 0.15 give 4.5.
        Assert.Equal(clock + 4.5f, Clock, 0.01f);
        Hold(input[8]);
        Play.Frames(3);
        Assert.Null(Simulation);
    }

    [Fact]
    public void GamepadTriggersSubmitOrWithAShoulderZoomOrVibrate()
    {
        Play.Detector();
        Application.platform = RuntimePlatform.WindowsPlayer;
        activeController = Controller.Gamepad;
        // Axis9 presses above 0.9 and releases below 0.1: 0.91 gives down, 0.1 still holds, 0.09
        // gives up.
        Assert.Equal(new[] { "", " down", "", " up" }, new[] { 0.9f, 0.91f, 0.1f, 0.09f }.Select(trigger =>
        {
            Engine.axes["Axis9"] = trigger;
            Play.Frames(1);
            return Submit;
        }));
        Play.Player.SetZoomHotkeysEnabled(true);
        Hold("Button4", "Axis10");
        Play.Frames(10);
        // Ten frames with the shoulder and a full axis give 1.1.
        Assert.Equal(1.1f, Scale, 0.001f);
        Play.Player.SetZoomHotkeysEnabled(false);
        Hold("Button5", "Axis9");
        // Hold() inside the loop lets go after the first frame; the buzz is still full 4 frames
        // after release and gone 4 frames later.
        Assert.Equal(new[] { 1.0f, 1.0f, 0.0f }, new[] { 1, 4, 4 }.Select(frames =>
        {
            Play.Frames(frames);
            Hold();
            return vibration[Controller.Gamepad].amplitude;
        }));
    }

    [Fact]
    public void TouchButtonsSubmitToggleAndGoBackAndThumbsticksMove()
    {
        Play.Detector();
        activeController = Controller.Touch;
        // A and the right index trigger both submit, as the gamepad's trigger and A do.
        Assert.Equal(Toggles, Each<Enum>(b => held.Add(b), held.Clear, RawButton.A, RawButton.RIndexTrigger,
            RawButton.Start, RawButton.X, RawButton.Y, RawButton.B));
        axes2D[RawAxis2D.LThumbstick] = new Vector2(0, 1);
        axes2D[RawAxis2D.RThumbstick] = new Vector2(-1, 0);
        Play.Frames(30);
        Assert.True(Moved);
        held.Add(RawButton.Back);
        Play.Frames(3);
        Assert.Null(Simulation);
    }

    [Fact]
    public void TouchThumbRestZoomsOrBuzzesAndHandTriggersSetSpeedOrScrub()
    {
        Play.Detector();
        activeController = Controller.Touch;
        Play.Player.SetZoomHotkeysEnabled(true);
        held.Add(RawTouch.RThumbRest);
        axes1D[RawAxis1D.LIndexTrigger] = 0.5f;
        axes1D[RawAxis1D.RIndexTrigger] = axes1D[RawAxis1D.RHandTrigger] = 1.0f;
        Play.Frames(10);
        Assert.Equal(1.05f, Scale, 0.001f);
        Assert.Equal(2.0f, TimeManager.instance.playbackSpeed, 0.001f);
        Play.Player.SetZoomHotkeysEnabled(false);
        Play.Frames(1);
        // With zoom hotkeys off, the same hold queues a haptic clip on the left channel instead of
        // zooming.
        Assert.Equal(new byte[] { 0, 75, 0, 75, 0, 75, 0, 75, 0, 75 }, OVRHaptics.LeftChannel.clip.Samples);
        float clock = Clock;
        // held.Clear lets go of the thumb rest but leaves the axes set: 10 frames at 0.15 + 2.1/60
        // = 0.185 each add 1.85.
        held.Clear();
        Play.Frames(10);
        Assert.Equal(clock + 10 * (0.15f + 2.1f / 60), Clock, 0.01f);
    }

    [Fact]
    public void RemoteTouchpadWalksLooksOrWithTheTriggerHeldGivesHotkeys()
    {
        Play.Detector();
        Application.platform = RuntimePlatform.Android;
        activeController = Controller.RTrackedRemote;
        // With the trigger held, pressing the pad at left, up and right gives hotkeys instead of
        // walking.
        held.Add(Button.PrimaryIndexTrigger);
        Assert.Equal(new[] { "MPHD down", "MP-D", "MP--" },
            Each(v => { axes2D[Axis2D.PrimaryTouchpad] = v; held.Add(Button.PrimaryTouchpad); },
            () => held.Remove(Button.PrimaryTouchpad), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(1, 0)));
        // With the trigger released the same pad walks: 30 frames up, then 30 at left to turn.
        held.Remove(Button.PrimaryIndexTrigger);
        held.Add(Button.PrimaryTouchpad);
        axes2D[Axis2D.PrimaryTouchpad] = new Vector2(0, 1);
        Play.Frames(30);
        remoteRotation = Quaternion.Euler(-60, 0, 0);
        axes2D[Axis2D.PrimaryTouchpad] = new Vector2(-1, 0);
        Play.Frames(30);
        Assert.True(Moved);
    }

    [Fact]
    public void RemoteTriggerClicksLessThanHalfASecondApartAreStart()
    {
        Play.Detector();
        Application.platform = RuntimePlatform.Android;
        activeController = Controller.LTrackedRemote;
        bool MenuAfterClicks(params int[] frames)
        {
            // Each n is the frames from one click to the next, so clicks fall at 0, 10, 20 and 51,
            // then 80 in the second call. Gaps of 10 and 29 are under half a second (30 frames at
            // 1/60 s); 31 is not.
            foreach (int n in frames)
            {
                held.Add(Button.PrimaryIndexTrigger);
                Play.Frames(1);
                held.Clear();
                // n must be at least 1; 1 clicks on consecutive frames.
                Play.Frames(n - 1);
            }
            return DiegeticMenuManager.instance.Enabled();
        }
        Assert.False(MenuAfterClicks(10, 10, 31, 29));
        Assert.True(MenuAfterClicks(1));
    }

    [Fact]
    public void ViveTouchpadsWalkAndLookMenuButtonsAreStartAndBackTriggersSubmit()
    {
        Play.Detector("Vive");
        // Indices 1 and 2 are the left and right hands, as StartTests checks.
        Vive.Device left = Vive.Input(1), right = Vive.Input(2);
        left.axes[k_EButton_Axis0] = new Vector2(0, 1);
        right.axes[k_EButton_Axis0] = new Vector2(-1, 0);
        left.pressed = Mask.Touchpad | Mask.Trigger;
        right.pressed = Mask.Touchpad | Mask.ApplicationMenu;
        Play.Frames(1);
        Assert.Equal("--HD down", Seen + Submit);
        // Moving the trigger from left to right within one frame reports both edges.
        left.pressed = Mask.Touchpad;
        right.pressed = Mask.Touchpad | Mask.Trigger;
        Play.Frames(1);
        Assert.Equal(" down up", Submit);
        // 28 more frames make 30 with the pads held.
        Play.Frames(28);
        Assert.True(Moved);
        left.pressed = Mask.ApplicationMenu;
        Play.Frames(3);
        Assert.Null(Simulation);
    }

    [Fact]
    public void ViveGripMakesTheTouchpadsHotkeysAndTheTriggerAxesZoomOrPulse()
    {
        Play.Detector("Vive");
        Vive.Device left = Vive.Input(1), right = Vive.Input(2);
        Play.Player.SetZoomHotkeysEnabled(true);
        left.pressed = Mask.Grip | Mask.Touchpad;
        left.axes[k_EButton_Axis0] = new Vector2(0, 1);
        left.axes[k_EButton_Axis1] = new Vector2(0.5f, 0);
        right.axes[k_EButton_Axis1] = new Vector2(1, 0);
        Play.Frames(10);
        Assert.Equal(1.05f, Scale, 0.001f);
        Assert.Equal(2.0f, TimeManager.instance.playbackSpeed, 0.001f);
        // -5.29 is the start z, so with grip held the pad pushed up does not walk.
        Assert.Equal(-5.29f, Play.Player.transform.position.z, 0.001f);
        Play.Player.SetZoomHotkeysEnabled(false);
        Play.Frames(1);
        left.axes.Clear();
        Play.Frames(2);
        Assert.Equal((50, k_EButton_ApplicationMenu), Assert.Single(left.pulses));
        Assert.Equal((50, k_EButton_ApplicationMenu), Assert.Single(right.pulses));
        left.pressed = 0;
        right.pressed = Mask.Grip;
        // With the right grip held the right pad gives hotkeys. The bottom and (0.3, 0.3), about
        // 0.42 long, submit; (0.6, 0.6), about 0.85 long, does nothing.
        Assert.Equal(new[] { "M--D", "M---", "MP--", "MP-- down up", "MP-- down up", "MP--" },
            Each(v => { right.axes[k_EButton_Axis0] = v; right.pressed |= Mask.Touchpad; }, () => right.pressed = Mask.Grip,
            new Vector2(0, 1), new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, -1),
            new Vector2(0.3f, 0.3f), new Vector2(0.6f, 0.6f)));
    }
}
