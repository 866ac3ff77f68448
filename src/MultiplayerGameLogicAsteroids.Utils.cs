/*
 * Provides helpers for bounds overlap and seeded randomness. The random helpers draw from _random
 * in steps of 1/10000, so a given seed repeats its results, and sphere points are found by
 * rejection sampling.
 */
using Mirror;
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;
using static AsteroidsInfo;
using Random = System.Random;

public partial class MultiplayerGameLogicAsteroids : MultiplayerGameLogic
  {
    public static bool DoesIntersectWithAnyPlayer(Bounds bounds, ref Dictionary<uint, Bounds> otherBounds, out uint intersection)
    {
      intersection = uint.MaxValue;

      foreach (KeyValuePair<uint, Bounds> pair in otherBounds)
      {
        if (pair.Value.Intersects(bounds))
        {
          intersection = pair.Key;
          // A match is removed from the dictionary passed in, so repeated calls report each entry
          // once; returning straight away stops enumeration over the changed dictionary.
          otherBounds.Remove(pair.Key);

          return true;
        }
      }

      return false;
    }

    public bool DoesIntersectAnyNexus(Bounds bounds)
    {
      return _nexusBoundsToInstanceId.Values.Any((other) => bounds.Intersects(other));
    }

    public float Random01()
    {
      // One of 10000 evenly spaced values from 0 to 0.9999.
      return (float)_random.Next(0, 10000) / 10000;
    }

    public float RandomRange(float min, float max)
    {
      return Mathf.Lerp(min, max, Random01());
    }

    public int RandomRange(int min, int max)
    {
      // Truncates toward zero; for example, a range of 0 to 3 yields only 0, 1 or 2.
      return (int)RandomRange((float)min, (float)max);
    }

    public float RandomRange(Vector2 range)
    {
      return RandomRange(range.x, range.y);
    }

    public float RandomRange(Vector2Int range)
    {
      return RandomRange(range.x, range.y);
    }

    public Vector3 RandomPointInSphere()
    {
      // Samples the cube [-1, 1) and keeps only points inside the unit sphere, away from the origin.
      Vector3 point;
      do
      {
        point = new Vector3(RandomRange(-1f, 1f), RandomRange(-1f, 1f), RandomRange(-1f, 1f));
      } while (point.sqrMagnitude > 1f || point.sqrMagnitude == 0f);
      return point;
    }

    public Vector3 RandomPointOnSphere()
    {
      // Normalising a non-zero point from the ball gives a direction on the unit sphere.
      return RandomPointInSphere().normalized;
    }
  }
