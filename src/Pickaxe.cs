/*
 * Runs the pickaxe's strike effects. Each update keeps the effects transform rolled with the
 * camera and advances the rubble rotation multiplier. OnSwing fires the animator "Thwack" trigger.
 * OnImpact plays the burst and sound and clears both decals, then sends a voxel hit for the item's
 * cell when level data exists there. ShowRubbleSpawn places the effects and shows one decal, and a
 * coroutine hides it after 0.1 seconds and plays the rubble.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pickaxe : Equipment
{
    [SerializeField]
    public float range = 1.7f;
    public string customName = "";
    [SerializeField]
    public Transform effectsXfm;
    [SerializeField]
    public GameObject decal1;
    [SerializeField]
    public GameObject decal2;
    [SerializeField]
    public ParticleSystem impactBurst;
    [SerializeField]
    public ParticleSystem rubble;
    [SerializeField]
    public FMODAudioSource impactSoundParams;
    [SerializeField]
    public FMODAudioSource breakSoundParams;

    public float maxRange { get { return range; } }
    public int strength { get { return 1; } }
    public int miningTier { get { return 2; } }

    public override void OnUpdate()
    {
        if (effectsXfm != null) {
            // Effects update when the pause menu is not open, or when no Mirror server is active.
            if (MenuSystem.openMenus.Contains(MenuType.Pause) == false || Mirror.NetworkServer.active == false) {
                var forward = Camera.main.transform.forward;
                // For example, with forward.z 1 and a multiplier of 10, stuff is 15 and the new
                // multiplier is 20; a sum above 360 resets stuff to 0.
                var stuff = forward.z*5 + rubble.main.startRotationXMultiplier;
                if(stuff > 360){
                    stuff = 0;
                }
                var rubbleMain = rubble.main;
                rubbleMain.startRotationXMultiplier = forward.z*5 + stuff;
                var localRot = effectsXfm.localRotation;
                localRot.eulerAngles = new Vector3(0f, 0f, Camera.main.transform.eulerAngles.z);
                effectsXfm.localRotation = localRot;
            }
        }
    }

    public void OnDestroy(){
    }

    public void OnSwing()
    {
        // Resetting first clears any pending trigger, so each swing queues exactly one.
        GetComponentInParent<Animator>().ResetTrigger("Thwack");
        GetComponentInParent<Animator>().SetTrigger("Thwack");
    }

    public void OnImpact()
    {
        impactBurst?.Play();
        if(effectsXfm == null){
            return;
        }

        // The impact sound is skipped when no FMOD event is assigned.
        if(!impactSoundParams.eventReference.IsNull){
            impactSoundParams.Play();
        }

        // Both decals are cleared here so ShowRubbleSpawn leaves only its chosen one visible.
        decal1.SetActive(false);
        decal2.SetActive(false);

        var levelD = World.GetLevelData(item.transform.position);
        if (levelD != null) {
            var vcPos = new Vector3Int(World.WorldToCell(item.transform.position).x, World.WorldToCell(item.transform.position).y, World.WorldToCell(item.transform.position).z);
            // The dig action carries the integer cell indices of the item's position.
            NetworkLibrary.NetworkAction(new HitVoxelAction { info = new HitVoxelInfo { dig = new NetworkDigAction { i = vcPos.x, j = vcPos.y, k = vcPos.z } } });

            ShowRubbleSpawn(vcPos);
        }
    }

    public bool HitWater(Vector3Int coord)
    {
        return false;
    }

    public void ShowRubbleSpawn(Vector3 pos)
    {
        Animator animator = GetComponentInParent<Animator>();
        animator.ResetTrigger("Thwack");
        animator.SetBool("Mining", false);

        if (decal1 != null)
        {
            // The effects sit 0.1 units from pos, along the direction toward the item.
            effectsXfm.position = pos + (item.transform.position - pos).normalized * 0.1f;
            effectsXfm.localEulerAngles = new Vector3(0f, 0f, Camera.main.transform.eulerAngles.z);
            // The integer Range excludes its upper bound, so each decal has an even chance.
            if (UnityEngine.Random.Range(0, 2) == 0) {
                decal1.SetActive(true);
            } else {
                decal2.SetActive(true);
            }
        }

        StartCoroutine(DelayedRubbleSpawn());
    }

    public IEnumerator DelayedRubbleSpawn()
    {
        // The decal shows for 0.1 seconds before the rubble replaces it.
        yield return new WaitForSeconds(0.1f);
        
        decal1.SetActive(false);
        decal2.SetActive(false);
        rubble.Play();
    }
}
