/*
 * Returns the SHA-256 of the UTF-8 encoded text as 64 lowercase hex characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class EncryptionUtility
{
	public static string SHAHash(string text)
	{
		using (SHA256 sha = SHA256.Create())
		{
			return Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}
	}
}
