using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Drives the program as the start does: its scenes, the engine stand-in's frames and held input.
public static class Play
{
    public static PlayerController Player => PlayerController.instance;

    // Starts on a headset and runs the startup animation into the detector scene.
    public static void Detector(string headset = "Oculus")
    {
        Scenes.Start(headset);
        Frames(601);
    }

    // Runs frames with these keys held and no others.
    public static void Frames(int count, params KeyCode[] keys)
    {
        Engine.keys.Clear();
        Engine.keys.UnionWith(keys);
        for (int i = 0; i < count; ++i)
        {
            Engine.Frame();
        }
    }
}
