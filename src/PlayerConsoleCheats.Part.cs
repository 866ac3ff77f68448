/*
 * Console helper methods: they read the terminal's current command, give the persistent data path,
 * check that a path or its parent folder exists, log a file's folder and list matching nexus
 * instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommandTerminal;
using UnityEngine;

public partial class PlayerConsoleCheats : MonoBehaviour
{
    public Terminal Terminal;

    public static string GetCommandString()
    {
        return Terminal.Shell.CurrentCommand;
    }

    public static string GetPlayerSavePath()
    {
        return Application.persistentDataPath;
    }

    public static string DiscoverFileCanAccessFolder(string path)
    {
        string folder = Directory.Exists(path) ? path : Path.GetDirectoryName(path);
        // Returns the input path, not the folder; a bare file name has an empty parent, so it
        // gives null.
        return !string.IsNullOrEmpty(folder) && Directory.Exists(folder) ? path : null;
    }

    public static void OpenSaveFolderForSelectedFile(string filePath)
    {
        string folder = Directory.Exists(filePath) ? filePath : Path.GetDirectoryName(filePath);
        // Only logs the folder; nothing opens it.
        Terminal.Log($"Folder: {folder}");
    }

    public static IEnumerable<(uint, EMultiplayerTeam, Vector3)> Nexuses(Func<NexusInstance, bool> match)
    {
        // Yields one tuple per nexus that passes match: its instance key, its team and its origin
        // grid coordinate as a Vector3.
        return from n in NexusDefinition.main.instances where match(n.Value) select (n.Key, n.Value.team, (Vector3)n.Value.gridInfo.originGridCoord);
    }
}
