/*
 * Joins compressed save chunks in list order and decodes them. On success it returns the joined
 * text; on a format or data error it returns null and saveState stays null.
 */
using System;
using System.Collections.Generic;
using System.IO;

public static class SaveStateFileUtility
{
	public static string DecompressToSaveState(List<string> compressedParts, out SaveState saveState)
	{
		saveState = null;
		try
		{
			string data = string.Concat(compressedParts);
			saveState = SaveState.DeserializeObject<SaveState>(data);
			return data;
		}
		catch (Exception e) when (e is FormatException || e is InvalidDataException)
		{
			return null;
		}
	}
}
