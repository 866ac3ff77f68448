/*
 * Compresses a save string in place unless it already decodes from Base64 into bytes that start
 * with two fixed marker bytes.
 */
using System;

public struct LOADER_EncodeDecode
{
	public string save_string;

	public static void EncodeRoomData(ref LOADER_EncodeDecode loader)
	{
		// A null string is treated as empty before the check.
		string data = loader.save_string ?? "";
		if (!IsEncoded(data))
		{
			data = Compression.CompressString(data);
		}
		loader.save_string = data;
	}

	public static bool IsEncoded(string data)
	{
		try
		{
			byte[] bytes = Convert.FromBase64String(data);
			// Needs more than two bytes, so just the two marker bytes counts as not encoded.
			return bytes.Length > 2 && bytes[0] == 0x1f && bytes[1] == 0x8b;
		}
		catch (FormatException)
		{
			return false;
		}
	}
}
