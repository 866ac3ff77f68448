/*
 * Stores preview belt placements for each owner ID in one static builder, together with whether
 * that owner may build there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConveyorBuilder : ProceduralBuilder
{
    [Serializable]
    public struct TempBeltData
    {
        public Vector3Int gridPosition;
        public int yawRotation;
        public int variationIndex;
    }

    public static readonly ConveyorBuilder Singleton = new ConveyorBuilder();

    public readonly Dictionary<string, TempBeltData[]> tempBeltsByOwner = new Dictionary<string, TempBeltData[]>();
    public readonly Dictionary<string, bool> canBuildByOwner = new Dictionary<string, bool>();

    public void SetTempBelts(string ownerID, TempBeltData[] beltDatas, bool canBuildHere)
    {
        // A null or empty array clears both entries for the owner, which keeps the keys of the two
        // dictionaries in step.
        if (beltDatas == null || beltDatas.Length == 0)
        {
            tempBeltsByOwner.Remove(ownerID);
            canBuildByOwner.Remove(ownerID);
            return;
        }
        // Replaces the owner's previous preview entirely rather than merging with it.
        tempBeltsByOwner[ownerID] = beltDatas;
        canBuildByOwner[ownerID] = canBuildHere;
    }
}
