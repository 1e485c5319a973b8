/*
 * Drives a Unity wheeled vehicle once per physics step from keyboard, touch, tilt or AI input.
 * FixedUpdate reads input (PlatformInputs for the player, Move for other callers), caps speed,
 * sets front steering and picks a gear from the motor curve keys. It then adjusts front sideways
 * friction for the handbrake and assigns motor and brake torque per WheelCollider for the
 * footbrake, gas or idle case. Finally it samples each wheel's ground hit to compute tire
 * velocity, slip and ground material, and sums sideways slip into a drift amount. OnEnable must
 * run first because it caches the Rigidbody, wheel data and base friction, and the collision
 * callbacks feed flags back into the next step.
 */
using UnityEngine;
using System;

public class VehicleController : MonoBehaviour
{
    // Debug
    public bool debug;
    // Main
    [HideInInspector]
    public bool isPlayer = true;
    private VehicleVisualsFX vehicleVisualsFX;
    private VehicleAudioController vehicleAudioController;
    private GroundMaterialManager groundMaterialManager;
    [NonSerialized]
    public bool computeExtendedTireData;
    /// <summary>
    /// Replaying makes Move ignore its arguments and stops FixedUpdate from reading platform input.
    /// </summary>
    public enum PlayMode
    {
        Playing,
        Replaying
    }

    public PlayMode playMode;

    /// <summary>
    /// Within this class nothing switches back to Playing.
    /// </summary>
    public void SwitchToReplayMode()
    {
        playMode = PlayMode.Replaying;
    }
    /// <summary>
    /// Reset to zero near the end of every FixedUpdate and incremented by GetWheelGroundMaterial
    /// once per grounded wheel, so readers see the count from the last completed step.
    /// </summary>
    private int m_GroundedWheelCount;
    // Controller
    #region CONTROLLER_VARIABLES
    [HeaderAttribute("-- TEKERLER --")]
    [SerializeField]
    private Wheel[] wheels = new Wheel[4];
    public int groundedWheelCount { get { return m_GroundedWheelCount; } }
    /// <summary>
    /// Replaced in OnEnable and SetVehicleSpec by the number of motorCurve keys, so a curve with 4
    /// keys gives gears 0 to 3.
    /// </summary>
    private int m_GearCount = 5;
    [HeaderAttribute("-- MOTOR --")]
    private float maxSteerAngle = 45;
    [SerializeField]
    private float steerFrenLimit = 15;
    [SerializeField]
    private float easyCtrlSteerAngle = 30;
    [SerializeField]
    private float proCtrlSteerAngle = 45;
    /// <summary>
    /// Split over wheelCount (4, or 2 while the pro handbrake is held), then scaled by the motor
    /// curve, accel and hizKesOran.
    /// </summary>
    public float maxTorque = 4000;
    /// <summary>
    /// In km/h: FixedUpdate clamps velocity above it and divides currentSpeedKMH by it to get
    /// curveSpeed.
    /// </summary>
    public float maxSpeed = 150;
    /// <summary>
    /// Evaluated at the speed fraction to give a torque factor; the time of each key also serves as
    /// the threshold of one gear.
    /// </summary>
    public AnimationCurve motorCurve = AnimationCurve.Linear(0, 0, 1, 1);
    [HeaderAttribute("-- TERS GIDIS--")]
    [SerializeField]
    private float reverseTopSpeed = 40;
    [SerializeField]
    private float reverseTorque = 2000;
    [SerializeField]
    private float reverseSteerAngle = 25;
    [HeaderAttribute("-- FREN GUCU --")]
    [SerializeField]
    private float footbrakeTorque = 6000;
    [HeaderAttribute("-- EL FRENI --")]
    [SerializeField]
    private float handbrakeTorque = 5000;
    [SerializeField]
    private float maxExtremumVal = 0.6f;
    [TooltipAttribute("Buyuk deger max degere cabuk ulastirir")]
    [SerializeField]
    private float extremumDamp = 2;
    [TooltipAttribute("Buyuk deger arabayi daha hizli durdurur")]
    [HeaderAttribute("-- VITES --")]
    [SerializeField]
    private float downForce = 200;
    [SerializeField]
    private AnimationCurve steerCurve;
    [HeaderAttribute("-- BOSTAYKEN YAVASLAMA --")]
    [SerializeField]
    private AnimationCurve idleCurve = AnimationCurve.Linear(0, 0, 1, 1);
    [HeaderAttribute("-- DRIFT SINIRI --")]
    [SerializeField]
    private float driftLimit = 1.8f;
    [SerializeField]
    private float hizGostergeCarpani = 1.5f;
    [HideInInspector]
    public VehicleLevelSpec vehicleLevelSpec;
    /// <summary>
    /// At 20 m/s: 72 km/h times 1.5 gives 108 after flooring.
    /// </summary>
    public float visualSpeed { get { return Mathf.Floor(Mathf.Abs(currentSpeedKMH) * hizGostergeCarpani); } }
    public bool turnOnStopLight { get { return !handbrakePressed && isVehicleBraking; } }
    /// <summary>
    /// Its local position becomes the Rigidbody's centre of mass in OnEnable, so it must be
    /// assigned or OnEnable throws.
    /// </summary>
    public Transform com;
    [SerializeField]
    private Transform gearUpPos;
    /// <summary>
    /// Index of the motor curve key whose time the speed fraction has passed; set to -1 while
    /// reversing with the footbrake held.
    /// </summary>
    private int m_GearNum;
    public int gearNum { get { return m_GearNum; } }
    public int gearCount { get { return m_GearCount; } }
    private Keyframe[] m_GearFrames;
    public Keyframe[] gearFrames { get { return m_GearFrames; } }
    /// <summary>
    /// Fraction of maxSpeed recomputed each step; after an upshift above gear 1 it is set to 0 for
    /// the rest of that step, so torque is evaluated at the start of the curve.
    /// </summary>
    private float m_CurveSpeed;
    public float curveSpeed { get { return m_CurveSpeed; } }
    /// <summary>
    /// Rigidbody speed in m/s times 3.6.
    /// </summary>
    public float currentSpeedKMH { get { return currentVelocityMagnitude * 3.6f; } }
    public float currentSpeedMPH { get { return currentVelocityMagnitude * 2.23693629f; } }
    private bool m_FootbrakePressed;
    /// <summary>
    /// True when the footbrake axis is negative or the flag is set, but an input lock overrides
    /// both.
    /// </summary>
    public bool footbrakePressed { get { return (footbrake < 0 || m_FootbrakePressed) && !m_InputsLocked; } set { m_FootbrakePressed = value; } }
    [SerializeField]
    private bool m_GasPressed;
    /// <summary>
    /// A throttle lock blocks gas in every case; an input lock blocks it only when autoStart is
    /// off, which lets StartAuto lock inputs yet keep driving.
    /// </summary>
    public bool gasPressed { get { return (accel > 0 || m_GasPressed) && !throttleLocked && (autoStart || !m_InputsLocked); } set { m_GasPressed = value; } }
    private bool m_HandbrakePressed;
    public bool handbrakePressed { get { return (handbrake > 0 || m_HandbrakePressed) && !m_InputsLocked; } set { m_HandbrakePressed = value; } }
    /// <summary>
    /// Ignores the handbrake, so a car coasting with the handbrake held still counts as idle.
    /// </summary>
    public bool isIdle { get { return !gasPressed && !footbrakePressed; } }
    /// <summary>
    /// Local forward velocity below -0.1 m/s; a slower backward drift does not count as reversing.
    /// </summary>
    public bool isReversing { get { return m_Transform.InverseTransformDirection(m_Rigidbody.velocity).z < -0.1f; } }
    private Rigidbody m_Rigidbody;
    private Transform m_Transform;
    private WheelData[] m_WheelData;
    private PhysicMaterial m_LastImpactedMaterial;
    public float steering { get { return steer; } set { steer = value; } }
    public Vector3 currentVelocity { get { return m_Rigidbody.velocity; } }
    public float currentVelocityMagnitude { get { return Mathf.Sqrt(currentVelocity.sqrMagnitude); } }
    public Rigidbody cachedRigidbody { get { return m_Rigidbody; } }
    public Transform cachedTransform { get { return m_Transform; } }
    public WheelData[] wheelData { get { return m_WheelData; } }
    public PhysicMaterial lastImpactedMaterial { get { return m_LastImpactedMaterial; } }

