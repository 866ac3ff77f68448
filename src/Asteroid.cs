/*
 * Asteroid component holding per-asteroid data, the set of revealed fragment keys, and a counter
 * that goes up by one on each scan.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Asteroid : MonoBehaviour
{
    [Serializable]
    public class RewardGroup
    {
        public List<FragmentReward> rewards = new List<FragmentReward>();
    }

    [Serializable]
    public class AsteroidData
    {
        public Dictionary<string, int> fragmentDataCipher = new Dictionary<string, int>();
        public List<RewardGroup> cipherFragmentReward = new List<RewardGroup>();
    }

    public Renderer Renderer;
    public int uid;
    public AsteroidData data = new AsteroidData();
    public HashSet<string> revealedFragments = new HashSet<string>();
    public int fragmentsScanned;

    public bool SetFragmentRevealed(string fragment, bool revealed)
    {
        // Returns true only when the set actually changed, so adding an already revealed fragment
        // or removing an unrevealed one returns false.
        return revealed ? revealedFragments.Add(fragment) : revealedFragments.Remove(fragment);
    }

    public void fragmentScanned()
    {
        fragmentsScanned++;
    }
}
