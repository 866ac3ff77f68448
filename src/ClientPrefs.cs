/*
 * Holds one static library data object, created when the class is initialized, whose last
 * connected server address defaults to localhost.
 */
using System;

public static class ClientPrefs
{
	public static LibraryData activeLibraryData = new LibraryData();

	public static LibraryData GetActiveLibraryData()
	{
		return activeLibraryData;
	}

	[Serializable]
	public class LibraryData
	{
		public string lastConnectedServerIP = "localhost";
	}
}
