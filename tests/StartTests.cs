/*
 * Checks startup on each headset, the startup animation's controls and the moves between it and
 * the detector scene. Each test calls Scenes.Start with "Oculus" or "Vive", inspects the rig under
 * the player's CameraRig child, and runs frames: 601 frames carry the animation into the detector,
 * and Tab there loads startup again. Across these scene changes the player, the quit dialog and
 * the SteamVR object must stay the same instances.
 */
using UnityEngine;

using UnityEngine.XR;

using Xunit;

public class StartTests
{
    [Fact]
    public void OculusStartKeepsOnePlayerCalibratedToTheHead()
    {
        Scenes.Start("Oculus");
        Play.Frames(3);
        Transform rig = Play.Player.transform.Find("CameraRig");
        Transform eye = Camera.main.transform;
        Assert.Equal("Oculus", XRSettings.loadedDeviceName);
        Assert.NotNull(rig.GetComponent<OVRManager>());
        // Three frames in, the eye faces yaw 0 at the player's position, the quit dialog is hidden
        // and the fade sphere is almost opaque.
        Assert.Equal(0.0f, Scenes.Yaw(eye), 3);
        Assert.True(eye.position == Play.Player.transform.position);
        Assert.False(ConfirmQuitManager.instance.IsShowing());
        Assert.True(FadeSphereManager.instance.alpha > 0.9f);

        PlayerController first = Play.Player;
        ConfirmQuitManager dialog = ConfirmQuitManager.instance;
        Play.Frames(601);
        // After the detector loads, Tab returns to startup. The same player and dialog must
        // survive both loads.
        Play.Frames(3, KeyCode.Tab);
        Assert.Same(first, Play.Player);
        Assert.Same(dialog, ConfirmQuitManager.instance);
    }

    [Fact]
    public void ViveStartSetsUpSteamVRAndKeepsThePlayAreaUndrawn()
    {
        Scenes.Start("Vive");
        Transform rig = Play.Player.transform.Find("CameraRig");
        Transform space = rig.Find("TrackingSpace");
        GameObject steamVR = GameObject.Find("SteamVR");
        Assert.Equal("OpenVR", XRSettings.loadedDeviceName);
        Assert.Null(rig.GetComponent<OVRManager>());
        Assert.NotNull(steamVR.GetComponent<SteamVR_Render>());
        // Tracked device indices 1 and 2 are bound to the left and right hands.
        Assert.Equal(1, space.Find("LeftHandAnchor").GetComponent<SteamVR_TrackedObject>().index);
        Assert.Equal(2, space.Find("RightHandAnchor").GetComponent<SteamVR_TrackedObject>().index);
        Assert.NotNull(space.Find("LeftHandAnchor/LeftHandModel").GetComponent<SteamVR_RenderModel>());
        Assert.NotNull(space.Find("RightHandAnchor/RightHandModel").GetComponent<SteamVR_RenderModel>());
        Assert.NotNull(space.Find("CenterEyeAnchor").GetComponent<SteamVR_Camera>());

        SteamVR_PlayArea playArea = rig.GetComponent<SteamVR_PlayArea>();
        Assert.Equal(SteamVR_PlayArea.Size._300x225, playArea.size);
        playArea.drawInGame = true;
        // Both play-area settings are changed before the detector loads. Loading must enable the
        // play area again and turn in-game drawing off.
        playArea.enabled = false;
        Play.Frames(601);
        Assert.True(playArea.enabled);
        Assert.False(playArea.drawInGame);
        Assert.Same(steamVR, GameObject.Find("SteamVR"));
    }

    [Fact]
    public void StartupArrowsScrubAndSpeedTheAnimationXPausesItAndItsEndOpensTheDetector()
    {
        Scenes.Start("Oculus");
        StartupAnimationManager animation = StartupAnimationManager.instance;
        Play.Frames(1);
        float elapsed = animation.elapsed;
        // A held arrow is 0.8, squared to 0.64.
        Play.Frames(1, KeyCode.LeftArrow);
        // One left-arrow frame adds 1/60 of a second and scrubs back 0.64 × 0.02 = 0.0128, for a
        // net gain near 0.0039.
        Assert.Equal(elapsed + 1.0f / 60 - 0.64f * 0.02f, animation.elapsed, 4);
        Play.Frames(1, KeyCode.UpArrow);
        // The up arrow raises the time scale by 0.64 × 0.01 = 0.0064, to 1.0064.
        Assert.Equal(1.0f + 0.64f * 0.01f, animation.timeScale, 4);
        Play.Frames(1, KeyCode.X);
        elapsed = animation.elapsed;
        Play.Frames(10);
        // X holds elapsed time still until X is pressed again.
        Assert.Equal(elapsed, animation.elapsed);
        Play.Frames(1, KeyCode.X);

        Play.Frames(600);
        Transform player = Play.Player.transform;
        Assert.False(StartupAnimationManager.instance);
        // The animation's end destroys its manager and places the player at this fixed point,
        // facing yaw -32.
        Assert.True(player.position == new Vector3(5.78f, 1.50f, -5.29f));
        Assert.Equal(-32.0f, Scenes.Yaw(player), 2);
    }

    [Fact]
    public void StartupQuitDialogTakesTheLoadingCanvasPlaceAndHoldsTheScene()
    {
        Scenes.Start("Oculus");
        GameObject loadingCanvas = GameObject.Find("StartupAnimation").transform.Find("LoadingCanvas").gameObject;
        Play.Frames(1, KeyCode.Tab);
        Assert.True(ConfirmQuitManager.instance.IsShowing());
        Assert.False(loadingCanvas.activeSelf);
        // While the dialog shows, 700 frames, more than the 601 that normally end the animation,
        // must not unload startup.
        Play.Frames(700);
        Assert.True(StartupAnimationManager.instance);

        Play.Player.SelectedCancel();
        // Cancelling restores the canvas at once. One frame later the animation is gone and the
        // detector's TimeManager exists.
        Assert.False(ConfirmQuitManager.instance.IsShowing());
        Assert.True(loadingCanvas.activeSelf);
        Play.Frames(1);
        Assert.False(StartupAnimationManager.instance);
        Assert.True(TimeManager.instance);
    }

    [Fact]
    public void TabLoadsStartupWithTheSamePlayerAtTheOrigin()
    {
        Play.Detector();
        PlayerController player = Play.Player;
        GameObject simulation = GameObject.Find("BelleIISimulation");
        Play.Frames(30, KeyCode.W);
        Play.Frames(1, KeyCode.Tab);
        Assert.True(simulation);
        Play.Frames(2);
        // The simulation object lasts through the Tab frame and is gone two frames later. The
        // player who walked forward is back at the origin.
        Assert.False(simulation);
        Assert.True(StartupAnimationManager.instance);
        Assert.Same(player, Play.Player);
        Assert.True(player.transform.position == Vector3.zero);
    }
}
