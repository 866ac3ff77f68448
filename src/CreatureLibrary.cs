/*
 * Serializable list of xenofauna creatures, each holding a nested core record with an integer id.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CreatureLibrary
{
	[Serializable]
	public class Creature
	{
		[Serializable]
		public class CreatureCore
		{
			public int id;
		}

		public CreatureCore core = new CreatureCore();
	}

	public List<Creature> xenofauna = new List<Creature>();
}
