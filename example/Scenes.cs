// The engine's part, which Unity does for the game: the build list, with what each scene holds,
// and the headset. Missing art is a blank object.
using UnityEngine;

using UnityEngine.SceneManagement;

using UnityEngine.XR;

public static class Scenes
{
    // Forgets any earlier run, connects the headset ("Vive", else an Oculus one) with a resting
    // head pose, and loads the startup scene.
    public static void Start(string headset)
    {
        // Reset also empties the build list, so it must come before AddScene; the order of the two
        // AddScene calls fixes the indices, Startup 0 and BelleII 1, that LoadScene(0) here and
        // the startup animation's LoadScene(1) rely on.
        Engine.Reset();
        Engine.AddScene("Startup", BuildStartup);
        Engine.AddScene("BelleII", BuildDetector);
        if (headset == "Vive")
        {
            // These indices are what SteamVR_Controller.GetDeviceIndex hands back for the leftmost
            // and rightmost controller; with any other model they stay at the -1 that Reset sets.
            XRDevice.model = "Vive MV";
            SteamVR_Controller.left = 1;
            SteamVR_Controller.right = 2;
        }
        else
        {
            XRDevice.model = "Oculus Rift S";
        }
        InputTracking.headPosition = new Vector3(0.0f, 0.1f, 0.05f);
        InputTracking.headRotation = Quaternion.Euler(0, 10, 0);
        // This runs between frames, so the startup scene is built at once, before Main reads its
        // first line.
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// With worldPositionStays false the new object keeps its identity local transform, so it sits
    /// at its parent's origin.
    /// </summary>
    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    // Components are added children first, so that what the player uses is awake before it.
    private static void BuildStartup()
    {
        GameObject player = new GameObject("Player");
        GameObject rig = Child(player, "CameraRig");
        GameObject trackingSpace = Child(rig, "TrackingSpace");
        Child(Child(trackingSpace, "LeftHandAnchor"), "LeftHandModel");
        Child(Child(trackingSpace, "RightHandAnchor"), "RightHandModel");
        GameObject eye = Child(trackingSpace, "CenterEyeAnchor");
        eye.AddComponent<Camera>();
        Child(eye, "FadeSphere").AddComponent<FadeSphereManager>();
        Child(eye, "ConfirmQuitDialog").AddComponent<ConfirmQuitManager>();
        rig.AddComponent<CameraRig>();
        player.AddComponent<StoreIntegration>();
        player.AddComponent<CharacterController>();
        player.AddComponent<PlayerController>();

        // LoadingCanvas is made before the manager is added because the manager's Awake looks it
        // up by that name.
        GameObject animation = new GameObject("StartupAnimation");
        Child(animation, "LoadingCanvas");
        animation.AddComponent<StartupAnimationManager>();
    }

    private static void BuildDetector()
    {
        GameObject simulation = new GameObject("BelleIISimulation");
        // These child names must match the ones that InterfaceManager toggles and Describe reads.
        Child(simulation, "DetectorHits");
        Child(simulation, "DeadParticles");
        GameObject integratedUi = Child(new GameObject("Environment"), "CubeIntegratedUI");
        // The positions are set after parenting, so they are world positions.
        Child(integratedUi, "DoorExitLabelFront").transform.position = new Vector3(10.0f, 2.2f, 1.2f);
        Child(integratedUi, "DoorExitLabelBack").transform.position = new Vector3(10.0f, 2.2f, -1.2f);
        new GameObject("CubeWallLogos");
        GameObject menu = new GameObject("DiegeticMenu");
        // The menus exist before DiegeticMenuManager is added, so its first pass over the children
        // leaves only MainMenu active.
        foreach (string name in new[] { "MainMenu", "TransformMenu", "DetectorMenu", "ParticleMenu" })
        {
            Child(menu, name);
        }
        menu.AddComponent<DiegeticMenuManager>();
        new GameObject("TimeManager").AddComponent<TimeManager>();
        // InterfaceManager finds BelleIISimulation by name, so it is added after the simulation is
        // built.
        new GameObject("InterfaceManager").AddComponent<InterfaceManager>();
    }

    // One line of what the user sees.
    public static string Describe()
    {
        // These lookups need the startup scene's player and quit dialog to have woken.
        Transform player = PlayerController.instance.transform;
        string view = $"player {player.position} yaw {Yaw(player):F0}";
        string dialog = ConfirmQuitManager.instance.IsShowing() ? "quit dialog shown" : "quit dialog hidden";
        StartupAnimationManager startup = StartupAnimationManager.instance;
        // A destroyed Unity object tests false. Loading BelleII destroys the startup animation,
        // which is not kept, so later calls take the detector branch.
        if (startup)
        {
            return $"Startup | {view} | animation {startup.elapsed:F2} s, time scale {startup.timeScale:F2}"
                + $"{(startup.paused ? ", paused" : "")} | {dialog}";
        }
        TimeManager clock = TimeManager.instance;
        Transform simulation = GameObject.Find("BelleIISimulation")?.transform;
        string menu = "hidden";
        Transform menus = GameObject.Find("DiegeticMenu").transform;
        // If several children are active the last one wins; if none is active the menu stays
        // "hidden".
        for (int i = 0; i < menus.childCount; ++i)
        {
            if (menus.GetChild(i).gameObject.activeSelf)
            {
                menu = menus.GetChild(i).name;
            }
        }
        // Only x is shown, since the zoom changes all three axes by the same amount.
        string shown = simulation == null ? "simulation hidden"
            : $"scale {simulation.localScale.x:F2}, hits {Shown(simulation.Find("DetectorHits"))}, "
            + $"dead particles {Shown(simulation.Find("DeadParticles"))}";
        return $"BelleII | {view} | clock {clock.currentTime:F2} s, speed {clock.playbackSpeed:F2}"
            + $"{(clock.GetPausedStatus() ? ", paused" : "")} | menu {menu} | {shown}, "
            + $"logos {(GameObject.Find("CubeWallLogos") ? "shown" : "hidden")} | {dialog}";
    }

    private static string Shown(Transform t) => t.gameObject.activeSelf ? "shown" : "hidden";

    // Yaw in -180..180 degrees.
    public static float Yaw(Transform t)
    {
        // eulerAngles.y runs from 0 to 360; for example, 350 becomes -10 while 10 stays 10.
        float yaw = t.rotation.eulerAngles.y;
        return yaw > 180 ? yaw - 360 : yaw;
    }
}
