/*
 * Checks walking, flying, turning and head following in the detector scene, where the player
 * starts at yaw -32 degrees. Tests hold keys through Play.Frames, or set Engine.axes and
 * InputTracking.headRotation, which persist until changed, then compare positions and yaws with
 * numbers traced from the input scaling. Walk idles 600 frames after each measurement so the next
 * one starts from rest.
 */
using System;

using UnityEngine;

using UnityEngine.XR;

using Xunit;

public class MoveTests
{
    // Distance moved in 10 frames from rest with these keys held, after which the player rests.
    private static float Walk(params KeyCode[] keys)
    {
        Vector3 start = Play.Player.transform.position;
        Play.Frames(10, keys);
        // The square root of sqrMagnitude is the straight-line distance, vertical part included.
        float distance = MathF.Sqrt((Play.Player.transform.position - start).sqrMagnitude);
        Play.Frames(600);
        return distance;
    }

    [Fact]
    public void KeysWalkInTheFacingYawAndFlyDownToTheFloor()
    {
        Play.Detector();
        Transform player = Play.Player.transform;
        Vector3 start = player.position;
        Play.Frames(30, KeyCode.W);
        Vector3 step = player.position - start;
        Assert.True(step.z > 0.1f);
        // Walking along yaw -32 gives x/z = tan(-32°), about -0.625, with no change in height.
        Assert.Equal(MathF.Tan(-32.0f * Mathf.Deg2Rad), step.x / step.z, 3);
        Assert.Equal(start.y, player.position.y, 4);

        // The throttle damps to rest.
        Play.Frames(600);
        Vector3 rest = player.position;
        Play.Frames(10);
        // Equality after 10 more idle frames shows the throttle reached zero.
        Assert.True(rest == player.position);

        Play.Frames(30, KeyCode.I);
        Assert.True(player.position.y > rest.y + 0.1f);
        // Jump must fail in the air and succeed once K has flown the player down to the floor at y
        // 1.
        Assert.False(Play.Player.Jump());
        Play.Frames(600, KeyCode.K);
        Assert.Equal(1.0f, player.position.y, 4);
        Assert.True(Play.Player.Jump());
        Play.Frames(10);
        Assert.True(player.position.y > 1.0f);
        // Stop halts the rising jump at once.
        Play.Player.Stop();
        rest = player.position;
        Play.Frames(10);
        Assert.True(rest == player.position);
    }

    [Fact]
    public void ShiftAndControlScaleTheWalkAndHaltedMovementStaysPut()
    {
        Play.Detector();
        float plain = Walk(KeyCode.D);
        // The axis is squared: Shift's 1.25 gives 1.5625, Control's 0.5 gives 0.25.
        Assert.Equal(1.5625f, Walk(KeyCode.D, KeyCode.LeftShift) / plain, 3);
        Assert.Equal(0.25f, Walk(KeyCode.A, KeyCode.RightControl) / plain, 3);
        Play.Player.SetHaltUpdateMovement(true);
        // With movement halted, W walks exactly nowhere.
        Assert.Equal(0.0f, Walk(KeyCode.W));
    }

    [Fact]
    public void KeysMouseAndStickTurnAndPitchAndTheBodyFollowsTheHead()
    {
        Play.Detector();
        Transform player = Play.Player.transform;
        // A held key turns 0.5 squared times RotationAmount 1.5 a frame.
        Play.Frames(10, KeyCode.E);
        // Ten frames at 0.375 degrees take the yaw from -32 to -28.25. R then pitches only the
        // camera, to 356.25, leaving the body level.
        Assert.Equal(-32.0f + 3.75f, Scenes.Yaw(player), 2);
        Play.Frames(10, KeyCode.R);
        Play.Frames(1);
        Assert.Equal(360.0f - 3.75f, Camera.main.transform.rotation.eulerAngles.x, 2);
        Assert.Equal(0.0f, player.rotation.eulerAngles.x, 2);

        Engine.axes["Mouse X"] = 1.0f;
        Play.Frames(10);
        // Mouse X alone leaves the yaw unchanged. Each press of M toggles mouse turning, which
        // here turns 15 degrees over 10 frames, to -13.25.
        Assert.Equal(-28.25f, Scenes.Yaw(player), 2);
        Play.Frames(1, KeyCode.M);
        Play.Frames(9);
        Assert.Equal(-28.25f + 15.0f, Scenes.Yaw(player), 2);
        Play.Frames(1, KeyCode.M);
        Play.Frames(9);
        Assert.Equal(-13.25f, Scenes.Yaw(player), 2);
        Engine.axes.Clear();

        // A right stick held mostly sideways turns.
        Engine.axes["Axis4"] = -1.0f;
        Play.Frames(10);
        Engine.axes.Clear();
        // The stick's 10 frames turn the yaw back 15 degrees, to -28.25.
        Assert.Equal(-28.25f, Scenes.Yaw(player), 2);

        InputTracking.headRotation = Quaternion.Euler(0, 40, 0);
        Play.Frames(1);
        float yaw = Scenes.Yaw(player);
        // The camera's pitch bends its yaw a little.
        Assert.Equal(1.75f, yaw, 0.1f);
        Play.Player.HmdRotatesY = false;
        InputTracking.headRotation = Quaternion.Euler(0, 10, 0);
        Play.Frames(1);
        // With HmdRotatesY off, a new head yaw leaves the body's yaw exactly as it was.
        Assert.Equal(yaw, Scenes.Yaw(player));
    }
}
