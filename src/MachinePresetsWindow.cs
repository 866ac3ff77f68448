/*
 * Process-wide singleton holding lists of preset names and buildable UIDs.
 */
using System.Collections.Generic;

public class MachinePresetsWindow
{
    public static readonly MachinePresetsWindow Singleton = new MachinePresetsWindow();

    public List<string> presetsNames = new List<string>();
    public List<int> presetBuildableUIDs = new List<int>();
}