    /// <summary>
    /// While true FixedUpdate pulls velocity toward zero and zeroes torque until speed falls below
    /// 1.3 m/s, then sets stopVehicle.
    /// </summary>
    public bool slowDown;
    /// <summary>
    /// Zeroes velocity after the torque logic each step; cleared by FixedUpdate whenever slowDown
    /// is false.
    /// </summary>
    private bool stopVehicle;
    private float slowDownSpeed = 45;
    [SerializeField]
    private bool m_InputsLocked;
    [SerializeField]
    private bool m_ThrottleLocked = true;
    public bool autoStart;
    /// <summary>
    /// Divisor for maxTorque; 2 while the pro handbrake is held, doubling each driven wheel's
    /// share.
    /// </summary>
    private int wheelCount = 4;
    /// <summary>
    /// 3 while the pro handbrake is held and applied to front wheels 0 and 1 only.
    /// </summary>
    private float maxTorqueMultiplier = 1;
    public bool specsSetted;
    /// <summary>
    /// Gates the one-off backward push when reversing starts; set true by forward braking and
    /// idling, false once the push is given or gas is pressed.
    /// </summary>
    private bool firstPress = true;
    public bool throttleLocked { get { return m_ThrottleLocked; } }

    /// <summary>
    /// Torque scale; reset to 1 each step in pro control and taken from steerCurve in easy control.
    /// </summary>
    private float hizKesOran = 1;
    public void LockThrottle(bool _throttleLocked)
    {
        m_ThrottleLocked = _throttleLocked;
    }
    /// <summary>
    /// The throttle locks only when slowing down and a lock is requested, so calling with _slowDown
    /// false always unlocks it.
    /// </summary>
    public void SlowDownCar(bool _slowDown, bool _lockThrottle = true, float _slowDownSpeed = 45)
    {
        slowDownSpeed = _slowDownSpeed;
        slowDown = _slowDown;
        LockThrottle(slowDown && _lockThrottle);
    }
    public void StopVehicle(bool stop)
    {
        stopVehicle = stop;
    }

    public void LockInputs(bool locked)
    {
        m_InputsLocked = locked;
    }
    /// <summary>
    /// Clears any slowdown (which also unlocks the throttle), then sets autoStart and the input
    /// lock to the same flag. When auto start is turned off outside the auto-throttle modes the gas
    /// flag is cleared so the car does not keep driving.
    /// </summary>
    public void StartAuto(bool m_autoStart)
    {
        SlowDownCar(false);
        autoStart = m_autoStart;
        LockInputs(m_autoStart);
        if (!m_autoStart && (control != Control.TiltAuto && control != Control.SemiAuto))
        {
            gasPressed = false;
        }
    }
    /// <summary>
    /// Gear keyframes and gear count are rebuilt from the new curve, so gearNum indexes the spec's
    /// keys from the next step on.
    /// </summary>
    public void SetVehicleSpec(VehicleLevelSpec spec)
    {
        motorCurve = spec.motorCurve;
        m_GearFrames = motorCurve.keys;
        m_GearCount = motorCurve.length;
        maxSpeed = spec.maxSpeed;
        driftLimit = spec.driftLimit;
        maxExtremumVal = spec.extremumVal;
        extremumDamp = spec.extremumDamp;
        hizGostergeCarpani = spec.speedMultiplier;
        vehicleLevelSpec = spec;
        specsSetted = true;
    }
    // Drift

