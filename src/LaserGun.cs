using System;
using System.Collections.Generic;
using DigitalRuby.ThunderAndLightning;
using FMOD.Studio;
using FMODUnity;
using Rewired;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public class LaserGun : Equipment
{
    public enum EToolState
    {
        Ping,
        Laser
    }

    public EToolState _toolState;

    [HeaderAttribute("Modes")]

    public LaserGunTool gun;

    public LaserPingTool ping;

    public bool _wasActive;

    public EToolState ToolState
    {
        get
        {
            return _toolState;
        }
        set
        {
            _toolState = value;
            _wasActive = false;
            gun?.Deactivate();
            ping?.Deactivate();
        }
    }

    public LaserToolBase CurrentToolMode => _toolState switch {
        EToolState.Ping => ping,
        EToolState.Laser =>gun,
        _ => null,
    };

    public LaserGunInfo laserGunInfo => (LaserGunInfo)info;

    public override void Start()
    {
        base.Start();

        ToolState = EToolState.Ping;

        if (gun != null) {
            gun.Setup(this, laserGunInfo);
            gun.Deactivate();
        } else {
#if UNITY_EDITOR
            Debug.LogError("Please set the `Gun` serialized property in Laser Gun inspector!");
#endif
        }

        if (ping != null) {
            ping.Setup(this, laserGunInfo);
            ping.Deactivate();
        } else {
#if UNITY_EDITOR
            Debug.LogError("Please setup the `Ping` serialized property in Laser Gun inspector!");
#endif
        }
    }

    public void OnPress()
    {
        if (CurrentToolMode is LaserToolBase toolMode) {
            if (toolMode.IsActiveAndSelected) {
                toolMode.OnPress();
            }
        }
    }

    public void OnRelease()
    {
        if (CurrentToolMode is LaserToolBase toolMode) {
            if (toolMode.IsActiveAndSelected) {
                toolMode.OnRelease();
            }
        }
    }

    public void OnHold()
    {
        if (CurrentToolMode is LaserToolBase toolMode) {
            if (toolMode.IsActiveAndSelected) {
                toolMode.OnHold();
            }
        }
    }

    public override void OnUpdate()
    {
        ping?.EndFinishedPings();

        if (CurrentToolMode is LaserToolBase toolMode) {

            if (toolMode.IsActiveAndSelected) {
                toolMode.OnUpdate();
            }

            if (isActive != _wasActive) {
                _wasActive = isActive;
                if (isActive) {
                    toolMode.Activate();
                } else {
                    toolMode.Deactivate();
                }
            }

        } else {
            _wasActive = false;
        }
    }

    public void SwitchModes()
    {
        SetMode(_toolState != EToolState.Laser ? EToolState.Laser : EToolState.Ping);
    }

    public void CycleTools(int direction)
    {
        int count = System.Enum.GetValues(typeof(EToolState)).Length;
        SetMode((EToolState)(((int)ToolState + (direction < 0 ? count - 1 : 1)) % count));
    }

    public void SetMode(EToolState state)
    {
        if (ToolState != state) {
            ToolState = state;
            AudioManager.TryPlayOneShot(laserGunInfo.audio.Equip, transform.position);
        }
    }

    public bool gunModeEnabled
    {
        get
        {
            return ToolState == EToolState.Laser;
        }
        set
        {
            SetMode(value ? EToolState.Laser : EToolState.Ping);
        }
    }

    public void TryShoot()
    {
        if (gun != null && gun.State != LaserGunTool.EState.Locked) {
            gun.ShootNow();
        }
    }

    public void TryPing()
    {
        if (ping != null) {
            ping.FirePing();
        }
    }
}

public abstract class LaserToolBase
{
    [SerializeField]
    public CanvasGroup _canvasGroup;

    public LaserGun tool;
    public LaserGunInfo info;
    public bool _isToolActive;

    public abstract void OnPress();
    public abstract void OnHold();
    public abstract void OnRelease();
    public abstract void OnActivate();
    public abstract void OnDeactivate();
    public abstract void OnUpdate();
    public abstract void UpdateRaycast();

    public bool isModeActive {
        get {
            if (_canvasGroup == null) {
                return false;
            } else {
                return _canvasGroup.gameObject.activeSelf;
            }
        }
        set {
            if (_canvasGroup == null) {
                return;
            }
            _canvasGroup.gameObject.SetActive(value);
        }
    }

