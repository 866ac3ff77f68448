/*
 * Finds a setting object by type: settingsRef gives its index in settings, so the two must stay in
 * step. An unregistered type throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;

public class SettingsMap
{
	public static SettingsMap instance = new SettingsMap();

	public static Dictionary<Type, int> settingsRef = new Dictionary<Type, int>
	{
		{ typeof(WeatherSetting), 0 }
	};

	public List<object> settings = new List<object>
	{
		new WeatherSetting()
	};

	public T GetSettingOfType<T>() where T : class
	{
		return (T)settings[settingsRef[typeof(T)]];
	}
}