    [SerializeField]
    private float newExtremumVal;
    /// <summary>
    /// Extremum read from wheel 0 in OnEnable; the baseline that the handbrake logic returns to.
    /// </summary>
    private float orgExtremumVal;
    /// <summary>
    /// Records that the pro handbrake was already held last step, so the friction jump and
    /// downforce happen once per press.
    /// </summary>
    private bool brakePressed;
    /// <summary>
    /// Time the handbrake press started; 0.5 s later the front friction eases back toward its
    /// baseline.
    /// </summary>
    private float lastDrift;
    private WheelFrictionCurve frontFriction;
    private float wheelTorque;
    [HideInInspector]
    public float steerAngle;
    [HideInInspector]
    public int prevGearNum;
    private bool gearUp;
    private bool gearDown;
    private float lerpedTorque;
    private float reverseTorquePerWheel;
    private float vel;
    private int speedText;
    private float lastButtonPressTime;

    public float speedMeterVal { get { return _speedMeterVal; } }
    private float _speedMeterVal;
    /// <summary>
    /// Drift state is refreshed at the end of each FixedUpdate from the summed sideways slip.
    /// </summary>
    private bool m_IsDrifting;
    private float m_DriftAmount;
    /// <summary>
    /// Set by hitting an offroad or car layer object and cleared when that contact ends.
    /// </summary>
    private bool m_DriftFailed;

    public bool isDrifting { get { return m_IsDrifting; } }
    public float driftAmount { get { return m_DriftAmount; } }
    public bool driftFailed { get { return m_DriftFailed; } }
    #endregion

    #region EMISSIONS
    private float m_avgRPM;
    public float avgRPM { get { return m_avgRPM; } }
    #endregion

    // Initial dynamics
    private float referenceDownforce;
    private bool kolayKontrol;
    private float steerVel;
    #region INITIALIZATION
    /// <summary>
    /// Returns SemiAuto when there is no GameManager. Each read also turns the gyro and sensor
    /// compensation on or off to match the tilt option, touching them only when they differ.
    /// </summary>
    private Control control
    {
        get
        {
            if (GameManager.Instance == null) return Control.SemiAuto;
            bool tiltActive = GameManager.Instance.options.TiltActive();
            if (tiltActive != Input.gyro.enabled)
            {
                Input.gyro.enabled = tiltActive;
                Input.compensateSensors = tiltActive;
            }
            return GameManager.Instance.options.ctrl;
        }
    }
    /// <summary>
    /// Inverted option with a floor: an option of 0.3 gives 0.7, an option of 1 gives 0.1. It
    /// scales the SmoothDamp time, so a higher option steers faster.
    /// </summary>
    private float steeringSens { get { return GameManager.Instance == null ? 0.7f : Mathf.Max(0.1f, 1 - GameManager.Instance.options.steeringSens); } }
    /// <summary>
    /// Option times 2.5 with a floor of 0.2; an option of 0.4 gives 1.0.
    /// </summary>
    private float tiltSens { get { return GameManager.Instance == null ? 1 : Mathf.Max(0.2f, GameManager.Instance.options.tiltSens * 2.5f); } }
    /// <summary>
    /// True for TiltAuto and SemiAuto, where touch input holds the throttle fully open.
    /// </summary>
    private bool autoThrottle { get { return GameManager.Instance == null ? false : (GameManager.Instance.options.ctrl == Control.TiltAuto || GameManager.Instance.options.ctrl == Control.SemiAuto); } }

    private enum Platform
    {
        Mobile,
        PC
    }

    // Mobile
    private bool touchHandbrake;
    /// <summary>
    /// Set by the touch UI methods below and read only on mobile.
    /// </summary>
    private bool touchAccel;
    private bool touchFootbrake;
    private bool touchSteerLeft;
    private bool touchSteerRight;

    /// <summary>
    /// Normalised inputs after clamping: accel 0 to 1, steer -1 to 1, footbrake -1 to 0 with
    /// negative meaning braking, handbrake 0 to 1.
    /// </summary>
    private float accel;
    private float handbrake;
    private float steer;
    private float footbrake;
    public void Handbrake(bool pressed) { touchHandbrake = pressed; }
    public void MoveForward(bool pressed) { touchAccel = pressed; }
    public void MoveBackward(bool pressed) { touchFootbrake = pressed; }
    public void SteerLeft(bool pressed) { touchSteerLeft = pressed; }
    public void SteerRight(bool pressed) { touchSteerRight = pressed; }
    private Platform currentPlatform;
    /// <summary>
    /// Signed sum, not an average, of sideways slip over grounded wheels; opposite slips cancel.
    /// </summary>
    private float avgSlip;
    /// <summary>
    /// Drives the stop light; true while braking forward or braking a backward roll with gas.
    /// </summary>
    private bool isVehicleBraking;
    private float steeringTime;
    private bool moveToWaypoint;
    private bool geriIvmelenme;
    /// <summary>
    /// Copied from Time.deltaTime at the start of FixedUpdate, where Unity returns the fixed step.
    /// </summary>
    private float deltaTime;
    public float steeringInput { get { return steer; } }
    /// <summary>
    /// The first two frames use 0.02 s; later frames use the unscaled delta capped at
    /// Time.maximumDeltaTime.
    /// </summary>
    private float unscaledDeltaTime
    {
        get
        {
            return Time.frameCount <= 2 ? 0.02f : Mathf.Min(Time.unscaledDeltaTime, Time.maximumDeltaTime);
        }
    }
    /// <summary>
    /// Builds one WheelData per wheel. A missing WheelCollider logs, disables the component and
    /// returns early, leaving later entries null. referenceDownforce is the weight share per wheel:
    /// 1200 kg at 9.81 m/s² over 4 wheels gives 2943 N. The Rigidbody must be cached before this
    /// runs.
    /// </summary>
    private void SetWheelsData()
    {
        m_WheelData = new WheelData[wheels.Length];
        for (var i = 0; i < m_WheelData.Length; i++)
        {
            var wheel = wheels[i];
            var wd = new WheelData();
            if (wheel.wheelCollider == null)
            {
                Debug.LogError("A WheelCollider is missing in the list of wheels for this vehicle: " + gameObject.name);
                enabled = false;
                return;
            }
            wd.collider = wheel.wheelCollider;
            wd.transform = wheel.wheelCollider.transform;
            wd.wheel = wheel;
            m_WheelData[i] = wd;
        }
        m_LastImpactedMaterial = new PhysicMaterial();
        referenceDownforce = (m_Rigidbody.mass * Physics.gravity.magnitude) / m_WheelData.Length;
    }
    /// <summary>
    /// Order matters: the Rigidbody and transform are cached before SetWheelsData uses them, and
    /// the base friction is read from wheel 0. isPlayer comes from the tag, so only tagged vehicles
    /// read platform input.
    /// </summary>
    void OnEnable()
    {
        m_Transform = transform;
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.centerOfMass = com.localPosition;
        orgExtremumVal = wheels[0].wheelCollider.sidewaysFriction.extremumValue;
        newExtremumVal = orgExtremumVal;
        frontFriction = wheels[0].wheelCollider.sidewaysFriction;
        reverseTorquePerWheel = reverseTorque / 4;
        m_GearFrames = motorCurve.keys;
        m_GearCount = motorCurve.length;
        groundMaterialManager = FindObjectOfType<GroundMaterialManager>();
        SetWheelsData();
        slowDown = false;
        m_ThrottleLocked = false;
        currentPlatform = (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) ?
            Platform.Mobile : Platform.PC;
        vehicleVisualsFX = GetComponent<VehicleVisualsFX>();
        vehicleAudioController = GetComponent<VehicleAudioController>();
        isPlayer = gameObject.tag.Equals(Tags.player);
    }
    #endregion