    public bool IsActiveAndSelected {
        get {
            _isToolActive = tool != null && tool.isActive;
            if (_isToolActive) {
                return tool.CurrentToolMode == this;
            } else {
                return false;
            }
        }
    }

    public virtual void Setup(LaserGun tool, LaserGunInfo info)
    {
        this.tool = tool;
        this.info = info;
    }

    public virtual void Activate()
    {
        isModeActive = true;
        OnActivate();
    }

    public virtual void Deactivate()
    {
        isModeActive = false;
        OnDeactivate();
    }
}

[Serializable]
public class LaserGunTool : LaserToolBase
{
    public enum EState
    {
        ReadyToFire,
        OnCooldown,
        Locked
    }

    public struct ShotVFXInstance
    {
        public LineRenderer lineRenderer;
        public ParticleSystem hitParticleSystem;
        public float TimeSpawned;
        public uint shooterNetID;
        public bool hitPlayer;
    }

    [HeaderAttribute("Laser Gun")]

    [SerializeField]
    public Transform _shotOrigin;
    [SerializeField]
    public PostProcessVolume _onHitPostProcess;

    [TooltipAttribute("Will be played when the gun gets shot")]
    [SerializeField]
    public PoolableParticleSystem _shootVFX;
    [TooltipAttribute("Will be played when the gun gets locked, and stopped when it becomes unlocked")]
    [SerializeField]
    public ParticleSystem _lockIndicatorVFX;
    [TooltipAttribute("Will be bright when the gun gets shot")]
    [SerializeField]
    public Light[] _lights;

    [HeaderAttribute("Laser Gun UI")]

    [SerializeField]
    public GameObject _lockedIndicator;
    [SerializeField]
    public GameObject _defaultScreen;
    [SerializeField]
    public Image _cooldownFill;
    [SerializeField]
    public Image _lockFill;
    [SerializeField]
    public TMPro.TextMeshProUGUI _lockCountdownLabel;

    [HeaderAttribute("Laser Gun UI - Team")]

    [SerializeField]
    public GameObject _teamIndicator;
    [SerializeField]
    public Image _teamIcon;
    [SerializeField]
    public Graphic[] _teamPrimaryColourTint;
    [SerializeField]
    public Graphic[] _teamSecondaryColourTint;

    public EState _state;
    public bool _isSightTrainedOnEnemy;

    public bool _shouldShowCursorHit;
    public float _cooldownTimer;
    public float _lockTimer;
    public float _lockDuration;
    public bool _hasRaycastHit;
    public float _postProcessStartTime;
    public bool _didPressShootInput;
    public bool _isHoldingShootInput;
    public bool _wasActive;
    public float _timeActiveStateChanged;

    public RaycastHit _raycastHit;
    public RaycastHit[] _raycastHits = new RaycastHit[100];

    //Event Instances
    public EventInstance _lockAudioLoop;

    public static List<ShotVFXInstance> _shotVFXInstances = new List<ShotVFXInstance>();

    public EState State
    {
        get { return _state; }
        set {
            if (_state != value) {

                if (_lockIndicatorVFX != null) {
                    if (value == EState.Locked) {
                        _lockIndicatorVFX.Play();
                    } else {
                        _lockIndicatorVFX.Stop();
                    }
                }

                _state = value;
            }
        }
    }

    public float NormalisedCooldown => 0 == CurrentCooldownDuration ? 0.0f : (_cooldownTimer / CurrentCooldownDuration);
    public float CurrentCooldownDuration => NetworkLibrary.LocalPlayer.TeamAssignment == EMultiplayerTeam.Team_1 ? 0.65f : 0.3f;
    public bool CanFire => 0.0f >= _cooldownTimer;
    public bool IsLocked => _lockTimer > 0;
    public bool IsSightTrainedOnEnemy
    {
        get { return _isSightTrainedOnEnemy; }
        set
        {
            if (_isSightTrainedOnEnemy != value) {
                _isSightTrainedOnEnemy = value;
            }
        }
    }

    public bool ShouldShowCursorHit => _shouldShowCursorHit;

    public ref LaserGunInfo.LaserGunSettings Settings { get { return ref info.gunModeSettings; } }

