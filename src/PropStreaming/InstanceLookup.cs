/*
 * Serializable asteroid index plus fragment strings; ToString gives e.g. "asteroid 3, fragments:
 * a,b", or "none" when the list is null.
 */
using System;
using System.Collections.Generic;

namespace PropStreaming
{
    [Serializable]
    public struct InstanceLookup
    {
        public int asteroidIndex;
        public List<string> fragments;

        public override string ToString()
        {
            return $"asteroid {asteroidIndex}, fragments: {(fragments != null ? string.Join(",", fragments) : "none")}";
        }
    }
}
