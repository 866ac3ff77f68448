/*
 * Singleton holding a lock id, a list of reactivation records and a list of status flags. Each
 * record names a processor, grid position, rotation, variable index, target state and library
 * program index.
 */
using System.Collections.Generic;
using UnityEngine;

public class LuaMachineStateChangeActionPlanner
{
    public struct ProceduralReactivationInfo
    {
        public int processorIndex;
        public Vector3Int pos;
        public int rot;
        public int varIndex;
        public bool state;
        public int libraryProgramsIndex;
    }

    public static readonly LuaMachineStateChangeActionPlanner Singleton = new LuaMachineStateChangeActionPlanner();

    public int lockId = 2;
    public List<ProceduralReactivationInfo> info = new List<ProceduralReactivationInfo>();
    public List<bool> statusChanges = new List<bool>();
}