    public override void Setup(LaserGun laserTool, LaserGunInfo laserGunInfo)
    {
        base.Setup(laserTool, laserGunInfo);

        if (_lockedIndicator != null)
        {
            _lockedIndicator.SetActive(false);
        }

        State = EState.ReadyToFire;
        _lockTimer = 0.0f;
        _lockDuration = 0.0f;
    }

    public override void OnActivate()
    {
    }

    public override void OnDeactivate()
    {
        ResetState();


        if (_shootVFX != null) {
            _shootVFX.gameObject.SetActive(false);
        }
        if (_lockIndicatorVFX != null) {
            _lockIndicatorVFX.gameObject.SetActive(false);
        }
        foreach (var light in _lights) {
            light.intensity = 0;
        }
    }

    public override void OnPress()
    {
        _didPressShootInput = _isHoldingShootInput = CanFire;
    }

    public override void OnHold()
    {
        // Shoot!
        if (_isHoldingShootInput) {
            ShootNow();
            _isHoldingShootInput = false;
        }

        // Gun is being aimed?
        if (IsSightTrainedOnEnemy) {

            if (_state != EState.Locked) {
                _lockTimer += Time.deltaTime;

                if (_lockTimer >= Settings.lockDuration) {
                    State = EState.Locked;
                    LockGun();
                } else {
                    _lockCountdownLabel.text = $"LOADING: {Mathf.FloorToInt(Settings.lockDuration - _lockTimer)}";
                }

            // Gun is locked, maintain the lock.
            } else {
                _lockTimer = 0.0f;
                LockGun(0.5f);
            }

        // Abort the lock.
        } else {
            _lockTimer = 0.0f;

            if (_lockDuration <= 0.0f) {
                _lockCountdownLabel.text = "";
                _lockFill.fillAmount = 0.0f;
            }
        }
    }

    public override void OnRelease()
    {
    }

    public override void OnUpdate()
    {
        float delay = 0.0f;

        if (_timeActiveStateChanged + delay >= Time.time && _isHoldingShootInput) {
            return;
        }

        // Handle cooldown.
        if (_cooldownTimer <= 0.0f) {
            State = EState.ReadyToFire;

            if (_cooldownFill != null) {
                _cooldownFill.fillAmount = 0.0f;
            }

        } else {
            State = EState.OnCooldown;
            if (_cooldownFill != null) {
                _cooldownFill.fillAmount = Mathf.Clamp01(_cooldownTimer / CurrentCooldownDuration);
            }
            _cooldownTimer -= Time.deltaTime;
        }

        // Handle lock countdown.
        if (_lockDuration <= 0.0f) {

            _lockFill.fillAmount = 0.0f;

        } else {

            _lockFill.fillAmount = 1.0f - Mathf.InverseLerp(0, Settings.lockDuration, _lockDuration);
            _lockDuration -= Time.deltaTime * 2.8f;
            State = EState.Locked;

            // Update countdown number.
            _lockCountdownLabel.text = $"LOCK: {Mathf.FloorToInt(_lockDuration)}";

            if (false == _isSightTrainedOnEnemy) {
                _isSightTrainedOnEnemy = true; // Gun has been locked.
                _lockIndicatorVFX.Play();

                var vfx = _shootVFX as PoolableParticleSystem;
                if (vfx != null) {
                    vfx.OnRelease();
                }
            }
        }

        if (_lockedIndicator != null) {
            _lockedIndicator.SetActive(_lockDuration > 0.0f);
        }

        if (_defaultScreen != null) {
            _defaultScreen.SetActive(_lockDuration <= 0.0f);
        }
    }

    public void LockGun()
    {
        LockGun(Settings.lockDuration);
    }

    public void LockGun(float duration)
    {
        _lockDuration = Mathf.Clamp(_lockDuration + duration, 0.0f, Settings.lockDuration);
    }

    public void ResetState()
    {
        State = EState.ReadyToFire;
        _cooldownTimer = 0.0f;
        _lockTimer = 0.0f;
        _lockDuration = 0.0f;
    }

    public void SetTeam(EMultiplayerTeam team)
    {
        bool hasTeamRestrictions = EMultiplayerTeam.None != team;

        if (_teamIndicator != null) {
            _teamIndicator.SetActive(hasTeamRestrictions);
        }
    }

