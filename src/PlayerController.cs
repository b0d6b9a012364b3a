/*
 * Turns gamepad, keyboard, mouse and VR controller input into movement, turning and hotkey actions
 * for a player object kept across scenes. Each frame Update calls CheckForUserInput, which clears
 * its flags and axes, fills them from the platform's gamepad mapping, lets Oculus, Vive and
 * keyboard input override or add to them, then squares some axes. Update turns the player and, by
 * scene build index, drives either the startup animation or movement plus the interface and menu
 * managers. FixedUpdate runs the haptic timers and OpenVR recentering, while ConfirmQuit and
 * SelectedCancel save and restore state around the quit dialog.
 */
using System.Collections;

using System.Collections.Generic;

using System.Runtime.InteropServices;

using UnityEngine;

using UnityEngine.SceneManagement;

using UnityEngine.XR;

/// <summary>
/// Only one instance survives. Awake keeps the first, marks it DontDestroyOnLoad and destroys any
/// later copy, so the object and its fields carry over from the startup scene to the next.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public bool useProfileData;

    /// <summary>
    /// Per-frame throttle gain, scaled in UpdateMovement by simulationRate * Time.deltaTime; at 60
    /// fps that is 0.1 * 0.5 = 0.05 per full squared stick deflection.
    /// </summary>
    public float Acceleration = 0.1f;

    /// <summary>
    /// Divisor term in UpdateController. Each frame moveThrottle is divided by 1 + Damping *
    /// moveInterval, e.g. 1.15 at 60 fps, so the player glides to a stop once input ends.
    /// </summary>
    public float Damping = 0.3f;

    public float BackAndSideDampen = 1.0f;

    /// <summary>
    /// Scaled by the player's lossyScale.y in Jump before being added to the vertical throttle.
    /// </summary>
    public float JumpForce = 0.3f;

    /// <summary>
    /// Multiplies horizontalRotation and verticalRotation in Update, giving degrees per frame; a
    /// full squared input of 1 turns 1.5 degrees each frame.
    /// </summary>
    public float RotationAmount = 1.5f;

    /// <summary>
    /// When HmdRotatesY is false, ResetOrientation restores the player's yaw to initialYRotation
    /// only if this is true.
    /// </summary>
    public bool HmdResetsY = true;

    /// <summary>
    /// When true, UpdateTransform copies the eye anchor's yaw onto the player each time the camera
    /// rig updates its anchors.
    /// </summary>
    public bool HmdRotatesY = true;

    /// <summary>
    /// X coordinate past which Update opens the quit confirmation; SelectedCancel puts the player
    /// back 0.75 inside it.
    /// </summary>
    private float edgeOfTheWorld = 10.0f;

    /// <summary>
    /// Rotation saved by ConfirmQuit and restored by SelectedCancel, because look input still turns
    /// the player while the dialog is open.
    /// </summary>
    private Quaternion savedPlayerRotation = Quaternion.identity;

    /// <summary>
    /// leftAxis drives horizontal movement, rightAxis vertical movement and sometimes turning, and
    /// dpadAxis drives time scrubbing and playback speed. CheckForUserInput rebuilds all three from
    /// zero every frame.
    /// </summary>
    private Vector2 leftAxis = Vector2.zero;

    private Vector2 rightAxis = Vector2.zero;

    private Vector2 dpadAxis = Vector2.zero;

    /// <summary>
    /// Signed zoom input for the frame; Update passes zoom * 0.01 to ModifyBelleIIScaleAbsolute.
    /// Only keyboard brackets, triggers and grips set it, and only while zoomHotkeysEnabled is
    /// true.
    /// </summary>
    private float zoom = 0.0f;

    private float leftTrigger = 0.0f;

    private float rightTrigger = 0.0f;

    /// <summary>
    /// Turn inputs for the frame, already squared with their sign kept at the end of
    /// CheckForUserInput, then multiplied by RotationAmount in Update.
    /// </summary>
    private float horizontalRotation = 0.0f;

    private float verticalRotation = 0.0f;

    /// <summary>
    /// One-frame press flags. CheckForUserInput clears them at its start and sets them only on the
    /// frame a key or button goes down, so each press fires one action in Update.
    /// </summary>
    private bool pressed0;

    private bool pressed1;

    private bool pressed2;

    private bool pressed3;

    private bool pressedB;

    private bool pressedX;

    private bool pressedY;

    private bool pressedESC;

    private bool pressedShiftBackspace;

    private bool pressedShiftTab;

    private bool pressedBack;

    private bool pressedStart;

    /// <summary>
    /// Exposed through GetSubmitButtonDown and GetSubmitButtonUp. Several sources can set them in
    /// the same frame: gamepad button, triggers, Space, VR triggers and touchpads.
    /// </summary>
    private bool submitButtonDown;

    private bool submitButtonUp;

    /// <summary>
    /// Remember whether each gamepad trigger currently counts as held, so the hysteresis in
    /// CheckForUserInput reports one down and one up per squeeze.
    /// </summary>
    private bool xboxLeftTriggerPressed;

    private bool xboxRightTriggerPressed;

    /// <summary>
    /// Set through SetZoomHotkeysEnabled. While false, trigger and grip zoom input only produces
    /// haptic pulses instead of a zoom value.
    /// </summary>
    private bool zoomHotkeysEnabled;

    // Mouse look stays on from one M press to the next.
    private bool useMouse;

    /// <summary>
    /// Pause and menu state as they were when ConfirmQuit opened the dialog, restored by
    /// SelectedCancel.
    /// </summary>
    private bool savedPausedState;

    private bool savedDiegeticMenuState;

    private GameObject cubeWallLogos;

    private GameObject belleIISimulation;

    private GameObject environment;

    private DiegeticMenuManager diegeticMenuManager;

    private InterfaceManager interfaceManager;

    private StartupAnimationManager startupAnimationManager;

    private ConfirmQuitManager confirmQuitManager;

    /// <summary>
    /// Build index of the last loaded scene. A value of 0 selects the startup-animation controls
    /// and skips audio changes on focus events; any other value selects the simulation controls.
    /// </summary>
    private int sceneIndex;

    /// <summary>
    /// Set by ConfigureVRHeadset during Awake; exactly one of the two becomes true.
    /// </summary>
    [HideInInspector]
    public bool oculusHeadset;

    [HideInInspector]
    public bool viveHeadset;

    /// <summary>
    /// Rate limit for haptic pulses. A pulse is sent only when this is at or below zero; it is then
    /// set to hapticPulseInterval and FixedUpdate counts it down.
    /// </summary>
    private float hapticPulseCountdown = 0.0f;

    private const float hapticPulseInterval = 0.01f;

    /// <summary>
    /// Double-click state for a tracked remote. isFirstClick is true while waiting for a first
    /// trigger press, and timeFirstClick records when that press happened.
    /// </summary>
    private bool isFirstClick = true;

    /// <summary>
    /// True from a tracked-remote trigger press until its release; while set, the touchpad acts as
    /// hotkeys rather than movement.
    /// </summary>
    private bool submitButtonHeld;

    private float timeFirstClick = 0.0f;

    /// <summary>
    /// OculusTouchActive stays true for this many seconds after OculusTouchTime0, the last time
    /// Touch was the active controller.
    /// </summary>
    private float OculusTouchMaxTimeDifference = 30.0f;

    private bool OculusTouchActive;

    private float OculusTouchTime0 = 0.0f;
    
    /// <summary>
    /// Reference frame rate for movement. Multiplied by Time.deltaTime it gives moveInterval, which
    /// is 1 at 30 fps and 0.5 at 60 fps, so speed does not depend on frame rate.
    /// </summary>
    private float simulationRate = 30;

    /// <summary>
    /// Velocity carried between frames. UpdateMovement adds acceleration to it, and
    /// UpdateController damps it and applies it through the CharacterController.
    /// </summary>
    private Vector3 moveThrottle = Vector3.zero;

    private float moveScaleMultiplier = 1.0f;

    private float rotationScaleMultiplier = 1.0f;

    private bool skipMouseRotation = true;

    /// <summary>
    /// Counts down in FixedUpdate; when it crosses zero, the controller vibration started for
    /// haptic zoom is switched off.
    /// </summary>
    private float ovrHapticTimer = 0;

    private const float ovrHapticTimerDuration = 0.1f;

    /// <summary>
    /// Built in ConfigureVRHeadset. It stays null when the default clip has no samples, and Touch
    /// haptic zoom then sends no pulse.
    /// </summary>
    private OVRHapticsClip vibration;

    private SteamVR_TrackedObject leftTrackedObject;

    private SteamVR_TrackedObject rightTrackedObject;

    private SteamVR_Controller.Device leftController;

    private SteamVR_Controller.Device rightController;

    /// <summary>
    /// Reused buffer for OpenVR PollNextEvent; openvrEventSize holds its marshalled size, which the
    /// call takes alongside it.
    /// </summary>
    private Valve.VR.VREvent_t openvrEvent;

    private uint openvrEventSize;

    private CharacterController charController;

    /// <summary>
    /// Pose recorded in OnSceneLoaded after the scene's starting placement and restored by
    /// ResetOrientation.
    /// </summary>
    private Vector3 initialPosition = Vector3.zero;

    private float initialYRotation;

    /// <summary>
    /// Placement applied in OnSceneLoaded for every scene except build index 0; SelectedCancel also
    /// reuses its y value.
    /// </summary>
    private Vector3 belleIIStartingPosition = new Vector3(5.78f, 1.50f, -5.29f);

    private float belleIIStartingAngle = -32.0f;

    /// <summary>
    /// When true, UpdateMovement adds no new acceleration, but the existing throttle still decays
    /// and moves the player.
    /// </summary>
    private bool haltUpdateMovement = false;

    /// <summary>
    /// Set once in Awake; other code reaches the controller through this property.
    /// </summary>
    public static PlayerController instance
    {
        get;
        private set;
    }

    private void Awake()
    {
        // A second controller brought in by a scene is destroyed at once, so the persistent one
        // keeps its state and event subscriptions.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            // Fetch the CharacterController component
            charController = gameObject.GetComponent<CharacterController>();

            CameraRig rig = gameObject.GetComponentInChildren<CameraRig>();
            // After every anchor update of the rig, UpdateTransform runs to align the player's yaw
            // with the headset.
            rig.UpdatedAnchors += UpdateTransform;
            ConfigureVRHeadset();
            savedPausedState = false;

            openvrEvent = new Valve.VR.VREvent_t();
            // Marshal.SizeOf gives the unmanaged size of the event struct, which PollNextEvent
            // expects together with the buffer.
            openvrEventSize = (uint)Marshal.SizeOf(openvrEvent.GetType());
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    private void Start()
    {
        // Losing input focus freezes time through Time.timeScale; audio is toggled only outside
        // scene 0.
        OVRManager.InputFocusAcquired += OnInputFocusAcquired;
        OVRManager.InputFocusLost += OnInputFocusLost;
        confirmQuitManager = ConfirmQuitManager.instance;
        // The quit dialog starts hidden; Update and ConfirmQuit rely on IsShowing to know whether
        // it is open.
        confirmQuitManager.Hide();
    }

    private void OnInputFocusAcquired()
    {
        Time.timeScale = 1;
        if (sceneIndex != 0)
            TimeManager.instance.EnableAudio();
    }

    private void OnInputFocusLost()
    {
        Time.timeScale = 0;
        if (sceneIndex != 0)
            TimeManager.instance.DisableAudio();
    }

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        FadeSphereManager.instance.Show();
        // oculusHeadset is already set here because Awake runs ConfigureVRHeadset before OnEnable;
        // a recentered pose then calls ResetOrientation.
        if (oculusHeadset)
        {
            OVRManager.display.RecenteredPose += ResetOrientation;
        }
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        // Mirrors OnEnable: it shows the fade sphere and removes the scene-load and recenter
        // subscriptions.
        FadeSphereManager.instance.Show();
        if (oculusHeadset)
        {
            OVRManager.display.RecenteredPose -= ResetOrientation;
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // The persistent player is first reset to the origin. Scene 0 starts there, and other
        // scenes start from belleIIStartingPosition turned by belleIIStartingAngle degrees.
        transform.rotation = Quaternion.identity;
        transform.position = Vector3.zero;
        sceneIndex = scene.buildIndex;
        if (sceneIndex == 0)
        {
            startupAnimationManager = StartupAnimationManager.instance;
        }
        else
        {
            transform.Rotate(0, belleIIStartingAngle, 0);
            transform.position = belleIIStartingPosition;
            // Managers and scene objects are looked up again on each load because the previous
            // scene's objects are gone; GameObject.Find returns null when a name is absent.
            diegeticMenuManager = DiegeticMenuManager.instance;
            interfaceManager = InterfaceManager.instance;
            cubeWallLogos = GameObject.Find("CubeWallLogos");
            belleIISimulation = GameObject.Find("BelleIISimulation");
            environment = GameObject.Find("Environment");
        }
        // Recorded after the placement above, so ResetOrientation and SelectedCancel return to the
        // scene's starting pose.
        initialYRotation = transform.rotation.eulerAngles.y;
        initialPosition = transform.localPosition;
        // The play area is kept enabled but not drawn in the scene.
        if (viveHeadset)
        {
            GameObject cameraRig = transform.Find("CameraRig").gameObject;
            SteamVR_PlayArea playArea = cameraRig.GetComponent<SteamVR_PlayArea>();
            playArea.drawInGame = false;
            playArea.enabled = true;
        }
    }

    /// <summary>
    /// Runs at the fixed physics rate, so the haptic timers count down in Time.fixedDeltaTime steps
    /// whatever the frame rate.
    /// </summary>
    private void FixedUpdate()
    {
        // Decrement the timer
        if (hapticPulseCountdown > 0)
        {
            hapticPulseCountdown -= Time.fixedDeltaTime;
        }

        if (ovrHapticTimer > 0)
        {
            ovrHapticTimer -= Time.fixedDeltaTime;
            // Vibration is stopped only on the step that crosses zero, so the stop is sent once
            // per pulse.
            if (ovrHapticTimer <= 0)
            {
                OVRInput.SetControllerVibration(0.0f, 0.0f, OVRInput.Controller.Active);
            }
        }

        // Poll for OpenVR events regarding recentering
        while (Valve.VR.OpenVR.System.PollNextEvent(ref openvrEvent, openvrEventSize))
        {
            // Events are drained until a seated zero-pose reset is found. The loop then stops,
            // leaving any later events queued for the next physics step.
            if ((Valve.VR.EVREventType)openvrEvent.eventType == Valve.VR.EVREventType.VREvent_SeatedZeroPoseReset)
            {
                ResetOrientation();
                break;
            }
        }
    }

    private void Update()
    {
        // Input is ignored entirely while the window is unfocused or the store integration reports
        // a pause, so no movement or hotkeys pile up.
        if (!Application.isFocused)
        {
            return;
        }

        // Check if the game is paused, return immediately if it is
        if (StoreIntegration.instance.gamePaused)
        {
            return;
        }

        // Check user input
        CheckForUserInput();

        // Perform horizontal and vertical rotation
        if (!Mathf.Approximately(horizontalRotation, 0.0f))
        {
            // Rotation is applied before the quit-dialog check, so the player can still look
            // around while the dialog shows. ConfirmQuit saves the rotation so a cancel can undo
            // this.
            transform.RotateAround(transform.position, transform.up, horizontalRotation * RotationAmount);
        }
        // Camera rotation around the X axis
        if (!Mathf.Approximately(verticalRotation, 0.0f))
        {
            // Pitch turns about the player's own right axis, so the view can tilt away from
            // upright; UpdateMovement uses only yaw, which keeps walking level.
            transform.RotateAround(transform.position, transform.right, verticalRotation * RotationAmount);
        }

        // Return early if the confirm quit window is visible
        if (confirmQuitManager.IsShowing())
        {
            return;
        }

        // Update player controller based on inputs
        if (sceneIndex == 0)
        {
            // reverse display
            if (!Mathf.Approximately(dpadAxis.x, 0.0f))
            {
                // dpadAxis is already squared, so an arrow key's 0.8 becomes 0.64 and moves the
                // animation by 0.0128 per frame.
                startupAnimationManager.AdjustElapsed(dpadAxis.x * 0.02f);
            }

            // speed up or slow-down reverse display
            if (!Mathf.Approximately(dpadAxis.y, 0.0f))
            {
                // Dpad values are scaled down before use. In the startup scene a full dpad press
                // of 1 changes the time scale by 0.01 per frame.
                startupAnimationManager.AdjustTimeScale(dpadAxis.y * 0.01f);
            }

            if (pressedX)
            {
                startupAnimationManager.TogglePause();
            }
            // In scene 0 the startup manager shows its own quit canvas instead of ConfirmQuit.
            if (pressedBack || pressedESC)
            {
                startupAnimationManager.ShowConfirmQuitCanvas();
            }
        }
        // hotkey actions for the next scene
        else
        {
            // Movement runs only outside scene 0, so the startup scene cannot be walked around.
            UpdateController(leftAxis, rightAxis);

            // skip backwards or forwards
            if (!Mathf.Approximately(dpadAxis.x, 0.0f))
            {
                // Scrubbing uses 0.15 per frame at full deflection, and fine playback speed uses
                // 0.1.
                interfaceManager.ModifyCurrentTime(dpadAxis.x * 0.15f);
            }

            // finely adjust playback speed
            if (!Mathf.Approximately(dpadAxis.y, 0.0f))
            {
                // Example: holding the up arrow gives 0.8, squared to 0.64, so playback speed
                // changes by 0.064 per frame.
                interfaceManager.ModifyFinePlaybackSpeed(dpadAxis.y * 0.1f);
            }

            // toggle time pause
            if (pressedX)
            {
                interfaceManager.TogglePause();
            }

            // BACK button on PC returns back to the previous scene
            if (pressedBack)
            {
                // Loads the startup scene asynchronously; OnSceneLoaded then resets the player to
                // the origin.
                StartCoroutine(LoadStartupScene());
            }

            // select desired menu shortcuts
            if (pressed0)
            {
                // Number keys 0 to 3 register only without Shift or Control, as set in
                // CheckForUserInput.
                diegeticMenuManager.SetMenuDisplayed("MainMenu");
            }
            if (pressed1)
            {
                diegeticMenuManager.SetMenuDisplayed("TransformMenu");
            }
            if (pressed2)
            {
                diegeticMenuManager.SetMenuDisplayed("DetectorMenu");
            }
            if (pressed3)
            {
                diegeticMenuManager.SetMenuDisplayed("ParticleMenu");
            }

            // toggle diegetic menu with START
            if (pressedStart)
            {
                diegeticMenuManager.ToggleMenu();
            }

            // toggle dead particles off/on
            if (pressedB)
            {
                interfaceManager.ToggleDeadParticles();
            }

            // toggle detector hits off/on
            if (pressedY)
            {
                interfaceManager.ToggleDetectorHits();
            }

            // enables smooth zoom
            if (!Mathf.Approximately(zoom, 0.0f))
            {
                // zoom is not squared, so a full trigger gives 0.01 per frame and a bracket key
                // 0.008.
                interfaceManager.ModifyBelleIIScaleAbsolute(zoom * 0.01f);
            }
            // press Shift+Backspace to toggle logos off/on
            if (pressedShiftBackspace && cubeWallLogos)
            {
                // Flips the logos' active state; the condition above requires that the object was
                // found in OnSceneLoaded.
                cubeWallLogos.SetActive(!cubeWallLogos.activeSelf);
            }
            // walking past the edge of the world or ESC asks to confirm quitting
            if (transform.position.x > edgeOfTheWorld || pressedESC)
            {
                // ConfirmQuit does nothing while the dialog is already open, so standing past the
                // edge does not save state again each frame.
                ConfirmQuit();
            }
        }
    }

    // Callback function for when a CameraRig object is updated
    public void UpdateTransform(CameraRig rig)
    {
        Transform head = rig.trackingSpace;
        Transform eyes = rig.centerEyeAnchor;
        // Setting the player's rotation would also turn the tracking space beneath it. Saving and
        // restoring its world position and rotation keeps the view still while only the player's
        // yaw follows the eyes.
        if (HmdRotatesY)
        {
            Vector3 prevPos = head.position;
            Quaternion prevRot = head.rotation;
            transform.rotation = Quaternion.Euler(0, eyes.rotation.eulerAngles.y, 0);
            head.position = prevPos;
            head.rotation = prevRot;
        }
    }

    /// <summary>
    /// Moves the player through the CharacterController each frame, using moveThrottle as a
    /// velocity scaled by moveInterval.
    /// </summary>
    private void UpdateController(Vector2 leftAxis, Vector2 rightAxis)
    {
        // Acceleration is added first; damping and the move are then applied to the combined
        // throttle.
        UpdateMovement(leftAxis, rightAxis);

        float moveInterval = simulationRate * Time.deltaTime;
        // Example: at 60 fps moveInterval is 0.5, so with Damping 0.3 the throttle is divided by
        // 1.15 and loses about 13% per frame.
        moveThrottle /= 1 + Damping * moveInterval;
        // Below this tiny squared speed the throttle snaps to zero, which ends the slow decay
        // instead of moving by negligible amounts forever.
        if (moveThrottle.sqrMagnitude < 0.0000000001f)
        {
            moveThrottle = Vector3.zero;
        }
        else
        {
            Vector3 motion = moveThrottle * moveInterval;

            Vector3 expectedPos = transform.localPosition + motion;
            charController.Move(motion);
            Vector3 newPos = transform.localPosition;

            // CharacterController.Move stops at colliders, so the actual position can differ from
            // the expected one. Dividing the gap by moveInterval turns it into a velocity and
            // removes the blocked part from the throttle, so speed does not build up against a
            // wall.
            if (expectedPos != newPos)
            {
                // Collides with the world!
                moveThrottle += (newPos - expectedPos) / moveInterval;
            }
        }
    }

    /// <summary>
    /// Adds this frame's stick acceleration to moveThrottle in the player's yaw frame;
    /// UpdateController applies the result.
    /// </summary>
    private void UpdateMovement(Vector2 leftAxis, Vector2 rightAxis)
    {
        if (haltUpdateMovement)
        {
            return;
        }

        // Example: at 60 fps moveInterval is 0.5 and moveAcceleration is 0.1 * 0.5 = 0.05.
        float moveInterval = simulationRate * Time.deltaTime;
        float moveAcceleration = Acceleration * moveInterval;

        // Simple navigation mechanic by rotating the transform for the character
        Quaternion facing = transform.rotation;
        Vector3 euler = facing.eulerAngles;

        // Pitch and roll are dropped so that tilting the view with verticalRotation does not make
        // forward movement climb or sink.
        euler.x = euler.z = 0f;
        facing = Quaternion.Euler(euler);

        // Squaring with the sign kept gives fine control near the centre. A key's 0.8 becomes
        // 0.64, so W adds 0.64 * 0.05 = 0.032 forward per frame at 60 fps.
        float moveRight = (leftAxis.x * Mathf.Abs(leftAxis.x));
        float moveFwd = (leftAxis.y * Mathf.Abs(leftAxis.y));
        // The right stick's y moves the player straight up or down, since the yaw-only frame keeps
        // the up vector vertical.
        float moveUp = (rightAxis.y * Mathf.Abs(rightAxis.y));

        // The left stick's y drives forward and its x drives sideways.
        moveThrottle += facing * (moveFwd * moveAcceleration * Vector3.forward);
        moveThrottle += facing * (moveRight * moveAcceleration * Vector3.right);
        moveThrottle += facing * (moveUp * moveAcceleration * Vector3.up);
    }

    IEnumerator DisableHaptics(float interval)
    {
        // Vibration on the active controller is switched off once the interval has passed.
        yield return new WaitForSeconds(interval);
        OVRInput.SetControllerVibration(0.0f, 0.0f, OVRInput.Controller.Active);
    }

    /// <summary>
    /// Valid for the frame after CheckForUserInput ran; the flag is cleared again at the start of
    /// the next call.
    /// </summary>
    public bool GetSubmitButtonDown()
    {
        return submitButtonDown;
    }

    public bool GetSubmitButtonUp()
    {
        return submitButtonUp;
    }

    public bool GetShiftTab()
    {
        return pressedShiftTab;
    }

    // this method takes inputs from hmd and gamepad devices, and assign them to common variables
    public void CheckForUserInput()
    {
        // Every per-frame output is cleared first. Only the trigger-held flags, double-click
        // state, OculusTouch timing and useMouse carry over between calls.
        leftAxis = Vector2.zero;
        rightAxis = Vector2.zero;
        dpadAxis = Vector2.zero;

        zoom = 0.0f;
        leftTrigger = 0.0f;
        rightTrigger = 0.0f;
        horizontalRotation = 0.0f;
        verticalRotation = 0.0f;
        pressedShiftBackspace = false;
        pressedShiftTab = false;
        pressed0 = false;
        pressed1 = false;
        pressed2 = false;
        pressed3 = false;
        pressedB = false;
        pressedX = false;
        pressedY = false;
        pressedESC = false;
        pressedBack = false;
        pressedStart = false;
        submitButtonDown = false;
        submitButtonUp = false;
        // dpad records whether a shoulder button is held. It acts as a modifier that turns the
        // triggers into zoom and the right stick into turning.
        bool dpad = false;
        // Each platform maps its own joystick axis and button names onto the same fields;
        // platforms not listed leave gamepad input at zero.
        switch (Application.platform)
        {
            // xbox 360 (windows)
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                dpad = Input.GetButton("Button4") || Input.GetButton("Button5");
                leftAxis.x = Input.GetAxis("AxisX");
                // Vertical stick axes are negated so that pushing up gives a positive value, which
                // matches forward movement in UpdateMovement.
                leftAxis.y = -Input.GetAxis("AxisY");
                rightAxis.x = Input.GetAxis("Axis4");
                rightAxis.y = -Input.GetAxis("Axis5");
                dpadAxis.x = Input.GetAxis("Axis6");
                dpadAxis.y = Input.GetAxis("Axis7");
                if (Input.GetButtonDown("Button6"))
                {
                    pressedBack = true;
                }
                if (Input.GetButtonDown("Button7"))
                {
                    pressedStart = true;
                }
                if (Input.GetButtonDown("Button1"))
                {
                    pressedB = true;
                }
                if (Input.GetButtonDown("Button2"))
                {
                    pressedX = true;
                }
                if (Input.GetButtonDown("Button3"))
                {
                    pressedY = true;
                }
                submitButtonDown = Input.GetButtonDown("Button0");
                submitButtonUp = Input.GetButtonUp("Button0");
                leftTrigger = Input.GetAxis("Axis9");
                rightTrigger = Input.GetAxis("Axis10");
                break;
            // xbox one (mac)
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
                dpad = Input.GetButton("Button13") || Input.GetButton("Button14");
                leftAxis.x = Input.GetAxis("AxisX");
                leftAxis.y = -Input.GetAxis("AxisY");
                rightAxis.x = Input.GetAxis("Axis3");
                rightAxis.y = -Input.GetAxis("Axis4");
                // This mapping has no analog d-pad axes, so buttons set dpadAxis to full values of
                // plus or minus 1.
                if (Input.GetButton("Button7"))
                {
                    dpadAxis.x = -1.0f;
                }
                if (Input.GetButton("Button8"))
                {
                    dpadAxis.x = 1.0f;
                }
                if (Input.GetButton("Button5"))
                {
                    dpadAxis.y = 1.0f;
                }
                if (Input.GetButton("Button6"))
                {
                    dpadAxis.y = -1.0f;
                }
                if (Input.GetButtonDown("Button10"))
                {
                    pressedBack = true;
                }
                if (Input.GetButtonDown("Button9"))
                {
                    pressedStart = true;
                }
                if (Input.GetButtonDown("Button17"))
                {
                    pressedB = true;
                }
                if (Input.GetButtonDown("Button18"))
                {
                    pressedX = true;
                }
                if (Input.GetButtonDown("Button19"))
                {
                    pressedY = true;
                }
                submitButtonDown = Input.GetButtonDown("Button16");
                submitButtonUp = Input.GetButtonUp("Button16");
                leftTrigger = Input.GetAxis("Axis5");
                rightTrigger = Input.GetAxis("Axis6");
                break;
            // xbox 360 (linux)
            case RuntimePlatform.LinuxEditor:
            case RuntimePlatform.LinuxPlayer:
                dpad = Input.GetButton("Button4") || Input.GetButton("Button5");
                leftAxis.x = Input.GetAxis("AxisX");
                leftAxis.y = -Input.GetAxis("AxisY");
                rightAxis.x = Input.GetAxis("Axis4");
                rightAxis.y = -Input.GetAxis("Axis5");
                dpadAxis.x = Input.GetAxis("Axis7");
                dpadAxis.y = Input.GetAxis("Axis8");
                if (Input.GetButtonDown("Button6"))
                {
                    pressedBack = true;
                }
                if (Input.GetButtonDown("Button7"))
                {
                    pressedStart = true;
                }
                if (Input.GetButtonDown("Button1"))
                {
                    pressedB = true;
                }
                if (Input.GetButtonDown("Button2"))
                {
                    pressedX = true;
                }
                if (Input.GetButtonDown("Button3"))
                {
                    pressedY = true;
                }
                submitButtonDown = Input.GetButtonDown("Button0");
                submitButtonUp = Input.GetButtonUp("Button0");
                leftTrigger = Input.GetAxis("Axis3");
                rightTrigger = Input.GetAxis("Axis6");
                break;
            // android gamepad
            case RuntimePlatform.Android:
                dpad = Input.GetButton("Button4") || Input.GetButton("Button5");
                if (Input.GetButtonDown("Button1"))
                {
                    pressedB = true;
                }
                if (Input.GetButtonDown("Button2"))
                {
                    pressedX = true;
                }
                if (Input.GetButtonDown("Button3"))
                {
                    pressedY = true;
                }
                if (Input.GetButtonDown("Button11"))
                {
                    pressedBack = true;
                }
                if (Input.GetButtonDown("Button10"))
                {
                    pressedStart = true;
                }
                submitButtonDown = Input.GetButtonDown("Button0");
                submitButtonUp = Input.GetButtonUp("Button0");
                leftAxis.x = Input.GetAxis("AxisX");
                leftAxis.y = -Input.GetAxis("AxisY");
                rightAxis.x = Input.GetAxis("Axis3");
                rightAxis.y = -Input.GetAxis("Axis4");
                dpadAxis.x = Input.GetAxis("Axis5");
                dpadAxis.y = -Input.GetAxis("Axis6");
                leftTrigger = Input.GetAxis("Axis13");
                rightTrigger = Input.GetAxis("Axis12");
                // Buttons 6 and 7 force the triggers to full, so triggers reported as buttons
                // still count.
                if (Input.GetButton("Button6"))
                {
                    leftTrigger = 1;
                }
                if (Input.GetButton("Button7"))
                {
                    rightTrigger = 1;
                }
                break;
            default:
                break;
        }
        
        // handle x-box one/360 gamepad triggers
        if (dpad)
        {
            // With a shoulder button held, either trigger zooms: left out, right in. Example: left
            // 0.2 and right 0.7 give a zoom of 0.5.
            if (leftTrigger != 0 || rightTrigger != 0)
            {
                // smooth zoom
                if (zoomHotkeysEnabled)
                {
                    zoom -= leftTrigger;
                    zoom += rightTrigger;
                }
                // haptic zoom
                else if (ovrHapticTimer <= 0)
                {
                    // With zoom disabled, the trigger gives a short gamepad vibration instead, at
                    // most once per ovrHapticTimerDuration; FixedUpdate turns it off.
                    ovrHapticTimer = ovrHapticTimerDuration;
                    OVRInput.SetControllerVibration(0.02f, 1.0f, OVRInput.Controller.Gamepad);
                }
            }
        }
        else
        {
            // Hysteresis for trigger-as-submit: a press counts above 0.9 and a release below 0.1,
            // so a trigger sitting at the threshold does not chatter.
            if (xboxLeftTriggerPressed && leftTrigger < 0.1f)
            {
                xboxLeftTriggerPressed = false;
                submitButtonUp = true;
            }
            else if (!xboxLeftTriggerPressed && leftTrigger > 0.9f)
            {
                xboxLeftTriggerPressed = true;
                submitButtonDown = true;
            }
            // Both triggers feed the same submit flags, so either one acts as the submit button.
            if (xboxRightTriggerPressed && rightTrigger < 0.1f)
            {
                xboxRightTriggerPressed = false;
                submitButtonUp = true;
            }
            else if (!xboxRightTriggerPressed && rightTrigger > 0.9f)
            {
                xboxRightTriggerPressed = true;
                submitButtonDown = true;
            }
        }

        // handle Oculus tracked remote and Touch controller input
        if (oculusHeadset)
        {
            // Tracked remotes are checked only on Android, and they replace the gamepad axes and
            // submit flags for the frame.
            if (Application.platform == RuntimePlatform.Android)
            {
                bool isLeftTrackedRemote = OVRInput.GetActiveController() == OVRInput.Controller.LTrackedRemote;
                bool isRightTrackedRemote = OVRInput.GetActiveController() == OVRInput.Controller.RTrackedRemote;
                if (isLeftTrackedRemote || isRightTrackedRemote)
                {
                    // The remote's index trigger becomes the submit button, replacing any gamepad
                    // submit for this frame.
                    submitButtonDown = OVRInput.GetDown(OVRInput.Button.PrimaryIndexTrigger, OVRInput.Controller.Active);
                    submitButtonUp = OVRInput.GetUp(OVRInput.Button.PrimaryIndexTrigger, OVRInput.Controller.Active);

                    // the first click expires after 0.5 seconds
                    if (!isFirstClick && Time.time - timeFirstClick >= 0.5f)
                    {
                        isFirstClick = true;
                    }

                    // if this click happens within 0.5 seconds, the second click is valid
                    if (submitButtonDown)
                    {
                        submitButtonHeld = true;
                        if (isFirstClick)
                        {
                            isFirstClick = false;
                            timeFirstClick = Time.time;
                        }
                        else
                        {
                            // Example: a first press at t = 10.0 and a second at 10.3 set
                            // pressedStart. If the second press comes at 10.6, the expiry check
                            // above has already reset isFirstClick, so it counts as a new first
                            // click.
                            if (Time.time - timeFirstClick < 0.5f)
                            {
                                pressedStart = true;
                            }
                            isFirstClick = true;
                        }
                    }
                    if (submitButtonUp)
                    {
                        submitButtonHeld = false;
                    }

                    leftAxis = Vector2.zero;
                    rightAxis = Vector2.zero;
                    dpadAxis = Vector2.zero;

                    if (OVRInput.Get(OVRInput.Button.PrimaryTouchpad, OVRInput.Controller.Active))
                    {
                        Vector2 center = OVRInput.Get(OVRInput.Axis2D.PrimaryTouchpad, OVRInput.Controller.Active);
                        Quaternion orientation = (isLeftTrackedRemote) ? 
                            OVRInput.GetLocalControllerRotation(OVRInput.Controller.LTrackedRemote)
                            : OVRInput.GetLocalControllerRotation(OVRInput.Controller.RTrackedRemote);
                        // When the remote points mostly straight up or down (the forward vector's
                        // y beyond 0.8), the touchpad becomes a d-pad or turning stick. Otherwise
                        // it drives movement or face-button hotkeys.
                        if (Mathf.Abs((orientation * Vector3.forward).y) > 0.8f)
                        {
                            // up / down / left / right
                            if (submitButtonHeld)
                            {
                                // weight the dpad hotkeys so that it feels like a dpad
                                float swipeMinimum = 0.5f * 0.5f;
                                // A swipe must reach radius 0.5. It counts as up or down only when
                                // |y| is more than 1.4 times |x|; any other swipe past the radius
                                // goes to the x axis.
                                if (center.sqrMagnitude > swipeMinimum)
                                {
                                    if (Mathf.Abs(center.y) > 1.4f * Mathf.Abs(center.x))
                                    {
                                        dpadAxis.y = center.y;
                                    }
                                    else
                                    {
                                        dpadAxis.x = center.x;
                                    }
                                }
                            }
                            else
                            {
                                rightAxis = center;
                            }
                        }
                        else if (submitButtonHeld)
                        {
                            // trigger hotkeys
                            float swipeMinimum = 0.5f * 0.5f;
                            // Face-button hotkeys fire only on the frame the touchpad is clicked:
                            // up gives Y, right gives B and left gives X. A downward or diagonal
                            // click gives nothing.
                            if (OVRInput.GetDown(OVRInput.Button.PrimaryTouchpad, OVRInput.Controller.Active)
                                && center.sqrMagnitude > swipeMinimum)
                            {
                                if (Mathf.Abs(center.y) > 1.4f * Mathf.Abs(center.x))
                                {
                                    if (center.y > 0.0f)
                                    {
                                        pressedY = true;
                                    }
                                }
                                else if (Mathf.Abs(center.x) > 1.4f * Mathf.Abs(center.y))
                                {
                                    if (center.x > 0.0f)
                                    {
                                        pressedB = true;
                                    }
                                    else
                                    {
                                        pressedX = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            leftAxis = center;
                        }
                    }
                }
            }

            float time = Time.time;
            // OculusTouchActive lasts OculusTouchMaxTimeDifference seconds after Touch was last
            // the active controller, so it stays on while another controller is briefly active.
            if (OVRInput.GetActiveController() == OVRInput.Controller.Touch)
            {
                OculusTouchActive = true;
                OculusTouchTime0 = time;
            }
            else if (time - OculusTouchTime0 > OculusTouchMaxTimeDifference)
            {
                OculusTouchActive = false;
            }
            if (OculusTouchActive)
            {
                // Touch input replaces the gamepad axes and face buttons for the frame, while the
                // submit flags are combined with the A button.
                zoom = 0.0f;
                dpadAxis = Vector2.zero;
                leftAxis = OVRInput.Get(OVRInput.RawAxis2D.LThumbstick, OVRInput.Controller.Active);
                rightAxis = OVRInput.Get(OVRInput.RawAxis2D.RThumbstick, OVRInput.Controller.Active);
                submitButtonDown = submitButtonDown || OVRInput.GetDown(OVRInput.RawButton.A, OVRInput.Controller.Active);
                submitButtonUp = submitButtonUp || OVRInput.GetUp(OVRInput.RawButton.A, OVRInput.Controller.Active);
                pressedB = OVRInput.GetDown(OVRInput.RawButton.B, OVRInput.Controller.Active);
                pressedX = OVRInput.GetDown(OVRInput.RawButton.X, OVRInput.Controller.Active);
                pressedY = OVRInput.GetDown(OVRInput.RawButton.Y, OVRInput.Controller.Active);
                pressedBack = OVRInput.GetDown(OVRInput.RawButton.Back, OVRInput.Controller.Active);
                pressedStart = OVRInput.GetDown(OVRInput.RawButton.Start, OVRInput.Controller.Active);

                // max smooth zoom
                if (OVRInput.Get(OVRInput.RawTouch.LThumbRest, OVRInput.Controller.Active) ||
                    OVRInput.Get(OVRInput.RawTouch.RThumbRest, OVRInput.Controller.Active))
                {
                    // With a thumb on either thumb rest, the index triggers zoom and the hand
                    // triggers adjust playback speed. Without it, the index triggers submit and
                    // the hand triggers scrub time.
                    float leftIndexTrigger = OVRInput.Get(OVRInput.RawAxis1D.LIndexTrigger, OVRInput.Controller.Active);
                    float rightIndexTrigger = OVRInput.Get(OVRInput.RawAxis1D.RIndexTrigger, OVRInput.Controller.Active);
                    if (zoomHotkeysEnabled)
                    {
                        zoom -= leftIndexTrigger;
                        zoom += rightIndexTrigger;
                    }
                    // haptic zoom
                    else if (vibration != null && hapticPulseCountdown <= 0)
                    {
                        // Pulses go only to the hand whose trigger is pulled, at most once every
                        // hapticPulseInterval seconds.
                        hapticPulseCountdown = hapticPulseInterval;
                        if (!Mathf.Approximately(leftIndexTrigger, 0.0f))
                        {
                            OVRHaptics.LeftChannel.Preempt(vibration);
                        }
                        if (!Mathf.Approximately(rightIndexTrigger, 0.0f))
                        {
                            OVRHaptics.RightChannel.Preempt(vibration);
                        }
                    }
                    // fine adjustment of playback speed
                    dpadAxis.y -= OVRInput.Get(OVRInput.RawAxis1D.LHandTrigger, OVRInput.Controller.Active);
                    dpadAxis.y += OVRInput.Get(OVRInput.RawAxis1D.RHandTrigger, OVRInput.Controller.Active);
                }
                else
                {
                    // haptic trigger confirm button
                    if (OVRInput.GetDown(OVRInput.RawButton.LIndexTrigger, OVRInput.Controller.Active))
                    {
                        submitButtonDown = true;
                    }
                    if (OVRInput.GetDown(OVRInput.RawButton.RIndexTrigger, OVRInput.Controller.Active))
                    {
                        submitButtonDown = true;
                    }
                    if (OVRInput.GetUp(OVRInput.RawButton.LIndexTrigger, OVRInput.Controller.Active))
                    {
                        submitButtonUp = true;
                    }
                    if (OVRInput.GetUp(OVRInput.RawButton.RIndexTrigger, OVRInput.Controller.Active))
                    {
                        submitButtonUp = true;
                    }
                    // skip backwards or forwards
                    dpadAxis.x -= OVRInput.Get(OVRInput.RawAxis1D.LHandTrigger, OVRInput.Controller.Active);
                    dpadAxis.x += OVRInput.Get(OVRInput.RawAxis1D.RHandTrigger, OVRInput.Controller.Active);
                }
            }
        }

        // handle vive controller input
        if (viveHeadset)
        {
            // The leftmost and rightmost controllers are looked up every frame; an index of -1
            // means none is found, and that side is skipped.
            int leftIndex = SteamVR_Controller.GetDeviceIndex(SteamVR_Controller.DeviceRelation.Leftmost, Valve.VR.ETrackedDeviceClass.Controller, 0);
            int rightIndex = SteamVR_Controller.GetDeviceIndex(SteamVR_Controller.DeviceRelation.Rightmost, Valve.VR.ETrackedDeviceClass.Controller, 0);
            bool isLeftGripPressed = false;
            bool isRightGripPressed = false;
            if (leftIndex >= 0)
            {
                // Any connected controller clears the movement axes and X set by earlier sources,
                // so Vive input replaces them.
                pressedX = false;
                leftAxis = Vector2.zero;
                rightAxis = Vector2.zero;
                leftController = SteamVR_Controller.Input(leftIndex);
                isLeftGripPressed = leftController.GetPress(SteamVR_Controller.ButtonMask.Grip);
            }
            if (rightIndex >= 0)
            {
                pressedX = false;
                leftAxis = Vector2.zero;
                rightAxis = Vector2.zero;
                rightController = SteamVR_Controller.Input(rightIndex);
                isRightGripPressed = rightController.GetPress(SteamVR_Controller.ButtonMask.Grip);
            }
            if (leftIndex >= 0)
            {
                pressedBack = leftController.GetPressDown(SteamVR_Controller.ButtonMask.ApplicationMenu);
                // Either grip acts as the modifier. While a grip is held, the trigger axis zooms,
                // left out and right in; otherwise the trigger is the submit button.
                if (isLeftGripPressed || isRightGripPressed)
                {
                    float zoomFactor = leftController.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis1).x;
                    if (zoomFactor != 0)
                    {
                        // smooth zoom
                        if (zoomHotkeysEnabled)
                        {
                            zoom -= zoomFactor;
                        }
                        // haptic zoom
                        else if (hapticPulseCountdown <= 0)
                        {
                            hapticPulseCountdown = hapticPulseInterval;
                            SteamVR_Controller.Input(leftIndex).TriggerHapticPulse(50, Valve.VR.EVRButtonId.k_EButton_ApplicationMenu);
                        }
                    }
                }
                else
                {
                    submitButtonUp = submitButtonUp || leftController.GetPressUp(SteamVR_Controller.ButtonMask.Trigger);
                    submitButtonDown = submitButtonDown || leftController.GetPressDown(SteamVR_Controller.ButtonMask.Trigger);
                }
                if (leftController.GetPress(SteamVR_Controller.ButtonMask.Touchpad))
                {
                    leftAxis = leftController.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis0);
                    // hotkeys
                    if (isLeftGripPressed || isRightGripPressed)
                    {
                        // Left-pad hotkeys need a radius of 0.1 and a 1.5 to 1 dominance. The pad
                        // value then moves to dpadAxis, and leftAxis is cleared so the player does
                        // not walk.
                        float swipeMinimum = 0.1f * 0.1f;
                        if (leftAxis.sqrMagnitude > swipeMinimum)
                        {
                            if (Mathf.Abs(leftAxis.y) > 1.5f * Mathf.Abs(leftAxis.x))
                            {
                                dpadAxis.y = leftAxis.y;
                            }
                            else if (Mathf.Abs(leftAxis.x) > 1.5f * Mathf.Abs(leftAxis.y))
                            {
                                dpadAxis.x = leftAxis.x;
                            }
                        }
                        leftAxis = Vector2.zero;
                    }
                }
            }
            if (rightIndex >= 0)
            {
                pressedStart = rightController.GetPressDown(SteamVR_Controller.ButtonMask.ApplicationMenu);
                if (isLeftGripPressed || isRightGripPressed)
                {
                    float zoomFactor = rightController.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis1).x;
                    if (zoomFactor != 0)
                    {
                        // smooth zoom
                        if (zoomHotkeysEnabled)
                        {
                            zoom += zoomFactor;
                        }
                        // haptic zoom
                        else if (hapticPulseCountdown <= 0)
                        {
                            hapticPulseCountdown = hapticPulseInterval;
                            SteamVR_Controller.Input(rightIndex).TriggerHapticPulse(50, Valve.VR.EVRButtonId.k_EButton_ApplicationMenu);
                        }
                    }
                }
                else
                {
                    submitButtonUp = submitButtonUp || rightController.GetPressUp(SteamVR_Controller.ButtonMask.Trigger);
                    submitButtonDown = submitButtonDown || rightController.GetPressDown(SteamVR_Controller.ButtonMask.Trigger);
                }
                if (rightController.GetPress(SteamVR_Controller.ButtonMask.Touchpad))
                {
                    rightAxis = rightController.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis0);
                    // hotkeys
                    if (isLeftGripPressed || isRightGripPressed)
                    {
                        // Right-pad clicks with a grip held: up gives Y, down gives submit down,
                        // right gives B and left gives X. A click within radius 0.5 of the centre
                        // also gives submit down.
                        if (rightController.GetPressDown(SteamVR_Controller.ButtonMask.Touchpad))
                        {
                            float swipeMinimum = 0.5f * 0.5f;
                            if (rightAxis.sqrMagnitude > swipeMinimum)
                            {
                                if (Mathf.Abs(rightAxis.y) > 1.4f * Mathf.Abs(rightAxis.x))
                                {
                                    if (rightAxis.y > 0.0f)
                                    {
                                        pressedY = true;
                                    }
                                    else
                                    {
                                        submitButtonDown = true;
                                    }
                                }
                                else if (Mathf.Abs(rightAxis.x) > 1.4f * Mathf.Abs(rightAxis.y))
                                {
                                    if (rightAxis.x > 0.0f)
                                    {
                                        pressedB = true;
                                    }
                                    else
                                    {
                                        pressedX = true;
                                    }
                                }
                            }
                            else
                            {
                                submitButtonDown = true;
                            }
                        }
                        rightAxis = Vector2.zero;
                    }
                }
                // Releasing the pad after a downward or central swipe sends submit up, pairing
                // with the submit down above. A release after an up, left or right swipe sends
                // none.
                if (rightController.GetPressUp(SteamVR_Controller.ButtonMask.Touchpad))
                {
                    if (isLeftGripPressed || isRightGripPressed)
                    {
                        Vector2 swipe = rightController.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis0);
                        float swipeMinimum = 0.5f * 0.5f;
                        if (swipe.sqrMagnitude > swipeMinimum)
                        {
                            if (Mathf.Abs(swipe.y) > 1.4f * Mathf.Abs(swipe.x))
                            {
                                if (swipe.y < 0.0f)
                                {
                                    submitButtonUp = true;
                                }
                            }
                        }
                        else
                        {
                            submitButtonUp = true;
                        }
                    }
                }
            }
        }

        // handle mouse and/or keyboard input
        if (dpad)
        {
            // While a shoulder button is held, the right stick only turns the view, yaw from x and
            // pitch from y. It is then cleared so it does not also move the player.
            horizontalRotation = rightAxis.x;
            verticalRotation = -rightAxis.y;
            rightAxis = Vector2.zero;
        }
        else if (rightAxis.sqrMagnitude > 0.1f && Mathf.Abs(rightAxis.x) > 1.4f * Mathf.Abs(rightAxis.y))
        {
            // Without the modifier, a mostly horizontal push turns the player instead of moving
            // it. Example: (0.8, 0.3) has squared length 0.73, above 0.1, and 0.8 exceeds 1.4 *
            // 0.3, so it yaws and its y is dropped.
            horizontalRotation = rightAxis.x;
            rightAxis.y = 0.0f;
        }
        bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        bool control = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
        // Number keys and Tab count only without Shift or Control, which leaves Shift+Tab and
        // Shift+Backspace as separate shortcuts.
        if (!shift && !control)
        {
            pressed0 = Input.GetKeyDown(KeyCode.Alpha0);
            pressed1 = Input.GetKeyDown(KeyCode.Alpha1);
            pressed2 = Input.GetKeyDown(KeyCode.Alpha2);
            pressed3 = Input.GetKeyDown(KeyCode.Alpha3);
        }
        if (!shift && !control && Input.GetKeyDown(KeyCode.Tab))
        {
            pressedBack = true;
        }
        pressedShiftTab = shift && Input.GetKeyDown(KeyCode.Tab);
        pressedESC = Input.GetKeyDown(KeyCode.Escape);
        pressedShiftBackspace = !control && shift && (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete));
        if (Input.GetKey(KeyCode.A))
        {
            leftAxis.x = -0.8f;
        }
        if (Input.GetKey(KeyCode.D))
        {
            leftAxis.x = 0.8f;
        }
        if (Input.GetKey(KeyCode.S))
        {
            leftAxis.y = -0.8f;
        }
        if (Input.GetKey(KeyCode.W))
        {
            leftAxis.y = 0.8f;
        }
        if (Input.GetKey(KeyCode.K))
        {
            rightAxis.y = -0.8f;
        }
        if (Input.GetKey(KeyCode.I))
        {
            rightAxis.y = 0.8f;
        }
        // smooth zoom (keyboard)
        if (zoomHotkeysEnabled)
        {
            // Brackets set zoom rather than add to it, so keyboard zoom replaces trigger zoom
            // while held.
            if (Input.GetKey(KeyCode.LeftBracket))
            {
                zoom = -0.8f;
            }
            if (Input.GetKey(KeyCode.RightBracket))
            {
                zoom = 0.8f;
            }
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            dpadAxis.x = -0.8f;
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            dpadAxis.x = 0.8f;
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            dpadAxis.y = -0.8f;
        }
        if (Input.GetKey(KeyCode.UpArrow))
        {
            dpadAxis.y = 0.8f;
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            submitButtonDown = true;
        }
        if (Input.GetKeyUp(KeyCode.Space))
        {
            submitButtonUp = true;
        }
        if (Input.GetKeyDown(KeyCode.B))
        {
            pressedB = true;
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            pressedX = true;
        }
        if (Input.GetKeyDown(KeyCode.Y))
        {
            pressedY = true;
        }
        if (Input.GetKeyDown(KeyCode.Return))
        {
            pressedStart = true;
        }
        // Shift speeds up and Control slows down every axis and the key turn rate; pressing both
        // multiplies by 0.625. Example: W with Shift gives 0.8 * 1.25 = 1.0.
        float keyRotationRate = 0.5f;
        if (shift)
        {
            keyRotationRate *= 1.25f;
            zoom *= 1.25f;
            leftAxis *= 1.25f;
            rightAxis *= 1.25f;
            dpadAxis *= 1.25f;
        }
        if (control)
        {
            keyRotationRate *= 0.5f;
            zoom *= 0.5f;
            leftAxis *= 0.5f;
            rightAxis *= 0.5f;
            dpadAxis *= 0.5f;
        }
        // Q, E, R and F use the already-scaled keyRotationRate and overwrite any stick turning;
        // when both keys of a pair are held, the later one wins.
        if (Input.GetKey(KeyCode.Q))
        {
            horizontalRotation = -keyRotationRate;
        }
        if (Input.GetKey(KeyCode.E))
        {
            horizontalRotation = keyRotationRate;
        }
        if (Input.GetKey(KeyCode.R))
        {
            verticalRotation = -keyRotationRate;
        }
        if (Input.GetKey(KeyCode.F))
        {
            verticalRotation = keyRotationRate;
        }
        // Mouse values skip the Shift and Control scaling and replace key turning only when they
        // are nonzero.
        if (Input.GetKeyDown(KeyCode.M))
        {
            useMouse = !useMouse;
        }
        if (useMouse)
        {
            if (Input.GetAxis("Mouse X") != 0.0f)
            {
                horizontalRotation = Input.GetAxis("Mouse X");
            }
            if (Input.GetAxis("Mouse Y") != 0.0f)
            {
                verticalRotation = Input.GetAxis("Mouse Y");
            }
        }
        // compute square of each input axis, but keep the original sign
        horizontalRotation *= Mathf.Abs(horizontalRotation);
        // Example: keyRotationRate 0.5 squares to 0.25, so Q turns 0.25 * 1.5 = 0.375 degrees per
        // frame. leftAxis and rightAxis are squared later, in UpdateMovement.
        verticalRotation *= Mathf.Abs(verticalRotation);
        dpadAxis.x *= Mathf.Abs(dpadAxis.x);
        dpadAxis.y *= Mathf.Abs(dpadAxis.y);
    }

    /// <summary>
    /// Switches trigger, grip and bracket input between zooming and haptic feedback.
    /// </summary>
    public void SetZoomHotkeysEnabled(bool flag)
    {
        zoomHotkeysEnabled = flag;
    }

    public void ConfirmQuit()
    {
        // This guard keeps repeated calls while the dialog is open from overwriting the saved
        // state with the paused, hidden one.
        if (!confirmQuitManager.IsShowing())
        {
            savedPlayerRotation = transform.rotation;
            savedPausedState = TimeManager.instance.GetPausedStatus();
            // Time is paused only if it was running, and the menu is hidden only if it was shown;
            // SelectedCancel undoes exactly these changes.
            if (!savedPausedState)
            {
                TimeManager.instance.TogglePause();
            }
            savedDiegeticMenuState = diegeticMenuManager.Enabled();
            if (savedDiegeticMenuState)
            {
                diegeticMenuManager.HideMenu();
            }
            // The simulation and environment are deactivated so only the dialog is visible; this
            // needs both to have been found in OnSceneLoaded.
            belleIISimulation.SetActive(false);
            environment.SetActive(false);
            confirmQuitManager.Show();
        }
    }

    /// <summary>
    /// Ends the application; in the editor Application.Quit has no effect.
    /// </summary>
    public void SelectedQuit()
    {
        Application.Quit();
    }

    public void SelectedCancel()
    {
        confirmQuitManager.Hide();
        transform.rotation = savedPlayerRotation;
        // In scene 0, cancelling returns to the loading canvas. In other scenes the saved state is
        // restored.
        if (sceneIndex == 0)
        {
            startupAnimationManager.ShowLoadingCanvas();
        }
        else
        {
            belleIISimulation.SetActive(true);
            environment.SetActive(true);
            // Pause is toggled only when the current state differs from the saved one, which
            // returns time to its state before the dialog.
            if (savedPausedState != TimeManager.instance.GetPausedStatus())
            {
                TimeManager.instance.TogglePause();
            }
            if (savedDiegeticMenuState)
            {
                diegeticMenuManager.ShowMenu();
            }
            // reset player position if it still goes beyond the edge of the world
            if (transform.position.x >= edgeOfTheWorld)
            {
                Vector3 position = transform.position;
                // The player is placed 0.75 inside the edge, at the starting height, and at the z
                // of the front or back exit label, chosen by which side of z = 0 they were on.
                // Velocity and axes are cleared so they do not carry the player back over the
                // edge.
                position.x = edgeOfTheWorld - 0.75f;
                position.y = belleIIStartingPosition.y;
                Transform integratedUi = environment.transform.Find("CubeIntegratedUI");
                if (position.z > 0f)
                {
                    position.z = integratedUi.Find("DoorExitLabelFront").position.z;
                }
                else
                {
                    position.z = integratedUi.Find("DoorExitLabelBack").position.z;
                }
                transform.position = position;
                moveThrottle = Vector3.zero;
                leftAxis = Vector2.zero;
                rightAxis = Vector2.zero;
            }
        }
    }

    public bool Jump()
    {
        // Jumping works only when the CharacterController touched ground during its last Move.
        if (!charController.isGrounded)
        {
            return false;
        }

        // Example: at scale 1 the throttle gains 0.3 upward, which UpdateController then damps
        // each frame.
        moveThrottle += new Vector3(0, transform.lossyScale.y * JumpForce, 0);
        return true;
    }

    public void Stop()
    {
        // A zero Move leaves the position unchanged; clearing moveThrottle is what stops the
        // glide.
        charController.Move(Vector3.zero);
        moveThrottle = Vector3.zero;
    }

    public void GetMoveScaleMultiplier(ref float val)
    {
        val = moveScaleMultiplier;
    }

    public void SetMoveScaleMultiplier(float val)
    {
        moveScaleMultiplier = val;
    }

    public void GetRotationScaleMultiplier(ref float val)
    {
        val = rotationScaleMultiplier;
    }

    public void SetRotationScaleMultiplier(float val)
    {
        rotationScaleMultiplier = val;
    }

    public void GetskipMouseRotation(ref bool flag)
    {
        flag = skipMouseRotation;
    }

    public void SetskipMouseRotation(bool flag)
    {
        skipMouseRotation = flag;
    }

    /// <summary>
    /// Setting this pauses new acceleration in UpdateMovement, while the existing velocity still
    /// decays.
    /// </summary>
    public void GetHaltUpdateMovement(ref bool flag)
    {
        flag = haltUpdateMovement;
    }

    public void SetHaltUpdateMovement(bool flag)
    {
        haltUpdateMovement = flag;
    }

    /// <summary>
    /// Called on recenter events from the Oculus display, subscribed in OnEnable, and from the
    /// OpenVR seated zero-pose reset handled in FixedUpdate.
    /// </summary>
    public void ResetOrientation()
    {
        // Yaw is restored only when the headset does not already drive it through UpdateTransform.
        if (HmdResetsY && !HmdRotatesY)
        {
            Vector3 euler = transform.rotation.eulerAngles;
            euler.y = initialYRotation;
            transform.rotation = Quaternion.Euler(euler);
        }
        // Takes the first child as the camera rig and its first child as the head tracking space;
        // both local positions are cleared before the camera offset is measured.
        Transform cameraRigTransform = transform.GetChild(0);
        Transform headTrackingSpace = cameraRigTransform.GetChild(0);
        headTrackingSpace.localPosition = Vector3.zero;
        cameraRigTransform.localPosition = Vector3.zero;
        transform.localPosition = Vector3.zero;
        // orient player towards initial rotation
        float angle = Camera.main.transform.rotation.eulerAngles.y;
        // Turning the rig by the negative camera yaw makes the camera face the player's forward
        // direction.
        cameraRigTransform.Rotate(0, -angle, 0);
        // adjust player position by camera offset
        Vector3 delta = cameraRigTransform.position - Camera.main.transform.position;
        // The rig moves by the vector from the camera to the rig. The player then returns to the
        // starting position recorded in OnSceneLoaded.
        cameraRigTransform.position += delta;
        transform.position = initialPosition;
    }

    private void ConfigureVRHeadset()
    {
        // Any model name containing "Vive" selects OpenVR, and every other model selects Oculus.
        // The XR device is loaded only when a different one is active.
        string headset = XRDevice.model;
        if (headset.IndexOf("Vive") >= 0)
        {
            viveHeadset = true;
            if (!XRSettings.loadedDeviceName.Equals("OpenVR", System.StringComparison.Ordinal))
            {
                XRSettings.LoadDeviceByName("OpenVR");
            }
        }
        else
        {
            oculusHeadset = true;
            if (!XRSettings.loadedDeviceName.Equals("Oculus", System.StringComparison.Ordinal))
            {
                XRSettings.LoadDeviceByName("Oculus");
            }
        }
        var cameraRig = transform.Find("CameraRig");
        GameObject cameraRigGameObject = cameraRig.gameObject;
        if (oculusHeadset)
        {
            // OVRManager is added to the rig at runtime.
            cameraRigGameObject.AddComponent<OVRManager>();
            // generate vibration signal
            OVRHapticsClip clip = new OVRHapticsClip();
            // The haptic clip is built only when a default clip reports samples; the 10-byte
            // buffer is passed with its length to the clip constructor.
            if (clip.Samples.Length > 0)
            {
                byte[] samples = new byte[10];
                for (int i = 0; i < 10; i += 2)
                {
                    samples[i] = 0;
                    samples[i + 1] = 75;
                }
                vibration = new OVRHapticsClip(samples, samples.Length);
            }
        }
        if (viveHeadset)
        {
            // A persistent SteamVR render object is created. The rig's hand anchors get
            // tracked-object and render-model components, start with device index -1, and are
            // handed to the controller manager, whose UpdateTargets call ends the setup.
            GameObject steamVRGameObject = new GameObject("SteamVR");
            steamVRGameObject.transform.localPosition = Vector3.zero;
            steamVRGameObject.transform.localRotation = Quaternion.identity;
            steamVRGameObject.transform.localScale = Vector3.one;
            steamVRGameObject.AddComponent<SteamVR_Render>();
            DontDestroyOnLoad(steamVRGameObject);
            SteamVR_ControllerManager controllerManager = cameraRigGameObject.AddComponent<SteamVR_ControllerManager>();
            SteamVR_PlayArea playArea = cameraRigGameObject.AddComponent<SteamVR_PlayArea>();
            playArea.drawInGame = false;
            playArea.size = SteamVR_PlayArea.Size._300x225;
            playArea.enabled = true;
            var trackingSpace = cameraRig.Find("TrackingSpace");
            GameObject leftAnchor = trackingSpace.Find("LeftHandAnchor").gameObject;
            leftTrackedObject = leftAnchor.AddComponent<SteamVR_TrackedObject>();
            leftTrackedObject.SetDeviceIndex(-1);
            leftTrackedObject.transform.GetChild(0).gameObject.AddComponent<SteamVR_RenderModel>();
            controllerManager.left = leftAnchor;
            GameObject rightAnchor = trackingSpace.Find("RightHandAnchor").gameObject;
            rightTrackedObject = rightAnchor.AddComponent<SteamVR_TrackedObject>();
            rightTrackedObject.SetDeviceIndex(-1);
            rightTrackedObject.transform.GetChild(0).gameObject.AddComponent<SteamVR_RenderModel>();
            controllerManager.right = rightAnchor;
            // Every tracking-space child whose name starts with CenterEyeAnchor gets a SteamVR
            // camera.
            for (int i = 0; i < trackingSpace.childCount; ++i)
            {
                var child = trackingSpace.GetChild(i);
                if (child.name.StartsWith("CenterEyeAnchor", System.StringComparison.Ordinal))
                {
                    child.gameObject.AddComponent<SteamVR_Camera>();
                }
            }
            controllerManager.UpdateTargets();
        }
        // the head tracking device position/orientation is not perfectly set at start-up
        StartCoroutine(CalibratePositionAndOrientation(cameraRig));
    }

    /// <summary>
    /// Waits until the main camera reports a nonzero local position, giving up silently after 1000
    /// frames. It then waits one more frame before aligning the rig's yaw and position the same way
    /// ResetOrientation does.
    /// </summary>
    private IEnumerator CalibratePositionAndOrientation(Transform cameraRigTransform)
    {
        int countdown = 1000;
        Transform mainCameraTransform = Camera.main.transform;
        while (mainCameraTransform.localPosition.sqrMagnitude == 0)
        {
            countdown -= 1;
            if (countdown <= 0)
            {
                yield break;
            }
            yield return null;
        }
        yield return null;
        float angle = mainCameraTransform.rotation.eulerAngles.y;
        cameraRigTransform.Rotate(0, -angle, 0);
        Vector3 delta = cameraRigTransform.position - mainCameraTransform.position;
        cameraRigTransform.position += delta;
    }

    private IEnumerator LoadStartupScene()
    {
        AsyncOperation loadingOperation = SceneManager.LoadSceneAsync("Startup");
        // Unity holds progress at 0.9 while scene activation is disallowed, so the loop allows
        // activation once that point is reached and then waits for isDone.
        loadingOperation.allowSceneActivation = false;
        while (!loadingOperation.isDone)
        {
            // setting to true will activate scene after it loads
            if (loadingOperation.progress >= 0.9f)
            {
                loadingOperation.allowSceneActivation = true;
            }
            yield return null;
        }
    }
}
