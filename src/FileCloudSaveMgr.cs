/*
 * Stores each save as a directory under root and writes every blob as a separate file named by its
 * key. Metadata is read from the metadata blob when present, otherwise a default is made, and it
 * is cached per save; writing or deleting a save evicts its cache entry. Invalid names or missing
 * saves yield Failed, an empty list or null metadata rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class FileCloudSaveMgr : CloudSaveMgr
{
	public const string MetadataBlob = "metadata";
	public const int OK = 0;
	public const int Failed = -1;

	public readonly string root;

	public readonly Dictionary<string, SaveState.SaveMetadata> cachedMetadata = new Dictionary<string, SaveState.SaveMetadata>();

	public FileCloudSaveMgr(string root)
	{
		this.root = root;
	}

	public FileCloudSaveMgr() : this(Path.Combine(Application.persistentDataPath, "Saves"))
	{
	}

	public string[] ListCloudSaves()
	{
		if (!Directory.Exists(root))
		{
			return new string[0];
		}
		// Newest write time comes first, with ties broken by ordinal name.
		return new DirectoryInfo(root).GetDirectories()
			.OrderByDescending(dir => dir.LastWriteTimeUtc)
			.ThenBy(dir => dir.Name, StringComparer.Ordinal)
			.Select(dir => dir.Name)
			.ToArray();
	}

	public void LoadCachedMetadata(string filename, out SaveState.SaveMetadata metadata)
	{
		metadata = null;
		if (!IsValidName(filename) || !Directory.Exists(SavePath(filename)))
		{
			return;
		}
		if (cachedMetadata.TryGetValue(filename, out metadata))
		{
			return;
		}
		string blobPath = Path.Combine(SavePath(filename), MetadataBlob);
		metadata = File.Exists(blobPath)
			? JsonUtility.FromJson<SaveState.SaveMetadata>(Encoding.UTF8.GetString(File.ReadAllBytes(blobPath)))
			: new SaveState.SaveMetadata();
		metadata.filePath = SavePath(filename);
		// created takes the directory's last write time, which WriteCloudSave stamps with the
		// local current time.
		metadata.created = Directory.GetLastWriteTime(metadata.filePath);
		cachedMetadata[filename] = metadata;
	}

	public int WriteCloudSave(string filename, Dictionary<string, byte[]> blobs)
	{
		if (!IsValidName(filename) || blobs == null || blobs.Keys.Any(name => !IsValidName(name)))
		{
			return Failed;
		}
		string path = SavePath(filename);
		Directory.CreateDirectory(path);
		foreach (KeyValuePair<string, byte[]> blob in blobs)
		{
			// A null blob becomes an empty file, and files already there whose names are not in
			// the dictionary stay on disk.
			File.WriteAllBytes(Path.Combine(path, blob.Key), blob.Value ?? new byte[0]);
		}
		Directory.SetLastWriteTime(path, DateTime.Now);
		cachedMetadata.Remove(filename);
		return OK;
	}

	public int LoadCloudSave(string filename, string blobName, List<byte> data)
	{
		if (!IsValidName(filename) || !IsValidName(blobName))
		{
			return Failed;
		}
		string blobPath = Path.Combine(SavePath(filename), blobName);
		if (!File.Exists(blobPath))
		{
			return Failed;
		}
		// Bytes are appended, so the caller's list must start empty to hold only this blob.
		data.AddRange(File.ReadAllBytes(blobPath));
		return OK;
	}

	public int DeleteCloudSave(string filename)
	{
		// The cache entry is evicted even when the deletion then fails.
		cachedMetadata.Remove(filename ?? "");
		if (!IsValidName(filename) || !Directory.Exists(SavePath(filename)))
		{
			return Failed;
		}
		Directory.Delete(SavePath(filename), true);
		return OK;
	}

	public string SavePath(string filename)
	{
		return Path.Combine(root, filename);
	}

	public static bool IsValidName(string name)
	{
		return !string.IsNullOrEmpty(name);
	}
}