    public void RemoveTeam()
    {
        if (_teamIndicator != null) {
            _teamIndicator.SetActive(false);
        }
    }

    public void ShootNow()
    {
        // Abort if still on cooldown.
        if (false == CanFire) {
            return;
        }

        var position = _shotOrigin.position;

        // Update raycasts
        UpdateRaycast();

        Vector3 target = _raycastHit.point;

        // DIG 2 WATER CHECKING
        if (_raycastHit.collider != null) {
            if (10.0f > Vector3.Distance(position, target)) // Shorter than 10m
            {
                if (_raycastHit.collider.gameObject.layer == World.ins.destructibleLayer) {
                    var targetDig = World.WorldToCell(target);

                    Vector3Int[] surroundingBlocks = World.ins.GetNearbyCoords(targetDig, 3);
                    foreach (Vector3Int wc in surroundingBlocks) {
                        if (DidHitWater(position, wc)) {
                            break;
                        }

                        if (DidHitWater(target, wc)) {
                            break;
                        }
                    }
                }
            }
        }

        State = EState.OnCooldown;
        _cooldownTimer = CurrentCooldownDuration;

        if (_onHitPostProcess != null) {
            _postProcessStartTime = Time.time;
        }

        // Gun Fired!
        NetworkedThirdPerson hitPlayer = _hasRaycastHit ? _raycastHit.collider.GetComponentInParent<NetworkedThirdPerson>() : null;
        var shootInfo = new ShootInfo() {
            shooterNetId = NetworkLibrary.LocalPlayer.netId,
            origin = position,
            target = target,
            hitType = hitPlayer != null ? ShootInfo.EHitType.Player : _hasRaycastHit ? ShootInfo.EHitType.DefaultHit : ShootInfo.EHitType.NoHit,
            hitData = hitPlayer != null ? hitPlayer.networkedPlayer.netId.ToString() : null,
            targets = null,
            hitCount = 0,
            balloonIndex = -1,
        };

        // Spawn shoot VFX.
        ShowShot(shootInfo);

        // Send cross-network shot info.
        if (MultiplayerGameState.instance.IsGameRunning)
            MultiplayerGameState.instance.OnPlayerShoot(shootInfo);

        // Play shot audio.
        PlayShotAudio(shootInfo, tool.laserGunInfo);

        // Unlock the other team's hatch.
        var operative = NetworkLibrary.GetPlayer(shootInfo.shooterNetId);

        if (null != operative) {
            var team = operative.TeamAssignment;

            if (0 == team) {
                var securityHatch = MultiplayerHatch.GetServerHatch();
                securityHatch.TryUnlock(operative);
            }
        }
    }

    public static void ShowShot(ShootInfo info)
    {
        LaserGunInfo.LaserGunSettings settings = LaserGunInfo.LaserGun.laserGunInfo.gunModeSettings;
        LaserGunInfo.LaserGun.ping.lightManager.SetupForLaserGun(Color.red, info.hit ? settings.lineLightRangeCurve : settings.lineLightRangeCurveMiss, info.hit ? settings.lineLightIntensityCurve : settings.lineLightIntensityCurveMiss, settings.timeToLeaveShotOnScreen, info.origin, info.target);
        int index = -1;

        for (int a = 0; a < _shotVFXInstances.Count; a++) {
            if (0== _shotVFXInstances[a].TimeSpawned) {
                index = a;
                break;
            }
        }

        if (index == -1) {
            return;
        }

        _shotVFXInstances[index] = new ShotVFXInstance {
            TimeSpawned = Time.time,
            lineRenderer = _shotVFXInstances[index].lineRenderer,
            hitParticleSystem = _shotVFXInstances[index].hitParticleSystem,
            shooterNetID = info.shooterNetId,
            hitPlayer = false,
        };

        _shotVFXInstances[index].lineRenderer.SetPosition(0, info.origin);
        _shotVFXInstances[index].lineRenderer.SetPosition(1, info.target);
        _shotVFXInstances[index].hitParticleSystem.transform.position = info.target;
        _shotVFXInstances[index].hitParticleSystem.transform.SetParent(null);
        _shotVFXInstances[index].lineRenderer.enabled = true;
        _shotVFXInstances[index].hitParticleSystem.Play();
    }

