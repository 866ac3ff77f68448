/*
 * Interface for listing, reading, writing and deleting named cloud saves, each made of named byte
 * blobs.
 */
using System.Collections.Generic;

public interface CloudSaveMgr
{
	string[] ListCloudSaves();
	void LoadCachedMetadata(string filename, out SaveState.SaveMetadata metadata);
	int WriteCloudSave(string filename, Dictionary<string, byte[]> blobs);
	int LoadCloudSave(string filename, string blobName, List<byte> data);
	int DeleteCloudSave(string filename);
}
