/*
 * Hands out pooled cable objects for hologram previews and picks the material set each hologram
 * state renders with. A hologram in the Working state gets a fresh pooled cable and is recorded by
 * id in flaggedHolograms, while FlagForRecycle records it as Erasing instead. Each frame Update
 * asks every flagged hologram whether it can be unflagged. Once one can, Update deactivates its
 * cable, returns it to the pool and drops the entry. The pool itself is created only outside
 * headless runs, so every method that draws from or returns to it depends on Start having run in a
 * non-headless session.
 */
using System.Collections.Generic;
using UnityEngine;

public class HighVoltageCablePool : MonoBehaviour {
    //put these in here so that we can peek at them in the inspector for debugging
    public Material defaultCableMaterial;
    public Material hologramCableMaterial;
    public Material hologramInvalidCableMaterial;
    public Material hologramEraseCableMaterial;
    public Material hologramDepthMaskMaterial;
    public Material hologramInvalidDepthMaskMaterial;
    public Material buildCableMaterial;
    [Space(10f)]
    public Material defaultPlugMaterial;
    public Material hologramPlugMaterial;
    public Material hologramInvalidPlugMaterial;
    public Material hologramErasePlugMaterial;
    public Material buildPlugMaterial;
    [Space(10f)]

    public static HighVoltageCablePool instance;
    public StreamableHighVoltageCable prefab;
    public ObjectPool highVoltageCablePool;
    public int poolStartSize;

    /// <summary>
    /// Holograms whose earlier cable object is still out, keyed by hologram id. There is one entry
    /// per id, so flagging the same id again replaces the stored data.
    /// </summary>
    public readonly Dictionary<uint, HighVoltageCableHologramData> flaggedHolograms = new Dictionary<uint, HighVoltageCableHologramData>(32);

    public void Awake() {
        instance = this;
    }
    public void Start() {
        if (!GlobalRefCache.isHeadless) {
            // In headless runs the pool is never created, so GetHVCInstance, TryGetHVCInstance,
            // RecycleInstance and the recycling in Update rely on a non-headless session.
            this.highVoltageCablePool = new ObjectPool(this.prefab, this.poolStartSize);
        }
    }

    public void Update() {
        // we need to check if a cable that was flagged
        // previously can be unflagged in order for resources to transfer
        if (flaggedHolograms.Count <= 0)
            return;

        // Keys are collected and removed after the loop because a Dictionary cannot be modified
        // while foreach is enumerating it.
        List<uint> holosReadyToRecycle = new List<uint>();
        foreach (var holo in flaggedHolograms) {
            // TryUnflag runs for every entry, and the cable is checked only when it succeeds; an
            // entry whose cable object is already gone stays flagged.
            if (holo.Value.TryUnflag() && holo.Value.cableInstance) {
                holosReadyToRecycle.Add(holo.Key);
                // Deactivated before going back to the pool, and the hologram's reference is
                // cleared so it no longer points at a pooled object.
                holo.Value.cableInstance.gameObject.SetActive(false);
                this.highVoltageCablePool.ReturnObject(holo.Value.cableInstance);
                holo.Value.cableInstance = null;
            }
        }
        foreach (uint holo in holosReadyToRecycle) {
            flaggedHolograms.Remove(holo);
        }
    }

    /// <summary>
    /// Sets the material categories for a hologram.
    /// </summary>
    public void SetMats(StreamedHologramData.MaterialType materialType, ref Material[] mats) {
        // mats needs at least three slots: 0 for the cable, and 1 and 2 for the plugs. Build
        // delegates to the overload below and discards its cable material.
        switch (materialType) {
            // Any state without its own case is treated as Build.
            default:
            case StreamedHologramData.MaterialType.Build:
                this.SetMats(StreamedHologramData.MaterialType.Build, ref mats, out var _);
                break;
            case StreamedHologramData.MaterialType.Error:
                mats[0] = this.hologramInvalidCableMaterial;
                mats[1] = this.hologramInvalidPlugMaterial;
                mats[2] = this.hologramInvalidPlugMaterial;
                break;
            case StreamedHologramData.MaterialType.Erase:
                mats[0] = this.hologramEraseCableMaterial;
                mats[1] = this.hologramErasePlugMaterial;
                mats[2] = this.hologramErasePlugMaterial;
                break;
            case StreamedHologramData.MaterialType.DepthMask:
                mats[0] = this.hologramDepthMaskMaterial;
                mats[1] = this.hologramCableMaterial;
                mats[2] = this.hologramCableMaterial;
                break;
            case StreamedHologramData.MaterialType.InvalidDepthMask:
                mats[0] = this.hologramInvalidDepthMaskMaterial;
                mats[1] = this.hologramCableMaterial;
                mats[2] = this.hologramCableMaterial;
                break;
        }
    }

