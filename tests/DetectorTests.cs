using UnityEngine;

using Xunit;

public class DetectorTests
{
    private static bool Shown(string menu) => GameObject.Find("DiegeticMenu").transform.Find(menu).gameObject.activeSelf;

    [Fact]
    public void ArrowsScrubTheClockAndChangeItsSpeedAndXPausesIt()
    {
        Play.Detector();
        TimeManager clock = TimeManager.instance;
        float time = clock.currentTime;
        // A held arrow is 0.8, squared to 0.64.
        Play.Frames(1, KeyCode.RightArrow);
        Assert.Equal(time + 0.64f * 0.15f + 1.0f / 60, clock.currentTime, 4);
        Play.Frames(1, KeyCode.DownArrow);
        Assert.Equal(1.0f - 0.64f * 0.1f, clock.playbackSpeed, 4);
        Play.Frames(1, KeyCode.X);
        time = clock.currentTime;
        Play.Frames(10);
        Assert.True(clock.GetPausedStatus());
        Assert.Equal(time, clock.currentTime);
        Play.Frames(1, KeyCode.X);
        Assert.False(clock.GetPausedStatus());
        Assert.True(clock.currentTime > time);
    }

    [Fact]
    public void HotkeysPickAndToggleMenusAndShowOrHideWhatTheSimulationHolds()
    {
        Play.Detector();
        Transform simulation = GameObject.Find("BelleIISimulation").transform;
        Play.Frames(1, KeyCode.Alpha2);
        Assert.True(Shown("DetectorMenu"));
        Assert.False(Shown("MainMenu"));
        Play.Frames(1, KeyCode.LeftShift, KeyCode.Alpha1);
        Play.Frames(1, KeyCode.LeftControl, KeyCode.Alpha3);
        Assert.True(Shown("DetectorMenu"));
        Play.Frames(1, KeyCode.Return);
        Assert.False(DiegeticMenuManager.instance.Enabled());
        Assert.False(Shown("DetectorMenu"));
        Play.Frames(1);
        Play.Frames(1, KeyCode.Return);
        Assert.True(Shown("DetectorMenu"));

        Play.Frames(1, KeyCode.B, KeyCode.Y);
        Assert.False(simulation.Find("DeadParticles").gameObject.activeSelf);
        Assert.False(simulation.Find("DetectorHits").gameObject.activeSelf);

        Play.Frames(10, KeyCode.RightBracket);
        Assert.Equal(1.0f, simulation.localScale.x);
        Play.Player.SetZoomHotkeysEnabled(true);
        Play.Frames(10, KeyCode.LeftBracket);
        Assert.Equal(1.0f - 10 * 0.8f * 0.01f, simulation.localScale.x, 4);

        Play.Frames(1, KeyCode.LeftShift, KeyCode.LeftControl, KeyCode.Backspace);
        Assert.NotNull(GameObject.Find("CubeWallLogos"));
        Play.Frames(1);
        Play.Frames(1, KeyCode.LeftShift, KeyCode.Backspace);
        Assert.Null(GameObject.Find("CubeWallLogos"));
        Play.Frames(1, KeyCode.RightShift, KeyCode.Delete);
        Assert.NotNull(GameObject.Find("CubeWallLogos"));
    }

    [Fact]
    public void EscapeHidesTheSceneBehindTheQuitDialogAndCancelRestoresItAndQuitEnds()
    {
        Play.Detector();
        Play.Frames(1, KeyCode.Escape);
        Assert.True(ConfirmQuitManager.instance.IsShowing());
        Assert.True(TimeManager.instance.GetPausedStatus());
        Assert.False(DiegeticMenuManager.instance.Enabled());
        Assert.Null(GameObject.Find("BelleIISimulation"));
        Assert.Null(GameObject.Find("Environment"));

        Play.Player.SelectedCancel();
        Assert.False(ConfirmQuitManager.instance.IsShowing());
        Assert.False(TimeManager.instance.GetPausedStatus());
        Assert.True(DiegeticMenuManager.instance.Enabled());
        Assert.NotNull(GameObject.Find("BelleIISimulation"));
        Assert.NotNull(GameObject.Find("Environment"));

        Play.Frames(1, KeyCode.Escape);
        Play.Player.SelectedQuit();
        Assert.True(Engine.quit);
    }

    [Fact]
    public void WalkingPastTheEdgeAsksToQuitAndCancelPutsThePlayerInsideAtTheDoor()
    {
        Play.Detector();
        Play.Frames(1, KeyCode.X, KeyCode.Return);
        Transform player = Play.Player.transform;
        player.position = new Vector3(9.9f, 1.5f, 3.0f);
        Play.Frames(60, KeyCode.D);
        Assert.True(ConfirmQuitManager.instance.IsShowing());

        Play.Player.SelectedCancel();
        Assert.True(player.position == new Vector3(9.25f, 1.5f, 1.2f));
        // What was paused or hidden before stays so.
        Assert.True(TimeManager.instance.GetPausedStatus());
        Assert.False(DiegeticMenuManager.instance.Enabled());
        Play.Frames(10);
        Assert.True(player.position == new Vector3(9.25f, 1.5f, 1.2f));
        Assert.False(ConfirmQuitManager.instance.IsShowing());
    }
}
