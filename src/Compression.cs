/*
 * Round-trips text through gzip and Base64. Compression encodes the UTF-8 bytes, so decompression
 * must receive that exact Base64 output.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

public static class Compression
{
	public static string CompressString(string text)
	{
		using (var output = new MemoryStream())
		{
			// The gzip stream is disposed before ToArray so that its final block and footer are
			// flushed into the output.
			using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
			{
				byte[] bytes = Encoding.UTF8.GetBytes(text);
				gzip.Write(bytes, 0, bytes.Length);
			}
			return Convert.ToBase64String(output.ToArray());
		}
	}

	public static string DecompressString(string compressed)
	{
		using (var gzip = new GZipStream(new MemoryStream(Convert.FromBase64String(compressed)), CompressionMode.Decompress))
		using (var reader = new StreamReader(gzip, Encoding.UTF8))
		{
			return reader.ReadToEnd();
		}
	}
}