    public static void PlayShotAudio(ShootInfo info, LaserGunInfo laserGunInfo)
    {
    }

    public bool DidHitWater(Vector3 origin, Vector3 target)
    {

        return false;
    }

    public void SetState(EState newState)
    {
        var wasOnCooldown = State == EState.OnCooldown;
        State = newState;

        // Turn on VFX
        if (_shootVFX != null) {
            _shootVFX.gameObject.SetActive(true);
            if (wasOnCooldown == false && State == EState.OnCooldown) {
                if (_shootVFX is PoolableParticleSystem poolable) {
                    poolable.OnRequest(transform: _shootVFX.transform, autoRelease: true);
                }
            }
        }
        foreach (var light in _lights) {
            light.intensity = State == EState.OnCooldown ? 1 : 0;
        }
    }

    public override void UpdateRaycast()
    {
        Transform aim = Camera.main.transform;
        _hasRaycastHit = Physics.Raycast(new Ray(aim.position, aim.forward), out _raycastHit, Settings.rayDistance);
    }

    public void ToggleLockAudioLoop(bool play)
    {
    }

    public void UpdateLockCountdownDisplay()
    {
        if (EState.ReadyToFire == State) {
            ResetState();
            return;
        }

        _lockFill.fillAmount = 1.0f - Mathf.InverseLerp(0, Settings.lockDuration, _lockDuration);
    }
}

[Serializable]
public class LaserPingTool : LaserToolBase
{
    [HeaderAttribute("Ping UI")]

    [SerializeField]
    public TMPro.TextMeshProUGUI _distanceText;
    [SerializeField]
    public TMPro.TextMeshProUGUI[] _targetNameTexts;
    [SerializeField]
    public CanvasGroup _iconCanvasGroup;
    [SerializeField]
    public CanvasGroup _nameOnlyCanvasGroup;
    [SerializeField]
    public Image _targetIcon;

    [HeaderAttribute("Ping Laser")]

    [SerializeField]
    public LineRenderer lineInstance;
    public LaserLightManager lightManager;
    [SerializeField]
    public Light[] _lights;
    [SerializeField]
    public Transform muzzle;

    [SerializeField]
    public float raycastRange = 20.0f;
    public bool _hasRaycastHit;
    public RaycastHit _raycastHit;
    public RaycastHit[] _raycastHits = new RaycastHit[10];

    public struct PingVFXInstance
    {
        public bool active;
        public int index;
        public uint ownerNetId;
        public string ownerDisplayName;
        public InWorldPing pingObject;
        public Vector3 targetPosition;
        public float TimeSpawned;
        public float DistanceFromPlayer;
        public Sprite targetIcon;
        public string targetName;
        public float normalizedTimeOnScreen;
        public Color uiColor;
        public float duration;
        public float lifetime;
    }

    public static Dictionary<uint, List<PingVFXInstance>> _pingVFXInstances;

    //supports 20 pings before first recycles
    public const int MAX_PING_INDICATORS = 20;
    public static PingVFXInstance[] _pingInstances = new PingVFXInstance[MAX_PING_INDICATORS];
    public int _nextAvailableIndex;

    public static Dictionary<uint, List<int>> _pingLookupByPlayer = new Dictionary<uint, List<int>>();
    public static List<int> _availableIndeces = new List<int>();

    public PlayerInspector.InspectorContext inspectorContext;
    public InWorldPing _targetPing;

    public InWorldPing TargetPing
    {
        get
        {
            return _targetPing;
        }

        set
        {
            _targetPing = value;
        }
    }

    public string distanceString
    {
        get
        {
            return $"{Vector3.Distance(Player.instance.transform.position, _raycastHit.point)}m";
        }
    }

    public override void Setup(LaserGun laserTool, LaserGunInfo laserGunInfo)
    {
        base.Setup(laserTool, laserGunInfo);
        _pingVFXInstances = new Dictionary<uint, List<PingVFXInstance>>();
        _availableIndeces = new List<int>(System.Linq.Enumerable.Range(0, MAX_PING_INDICATORS));
        Array.Clear(_pingInstances, 0, MAX_PING_INDICATORS);
    }

    public override void OnPress()
    {
    }

    public override void OnHold()
    {
    }

    public override void OnRelease()
    {
        lightManager.HideForPingTool();
    }

