/*
 * Asset of player energy tuning values, loaded from Resources on first access and cached once
 * found.
 */
using UnityEngine;

public class BalancingData : ScriptableObject
{
	public static BalancingData _settings;

	public static BalancingData settings
	{
		get
		{
			if (_settings == null)
				_settings = Resources.Load<BalancingData>("Balancing Data");
			return _settings;
		}
	}

	public float playerMaxEnergy;
	public float playerEnergyGainRate;
}
