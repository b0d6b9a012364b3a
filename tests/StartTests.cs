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
        Assert.Equal(0.0f, Scenes.Yaw(eye), 3);
        Assert.True(eye.position == Play.Player.transform.position);
        Assert.False(ConfirmQuitManager.instance.IsShowing());
        Assert.True(FadeSphereManager.instance.alpha > 0.9f);

        PlayerController first = Play.Player;
        ConfirmQuitManager dialog = ConfirmQuitManager.instance;
        Play.Frames(601);
        Play.Frames(3, KeyCode.Tab);
        Assert.Same(first, Play.Player);
        Assert.Same(dialog, ConfirmQuitManager.instance);
    }
}