    public override void OnActivate()
    {
        Camera.main.GetComponent<CameraEventHandler>().OnPreRenderEvent += OnPostCameraRefresh;
        UpdateLaser();
    }

    public override void OnDeactivate()
    {
        Camera.main.GetComponent<CameraEventHandler>().OnPreRenderEvent -= OnPostCameraRefresh;
        lightManager.HideForPingTool();
    }

    public override void OnUpdate()
    {
        // UI/Laser handling.
        UpdateRaycast();
    }

    public void OnPostCameraRefresh()
    {
        var _camera = Camera.main;
        var _cameraTS = _camera.transform;

        foreach (var kvp in _pingVFXInstances) {
            foreach (var item in kvp.Value) {
                if (item.pingObject.isVisible) {
                    var itemTs = item.pingObject.VehicleRoot;
                    var distance = (int)item.DistanceFromPlayer;
                    
                    if (Mathf.Abs(_cameraTS.position.x - itemTs.position.x) > 1.5f || Mathf.Abs(_cameraTS.position.z - itemTs.position.z) > 1.5f) { // larger
                        Vector3 dirToTarget = (itemTs.position - _cameraTS.position).normalized; // dir
                        itemTs.rotation = Quaternion.LookRotation(new Vector3(dirToTarget.x, 0.0f, dirToTarget.z)); // remove y
                    }

                    item.pingObject.SetTargetInfo(
                        item.targetIcon,
                        item.targetName,
                        distance,
                        item.normalizedTimeOnScreen,
                        item.uiColor
                    );
                }
            }
        }
    }

    public override void UpdateRaycast()
    {
        _hasRaycastHit = Player.instance.inspector.GetInspectorContext(ref inspectorContext, raycastRange);
        _raycastHit = inspectorContext.raycastHit;
    }

    public void UpdateLaser()
    {
    }

    public void FirePing()
    {
        UpdateRaycast();
        if (!_hasRaycastHit)
            return;
        inspectorContext.TryGetTargetName(out string targetName);
        inspectorContext.TryGetTargetIconResourceId(out int targetResourceId);
        NetworkLibrary.NetworkAction(new PingAction { info = new PingInfo { origin = muzzle.position, target = _raycastHit.point, hitNormal = _raycastHit.normal, targetName = targetName, targetResourceId = targetResourceId } });
        lightManager.SetupForPingTool(Vector3.Distance(muzzle.position, _raycastHit.point), Color.white, muzzle.position, _raycastHit.point);
    }

    public static void ShowPing(PingInfo pingInfo)
    {
        _pingVFXInstances.TryAdd(pingInfo.shooterNetId, new List<PingVFXInstance>(System.Linq.Enumerable.Repeat(new PingVFXInstance { ownerNetId = pingInfo.shooterNetId }, LaserGunInfo.LaserGun.laserGunInfo.pingModeSettings.maxNumberOfPingsPerPlayer)));
        ref var instance = ref GetNextAvailablePingVFXInstance();
        instance.targetPosition = pingInfo.target;

        var line = GameObject.Instantiate(LaserGunInfo.LaserGun.laserGunInfo.pingModeSettings.pingLaserVFX);
        line.transform.SetParent(null);
        var data = line.GetComponent<BakedBezierCurvePingSimulator>();

        var dir = (pingInfo.target - pingInfo.origin).normalized;

        Vector3 rotVec = new Vector3(dir.y, dir.x, 0);
        Vector3 rotVecMag = (pingInfo.target - pingInfo.origin) / 2.0f;

        var mag = (pingInfo.target - pingInfo.origin).magnitude;
        mag /= 4.0f;

        data.points = new Vector3[]
        {
            pingInfo.origin,
            Vector3.Lerp(pingInfo.origin, pingInfo.target, .25f) + dir * mag,
            Vector3.Lerp(pingInfo.origin, pingInfo.target, .5f) + dir * mag * 1.5f + rotVec * rotVecMag.magnitude * 0.25f,
            Vector3.Lerp(pingInfo.origin, pingInfo.target, .75f) + dir * mag + rotVec,
            pingInfo.target,
        };

        data.ResetLine();

        if (pingInfo.vehicle != null) {
            instance.pingObject.VehicleRoot.position = pingInfo.origin;
            instance.pingObject.SetupToBeTracking(pingInfo.vehicle);

            instance.pingObject.SetTargetInfo(
                pingInfo.icon,
                pingInfo.targetName,
                pingInfo.distance,
                pingInfo.normalizedTimeOnScreen,
                pingInfo.uiColor
            );
        } else {
            //no cached pos data
            pingInfo.vehicle = instance.pingObject.VehicleRoot;
            instance.pingObject.VehicleRoot.position = pingInfo.target;

            instance.pingObject.SetupToBeTrackingObject(instance.pingObject.VehicleRoot);
        }

        instance.pingObject.nameText.text = pingInfo.targetName;
        instance.pingObject.itemRoot.SetActive(pingInfo.isInteractibleEntity);

        instance.TimeSpawned = Time.time;
        instance.pingObject.gameObject.SetActive(true);
        instance.duration = instance.lifetime = LaserGunInfo.LaserGun.laserGunInfo.pingModeSettings.timeToLeavePingOnScreen;
        instance.ownerDisplayName = NetworkLibrary.GetPlayer(pingInfo.shooterNetId).netIdentity.GetDisplayName();
        instance.targetName = pingInfo.targetName;
        instance.targetIcon = pingInfo.icon;
        instance.uiColor = pingInfo.uiColor;
        LaserGunInfo.LaserGun.ping.onPingVFXAmountUpdated?.Invoke(MAX_PING_INDICATORS - _availableIndeces.Count);
    }