    /// <summary>
    /// Same slot layout as the overload above, and it also reports the material for the cable
    /// itself. For DepthMask and InvalidDepthMask, cableMat is hologramCableMaterial while slot 0
    /// holds the mask, so the two differ.
    /// </summary>
    public void SetMats(StreamedHologramData.MaterialType materialType, ref Material[] mats, out Material cableMat) {
        switch (materialType) {
            default:
            case StreamedHologramData.MaterialType.Build:
                cableMat = this.buildCableMaterial;
                mats[0] = this.buildCableMaterial; //holograms for build cost don't need mesh deformation, but since we keep the cost as last we can keep the index consistent with the others.
                mats[1] = this.buildPlugMaterial;
                mats[2] = this.buildPlugMaterial;
                break;
            case StreamedHologramData.MaterialType.Error:
                cableMat = this.hologramInvalidCableMaterial;
                mats[0] = this.hologramInvalidCableMaterial;
                mats[1] = this.hologramInvalidPlugMaterial;
                mats[2] = this.hologramInvalidPlugMaterial;
                break;
            case StreamedHologramData.MaterialType.Erase:
                cableMat = this.hologramEraseCableMaterial;
                mats[0] = this.hologramEraseCableMaterial;
                mats[1] = this.hologramErasePlugMaterial;
                mats[2] = this.hologramErasePlugMaterial;
                break;
            case StreamedHologramData.MaterialType.DepthMask:
                cableMat = this.hologramCableMaterial;
                mats[0] = this.hologramDepthMaskMaterial;
                mats[1] = this.hologramCableMaterial;
                mats[2] = this.hologramCableMaterial;
                break;
            case StreamedHologramData.MaterialType.InvalidDepthMask:
                cableMat = this.hologramCableMaterial;
                mats[0] = this.hologramInvalidDepthMaskMaterial;
                mats[1] = this.hologramCableMaterial;
                mats[2] = this.hologramCableMaterial;
                break;
        }
    }

    public StreamableHighVoltageCable GetHVCInstance() {
        // Takes a pooled object without recording any hologram, so Update never returns it.
        var newObj = this.highVoltageCablePool.GetObject().GetComponent<StreamableHighVoltageCable>();
        return newObj;
    }

    public StreamableHighVoltageCable TryGetHVCInstance(HighVoltageCableHologramData holo) {
        // Only the Working state draws a new cable; Erasing reuses the hologram's current one, and
        // every other state gets null.
        switch (holo.cableState) {
            case HighVoltageCableHologramData.CableState.Working:
                // previous is still going to be active, you cant just get the current cableInstance
                StreamableHighVoltageCable newCable;
                // Every path in this case ends the same way: a fresh pooled cable, with
                // flaggedHolograms[holo.id] holding holo. The empty-map path can Add without a
                // clash, and the ContainsKey check keeps Add from throwing on a repeated id.
                if (flaggedHolograms.Count <= 0) {
                    newCable = this.highVoltageCablePool.GetObject().GetComponent<StreamableHighVoltageCable>();
                    this.flaggedHolograms.Add(holo.id, holo);
                    return newCable;
                }

                if (this.flaggedHolograms.ContainsKey(holo.id)) {
                    newCable = this.highVoltageCablePool.GetObject().GetComponent<StreamableHighVoltageCable>();
                    this.flaggedHolograms[holo.id] = holo;
                } else {
                    newCable = this.highVoltageCablePool.GetObject().GetComponent<StreamableHighVoltageCable>();
                    this.flaggedHolograms.Add(holo.id, holo);
                }
                return newCable;

            case HighVoltageCableHologramData.CableState.Erasing:
                // no point spawning a new one
                return holo.cableInstance;

            default:
                return null;
        }
    }

    public void FlagForRecycle(HighVoltageCableHologramData holo) {
        // Marks the hologram Erasing and adds or replaces its entry, so Update will pool its cable
        // once TryUnflag succeeds.
        holo.cableState = HighVoltageCableHologramData.CableState.Erasing;
        this.flaggedHolograms[holo.id] = holo;
    }

    public void RecycleInstance(StreamableHighVoltageCable inst) {
        // Parked at a far-off fixed point before the GameObject returns to the pool; unlike in
        // Update, it is not deactivated here.
        inst.transform.position = new Vector3(-5000f, 5000f, -5000f);
        this.highVoltageCablePool.ReturnObject(inst.gameObject);
    }
}
