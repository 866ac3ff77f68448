/*
 * Shared static list of the currently active logic machine instances.
 */
using System.Collections.Generic;

public static class LogicMachineList
{
	public static readonly List<LogicMachineInstance> currentlyActiveList = new List<LogicMachineInstance>();
}
