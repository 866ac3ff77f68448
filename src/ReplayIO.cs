/*
 * Reads replay title lists, one entry per line, from fixed file names in a folder.
 */
using System.IO;

public static class ReplayIO
{
	public const string TITLE_FILE = "titles.txt";
	public const string TITLE_GUID_FILE = "titles_guid.txt";

	public static string[] ReadTitleFile(string folder)
	{
		return ReadLines(Path.Combine(folder, TITLE_FILE));
	}

	public static string[] ReadTitleGUIDFile(string folder)
	{
		return ReadLines(Path.Combine(folder, TITLE_GUID_FILE));
	}

	static string[] ReadLines(string path)
	{
		// A missing file gives an empty array.
		return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
	}
}
