/*
 * Checks how the program answers focus loss, pausing, recentring and buttons: each test starts a
 * scene, runs frames with keys held, flips a focus or pause flag between frames, then asserts on
 * time, audio, the player's position or button state.
 */
using UnityEngine;

using Valve.VR;

using Xunit;

public class EventTests
{
    [Fact]
    public void FocusLossStopsTimeAndTheDetectorSoundUntilFocusReturns()
    {
        Scenes.Start("Oculus");
        Play.Frames(1);
        // One frame into startup, focus loss already zeroes the time scale but leaves audio
        // playing.
        OVRManager.SetInputFocus(false);
        Assert.Equal(0.0f, Time.timeScale);
        Assert.False(AudioListener.pause);
        OVRManager.SetInputFocus(true);

        // These 1 + 600 frames match Play.Detector's 601 and reach the detector scene. There,
        // focus loss also pauses audio and freezes the clock.
        Play.Frames(600);
        TimeManager clock = TimeManager.instance;
        OVRManager.SetInputFocus(false);
        float time = clock.currentTime;
        Play.Frames(10);
        Assert.Equal(time, clock.currentTime);
        Assert.True(AudioListener.pause);
        OVRManager.SetInputFocus(true);
        Play.Frames(10);
        Assert.Equal(1.0f, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.True(clock.currentTime > time);
    }

    [Fact]
    public void OculusAndOpenVRRecentresReturnThePlayerToTheSceneStart()
    {
        Play.Detector();
        Transform player = Play.Player.transform;
        Vector3 start = player.position;
        Play.Frames(30, KeyCode.W);
        Play.Frames(600);
        OVRManager.display.Recenter();
        // Recentring returns the player to its start. The camera must then match it in x and z to
        // four places, with y left free.
        Assert.True(player.position == start);
        Assert.Equal(player.position.x, Camera.main.transform.position.x, 4);
        Assert.Equal(player.position.z, Camera.main.transform.position.z, 4);

        Play.Frames(30, KeyCode.S);
        Play.Frames(600);
        // The OpenVR event is queued, so one frame must run before the reset shows.
        OpenVR.System.events.Enqueue(EVREventType.VREvent_SeatedZeroPoseReset);
        Play.Frames(1);
        Assert.True(player.position == start);
    }

    [Fact]
    public void NothingMovesWhileTheWindowIsUnfocusedOrTheAppPaused()
    {
        Play.Detector();
        Transform player = Play.Player.transform;
        Vector3 start = player.position;
        Application.isFocused = false;
        Play.Frames(10, KeyCode.W);
        Application.isFocused = true;
        Engine.Pause(true);
        Play.Frames(1);
        Play.Frames(10, KeyCode.W);
        // Neither the unfocused nor the paused W frames may move the player, but W frames after
        // unpausing must.
        Assert.True(player.position == start);
        Engine.Pause(false);
        Play.Frames(1);
        Play.Frames(10, KeyCode.W);
        Assert.False(player.position == start);
    }

    [Fact]
    public void SubmitAndShiftTabAnswerTheFrameInput()
    {
        Play.Detector();
        PlayerController player = Play.Player;
        Play.Frames(1, KeyCode.Space);
        Assert.True(player.GetSubmitButtonDown());
        Assert.False(player.GetSubmitButtonUp());
        // Down is true only on the frame Space is first held, and Up only on the frame after
        // release.
        Play.Frames(1, KeyCode.Space);
        Assert.False(player.GetSubmitButtonDown());
        Play.Frames(1);
        Assert.True(player.GetSubmitButtonUp());

        Play.Frames(1, KeyCode.LeftShift, KeyCode.Tab);
        Assert.True(player.GetShiftTab());
        Play.Frames(3);
        Assert.False(player.GetShiftTab());
        // A Unity object tests true while it is alive. Shift+Tab must therefore leave the
        // detector's TimeManager in place, unlike Tab alone.
        Assert.True(TimeManager.instance);
    }
}
