/*
 * Singleton hub for the local player's components and cameras. Awake stores this instance in a
 * static field that the instance property returns, so other code reaches the player subsystems
 * through Player.instance. The field stays null until Awake runs.
 */
using System;
using System.Collections.Generic;
using Events;
using Interactibles.Interactable.Specific.Altar;
using UnityEngine;

public class Player : MonoBehaviour
{
    public static Player _instance;

    public PlayerInteraction interaction;
    public PlayerData data;
    public PlayerCrafting crafting;
    public PlayerEquipment equipment;
    public PlayerAudio audio;
    public PlayerToolbar toolbar;
    public PlayerOmniseeker omniseeker;
    public Camera cam;
    public Camera drawOverCam;
    public PlayerFirstPersonController fpcontroller;
    public FirstPersonCameraController camController;
    public PlayerIK ik;
    public PlayerBuilder builder;
    public PlayerCheats cheats;
    public PlayerInspector inspector;
    public DJManager djManager;
    public OverlayModeManager overlayMode;
    
    /// <summary>
    /// Excluded from Unity serialization, so it always starts as a new empty list.
    /// </summary>
    [NonSerialized] public List<GameObject> toCleanupOnExit = new();

    public Transform uiParent;
    public Camera uiCamera;
    public MapCameraController mapCam;

    public Camera upgenMaskCam;
    public Camera upGradientCam;
    public Camera outlineCam;
    public Camera armsCam;
    public Camera stillCam;
    public OutlinePostProcess outlinePrePassCam;

    public AltInputHandler altPlayerInput;
    
    public NetworkedPlayer networkedPlayer;
    public PlayerFog playerFog;
    public PlayerInventory inventory;

    public static Player instance
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => _instance;
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // The last Awake wins, because there is no check for an existing instance.
        _instance = this;
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Init()
    {
    }
    

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void DestroyPlayer()
    {
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Vector3 ProjectPositionFromArmsToMainCamera(Vector3 worldPosition)
    {
        // Maps a point seen by the arms camera into the main camera's space. It takes the point's
        // viewport position under armsCam and unprojects that with cam, keeping the viewport depth
        // as the distance from cam, so a point drawn by the arms camera lines up with the main
        // view.
        return cam.ViewportToWorldPoint(armsCam.WorldToViewportPoint(worldPosition));
    }
}
