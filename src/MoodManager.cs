/*
 * On Awake, registers itself as the static instance and initializes the environment audio of the
 * any mood.
 */
using System;
using UnityEngine;

public class MoodManager : MonoBehaviour
{
	public static MoodManager INSTANCE;

	public Mood any;

	[Serializable]
	public class Mood
	{
		public FMODAudioSource environmentEvent;
	}

	public void Awake()
	{
		INSTANCE = this;
		any.environmentEvent.Init();
	}
}
