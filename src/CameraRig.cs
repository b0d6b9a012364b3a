/*
 * Each frame, copies the tracked centre-eye pose onto a child anchor, then raises UpdatedAnchors
 * so listeners see the updated pose.
 */
using System;

using UnityEngine;

using UnityEngine.XR;

public class CameraRig : MonoBehaviour
{
    public Transform trackingSpace;

    public Transform centerEyeAnchor;

    public event Action<CameraRig> UpdatedAnchors;

    private void Awake()
    {
        // The object needs a TrackingSpace child holding a CenterEyeAnchor child, since Update
        // moves that anchor.
        trackingSpace = transform.Find("TrackingSpace");
        centerEyeAnchor = trackingSpace.Find("CenterEyeAnchor");
    }

    private void Update()
    {
        // Pose the centre eye from the headset's tracked head pose, then tell the listeners.
        centerEyeAnchor.localPosition = InputTracking.GetLocalPosition(XRNode.CenterEye);
        centerEyeAnchor.localRotation = InputTracking.GetLocalRotation(XRNode.CenterEye);
        // Invoking an event with no subscribers would throw, so the call is skipped then.
        if (UpdatedAnchors != null)
        {
            UpdatedAnchors(this);
        }
    }
}
