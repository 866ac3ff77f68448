/*
 * Decodes the bytes as UTF-8 JSON and builds a new T from it with JsonUtility.
 */
using System.Text;
using UnityEngine;

public static class MessageBase
{
	public static T ReadBytesTo<T>(byte[] data)
	{
		return JsonUtility.FromJson<T>(Encoding.UTF8.GetString(data));
	}
}