    // Controls
    #region CONTROL
    private void PlatformInputs(Platform platform)
    {
        if (platform.Equals(Platform.PC))
        {
            // In the auto modes any non-negative axis value (Unity's Sign of 0 is 1) gives full
            // throttle; a negative value stays in accel so it can become footbrake. In other modes
            // accel is not read here and keeps its last value.
            if (control == Control.SemiAuto || control == Control.TiltAuto)
            {
                var throttle = Input.GetAxis(InputNames.throttleInput);
                if (Mathf.Sign(throttle) != -1) accel = 1f; else accel = throttle;
            }
            steer = Input.GetAxis(InputNames.steerInput);
            steer = Mathf.Clamp(steer, -1, 1);
            // Must come before accel is clamped: an axis of -0.6 gives footbrake -0.6 and then
            // accel 0.
            footbrake = accel < 0 ? accel : 0;
            footbrake = Mathf.Clamp(footbrake, -1, 0);
            accel = Mathf.Clamp01(accel);
            handbrake = Input.GetKey(KeyCode.Space) ? 1 : 0;
        }
        else if (platform.Equals(Platform.Mobile))
        {
            // Touch state maps straight to full-scale values.
            handbrake = touchHandbrake ? 1 : 0;
            footbrake = touchFootbrake ? -1f : 0;
            if (autoThrottle) {
                accel = 1;
            } else {
                accel = touchAccel ? 1 : 0;
            }
            // Tilt steering uses the low-pass filtered x tilt, scaled by frame time, tiltSens and
            // 100: x 0.2 at 0.02 s and tiltSens 1 gives 0.4, before the final clamp.
            if (control.Equals(Control.TiltAuto))
            {
                // Accelerometers
                Vector3 accelerometerRaw = LowPassFilterAccelerometer();

                // read in analog value and account for acceleration of device
                Vector3 raw = new Vector3(accelerometerRaw.x, 0, 0);

                // Normalize the value.  
                if (raw.sqrMagnitude > 1)
                    raw.Normalize();

                // account for framerate
                raw *= Time.deltaTime * tiltSens * 100.0f;
                steer = raw.x;
            }
            else
            {
                // With no steer button held the wheel returns to centre, with a smoothing time of
                // seven frame times.
                if (!touchSteerLeft && !touchSteerRight)
                {
                    steer = Mathf.SmoothDamp(steer, 0, ref steerVel, Time.deltaTime * 7);
                }
                // Both buttons held run both damps; the right one runs last, so steering drifts
                // right.
                if (touchSteerLeft)
                {
                    steer = Mathf.SmoothDamp(steer, -1, ref steerVel, Time.deltaTime * 25 * steeringSens);
                }
                if (touchSteerRight)
                {
                    steer = Mathf.SmoothDamp(steer, 1, ref steerVel, Time.deltaTime * 25 * steeringSens);
                }
            }
        }
        // Final clamp shared by both platforms.
        accel = Mathf.Clamp01(accel);
        steer = Mathf.Clamp(steer, -1, 1);
        footbrake = Mathf.Clamp(footbrake, -1, 0);
        handbrake = Mathf.Clamp01(handbrake);
    }

    /// <summary>
    /// Pausing zeroes velocity and clears the pressed flags, but raw axis and touch inputs can
    /// still make the getters true. Audio is told about both pausing and resuming.
    /// </summary>
    public void Pause(bool setPaused = true)
    {
        if (setPaused)
        {
            m_Rigidbody.velocity = Vector3.zero;
            m_Rigidbody.angularVelocity = Vector3.zero;
            gasPressed = false;
            footbrakePressed = false;
            handbrakePressed = false;
        }
        if (vehicleAudioController)
        {
            vehicleAudioController.PauseFMOD(setPaused);
        }
    }

    public void Move(float aiSteer, float aiAccel, float aiFootbrake, float aiHandbrake)
    {
        // AI and replay input are ignored in replay mode. As with the player's input, a negative
        // footbrake value brakes and a positive one is taken as 0.
        if (playMode.Equals(PlayMode.Playing))
        {
            // Shares steerVel with touch steering and smooths over seven frame times, so AI
            // steering changes are not applied at once.
            steer = Mathf.SmoothDamp(steer, aiSteer, ref steerVel, Time.deltaTime * 7);
            accel = aiAccel < 0 ? 0 : aiAccel;
            footbrake = aiFootbrake < 0 ? aiFootbrake : 0;
            handbrake = aiHandbrake;

            accel = Mathf.Clamp01(accel);
            steer = Mathf.Clamp(steer, -1, 1);
            footbrake = Mathf.Clamp(footbrake, -1, 0);
            handbrake = Mathf.Clamp01(handbrake);
        }
    }

