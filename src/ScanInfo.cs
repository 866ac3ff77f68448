/*
 * Applies a fragment scan on each client. ProcessOnClient passes a copy of lookup to
 * Fragment.TryScanFragment, then runs ScanFragment. For each lookup fragment found in the
 * asteroid's cipher data, ScanFragment caches it for the instigating player, marks it revealed,
 * collects matching rewards and unlocks it in a tech tree. The rewards it returns drive the
 * scanner UI and music.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ScanInfo : NetworkActionInfo
{
    public PropStreaming.InstanceLookup lookup;
    public string instigatingPlayerNetworkID;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        PropStreaming.InstanceLookup lookup = this.lookup;

        // Passing in the specific lookup rather than reading the value from this.lookup,
        // because this.lookup variable may get overwritten by the network's instance of ScanInfo action.
        _ = Fragment.TryScanFragment(lookup);

        // ScanFragment reads this.lookup, not the local copy taken above.
        ScanFragment(out List<FragmentReward> rewards, instigatingPlayerNetworkID);

        foreach(FragmentReward reward in rewards)
        {
            GameUI._instance.Scanner.FragmentFound(reward.fragmentID);

            MusicManager.instance.ScannedFragment(reward.fragmentID);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool ScanFragment(out List<FragmentReward> rewards, string instigatingPlayer)
    {
        Asteroid asteroid = World.GetLocalAsteroid(lookup.asteroidIndex);
        rewards = new List<FragmentReward>();

        // Computed once before the loop; it decides for every fragment whether the unlock goes
        // through the player object or ProgressionManager.
        bool isGameRunning = Mirror.NetworkClient.active && MultiplayerGameState.instance != null && MultiplayerGameState.instance.IsGameRunning;

        foreach (var frag in lookup.fragments)
        {
            // Fragments missing from the asteroid's cipher data are skipped entirely.
            bool contains = asteroid.data.fragmentDataCipher.ContainsKey(frag);

            if (contains)
            {
                // Sets fragment unlocked for that player
                World.CachePlayerFragment(instigatingPlayer, asteroid.uid, frag);

                bool hasBeenUnlocked = World.GetLocalAsteroid(lookup.asteroidIndex).SetFragmentRevealed(frag, true);

                // Rewards are collected only when SetFragmentRevealed returns true; the unlock
                // below runs either way.
                if (hasBeenUnlocked)
                {
                    // Create quest with rewards
                    foreach (var rewardGroup in asteroid.data.cipherFragmentReward)
                    {
                        foreach (var fragReward in rewardGroup.rewards)
                        {
                            // Rewards with unlockID 0 are skipped. For example, a group holding
                            // this fragment with unlockIDs 0 and 7 adds only the second.
                            if (fragReward.fragmentID == frag && fragReward.unlockID != 0)
                            {
                                rewards.Add(fragReward);
                            }
                        }
                    }
                }

                // Upload to client memtree via player memtree, not global memtree
                if (isGameRunning && NetworkingManager.Singleton.PlayerCache.TryGetValue(instigatingPlayer, out NetworkedPlayer mr) && mr.isOwned)
                {
                    // This route needs a running game and a cached player under the instigating
                    // name that is owned by this client; otherwise the global tech tree is used,
                    // if ProgressionManager exists.
                    mr.Unlock_fragment(asteroid.uid, lookup.asteroidIndex, frag);
                }
                else
                {
                    ProgressionManager.Instance?.Data.TechTree.Unlock_fragment(asteroid.uid, lookup.asteroidIndex, frag);
                }
            }
        }

        // These steps run after the loop even when no fragment matched: reset the watch, save,
        // play the scan sound and notify the asteroid.
        Starting.watch.Reset();

        Player.instance?.data?.SaveGame();

        AudioManager.instance.PlayCipherScan(rewards.Count > 0);
        asteroid.fragmentScanned();
        // True only when at least one reward was collected.
        return rewards.Count > 0;
    }

    #region Utils
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return $"{base.ToString()} :: lookup: {lookup}";
    }
    #endregion
}
