/*
 * Drives the visible third-person model of a networked player. Mirror sync variables carry its
 * color palette, display flag and name, and their hooks update the name plate, the map pip and the
 * mesh materials on each client. OnStartClient hides the model parts for the local player,
 * registers the visual with NetworkLibrary and applies the current name, and OnDestroy deregisters
 * it. Each frame the name plate is turned to match the main camera's direction. UpdatePosition and
 * UpdateEquippedTool take the pose and held tool from their callers, and a cached set of nearby
 * voxels is rebuilt only after more than one unit of movement.
 */
using Mirror;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public partial class NetworkedThirdPerson : NetworkBehaviour
{
    /// <summary>
    /// Objects destroyed on the owning client in OnStartClient, so the local player does not render
    /// them; null entries are skipped.
    /// </summary>
    public GameObject[] togglableObjects;
    public TextMeshPro nameDisplay;
    public SpriteRenderer nameIcon;
    public ThirdPersonDisplayAnimator animator;
    public NetworkedPlayer networkedPlayer;
    public Transform laserGunShotOrigin;
    /// <summary>
    /// Palette table indexed by the integer value of PlayerColorPalette in SetColorPalette; it
    /// needs an entry for every palette value that can be synced, or the index throws.
    /// </summary>
    public List<PlayerColorPaletteData> colors;
    
    /// <summary>
    /// Mirror calls SetColorPalette with the old and new value when this field changes on a client.
    /// </summary>
    [SyncVar(hook = nameof(SetColorPalette))]
    public PlayerColorPalette networkColor;
    
    [SyncVar(hook = nameof(DisplayPlayer))]
    public bool displayModel;

    public SkinnedMeshRenderer[] meshes;

    /// <summary>
    /// Backing cache for playerVoxels; null means not built yet, which forces a rebuild on the next
    /// read.
    /// </summary>
    public HashSet<Vector3Int> _playerVoxels = null;
    
    /// <summary>
    /// Plain name as synced; the DisplayName hook writes it to both name texts.
    /// </summary>
    [SyncVar(hook = nameof(DisplayName))] 
    public string displayNameRaw = "";
    
    /// <summary>
    /// Name plate text: for the host it prepends a green, letter-spaced Host line using TextMeshPro
    /// rich-text tags, so a host named Miner shows Host on one line and Miner below it.
    /// </summary>
    public string displayNameRichText
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            if (networkedPlayer.isHost)
            {
                return "<cspace=0.2em><color=#B3FF73>Host</color></cspace>\n" + displayNameRaw;
            }
            else
            {
                return displayNameRaw;
            }
        }
        
    }

    public HashSet<Vector3Int> playerVoxels
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            var currentPlayerPosition = transform.position;
            // Rebuilds when the squared distance moved exceeds 1, that is more than one unit.
            // Moving from (0,0,0) to (0.8,0,0.5) gives 0.89 and keeps the old set, while (1,0,1)
            // gives 2 and rebuilds; comparing squared lengths avoids a square root.
            if ((currentPlayerPosition - previousPlayerPosition).sqrMagnitude > 1 || _playerVoxels == null)
            {
                // The reference position moves only on a rebuild, so small steps add up until they
                // are more than one unit in total from the last rebuild.
                previousPlayerPosition = currentPlayerPosition;
                _playerVoxels = new HashSet<Vector3Int>(
                    World.GetVoxelsWithinSphere(currentPlayerPosition, playerVoxelRadius));
            }

            return _playerVoxels;
        }
    }

    [HeaderAttribute("Player Voxels")]
    [SerializeField]
    private float playerVoxelRadius = 5;

    [SerializeField] private CapsuleCollider bodyCollider;
    [SerializeField] private GameObject flashlight;
    public Transform lookController; // Bone controlling the player's looking up and down
    /// <summary>
    /// Position at the last voxel rebuild, compared against by playerVoxels.
    /// </summary>
    public Vector3 previousPlayerPosition;

    [SerializeField] private GameObject mapIndicator;

    public bool cachedIsInvulnerable; // Cache for the invulnerable state for during teleportation, server control
    public bool cachedHasShield; // Cache for the shield state for during teleportation, server control

    public Vector3 lastKnownPosition;

    public CapsuleCollider PlayerCollider
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => bodyCollider;
    }

    public Vector3 LaserGunShotOrigin
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => laserGunShotOrigin.position;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set => laserGunShotOrigin.position = value;
    }

    void LateUpdate()
    {
        // Points the plate the same way the main camera faces rather than at the camera's
        // position, so every plate stays parallel to the view plane.
        if (nameDisplay) nameDisplay.transform.LookAt(nameDisplay.transform.position + Camera.main.transform.forward);
    }
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void Awake()
    {
        // The animator gets the body capsule before any other setup.
        if (animator)
            animator.capsuleCollider = bodyCollider;

        // netId is 0 until Mirror assigns one, so this registers only when an id already exists;
        // OnStartClient registers again in any case.
        if (netId != 0)
            NetworkLibrary.RegisterPlayerVisual(netId, this);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdatePosition(Transform otherTransform, Transform lookTarget)
    {
        // The root follows the animator's world position, and the rotation is copied separately
        // from otherTransform.
        transform.position = animator.transform.position;
        if (otherTransform)
        {
            transform.rotation = otherTransform.rotation;
        }

        // Lookat does weird things to the actual head bone, so force the eye bone to look
        // where the head is looking
        if (lookTarget)
        {
            // Turns at most 100 degrees per second toward the target; at 60 frames per second that
            // is about 1.67 degrees per frame, so quick head turns are followed smoothly.
            lookController.rotation =
                Quaternion.RotateTowards(lookController.rotation, lookTarget.rotation, 100 * Time.deltaTime);
        }
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateEquippedTool(int resourceID, int usageStatus, Vector3 targetPos)
    {
        // If the tool is active but no items are being held, disable it.
        if (resourceID == ResourceInfo.nullInfo.UniqueId)
        {
            // The animator stays active while every tool, sparks included, is hidden, so the model
            // still shows with empty hands.
            animator.gameObject.SetActive(true);
            animator.pickaxe.gameObject.SetActive(false);
            animator.scanner.gameObject.SetActive(false);
            animator.omniseeker.gameObject.SetActive(false);
            animator.lasergun.gameObject.SetActive(false);
            animator.sparks.gameObject.SetActive(false);
        }
        else
        {
            var target = targetPos == Vector3.zero ? null : NetworkClient.spawned[networkedPlayer.selectedLaserTarget];

            // The info is cast with as, so an id whose info is not equippable passes null to
            // SetEquippedTool.
            animator.SetEquippedTool(ResourceInfo.GetInfo(resourceID) as EquippableResourceInfo, targetPos, usageStatus);
        }

        // Shields are reset and recounted from the player in selectedShieldTarget on both
        // branches, so an empty hand also updates the shield count.
        animator.DisableShields();
        animator.shieldCount = NetworkLibrary.GetPlayer(networkedPlayer.selectedShieldTarget).shieldCount;
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnHitByAShot(ShootInfo shootInfo)
    {
        // Handling is deferred to the WaitForShotImpactTime coroutine, so the effect comes after
        // the call returns, and it stops if this object is destroyed.
        StartCoroutine(WaitForShotImpactTime(shootInfo));
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetInvulnerableState(bool isInvulnerable)
    {
        cachedIsInvulnerable = isInvulnerable;

        foreach (var ren in meshes)
        {
            for (int i = 0; i < ren.sharedMaterials.Length; i++)
            {
                var m = ren.sharedMaterials[i];

                // The name check reads sharedMaterials; only slots named with Hologram get the
                // depth test change, and other materials keep their settings.
                if (m.name.Contains("Hologram"))
                {
                    // The materials getter copies the array on each call, so it is read once.
                    var own = ren.materials[i];
                    // Depth test value is 2 when vulnerable and 0 when invulnerable; both
                    // properties get the same value so the instant variant matches.
                    own.SetInt("_ZTestMode", !cachedIsInvulnerable ? 2 : 0);
                    own.SetInt("_ZTestModeInstant", !cachedIsInvulnerable ? 2 : 0);
                    own.EnableKeyword("INSTANT_HOLOGRAM_DISABLED");
                }
            }
        }
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetShieldState(bool isShieldActive)
    {
        // Only caches the flag; nothing visual changes here.
        cachedHasShield = isShieldActive;
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetColorPalette(PlayerColorPalette oldColor, PlayerColorPalette newColor)
    {
        // A NULL palette leaves the current colors as they are and is never used as an index.
        if (newColor == PlayerColorPalette.NULL)
        {
            return;
        }

        // If newColor has the integer value 3, the fourth entry of colors supplies both name plate
        // colors and the map pip color.
        nameDisplay.color = (Color)colors[(int)newColor].namePlateColorNew;
        nameIcon.color = (Color)colors[(int)newColor].namePlateColorNew;
        mapIndicator.GetComponent<SpriteRenderer>().color = (Color)colors[(int)newColor].mapPipColorNew;
        foreach (var ren in meshes)
        {
            // materials returns a copy, so slots are swapped in this array and written back once
            // after the loop; changing the copy alone would show nothing.
            var materials = ren.materials;
            for (int i = 0; i < materials.Length; i++)
            {
                var m = materials[i];

                // The checks test the original material, so a slot whose name contains several of
                // these words is replaced in turn and the last matching check wins.
                if(m.name.Contains("Regular"))
                {
                    materials[i] = colors[(int)newColor].regularMaterialHolder;
                }

                if(m.name.Contains("Outline"))
                {
                    materials[i] = colors[(int)newColor].outlineMaterialHolder;
                }

                if(m.name.Contains("Hologram"))
                {
                    materials[i] = colors[(int)newColor].regularHologramMaterialHolder;
                }
            }
            ren.materials = materials;
        }
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void DisplayName(string oldName, string newName)
    {
        // The third child of the name plate's parent gets the plain name while nameDisplay gets
        // the rich-text form, so that child order must stay as it is.
        nameDisplay.transform.parent.GetChild(2).GetComponent<TextMeshPro>().text = displayNameRaw;
        nameDisplay.text = displayNameRichText;
        
        UIMenu.RefreshAllUIElements();

        // The NetworkedPlayer may not exist yet when the name arrives, so renaming its object
        // waits until NetworkLibrary reports it ready; the local player's object keeps its own
        // name.
        NetworkLibrary.CallWhenPlayerReady(netId, delegate(NetworkedPlayer __instance)
        {
            if (isLocalPlayer)
                return;
            
            var data = __instance;
            data.name = displayNameRaw;
        });
    }
    

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStartClient()
    {
        // Disable player model for local

        Debug.Log($"Initializing networked third person for {base.name}");

        // For the local player the togglable parts are destroyed and the animator hidden, so its
        // own body is not drawn.
        if (isLocalPlayer)
        {
            if (togglableObjects != null)
                foreach (var obj in togglableObjects)
                {
                    if (obj)
                    {
                        Destroy(obj);
                    }
                }

            if (animator)
            {
                animator.gameObject.SetActive(false);
            }
        }

        displayModel = true;

        if (flashlight)
            flashlight.SetActive(true);
        
        
        // Links the NetworkedPlayer to this visual before registering it by netId.
        networkedPlayer.display = this;
        NetworkLibrary.RegisterPlayerVisual(netId, this);
        
        if (mapIndicator) mapIndicator.SetActive(true);
        
        // Applies the current name once at start, passing null as the old name.
        DisplayName(null, displayNameRaw);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        // Removes the entry made in Awake or OnStartClient so NetworkLibrary does not keep a
        // destroyed visual.
        NetworkLibrary.DeregisterPlayerVisual(netId, this);
    }
}