    /// <summary>
    /// Steers at 0.8 toward the side of the target waypoint, taken from the sign of its angle in
    /// local space. The current accel is also passed as the footbrake; because it is never
    /// negative, Move turns it into no braking. The local steer hides the field, which only changes
    /// through Move.
    /// </summary>
    public void MoveToWaypoint(int startInd, WaypointTrigger[] waypoints)
    {
        moveToWaypoint = true;
        var currPos = waypoints[startInd].transform.position;
        var localTarget = m_Transform.InverseTransformPoint(currPos);
        var angle = Mathf.Atan2(localTarget.x, localTarget.z) * Mathf.Rad2Deg;
        var steer = Mathf.Sign(angle) * 0.8f;
        Move(steer, accel, accel, handbrake);
    }
    /// <summary>
    /// After the mode-specific update, copies wheel 0's sideways friction with the new extremum
    /// onto both front wheels. Called once per FixedUpdate, before torque is assigned.
    /// </summary>
    public void HandbrakeControl()
    {
        if (kolayKontrol)
        {
            EasyHandbrake();
        }
        else
        {
            ProHandbrake();
        }
        frontFriction = wheels[0].wheelCollider.sidewaysFriction;
        frontFriction.extremumValue = newExtremumVal;
        wheels[0].wheelCollider.sidewaysFriction = wheels[1].wheelCollider.sidewaysFriction = frontFriction;
    }
    /// <summary>
    /// Ignores the handbrake button: front friction follows steering. With maxExtremumVal 0.6, full
    /// steer targets 0.6, while steer 0.2 gives 0.12, which the clamp raises to orgExtremumVal if
    /// that is larger. The friction rises at extremumDamp and falls 2.5 times faster.
    /// </summary>
    private void EasyHandbrake()
    {
        if (!isReversing)
        {
            var handbrakeRate = maxExtremumVal * Mathf.Abs(steer);
            handbrakeRate = Mathf.Clamp(handbrakeRate, orgExtremumVal, maxExtremumVal);
            if (handbrakeRate > orgExtremumVal)
            {
                newExtremumVal = Mathf.Lerp(newExtremumVal, handbrakeRate, deltaTime * extremumDamp);
            }
            else
            {
                newExtremumVal = Mathf.Lerp(newExtremumVal, handbrakeRate, deltaTime * extremumDamp * 2.5f);
            }
        }
        else
        {
            // Rolling backward restores normal torque split and base friction.
            maxTorqueMultiplier = 1;
            wheelCount = 4;
            newExtremumVal = orgExtremumVal;
        }
    }
    /// <summary>
    /// While held, rear wheels brake and the front wheels take the drive. With maxTorque 4000 and
    /// full accel and curve, the front wheels get 4000/2·3 = 6000 each instead of 1000. Releasing
    /// clears the braking flags but leaves rear brakeTorque, which the gas and idle branches of
    /// FixedUpdate zero.
    /// </summary>
    private void ProHandbrake()
    {
        if (handbrakePressed)
        {
            lastButtonPressTime = Time.time;
            maxTorqueMultiplier = 3;
            wheelCount = 2;
            // First step of a press: friction jumps to the maximum and a downforce kick is
            // applied.
            if (!brakePressed)
            {
                brakePressed = true;
                newExtremumVal = maxExtremumVal;
                lastDrift = Time.time;
                AddDownForce();
            }
            else if (Time.time - 0.5f > lastDrift)
            {
                newExtremumVal = Mathf.Lerp(newExtremumVal, orgExtremumVal, deltaTime * extremumDamp);
            }
            wheels[2].wheelCollider.brakeTorque = wheels[3].wheelCollider.brakeTorque = handbrakeTorque;
            wheelData[2].isBraking = wheelData[3].isBraking = true;
        }
        else
        {
            wheelData[2].isBraking = wheelData[3].isBraking = false;
            maxTorqueMultiplier = 1;
            wheelCount = 4;
            brakePressed = false;
            newExtremumVal = orgExtremumVal;
        }
    }
    /// <summary>
    /// Set by OnCollisionStay, cleared on exit and consumed by the footbrake branch.
    /// </summary>
    [SerializeField]
    private bool hasCollision;
    [HideInInspector]
    public Vector3 lowPassValue;
    /// <summary>
    /// Set in Start to (1/60)/1, so each filtered reading moves about 1.7% toward the new
    /// accelerometer value.
    /// </summary>
    float LowPassFilterFactor;
    float AccelerometerUpdateInterval = 1.0f / 60.0f;
    float LowPassKernelWidthInSeconds = 1.0f;
    /// <summary>
    /// Runs the step in order: settings, wheel meshes, input, speed cap, steering, gear, handbrake
    /// friction, torque by input case, slowdown and stop, then per-wheel ground sampling.
    /// </summary>
    void FixedUpdate()
    {
        // ------CONFIG---------
        kolayKontrol = GameManager.Instance != null && GameManager.Instance.options.ctrlType == ControlType.Easy;
        // Settings are re-read every step; without a GameManager pro control is used.
        if (!kolayKontrol)
        {
            maxSteerAngle = proCtrlSteerAngle;
            hizKesOran = 1f;
        }
        else
        {
            maxSteerAngle = easyCtrlSteerAngle;
        }
        deltaTime = Time.deltaTime;
        // At 75 km/h with maxSpeed 150 this is 0.5.
        m_CurveSpeed = currentSpeedKMH / maxSpeed;
        // Hard-coded to four wheels, unlike the wheel data pass.
        for (var i = 0; i < 4; i++)
        {
            Quaternion quat;
            Vector3 position;
            wheels[i].wheelCollider.GetWorldPose(out position, out quat);
            wheels[i].wheelMeshTransform.position = position;
            wheels[i].wheelMeshTransform.rotation = quat;
        }

        // Player input is read only when playing, for the player, without auto start; otherwise
        // the values set through Move stay in place.
        if (!autoStart && playMode.Equals(PlayMode.Playing) && isPlayer)
        {
            PlatformInputs(currentPlatform);
        }

        // Caps speed while keeping direction: maxSpeed 150 gives 41.67 m/s.
        if (currentSpeedKMH > maxSpeed)
        {
            m_Rigidbody.velocity = (maxSpeed / 3.6f) * m_Rigidbody.velocity.normalized;
        }

        // Pro control narrows steering with speed down to a floor of 0.43: at 45 degrees and
        // curveSpeed 0.8 the factor 0.2 is raised to 0.43, giving 19.35 degrees at full steer.
        // Easy control keeps the full angle.
        float hizOrani = 1;
        if (!kolayKontrol)
        {
            hizOrani = (1 - curveSpeed);
        }
        if (hizOrani < 0.43f)
            hizOrani = 0.43f;
        steerAngle = steer * maxSteerAngle * hizOrani;
        if (isReversing)
        {
            steerAngle = steer * reverseSteerAngle;
        }
        wheels[0].wheelCollider.steerAngle = steerAngle;
        wheels[1].wheelCollider.steerAngle = steerAngle;

        if (!isReversing)
        {
            // Scans from the highest key down and takes the first key whose time the speed
            // fraction has reached: with key times 0, 0.2, 0.4, 0.6, 0.8 and a fraction of 0.5 it
            // picks gear 2. gearUp and gearDown compare the gear being left with the one before
            // it.
            for (int i = m_GearCount - 1; i >= 0; i--)
            {
                if (m_CurveSpeed >= m_GearFrames[i].time)
                {
                    if (m_GearNum == i) break;
                    gearUp = m_GearNum > prevGearNum;
                    gearDown = m_GearNum < prevGearNum;
                    prevGearNum = m_GearNum;
                    m_GearNum = i;
                    break;
                }
            }

            // An upshift into gear 2 or higher restarts the torque curve for this step and presses
            // the car down.
            if (gearUp && !handbrakePressed)
            {
                gearUp = false;
                if (m_GearNum > 1)
                {
                    m_CurveSpeed = 0;
                    AddDownForce();
                }
            }
            if (gearDown)
            {
                gearDown = false;
            }
        }
        else
        {
            // Gear -1 marks reversing under the footbrake.
            if (footbrakePressed)
                m_GearNum = -1;
        }
        HandbrakeControl();

        if (footbrakePressed)
        {
            // Braking while touching something above 1 m/s adds one extra velocity pull.
            if (hasCollision)
            {
                hasCollision = false;
                if (!isReversing && currentVelocityMagnitude > 1)
                {
                    m_Rigidbody.velocity = Vector3.Lerp(m_Rigidbody.velocity, Vector3.zero, idleCurve.Evaluate(Time.deltaTime) * 3);
                }
            }
            if (!isReversing)
            {
                // Above 0.5 m/s forward the footbrake brakes, with a quarter of footbrakeTorque
                // per wheel, and re-arms the reverse push.
                if (currentVelocityMagnitude > (0.5f))
                {
                    isVehicleBraking = true;
                    m_Rigidbody.velocity = Vector3.Lerp(m_Rigidbody.velocity, Vector3.zero, idleCurve.Evaluate(Time.deltaTime) * 3);
                    firstPress = true;
                    for (int i = 0; i < 4; i++)
                    {
                        wheelData[i].isBraking = true;
                        wheels[i].wheelCollider.motorTorque = 0f;
                        wheels[i].wheelCollider.brakeTorque = footbrakeTorque / 4;
                    }
                }
                else
                {
                    // Below 0.5 m/s the footbrake starts reversing: a backward force of mass times
                    // 60 and motor torque footbrake times reverseTorquePerWheel, so -1 with
                    // reverseTorque 2000 gives -500 per wheel.
                    if (!throttleLocked)
                    {
                        firstPress = false;
                        m_Rigidbody.AddForce(m_Transform.forward * m_Rigidbody.mass * -60);
                        for (int i = 0; i < 4; i++)
                        {
                            wheels[i].wheelCollider.motorTorque = footbrake * reverseTorquePerWheel;
                            wheels[i].wheelCollider.brakeTorque = 0f;
                            wheelData[i].isBraking = false;
                        }
                    }
                }
            }
            else
            {
                isVehicleBraking = false;
                if (!throttleLocked)
                {
                    // Already rolling backward, the push is given only once per firstPress.
                    if (firstPress)
                    {
                        firstPress = false;
                        m_Rigidbody.AddForce(m_Transform.forward * m_Rigidbody.mass * -60);
                    }
                    for (int i = 0; i < 4; i++)
                    {
                        wheels[i].wheelCollider.motorTorque = footbrake * reverseTorquePerWheel;
                        wheels[i].wheelCollider.brakeTorque = 0f;
                        wheelData[i].isBraking = false;
                    }
                }
            }
        }

        else if (gasPressed)
        {
            firstPress = false;
            // Gas while rolling backward brakes with the full footbrakeTorque per wheel and pulls
            // velocity toward zero.
            if (isReversing && !handbrakePressed)
            {
                isVehicleBraking = true;
                for (int i = 0; i < 4; i++)
                {
                    wheels[i].wheelCollider.motorTorque = 0;
                    wheels[i].wheelCollider.brakeTorque = footbrakeTorque;
                    wheelData[i].isBraking = true;
                }
                m_Rigidbody.velocity = Vector3.Lerp(m_Rigidbody.velocity, Vector3.zero, idleCurve.Evaluate(deltaTime) * 3);
            }
            else if (!isReversing)
            {
                // Easy control cuts torque by the steer curve except below steerFrenLimit.
                if (kolayKontrol)
                {
                    hizKesOran = steerCurve.Evaluate(Mathf.Abs(steer));
                    if (currentVelocityMagnitude < steerFrenLimit)
                    {
                        hizKesOran = 1;
                    }
                }
                // Forward Traction
                isVehicleBraking = false;
                float curveEval = motorCurve.Evaluate(m_CurveSpeed);
                // With maxTorque 4000, wheelCount 4, curve 0.8, accel 1 and hizKesOran 1 each
                // wheel gets 800.
                wheelTorque = ((maxTorque / wheelCount) * curveEval) * accel * hizKesOran;
                for (int i = 0; i < 4; i++)
                {
                    // With the handbrake held the rear wheels get no drive and keep the brake
                    // torque set by ProHandbrake.
                    if (i == 2 || i == 3)
                    {
                        if (!handbrakePressed)
                        {
                            wheels[i].wheelCollider.motorTorque = wheelTorque;
                            wheels[i].wheelCollider.brakeTorque = 0;
                            wheelData[i].isBraking = false;
                        }
                        else
                        {
                            wheels[i].wheelCollider.motorTorque = 0f;
                        }
                    }
                    else
                    {
                        wheels[i].wheelCollider.motorTorque = wheelTorque * maxTorqueMultiplier;
                        wheels[i].wheelCollider.brakeTorque = 0;
                        wheelData[i].isBraking = false;
                    }
                }
            }
        }

        else if (isIdle)
        {
            // Coasting: torque and brakes are released, except rear brakes while the handbrake is
            // held.
            firstPress = true;
            isVehicleBraking = false;
            for (int i = 0; i < 4; i++)
            {
                if (i == 2 || i == 3)
                {
                    if (!handbrakePressed)
                    {
                        wheels[i].wheelCollider.brakeTorque = 0f;
                        wheels[i].wheelCollider.motorTorque = 0f;
                        wheelData[i].isBraking = false;
                    }
                }
                else
                {
                    wheelData[i].isBraking = false;
                    wheels[i].wheelCollider.brakeTorque = 0f;
                }
                wheels[i].wheelCollider.motorTorque = 0f;
                // Sits inside the wheel loop, so the pull toward zero is applied four times per
                // step, and only 0.2 s after the last handbrake press.
                if (!handbrakePressed && Time.time - 0.2f > lastButtonPressTime)
                    m_Rigidbody.velocity = Vector3.Lerp(m_Rigidbody.velocity, Vector3.zero, idleCurve.Evaluate(deltaTime));
            }
        }
        if (stopVehicle)
        {
            m_Rigidbody.velocity = Vector3.zero;
        }



        // slowDownSpeed 45 scales the idle-curve fraction; once below 1.3 m/s stopVehicle zeroes
        // velocity from the next step.
        if (slowDown)
        {
            m_Rigidbody.velocity = Vector3.Lerp(m_Rigidbody.velocity, Vector3.zero, idleCurve.Evaluate(Time.deltaTime) * slowDownSpeed);
            for (int i = 0; i < 4; i++)
            {
                wheelData[i].isBraking = false;
                wheels[i].wheelCollider.motorTorque = 0;
                wheels[i].wheelCollider.brakeTorque = 0;
            }
            if (Mathf.Abs(currentVelocityMagnitude) < 1.3f)
            {
                StopVehicle(true);
            }
        }
        else
        {
            StopVehicle(false);
        }

        m_GroundedWheelCount = 0;
        avgSlip = 0;
        // ComputeTireVelocity needs the hit from GetWheelHit, and ComputeExtendedTireData runs
        // before ComputeTireSlip, so its combined slip uses the previous step's tire slip.
        foreach (var wd in m_WheelData)
        {
            // Compute the wheel velocity in ground space.
            wd.origin = wd.transform.TransformPoint(wd.collider.center);
            GetWheelHit(wd);
            ComputeTireVelocity(wd);
            GetWheelGroundMaterial(wd);

            if (computeExtendedTireData)
                ComputeExtendedTireData(wd, referenceDownforce);

            ComputeTireSlip(wd);
            if (wd.grounded)
            {
                avgSlip += wd.hit.sidewaysSlip;
            }
        }

        // Absolute value of the signed sum, so sideways slip on opposite wheels cancels.
        m_DriftAmount = Mathf.Abs(avgSlip);
        m_IsDrifting = m_DriftAmount > driftLimit;
    }
    #endregion

