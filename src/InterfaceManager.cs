/*
 * Gives the controls one place to change the detector scene. Clock time, speed and pause go to
 * TimeManager.instance. The hit, dead-particle and scale changes act on BelleIISimulation, which
 * Awake finds by name once. That object must therefore exist before this component wakes, and
 * TimeManager must be awake before any clock call.
 */
using UnityEngine;

public class InterfaceManager : MonoBehaviour
{
    private GameObject belleIISimulation;

    public static InterfaceManager instance
    {
        get;
        private set;
    }

    private void Awake()
    {
        instance = this;
        belleIISimulation = GameObject.Find("BelleIISimulation");
    }

    public void ModifyCurrentTime(float delta)
    {
        TimeManager.instance.currentTime += delta;
    }

    public void ModifyFinePlaybackSpeed(float delta)
    {
        TimeManager.instance.playbackSpeed += delta;
    }

    public void TogglePause()
    {
        TimeManager.instance.TogglePause();
    }

    public void ToggleDeadParticles()
    {
        ToggleSimulationChild("DeadParticles");
    }

    public void ToggleDetectorHits()
    {
        ToggleSimulationChild("DetectorHits");
    }

    private void ToggleSimulationChild(string childName)
    {
        GameObject child = belleIISimulation.transform.Find(childName).gameObject;
        // This flips the child's own active flag; for example, a shown DetectorHits becomes
        // hidden.
        child.SetActive(!child.activeSelf);
    }

    // Zoom: adds delta to the simulation's uniform scale.
    public void ModifyBelleIIScaleAbsolute(float delta)
    {
        // For example, a scale of (1,1,1) with delta -0.25 becomes (0.75,0.75,0.75).
        belleIISimulation.transform.localScale += Vector3.one * delta;
    }
}
