/*
 * Scene singleton, set on Awake, that holds a list of species entries, each a name with an array
 * of plant type seeds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TerrainLayerPainter : MonoBehaviour
{
    [Serializable]
    public class SpeciesIndex
    {
        public string originalName;
        public int[] plantTypeSeeds;
    }

    public static TerrainLayerPainter instance;

    public List<SpeciesIndex> speciesIndices = new List<SpeciesIndex>();

    public void Awake()
    {
        instance = this;
    }
}