    #region EVENTS
    /// <summary>
    /// Zeroes motor torque only; FixedUpdate reassigns torque on its next step.
    /// </summary>
    void BreakTorque()
    {
        foreach (var wd in m_WheelData) { wd.collider.motorTorque = 0; }
    }
    void OnCollisionEnter(Collision col)
    {
        if (vehicleAudioController)
        {
            vehicleAudioController.CollisionEnter(col);
        }
        var layer = col.gameObject.layer;
        // Hitting an offroad or car layer object reports a crash and marks the drift failed until
        // contact ends.
        if (layer.Equals(Layers.offroad) || layer.Equals(Layers.car))
        {
            if (LevelManager.Instance != null) LevelManager.Instance.Crashed();
            m_DriftFailed = true;
        }
        if (layer.Equals(Layers.offroad))
        {
            // A relative speed above 20 m/s (400 squared) against offroad cuts drive torque.
            if (col.relativeVelocity.sqrMagnitude > 400)
                BreakTorque();
        }
    }

    void OnCollisionStay(Collision col)
    {
        // Set every physics step while any contact lasts; the footbrake branch reads it.
        hasCollision = true;
        if (vehicleVisualsFX)
        {
            vehicleVisualsFX.CollisionStay(col);
        }
        if (vehicleAudioController)
        {
            vehicleAudioController.CollisionStay(col);
        }
        // Vehicles that are not the player lose drive torque while touching offroad.
        if (!isPlayer)
        {
            if (col.gameObject.layer.Equals(Layers.offroad))
            {
                BreakTorque();
            }
        }
    }

