/*
 * Serializable holder for a sound path string.
 */
using System;

[Serializable]
public class Sound
{
	public string path;
}
