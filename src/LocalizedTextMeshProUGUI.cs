/*
 * Each time it is enabled, sets the sibling TextMeshProUGUI text from key through ToLocalized.
 */
using TMPro;
using UnityEngine;

public class LocalizedTextMeshProUGUI : MonoBehaviour
{
	public string key;

	public void OnEnable()
	{
		GetComponent<TextMeshProUGUI>().text = key.ToLocalized();
	}
}