    void OnCollisionExit(Collision col)
    {
        // Cleared on any exit, even if other contacts remain.
        hasCollision = false;
        if (vehicleAudioController)
        {
            vehicleAudioController.CollisionExit(col);
        }
        if (col.gameObject.layer.Equals(Layers.offroad) || col.gameObject.layer.Equals(Layers.car))
        {
            m_DriftFailed = false;
        }
    }
    #endregion

    #region SIDEWAYS_SLIP_BEGIN
    /// <summary>
    /// Sideways slip is the sideways ground velocity; forward slip is ground speed minus the wheel
    /// surface speed from last step. At 10 m/s, radius 0.5 and 18 rad/s the slip is 1;
    /// angularVelocity then becomes 20 so the wheel rolls freely next step.
    /// </summary>
    void ComputeTireSlip(WheelData wd)
    {
        if (wd.grounded)
        {
            wd.tireSlip.x = wd.localVelocity.x;
            wd.tireSlip.y = wd.localVelocity.y - wd.angularVelocity * wd.collider.radius;
            wd.angularVelocity = wd.localVelocity.y / wd.collider.radius;
        }
        else
            wd.tireSlip = Vector2.zero;
    }

    /// <summary>
    /// An airborne wheel gets a synthetic hit at full suspension travel plus radius below its
    /// centre, with no collider. The ground body's point velocity is subtracted, the normal
    /// component removed, and the rest split onto the hit's forward and sideways directions.
    /// </summary>
    void ComputeTireVelocity(WheelData wd)
    {
        if (!wd.grounded)
        {
            wd.hit.point = wd.origin - wd.transform.up * (wd.collider.suspensionDistance + wd.collider.radius);
            wd.hit.normal = wd.transform.up;
            wd.hit.collider = null;
        }

        var tireVelocity = m_Rigidbody.GetPointVelocity(wd.hit.point);
        if (wd.hit.collider != null)
        {
            var attachedBody = wd.hit.collider.attachedRigidbody;
            if (attachedBody != null)
                tireVelocity -= attachedBody.GetPointVelocity(wd.hit.point);
        }
        wd.velocity = tireVelocity - Vector3.Project(tireVelocity, wd.hit.normal);
        wd.localVelocity.y = Vector3.Dot(wd.hit.forwardDir, wd.velocity);
        wd.localVelocity.x = Vector3.Dot(wd.hit.sidewaysDir, wd.velocity);
    }