    public void EndFinishedPings()
    {
        for (int slot = 0; slot < MAX_PING_INDICATORS; slot++)
        {
            ref PingVFXInstance instance = ref _pingInstances[slot];
            if (!instance.active)
                continue;
            instance.lifetime = instance.duration - (Time.time - instance.TimeSpawned);
            if (instance.lifetime > 0f)
                continue;
            instance.active = false;
            instance.pingObject.gameObject.SetActive(false);
            if (_pingVFXInstances[instance.ownerNetId][instance.index].pingObject == instance.pingObject)
                _pingVFXInstances[instance.ownerNetId][instance.index] = instance;
            _availableIndeces.Add(slot);
            onPingVFXAmountUpdated?.Invoke(MAX_PING_INDICATORS - _availableIndeces.Count);
        }
    }

    public static ref PingVFXInstance GetNextAvailablePingVFXInstance()
    {
        // first try to recycle the oldest ping
        float oldestTime = float.MaxValue;
        PingVFXInstance oldestPing = default;

        foreach (var kvp in _pingVFXInstances) {
            for (int a = 0; a < kvp.Value.Count; a++) {
                var p = kvp.Value[a];

                if (!p.active) {
                    p.pingObject = GameObject.Instantiate<GameObject>(LaserGunInfo.LaserGun.laserGunInfo.pingModeSettings.pingIndicatorVFX.gameObject).GetComponent<InWorldPing>();
                    p.index = a;
                    p.active = true;

                    kvp.Value[a] = p;
                    int slot = _availableIndeces[_availableIndeces.Count - 1];
                    _availableIndeces.RemoveAt(_availableIndeces.Count - 1);
                    _pingInstances[slot] = p;
                    return ref _pingInstances[slot];
                }

                if (p.TimeSpawned < oldestTime) {
                    oldestPing = p;
                    oldestTime = p.TimeSpawned;
                }
            }
        }

        // failed, create one anyhow
        int index = _availableIndeces[_availableIndeces.Count - 1];
        _availableIndeces.RemoveAt(_availableIndeces.Count - 1);

        _pingInstances[index] = new PingVFXInstance()
        {
            active = true,
            index = oldestPing.index,
            ownerNetId = oldestPing.ownerNetId,
            pingObject = GameObject.Instantiate<GameObject>(LaserGunInfo.LaserGun.laserGunInfo.pingModeSettings.pingIndicatorVFX.gameObject).GetComponent<InWorldPing>()
        };
        _pingVFXInstances[oldestPing.ownerNetId][oldestPing.index] = _pingInstances[index];

        return ref _pingInstances[index];
    }

    public event Action onStartOrResumeCommitPing;
    public event Action onFinishOrPauseCommitPing;
    public event Action<int> onPingVFXAmountUpdated;

    public void CommitPingPauseUpdate()
    {
        onFinishOrPauseCommitPing?.Invoke();
    }
}