    /// <summary>
    /// Scales sideways slip by the sideways share of motion: velocity (3,4) and slip (2,1) give x =
    /// 1.2, y = 1, result 1.562. Below 0.01 m/s the plain slip magnitude is used.
    /// </summary>
    static float ComputeCombinedSlip(Vector2 localVelocity, Vector2 tireSlip)
    {
        var localVelocityMagnitude = localVelocity.magnitude;
        if (localVelocityMagnitude > 0.01f)
        {
            var x = tireSlip.x * localVelocity.x / localVelocityMagnitude;
            var y = tireSlip.y;
            return Mathf.Sqrt(x * x + y * y);
        }
        else
            return tireSlip.magnitude;
    }

    // Non-essential calculations that help with gameplay but are not vital for realistic wheel physics.
    void ComputeExtendedTireData(WheelData wd, float referenceDownforce)
    {
        // Load relative to the per-wheel weight: a 2943 N hit on a 2943 N reference gives 0.9.
        // Idle without handbrake scales it by curveSpeed times 1.7, capped at 1, so 0.3 gives
        // 0.51.
        wd.combinedTireSlip = ComputeCombinedSlip(wd.localVelocity, wd.tireSlip);

        wd.downforceRatio = (wd.hit.force * 0.9f) / referenceDownforce;
        if (isIdle && !handbrakePressed)
        {
            float speedMultiplier = curveSpeed * 1.7f;
            if (speedMultiplier > 1)
                speedMultiplier = 1;
            wd.downforceRatio *= speedMultiplier;
        }
    }

    /// <summary>
    /// GetGroundHit fills the hit and reports whether the wheel touches ground; point and normal
    /// are mirrored into rayHit.
    /// </summary>
    void GetWheelHit(WheelData wd)
    {
        wd.grounded = wd.collider.GetGroundHit(out wd.hit);
        wd.rayHit.point = wd.hit.point;
        wd.rayHit.normal = wd.hit.normal;
    }

    /// <summary>
    /// Counts grounded wheels and refreshes the ground material only for them.
    /// </summary>
    void GetWheelGroundMaterial(WheelData wd)
    {
        if (wd.grounded)
        {
            m_GroundedWheelCount++;
            UpdateGroundMaterialCached(wd.hit.collider.sharedMaterial, ref wd.lastPhysicMaterial, ref wd.groundMaterial);

        }
    }

    /// <summary>
    /// Looks up the ground material only when the collider's material changes; without a manager
    /// the ground material becomes null.
    /// </summary>
    void UpdateGroundMaterialCached(PhysicMaterial colliderMaterial, ref PhysicMaterial cachedMaterial, ref GroundMaterial groundMaterial)
    {
        if (groundMaterialManager != null)
        {
            if (colliderMaterial != cachedMaterial)
            {
                cachedMaterial = colliderMaterial;
                groundMaterial = groundMaterialManager.GetGroundMaterial(colliderMaterial);
            }
        }
        else
            groundMaterial = null;
    }

    /// <summary>
    /// Pushes down at gearUpPos in proportion to km/h; skipped during auto start.
    /// </summary>
    private void AddDownForce()
    {
        if (gearUpPos != null && !autoStart)
            m_Rigidbody.AddForceAtPosition(Vector3.up * -downForce * currentSpeedKMH, gearUpPos.position);
    }

    /// <summary>
    /// Exponential smoothing of the device acceleration by LowPassFilterFactor per call.
    /// </summary>
    private Vector3 LowPassFilterAccelerometer()
    {
        lowPassValue = Vector3.Lerp(lowPassValue, Input.acceleration, LowPassFilterFactor);
        return lowPassValue;
    }
    /// <summary>
    /// Sets the filter factor and seeds the filtered value with one reading taken with the gyro
    /// briefly enabled.
    /// </summary>
    void Start()
    {
        LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
        Input.gyro.enabled = true;
        lowPassValue = Input.acceleration;
        Input.gyro.enabled = false;
    }
    #endregion
    /// <summary>
    /// Progress shared by every ULerp call; nothing in this class resets it.
    /// </summary>
    float t;
    /// <summary>
    /// Advances t by unscaled frame time over the duration: a 0.5 s duration at 0.02 s per call
    /// adds 0.04 per call.
    /// </summary>
    float ULerp(float startVal, float endVal, float time)
    {
        float perSecond = 1.0f / time;
        float val = 0;
        if (t < 1)
        {
            t += unscaledDeltaTime * perSecond;
            val = Mathf.Lerp(startVal, endVal, t);
            return val;
        }
        else
        {
            return val;
        }
    }
}
